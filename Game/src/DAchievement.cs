// An achievement id, used as the store's achievement id string.
public class DAchievement
{
	public static readonly DAchievement view_credits = new DAchievement("view_credits");

	public readonly string id;

	public DAchievement(string id)
	{
		this.id = id;
	}

	public override string ToString() { return id; }

	public static implicit operator string(DAchievement a) { return a.id; }
}
