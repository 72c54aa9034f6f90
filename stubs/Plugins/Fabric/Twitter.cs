// Stand-in for the Fabric Twitter SDK: sign-in is not available here, so LogIn always reports failure.
using System;

namespace Fabric.Twitter
{
	public static class Twitter
	{
		public static TwitterSession Session
		{
			get { return null; }
		}

		public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
		{
			failureCallback(new ApiError(0, "Twitter sign-in is not available here"));
		}
	}
}
