// Stand-in for the IronSource ad SDK: an error report (the stand-in raises none; the game's handlers name it).
public class IronSourceError
{
	readonly int _code;
	readonly string _description;

	public int getCode()
	{
		return _code;
	}

	public string getDescription()
	{
		return _description;
	}
}
