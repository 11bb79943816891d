// Plain stand-in for the Helpshift customer-support SDK (namespace Helpshift), only what the game calls.
// Records calls; shows nothing.
namespace Helpshift
{
	public class HelpshiftSdk
	{
		static readonly HelpshiftSdk instance = new HelpshiftSdk();
		public static HelpshiftSdk getInstance() { SdkCalls.Record("HelpshiftSdk.getInstance"); return instance; }
		public void install(string apiKey, string domainName, string appId) { SdkCalls.Record("HelpshiftSdk.install", apiKey, domainName, appId); }
		public void setNameAndEmail(string userName, string email) { SdkCalls.Record("HelpshiftSdk.setNameAndEmail", userName, email); }
		public void showFAQs() { SdkCalls.Record("HelpshiftSdk.showFAQs"); }
	}
}
