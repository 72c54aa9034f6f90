/*
 * Lists every car as a public field of type Cars. DTable collects those fields in declaration
 * order as the table's rows, so Length, the indexer and foreach all follow the order written here,
 * and GetCar looks a row up by its DataID.
 */
using DataTypes;

// Data.Cars: one row per car, in the order the lineup lists them.
public class CarTable : DTable<Cars>
{
	/// <summary>
	/// Random is a real row with sortOrder 0, and DCars.Random names the same id, so lookups and
	/// loops meet it like any other car.
	/// </summary>
	public Cars Random = new Cars("Random", "Random", 0);
	public Cars TsubomashiEMO = new Cars("TsubomashiEMO", "Tsubomashi EMO", 1) { isIntroCar = true };
	public Cars WongMobile = new Cars("WongMobile", "Wong Mobile", 2);
	public Cars Brimerix = new Cars("Brimerix", "Brimerix", 3);
	public Cars QuaronorMobile = new Cars("QuaronorMobile", "Quaronor Mobile", 4);
	public Cars Trike = new Cars("Trike", "Trike", 5);
	/// <summary>
	/// A nonzero coinPrice keeps a car out of IsFreeButLocked, so the random free unlock never
	/// gives it.
	/// </summary>
	public Cars RadRexV8 = new Cars("RadRexV8", "Rad Rex V8", 6) { coinPrice = 3000 };
	public Cars Interceptor = new Cars("Interceptor", "Interceptor", 7) { coinPrice = 6000 };
	/// <summary>
	/// This car is bought through the store under purchaseID, not with coins.
	/// </summary>
	public Cars PiggyBank = new Cars("PiggyBank", "Piggy Bank", 8) { unlockedViaIAP = true, purchaseID = MGIAP.PIGGY_BANK, purchasePerkTranslateID = "car_earn2x" };
	public Cars Stallion = new Cars("Stallion", "Stallion", 9) { twitterUnlocked = true };
	public Cars VoxeyLady = new Cars("VoxeyLady", "Voxey Lady", 10) { facebookUnlocked = true };
	public Cars Outatime = new Cars("Outatime", "Outatime", 11) { secretUnlockCode = "flux88" };
	/// <summary>
	/// A non-empty specialUnlockID also excludes the car from IsFreeButLocked.
	/// </summary>
	public Cars Treaded = new Cars("Treaded", "Treaded", 12) { specialUnlockID = "hasHitBoulder", hintURL = "http://www.studio.example/hints" };
	public Cars Tractor = new Cars("Tractor", "Tractor", 13) { specialUnlockID = "hasHitCowboySnowman", hintURL = "http://www.studio.example/hints" };
	public Cars WienerWagon = new Cars("WienerWagon", "Wiener Wagon", 14) { specialUnlockID = "hasHitBoomgate", hintURL = "http://www.studio.example/hints" };
	public Cars MooMobile = new Cars("MooMobile", "Moo Mobile", 15) { specialUnlockID = "hasHitPurpleCow", hintURL = "http://www.studio.example/hints" };
	public Cars Santa = new Cars("Santa", "Santa", 16) { specialUnlockID = "santaSeason" };
	public Cars CowboySnowboy = new Cars("CowboySnowboy", "Cowboy Snowboy", 17) { specialUnlockID = "DailyRewardCarUnlocked" };

	/// <summary>
	/// Scans the rows in order with an ordinal, case-sensitive compare and returns the first match;
	/// an unknown id, or null, returns null.
	/// </summary>
	public Cars GetCar(string id)
	{
		foreach(Cars c in this)
		{
			if(c.DataID == id) return c;
		}
		return null;
	}
}
