/*
 * Declares the game's eight tracks as Tracks fields of a DTable, each built from a name given
 * twice, a level string, a banner sprite name, a number, a leaderboard and a flag.
 */
using DataTypes;

// Data.Tracks: index 1 is the timed bonus track (daytona), as UI_Screen_LevelSelect expects.
public class TrackTable : DTable<Tracks>
{
	/// <summary>
	/// The tutorial is the only track with Data.leaderboard.none and a false final flag.
	/// </summary>
	public Tracks tutorial = new Tracks("tutorial", "tutorial", "level_tutorial", "gBannerTutorial", 0, Data.leaderboard.none, false);
	public Tracks daytona = new Tracks("daytona", "daytona", "level_daytona", "gBannerDaytona", 0, Data.leaderboard.best_daytona, true);
	public Tracks gymkhana = new Tracks("gymkhana", "gymkhana", "level_gymkhana", "gBannerGymkhana", 0, Data.leaderboard.best_gymkhana, true);
	public Tracks forest = new Tracks("forest", "forest", "level_forest", "gBannerForest", 300, Data.leaderboard.best_forest, true);
	public Tracks retro = new Tracks("retro", "retro", "level_retro", "gBannerRetro", 800, Data.leaderboard.best_retro, true);
	public Tracks city = new Tracks("city", "city", "level_city", "gBannerCity", 1500, Data.leaderboard.best_city, true);
	public Tracks ice = new Tracks("ice", "ice", "level_iceroad", "gBannerIce", 2500, Data.leaderboard.best_ice, true);
	public Tracks desert = new Tracks("desert", "desert", "level_desert", "gBannerDesert", 4000, Data.leaderboard.best_desert, true);
}
