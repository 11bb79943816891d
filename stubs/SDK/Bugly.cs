// Plain stand-in for the Bugly crash-reporting agent (BuglyAgent), only what the game calls. Records calls.
public static class BuglyAgent
{
	public static void InitWithAppId(string appId) { SdkCalls.Record("BuglyAgent.InitWithAppId", appId); }
	public static void EnableExceptionHandler() { SdkCalls.Record("BuglyAgent.EnableExceptionHandler"); }
	public static void SetUserId(string userId) { SdkCalls.Record("BuglyAgent.SetUserId", userId); }
}
