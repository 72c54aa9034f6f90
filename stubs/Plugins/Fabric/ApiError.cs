// Stand-in for the Fabric Twitter SDK: the error a failed call reports.
namespace Fabric.Twitter
{
	public class ApiError
	{
		public readonly int code;
		public readonly string message;

		public ApiError(int code, string message)
		{
			this.code = code;
			this.message = message;
		}
	}
}
