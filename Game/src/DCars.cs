// Car ids the code names directly.
public static class DCars
{
	public const string Random = "Random";
}
