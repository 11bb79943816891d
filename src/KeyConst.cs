/*
 * The SDK keys by AppConst.nLoginType. These are placeholders, not real keys.
 */
public static class KeyConst
{
	/// <summary>
	/// The four arrays are read at the same index, so a login type added to one needs an entry in
	/// each. Each holds three entries, so the index ranges from 0 to 2.
	/// </summary>
	public static string[] strBuglyID = { "bugly-id-0", "bugly-id-1", "bugly-id-2" };
	public static string[] strTalkingDataID = { "talkingdata-id-0", "talkingdata-id-1", "talkingdata-id-2" };
	public static string[] strTalkingDataChanel = { "channel-0", "channel-1", "channel-2" };
	public static string[] strMainClass = { "com.game.MainActivity", "com.game.MainActivity", "com.game.ChannelActivity" };
	public static string strHelpShiftKey = "helpshift-key";
	public static string strHelpShiftDomain = "helpshift-domain";
	public static string strHelpShiftID = "helpshift-id";
}
