namespace DataTypes
{
	// A share message; ^ is replaced by the distance, * by the weekday and ~ by GE_GameSettings.shareTextString.
	public class ShareText
	{
		public enum eShareType { Standard, Crap, Outatime, RadRexV8, VoxeyLady, Tank, GTR, JackSepticEye, RomanAtwod, Trike, CorvetteC6Z06, Santa }

		public readonly eShareType shareType;
		public readonly string shareString;

		public ShareText(eShareType shareType, string shareString)
		{
			this.shareType = shareType;
			this.shareString = shareString;
		}
	}
}
