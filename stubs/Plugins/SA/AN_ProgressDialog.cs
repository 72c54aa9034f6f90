// Stand-in for the SA Android native UI SDK: the progress dialog type the interface AN_iAppAPI names (nothing uses it).
namespace SA.Android.App
{
	public class AN_ProgressDialog
	{
	}
}
