/// <summary>
/// Pairs a car identifier with an integer distance, defaulting to empty and zero.
/// </summary>
public class CarStat
{
    public string carID = string.Empty;
    public int distance = 0;
}
