/*
 * Holds the game's tables as static fields, built once when Data is first used. quote and
 * shareText are plain arrays rather than DTable tables, so they have no lookup by id.
 */
using DataTypes;

// The game's data tables. leaderboard comes before Tracks, whose rows refer to it.
public static class Data
{
	public static readonly LeaderboardTable leaderboard = new LeaderboardTable();
	public static readonly CarTable Cars = new CarTable();
	public static readonly TrackTable Tracks = new TrackTable();
	public static readonly CopyTable copy = new CopyTable();
	public static readonly AchievementTable achievement = new AchievementTable();

	/// <summary>
	/// Data.quote keeps only the text of each quote, in the order written here.
	/// </summary>
	public static readonly Quote[] quote =
	{
		new Quote("Drive it like you stole it."),
		new Quote("Sideways is the fastest way."),
		new Quote("Brakes are optional."),
	};

	/// <summary>
	/// Rows are grouped by eShareType. Standard has three and Crap has two, and every other type
	/// has one, so filtering by type always finds at least one message. The * weekday marker
	/// appears only in the first Standard row and the first Crap row.
	/// </summary>
	public static readonly ShareText[] shareText =
	{
		new ShareText(ShareText.eShareType.Standard, "I drifted ^ m this *! ~"),
		new ShareText(ShareText.eShareType.Standard, "^ m sideways and still smiling. ~"),
		new ShareText(ShareText.eShareType.Standard, "Beat my ^ m if you can. ~"),
		new ShareText(ShareText.eShareType.Crap, "Only ^ m... it's been a long *. ~"),
		new ShareText(ShareText.eShareType.Crap, "^ m. Let's not talk about it. ~"),
		new ShareText(ShareText.eShareType.Outatime, "^ m and I still hit 88 mph. ~"),
		new ShareText(ShareText.eShareType.RadRexV8, "The V8 roared for ^ m. ~"),
		new ShareText(ShareText.eShareType.VoxeyLady, "Voxey Lady took me ^ m. ~"),
		new ShareText(ShareText.eShareType.Tank, "^ m in a tank. Nothing stops me. ~"),
		new ShareText(ShareText.eShareType.GTR, "^ m of pure grip. ~"),
		new ShareText(ShareText.eShareType.JackSepticEye, "^ m, top of the morning! ~"),
		new ShareText(ShareText.eShareType.RomanAtwod, "^ m of stunts. ~"),
		new ShareText(ShareText.eShareType.Trike, "Three wheels, ^ m. ~"),
		new ShareText(ShareText.eShareType.CorvetteC6Z06, "^ m in style. ~"),
		new ShareText(ShareText.eShareType.Santa, "Santa drifted ^ m to deliver the presents. ~"),
	};
}
