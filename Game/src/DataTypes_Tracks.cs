/*
 * Holds one track row in plain fields that the constructor sets once. ToString gives the id, so a
 * track prints as its id.
 */
namespace DataTypes
{
	// A track row; prefabName names the level prefab "Tracks/<prefabName>", unlockDistance is in displayed units.
	public class Tracks
	{
		public string id, prefabName, levelNameCopy, bannerName;
		public int unlockDistance;
		/// <summary>
		/// Compare this with == rather than Equals: only the operator treats null the same as
		/// Data.leaderboard.none.
		/// </summary>
		public DLeaderboard leaderboardID;
		public bool showInLevelSelect;

		public Tracks(string id, string prefabName, string levelNameCopy, string bannerName, int unlockDistance, DLeaderboard leaderboardID, bool showInLevelSelect)
		{
			this.id = id;
			this.prefabName = prefabName;
			this.levelNameCopy = levelNameCopy;
			this.bannerName = bannerName;
			this.unlockDistance = unlockDistance;
			this.leaderboardID = leaderboardID;
			this.showInLevelSelect = showInLevelSelect;
		}

		public override string ToString() { return id; }
	}
}
