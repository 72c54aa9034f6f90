// Stand-in for the SA native-plugin SDK: the shared result model (SA.Common.Models.Result and its Error).
namespace SA.Common.Models
{
	public class Result
	{
		public Error Error;

		public Result()
		{
		}

		public Result(Error error)
		{
			Error = error;
		}

		public bool IsSucceeded
		{
			get { return Error == null; }
		}

		public bool IsFailed
		{
			get { return Error != null; }
		}
	}

	public class Error
	{
		public int Code;
		public string Message;

		public Error(int code, string message)
		{
			Code = code;
			Message = message;
		}
	}
}
