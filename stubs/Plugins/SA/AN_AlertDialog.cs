// Stand-in for the SA Android native UI SDK: the alert dialog types the interface AN_iAppAPI names (nothing uses them).
namespace SA.Android.App
{
	public class AN_AlertDialog
	{
		public class AN_AlertDialogCloseInfo
		{
		}
	}
}
