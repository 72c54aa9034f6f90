// Stand-in for the SA iOS Game Center SDK: names only (the game's caller is never reached).
public static class GameCenterManager
{
	public static void RegisterAchievement(string achievementId)
	{
	}
}
