/*
 * Lists the leaderboards as DTable rows, with none first. The indexer maps any DLeaderboard back
 * to this table's row that has the same id.
 */
using DataTypes;

// Data.leaderboard: none (no leaderboard) and one per track.
public class LeaderboardTable : DTable<Leaderboard>
{
	public Leaderboard none = new Leaderboard(string.Empty);
	public Leaderboard best_daytona = new Leaderboard("best_daytona");
	public Leaderboard best_gymkhana = new Leaderboard("best_gymkhana");
	public Leaderboard best_forest = new Leaderboard("best_forest");
	public Leaderboard best_retro = new Leaderboard("best_retro");
	public Leaderboard best_city = new Leaderboard("best_city");
	public Leaderboard best_ice = new Leaderboard("best_ice");
	public Leaderboard best_desert = new Leaderboard("best_desert");

	/// <summary>
	/// Compares with DLeaderboard's ==, which goes by id, and checks rows in declaration order. A
	/// null key therefore equals none, whose id is empty. An id that no row has also returns none.
	/// </summary>
	public Leaderboard this[DLeaderboard id]
	{
		get
		{
			foreach(Leaderboard l in this)
			{
				if(l == id) return l;
			}
			return none;
		}
	}
}
