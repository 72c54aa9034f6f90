// Stand-in for the Fabric Twitter SDK: a signed-in session (never made here, since sign-in always fails).
namespace Fabric.Twitter
{
	public class TwitterSession
	{
		public long id;
		public string userName;
	}
}
