// Stand-in for the SA Android native UI SDK: the progress dialog type the 001 interface AN_iAppAPI names (nothing uses it).
namespace JALMENIA.Android.App
{
	public class AN_ProgressDialog
	{
	}
}
