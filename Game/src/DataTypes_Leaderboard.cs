/*
 * This is the row type of LeaderboardTable; its equality and string conversion come from
 * DLeaderboard.
 */
namespace DataTypes
{
	public class Leaderboard : DLeaderboard
	{
		public Leaderboard(string id) : base(id)
		{
		}
	}
}
