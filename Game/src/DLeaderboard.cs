// A leaderboard id; equal by id, and a missing one (null) counts as Data.leaderboard.none (id "").
public class DLeaderboard
{
	public readonly string id;

	public DLeaderboard(string id)
	{
		this.id = id;
	}

	static string key(DLeaderboard l) { return ReferenceEquals(l, null) ? string.Empty : l.id; }

	public static bool operator ==(DLeaderboard a, DLeaderboard b) { return key(a) == key(b); }

	public static bool operator !=(DLeaderboard a, DLeaderboard b) { return key(a) != key(b); }

	public override bool Equals(object o) { return o is DLeaderboard && key((DLeaderboard)o) == id; }

	public override int GetHashCode() { return id.GetHashCode(); }

	public override string ToString() { return id; }

	public static implicit operator string(DLeaderboard l) { return ReferenceEquals(l, null) ? null : l.id; }
}
