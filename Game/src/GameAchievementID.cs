// The store achievement ids in registration order (GE_GameSettings.registerAchievements registers 0..38 by name).
public enum GameAchievementID
{
	/// <summary>
	/// Each name's numeric value is its position from 0 to 38, so inserting or moving a name
	/// renumbers every name after it.
	/// </summary>
	car_10, car_30, car_free, car_new,
	coin_1, coin_run_25, coin_run_50, coin_run_100, coin_tot_1000, coin_tot_10000, coin_tot_50000, coin_tot_100000,
	crash_100, crash_1000, crash_cow, crash_rock, crash_snowman,
	dist_100, dist_250, dist_500, dist_1000, dist_2500, drift_1000, drift_5000,
	missions_5, missions_25, multi_20, no_coins, share_photo, under_30,
	total_1337, total_5000, total_9001, total_25000, total_100000, total_250001, total_1234567,
	/// <summary>
	/// view_credits corresponds to the static DAchievement.view_credits rather than to an
	/// AchievementTable field.
	/// </summary>
	view_credits, tutorial_complete
}
