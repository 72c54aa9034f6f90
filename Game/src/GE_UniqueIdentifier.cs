using System;

// A device id for the ad SDK and the support mail: made once and kept in local storage when
// keepStored is set, so it stays the same across sessions.
public static class GE_UniqueIdentifier
{
	private const string STORAGE_KEY = "deviceUniqueIdentifier";

	public static string generateDeviceUniqueIdentifier(bool keepStored)
	{
		string id = keepStored ? MGLocalStorage.getString(STORAGE_KEY, string.Empty) : string.Empty;

		if (string.IsNullOrEmpty(id))
		{
			id = Guid.NewGuid().ToString("N");

			if (keepStored)
			{
				MGLocalStorage.setString(STORAGE_KEY, id);
			}
		}

		return id;
	}
}
