/// <summary>
/// A labelled length of time held as two public fields.
/// </summary>
public class TimeSection
{
	public string label;
	public float duration;
}
