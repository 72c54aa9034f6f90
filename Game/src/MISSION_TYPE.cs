// The kinds of mission; GE_MissionItem stores them as ints.
public enum MISSION_TYPE
{
	coinCollected,
	coinCombo,
	distance,
	timeDrifting,
	timeOnTrack,
	cumulativeCoins,
	cumulativeDistance,
	cumulativeDrifting
}
