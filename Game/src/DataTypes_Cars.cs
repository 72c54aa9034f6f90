namespace DataTypes
{
	// A car row; prefabName names the prefab "cars/<prefabName>". Converts to its id.
	public class Cars
	{
		public string DataID, id, nameSpreadsheet, prefabName;
		public int sortOrder, coinPrice;
		public bool isIntroCar, unlockedViaIAP, twitterUnlocked, facebookUnlocked, parentalWarning, unlocksYouTuber;
		public string purchaseID = string.Empty, purchasePerkTranslateID = string.Empty, specialUnlockID = string.Empty, secretUnlockCode = string.Empty, hintURL = string.Empty, includeInVersion = string.Empty;

		public Cars(string id, string nameSpreadsheet, int sortOrder)
		{
			DataID = this.id = prefabName = id;
			this.nameSpreadsheet = nameSpreadsheet;
			this.sortOrder = sortOrder;
		}

		// A car the random unlock can give: no price, purchase, special, social or code unlock, and not owned yet.
		public bool IsFreeButLocked()
		{
			return coinPrice == 0 && !unlockedViaIAP && !twitterUnlocked && !facebookUnlocked && !unlocksYouTuber
				&& specialUnlockID == string.Empty && secretUnlockCode == string.Empty && !GE_GameSettings.isCarOwned(DataID);
		}

		public override string ToString() { return DataID; }

		public static implicit operator string(Cars c) { return c.DataID; }
	}
}
