// Plain stand-in for the Facebook SDK for Unity (namespace Facebook.Unity), only what the game calls.
// Records calls. Init completes at once; login answers as a user who did not log in: Cancelled, no error.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }

	public class LoginResult : ILoginResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
	}

	public static class FB
	{
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			SdkCalls.Record("FB.Init");
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			SdkCalls.Record("FB.LogInWithReadPermissions", permissions);
			callback?.Invoke(new LoginResult { Cancelled = true, RawResult = "{\"cancelled\":true}" });
		}
	}
}
