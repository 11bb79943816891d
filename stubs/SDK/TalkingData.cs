// Plain stand-in for the TalkingData Game Analytics SDK (TalkingDataGA, TDGAAccount, TDGAVirtualCurrency,
// TDGAItem, TDGAMission), only what the game calls. Records calls; sends nothing.
using System.Collections.Generic;

public static class TalkingDataGA
{
	public static void OnStart(string appId, string channelId) { SdkCalls.Record("TalkingDataGA.OnStart", appId, channelId); }
	public static void OnEnd() { SdkCalls.Record("TalkingDataGA.OnEnd"); }
	public static void OnKill() { SdkCalls.Record("TalkingDataGA.OnKill"); }
	public static void OnEvent(string actionId, Dictionary<string, object> parameters) { SdkCalls.Record("TalkingDataGA.OnEvent", actionId, parameters); }
}

public class TDGAAccount
{
	public string AccountId { get; private set; }
	TDGAAccount(string id) { AccountId = id; }

	public static TDGAAccount SetAccount(string accountId) { SdkCalls.Record("TDGAAccount.SetAccount", accountId); return new TDGAAccount(accountId); }
	public void SetLevel(int level) { SdkCalls.Record("TDGAAccount.SetLevel", level); }
	public void SetAccountName(string name) { SdkCalls.Record("TDGAAccount.SetAccountName", name); }
	public void SetGameServer(string server) { SdkCalls.Record("TDGAAccount.SetGameServer", server); }
}

public static class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
	{ SdkCalls.Record("TDGAVirtualCurrency.OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType); }
	public static void OnChargeSuccess(string orderId) { SdkCalls.Record("TDGAVirtualCurrency.OnChargeSuccess", orderId); }
}

public static class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { SdkCalls.Record("TDGAItem.OnPurchase", item, itemNumber, priceInVirtualCurrency); }
	public static void OnUse(string item, int itemNumber) { SdkCalls.Record("TDGAItem.OnUse", item, itemNumber); }
}

public static class TDGAMission
{
	public static void OnBegin(string missionId) { SdkCalls.Record("TDGAMission.OnBegin", missionId); }
	public static void OnCompleted(string missionId) { SdkCalls.Record("TDGAMission.OnCompleted", missionId); }
	public static void OnFailed(string missionId, string cause) { SdkCalls.Record("TDGAMission.OnFailed", missionId, cause); }
}
