// Data.achievement: the store achievement ids the game awards.
public class AchievementTable
{
	/// <summary>
	/// Each field's id is its own field name. DAchievement converts implicitly to that id, so a
	/// field can be passed wherever the store expects an id string.
	/// </summary>
	public DAchievement car_10 = new DAchievement("car_10"), car_30 = new DAchievement("car_30"), car_free = new DAchievement("car_free"), car_new = new DAchievement("car_new");
	public DAchievement coin_1 = new DAchievement("coin_1"), coin_run_25 = new DAchievement("coin_run_25"), coin_run_50 = new DAchievement("coin_run_50"), coin_run_100 = new DAchievement("coin_run_100");
	public DAchievement coin_tot_1000 = new DAchievement("coin_tot_1000"), coin_tot_10000 = new DAchievement("coin_tot_10000"), coin_tot_50000 = new DAchievement("coin_tot_50000"), coin_tot_100000 = new DAchievement("coin_tot_100000");
	/// <summary>
	/// These are two crash-count thresholds followed by three named obstacles.
	/// </summary>
	public DAchievement crash_100 = new DAchievement("crash_100"), crash_1000 = new DAchievement("crash_1000"), crash_cow = new DAchievement("crash_cow"), crash_rock = new DAchievement("crash_rock"), crash_snowman = new DAchievement("crash_snowman");
	public DAchievement dist_100 = new DAchievement("dist_100"), dist_250 = new DAchievement("dist_250"), dist_500 = new DAchievement("dist_500"), dist_1000 = new DAchievement("dist_1000"), dist_2500 = new DAchievement("dist_2500");
	public DAchievement drift_1000 = new DAchievement("drift_1000"), drift_5000 = new DAchievement("drift_5000");
	/// <summary>
	/// view_credits is not a field here; it lives as the static DAchievement.view_credits.
	/// </summary>
	public DAchievement missions_5 = new DAchievement("missions_5"), missions_25 = new DAchievement("missions_25"), multi_20 = new DAchievement("multi_20"), no_coins = new DAchievement("no_coins"), share_photo = new DAchievement("share_photo"), under_30 = new DAchievement("under_30");
	/// <summary>
	/// The total_ thresholds keep rising across this line and the next, from 1337 up to 1234567.
	/// </summary>
	public DAchievement total_1337 = new DAchievement("total_1337"), total_5000 = new DAchievement("total_5000"), total_9001 = new DAchievement("total_9001"), total_25000 = new DAchievement("total_25000");
	public DAchievement total_100000 = new DAchievement("total_100000"), total_250001 = new DAchievement("total_250001"), total_1234567 = new DAchievement("total_1234567");
}
