// Stand-in for the IronSource ad SDK: the placement a rewarded video pays out for.
public class IronSourcePlacement
{
	readonly string _placementName;

	public IronSourcePlacement(string placementName)
	{
		_placementName = placementName;
	}

	public string getPlacementName()
	{
		return _placementName;
	}
}
