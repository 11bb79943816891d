/*
 * Drives in-app purchases for a channel, keeping the current order in fields and reporting charges
 * to TDGAVirtualCurrency. ProcessBuy stores the order, StartPay picks Alipay or Google by
 * language, and Pay dispatches; BeginPay then opens a charge under a fresh event ID, which PayOK
 * or PayFail later closes. Google billing callbacks are static and reach the object through
 * instance, set in InitSDK. Purchases reported by Google go into ConsumeList and are handed one at
 * a time to GooglePayCompleted, which checks the payload written by GooglePay and forwards the
 * receipt to the Lua function sendPorductToServer; each consumption removes that entry and moves
 * on to the next.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LuaInterface;

public class channelSDK : Base
{
    protected static IAPiOS iapiOS = null;
    /// <summary>
    /// Static, so shared by all instances; GooglePay sets it once a purchase is launched, and
    /// Alipay, a failed Google purchase, a rejected payload, BuyOK and BuyFinished clear it. While
    /// it is set, ProcessBuy refuses a new order.
    /// </summary>
    protected static bool isPurchasing = false;

    /// <summary>
    /// Values are bit flags, so several can be combined in supportPayType and tested by
    /// EnablePayment.
    /// </summary>
    public enum PayType
    {
        IOS     = 1,     
        GOOGLE  = 2,
        ALIPAY  = 4,
    }

    protected AndroidJavaObject curActivity;
    protected AndroidJavaClass curclass;
    protected  bool bLogout;
    protected bool bLogining;
    protected bool bChangeAccount;
    protected bool bChangeAccount1;
    protected int  curGiftPackageID;
    protected int  curCount;
    protected long curToUserID;
    protected double curPrice;
    bool bLoadOrderInfoInLocal = false;

    protected string alipay_callback = string.Empty;
    protected PayType curPayType;
    /// <summary>
    /// Bit mask of PayType values; IOS|GOOGLE is 3, and InitSDK adds ALIPAY for login types 0 and
    /// 1, giving 7.
    /// </summary>
    protected int supportPayType = (int)PayType.IOS | (int)PayType.GOOGLE;
    protected string curOrderId = string.Empty;
    protected string curPriceID = string.Empty;
    protected int curSid = 1;

    string strUserID = string.Empty;
    public void SetAliPayURL(string url)
    {
        Util.Log ("Set AliPay url " + url);
        alipay_callback = url;
    }
    /// <summary>
    /// Reads the id from gamemager user data on first use and caches its decimal text; while that
    /// data is missing it returns an empty string and retries on each read.
    /// </summary>
    public string curUserID
    {
        get
        {
            if (strUserID == string.Empty)
            {
                object obj = gamemager.GetUserDataByKey("id");
                if (obj != null)
                {
                    long id = Convert.ToInt64(obj);
                    strUserID = id.ToString();
                }
            }
            return strUserID;
        }
    }

    public static channelSDK instance = null;
    public static bool bLogined = false;

    protected string eventID = string.Empty;
    protected string curCurrencyType = "USD";
    protected string curGiftPackageName = string.Empty;
    /// <summary>
    /// Must run before any Google callback, since the static handlers call through instance; stores
    /// the Android handles and widens the supported pay types.
    /// </summary>
    public virtual void InitSDK(AndroidJavaObject obj, AndroidJavaClass cur)
    {
        curActivity = obj;
        curclass = cur;
        instance = this;

        if (AppConst.nLoginType == 0 || AppConst.nLoginType == 1)
        {
            supportPayType = (int)PayType.IOS | (int)PayType.GOOGLE | (int)PayType.ALIPAY;
        }

        
    }
    public virtual void LoginSuccess()
    {
    }

    public virtual void RegisterSucces(string strID)
    { }

    /// <summary>
    /// The gold amount comes from the Lua global GetGoldByGiftPack for curGiftPackageID and stays 0
    /// when Lua returns nothing.
    /// </summary>
    public virtual void BeginPay(string strorder, string paytype, string Cy, string priceID, float fPrice)
    {
        eventID = GeneratorEventID();
        object[] objs = Util.CallGlobalMethod("GetGoldByGiftPack", curGiftPackageID);
        int gold = 0;
        if (objs != null && objs.Length > 0)
        {
            gold = Convert.ToInt32(objs [0]);
        }
        TDGAVirtualCurrency.OnChargeRequest(eventID, priceID, fPrice, Cy, gold, paytype);
    }

    /// <summary>
    /// Closes the charge opened by BeginPay; a purchase flagged as a sandbox test skips the success
    /// report, and the flag is reset so the next purchase starts unflagged.
    /// </summary>
    public virtual  void PayOK(string strorder, string paytype,string Cy,float fPrice)        
    {
        if (bSandboxTest)
        {
            bSandboxTest = false;
            eventID = string.Empty;
            return;
        }
        TDGAVirtualCurrency.OnChargeSuccess(eventID);
        eventID = string.Empty;
    }

    /// <summary>
    /// Only clears the event ID and sandbox flag; nothing is reported to TDGAVirtualCurrency here.
    /// </summary>
    public virtual void PayFail(string strorder, string paytype, string Cy ,float fPrice)
    {
        if (bSandboxTest)
        {
            bSandboxTest = false;
            eventID = string.Empty;
            return;
        }
        eventID = string.Empty;
    }

    public virtual void SetEvent(string strEvent)
    { }

    public virtual void LoginToServer()
    {
    }

    public virtual void LoginOut()
    {

    }
    public virtual void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Returns an empty string for a value outside the three named types, such as a combined mask.
    /// </summary>
    public virtual string GetPayTypeStr(PayType pt)
    {
        switch (pt)
        {
            case PayType.IOS:
                return "IOS";
            case PayType.GOOGLE:
                return "GOOGLE";
            case PayType.ALIPAY:
                return "ALIPAY";
            default:
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// True if the bit of p is set in supportPayType; e.g. with mask 3, ALIPAY (4) gives 4 &amp; 3
    /// = 0, so false.
    /// </summary>
    public bool EnablePayment(PayType p)
    {
        if ((supportPayType & (int)p) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Appends year, month, day, hour, minute and second without zero padding or separators after
    /// the user id and a dash, so calls within the same second return the same ID.
    /// </summary>
    public string GeneratorEventID()
    {
        DateTime time = DateTime.Now;
        StringBuilder strBuilder = new StringBuilder();
        strBuilder.Append(time.Year.ToString());
        strBuilder.Append(time.Month.ToString());
        strBuilder.Append(time.Day.ToString());
        strBuilder.Append(time.Hour.ToString());
        strBuilder.Append(time.Minute.ToString());
        strBuilder.Append(time.Second.ToString());

        return curUserID + "-" + strBuilder.ToString();
    }

    /// <summary>
    /// Refuses a new order while one is pending; otherwise stores the order in the fields that Pay,
    /// GooglePay, Alipay and the result reports read later, then starts payment and the analytics
    /// charge.
    /// </summary>
    public void ProcessBuy(int sid, int giftPackageID, string giftPackageName, int count, string priceID, string priceBySDK, int nSDKPackID, long toUser)
    {
        if (isPurchasing)
        {
            Util.CallGlobalMethod("call_message_box", "normal", "You have an unprocessed order！");
            return;
        }
        curSid          = sid;
        curPriceID      = priceID;
        // On a parse failure TryParse leaves curPrice at 0.
        double.TryParse(priceBySDK, out curPrice);
        // For any nLang other than 3 the SDK price is lowered by 0.01, e.g. "4.99" becomes about
        // 4.98; this value goes into the Google payload and the analytics report.
        if (gamemager.nLang != 3)
        {
            curPrice = curPrice - 0.01;
        }
        curGiftPackageID= giftPackageID;
        curGiftPackageName = giftPackageName;
        curToUserID     = toUser;
        curCount        = count;

        StartPay();
        // Runs after StartPay because curPayType is set there; the order ID is passed empty.
        BeginPay(string.Empty, GetPayTypeStr(curPayType), curCurrencyType, curPriceID, (float)curPrice);
    }


    /// <summary>
    /// nLang 3 selects Alipay and any other value selects Google before Pay dispatches.
    /// </summary>
    public virtual void StartPay()
    {
        if (gamemager.nLang == 3)
        {
            curPayType = PayType.ALIPAY;
        }
        else
        {
            curPayType = PayType.GOOGLE;
        }
        Pay();
    }

    /// <summary>
    /// The ID is the user id followed by the local timestamp text; Pay uses it as the Alipay order
    /// ID.
    /// </summary>
    public string GeneratTransactionId()
    {
        string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmssms");
        return curUserID + timeStamp;
    }

    /// <summary>
    /// The IOS branch does nothing in this class.
    /// </summary>
    public virtual void Pay()
    {
        if (curPayType == PayType.IOS)
        {
        }
        else if (curPayType == PayType.GOOGLE)
        {
			this.GooglePay(curPriceID);
        }
        else if (curPayType == PayType.ALIPAY)
        {
            curOrderId = GeneratTransactionId();
            Alipay(curOrderId);
        }
    }

    /// <summary>
    /// An empty alipay_callback, set through SetAliPayURL, ends with a log; on either path
    /// isPurchasing ends false.
    /// </summary>
    protected virtual void Alipay(string transID)
    {
        string format = curSid.ToString() + "," + curGiftPackageID.ToString() + "," + curUserID + "," + curToUserID.ToString();
        if (alipay_callback == string.Empty)
        {
            isPurchasing = false;
            Util.Log("alipay url error.");
            return;
        }

        Util.Log("alipay callback = "+alipay_callback);
        Util.Log("curPrice = " + curPrice);
        isPurchasing = false;
    }
    /// <summary>
    /// Needs the billing client connected through InitGoogleIAP; otherwise a Lua message box is
    /// shown and isPurchasing stays unset.
    /// </summary>
    protected virtual void GooglePay( string priceID )
    {
        if (!AndroidInAppPurchaseManager.Client.IsConnected)
        {
            Util.CallGlobalMethod("call_message_box", "normal", "Please LAUNCH your goolge play store!");
            return;
        }

        // Developer payload of five comma-separated fields, sid, gift package, user, target user
        // and price, e.g. "1,1001,42,0,4.98"; GooglePayCompleted splits it back and requires
        // exactly five parts.
        string format = curSid.ToString() + "," + curGiftPackageID.ToString() + "," + curUserID + "," + curToUserID.ToString() + "," + curPrice.ToString();
        AndroidInAppPurchaseManager.Client.Purchase(priceID, format);
        isPurchasing = true;

    }

    #region Order

    /// <summary>
    /// One pending order kept as strings so it can be written and read back without conversion.
    /// </summary>
    protected class OrderInfo
    {
        public string userID;
        public string thirdOrderID;
        public string priceID;
        public string price;
        public string giftPackageId;
        public string count;
        public string toUser;
    }
    protected Dictionary<string, OrderInfo> OrderInfoList;
    /// <summary>
    /// A transaction already in the list is ignored, so the first record wins; each successful add
    /// rewrites the whole saved record.
    /// </summary>
    protected void AddOrderInfoToList(string transationIdentifier, string thirdOrderID, string userID, string priceID,  string price
                                      , string giftPackageId, string count, string toUser,string gJson ="",string gToken="",string gSignature ="",string gSku="")
    {

        if (OrderInfoList == null)
        {
            OrderInfoList = new Dictionary<string, OrderInfo>();
        }
        else
        {
            if (OrderInfoList.ContainsKey(transationIdentifier))
                return;
        }

        OrderInfo info = new OrderInfo();
        info.userID = userID;
        info.thirdOrderID = thirdOrderID;
        info.priceID = priceID;
        info.price = price;
        info.giftPackageId = giftPackageId;
        info.count = count;
        info.toUser = toUser;
        OrderInfoList.Add(transationIdentifier, info);

        SaveOrderInfoToLocal();
    }

    /// <summary>
    /// Each order becomes key:userID,thirdOrderID,priceID,price,giftPackageId,count,toUser; with
    /// entries joined back to back, e.g. "T1:42,,p1,4.98,1001,1,0;".
    /// </summary>
    protected byte[] ParseOrderInfoListToByte()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, OrderInfo> item in OrderInfoList)
        {
            sb.Append(item.Key + ":");
            sb.Append(item.Value.userID + ",");
            sb.Append(item.Value.thirdOrderID + ",");
            sb.Append(item.Value.priceID + ",");
            sb.Append(item.Value.price + ",");
            sb.Append(item.Value.giftPackageId + ",");
            sb.Append(item.Value.count + ",");
            sb.Append(item.Value.toUser + ";");
        }
        return Encoding.UTF8.GetBytes(sb.ToString());
    }
    /// <summary>
    /// An empty list deletes the userProduct record instead of storing empty data; OrderInfoList
    /// must not be null here.
    /// </summary>
    protected void SaveOrderInfoToLocal()
    {
        if (OrderInfoList.Count == 0)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Del, "userProduct", null);
        }
        else
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "userProduct", ParseOrderInfoListToByte());
        }
        
    }

    public void LoadOrderInfoInLocal()
    {

        // Runs once per object; the flag is set before any work, so later calls return at once.
        if (bLoadOrderInfoInLocal)
            return;

        bLoadOrderInfoInLocal = true;

        // Google billing is connected here only when GOOGLE is in supportPayType.
        if (!EnablePayment(PayType.GOOGLE) || EnablePayment(PayType.GOOGLE))
        {
            if (EnablePayment(PayType.GOOGLE))
            {
                InitGoogleIAP();
            }
            return;
        }
       
        OrderInfoList = new Dictionary<string, OrderInfo>();
        // The callback fills OrderInfoList from the stored record, skipping the empty piece after
        // the trailing ';' and keys already present.
        dbmager.SetDBCtr(DBCtrlType.Type_Get, "userProduct", null, (DBCtrData data) =>
        {
                     
            if (data == null || data.ByteData == null)
                return;

            string str = Encoding.UTF8.GetString(data.ByteData);

            string[] arr1 = str.Split(';');
            for (int i = 0; i < arr1.Length; ++i)
            {
                if (arr1[i] == string.Empty)
                    continue;

                string[] arr2 = arr1[i].Split(':');
                string transaction = arr2[0];
                if (!OrderInfoList.ContainsKey(transaction))
                {
                    string[] items = arr2[1].Split(',');
                    OrderInfo info = new OrderInfo();
                    info.userID = items[0];
                    info.thirdOrderID = items[1];
                    info.priceID = items[2];
                    info.price = items[3];
                    info.giftPackageId = items[4];
                    info.count = items[5];
                    info.toUser = items[6];

                    OrderInfoList.Add(arr2[0], info);
                    
                }
            }

        });
    }

    /// <summary>
    /// Returns null for an unknown transaction.
    /// </summary>
    private OrderInfo FindOrderInfo(string transactionIdentifier)
    {

        if (OrderInfoList.ContainsKey(transactionIdentifier))
        {
            return OrderInfoList[transactionIdentifier];
        }
        return null;
    }

    /// <summary>
    /// Removes the order and rewrites the saved record, which deletes it once the list is empty.
    /// </summary>
    protected void RemoveOrderInfo(string transactionIdentifier)
    {
        OrderInfoList.Remove(transactionIdentifier);
        SaveOrderInfoToLocal();
    }

    /// <summary>
    /// Clears the pending flag and asks Google to consume the purchase; OnProductConsumed then
    /// drops it from ConsumeList.
    /// </summary>
    public void BuyFinished(string transactionID)
    {
        isPurchasing = false;
        AndroidInAppPurchaseManager.Client.Consume(transactionID);
    }
    #endregion

    #region google

    /// <summary>
    /// Subscribes the static handlers before connecting, so the setup result reaches
    /// OnBillingConnected.
    /// </summary>
    public static void InitGoogleIAP()
	{
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected; 		
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.Client.Connect ();
    }

    /// <summary>
    /// Unsubscribes before InitGoogleIAP subscribes again, so each handler stays attached only
    /// once.
    /// </summary>
    protected static void CheckGoogleConnect()
    {
        if (!AndroidInAppPurchaseManager.Client.IsConnected)
        {
            Util.Log("Google is not Connected ,ReConnect");
            AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
            AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
            AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
            InitGoogleIAP();
        }
    }
	
	#region ConnectCallbacks

	/// <summary>
	/// A null result is treated as connected; for a real result the handler detaches itself, and
	/// only a successful setup goes on to inventory loading.
	/// </summary>
	static void OnBillingConnected(BillingResult result) {

        if (result == null)
        {
            Util.Log("***********************OnBillingConnected result is null**************************");
            OnBillingConnectFinished();
            return;
        }
		
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;		
		if (result.IsSuccess) {

            OnBillingConnectFinished();
		} else {
			Util.Log("OnBillingConnected Failed");
		}
	}

    /// <summary>
    /// If the inventory is not loaded, subscribes OnRetrieveProductsFinised and requests product
    /// details unless a request is already running.
    /// </summary>
    static void OnBillingConnectFinished()
    {
        Util.Log("OnBillingConnected COMPLETE");

        if (AndroidInAppPurchaseManager.Client.IsInventoryLoaded)
        {
            Util.Log("IsInventoryLoaded COMPLETE");
        }
        else
        {
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised; 	
            if (!AndroidInAppPurchaseManager.Client.IsProductRetrievingInProcess)
                AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
        }
    }
    /// <summary>
    /// Detaches itself first; on success it rebuilds ConsumeList from the inventory's purchases
    /// keyed by order ID, and in both cases it starts processing through CheckConsumeList.
    /// </summary>
    public static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

        if (result.IsSuccess)
        {
            ConsumeList.Clear();

            for (int t = 0; t < AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count; ++t)
            {
                GooglePurchaseTemplate gpt = AndroidInAppPurchaseManager.Client.Inventory.Purchases[t];
                ConsumeList.Add(gpt.OrderId, gpt);
                Util.Log("****************************Purchase data****************************************");
                Util.Log("json:" + gpt.OriginalJson);
                Util.Log("SKU:" + gpt.SKU);
                Util.Log("state:" + gpt.State);
                Util.Log("orderId:" + gpt.OrderId);
                Util.Log("*********************************************************************************");
            }
        }
        else
        {
        }

        CheckConsumeList();
        Util.Log("Connection Response: " + result.Response.ToString() + " " + result.Message + result.IsSuccess + AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count.ToString());
    }

    /// <summary>
    /// Handles only the first entry and stops; the next one is processed after OnProductConsumed
    /// removes this entry and calls back here. An empty list does nothing, and exceptions from
    /// GooglePayCompleted are caught and logged.
    /// </summary>
    public static void CheckConsumeList()
    {
        try
        {
            foreach (KeyValuePair<string, GooglePurchaseTemplate> kvp in ConsumeList)
            {
                GooglePurchaseTemplate gpt = kvp.Value;

                // An order ID without the "GPA." prefix marks the purchase as a sandbox test,
                // which makes PayOK skip its success report.
                bSandboxTest = gpt.OrderId.IndexOf("GPA.") == -1;

                string gDeveloperPayload = gpt.DeveloperPayload;
                string gOrderId = gpt.OrderId;
                string gJson = gpt.OriginalJson;
                string gToken = gpt.Token;
                string gSignature = gpt.Signature;
                string gSku = gpt.SKU;

                instance.GooglePayCompleted(gOrderId, gDeveloperPayload, gJson, gSku, gToken, gSignature);
                break;
            }
        }
        catch(Exception e)
        {
            Util.Log(e.ToString());
        }
    }

	/// <summary>
	/// On success, records the purchase in ConsumeList and forwards it to GooglePayCompleted; on
	/// failure, clears the pending flag, logs, reports BuyFail and reconnects if the client is
	/// down.
	/// </summary>
	public static void OnProductPurchased(BillingResult result) {	
		
		if(result.IsSuccess) {
            
			Util.Log("google pay succes " + result.Purchase.SKU);
    		// Dictionary.Add throws ArgumentException for an order ID already present in
    		// ConsumeList.
    		ConsumeList.Add(result.Purchase.OrderId, result.Purchase);

            bSandboxTest = result.Purchase.OrderId.IndexOf("GPA.") == -1;

            string gDeveloperPayload = result.Purchase.DeveloperPayload; 
			string gOrderId = result.Purchase.OrderId;	
			string gJson = result.Purchase.OriginalJson;
			string gToken = result.Purchase.Token;
			string gSignature = result.Purchase.Signature;	
			string gSku = result.Purchase.SKU;

			instance.GooglePayCompleted(gOrderId, gDeveloperPayload, gJson, gSku ,gToken, gSignature);
           
        } 
    else 
    {
        isPurchasing = false;
        Util.Log("google pay fail ");
        int ecode = result.Response;
        switch (ecode)
        {
            // -1005 is only logged as a user cancel.
            case -1005:
                Util.Log(" -1005 usercancle");
                break;
            // For response 7, logs the purchase and, unless a retrieval is running, reloads
            // product details so OnRetrieveProductsFinised rebuilds ConsumeList and processes it.
            case 7:
                Util.Log("****************************支付结果2**********************************************");
                if (result.Purchase != null)
                {
                    Util.Log("sku:" + result.Purchase.SKU);
                    Util.Log("json:" + result.Purchase.OriginalJson);
                    Util.Log("Token:" + result.Purchase.Token);
                    Util.Log("Signature:" + result.Purchase.Signature);
                }
                else
                {
                    Util.Log("Purchase is null.");
                }
                Util.Log("Responese:" + result.Response + " Message:" + result.Message);
                Util.Log("**************************************************************************");
                if (!AndroidInAppPurchaseManager.Client.IsProductRetrievingInProcess)
                {
                    Util.Log("****************************************************************************");
                    Util.Log("RetrieveProducDetails");
                    Util.Log("****************************************************************************");
                    AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
                    AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
                }
                break;
        }

        instance.BuyFail();
        CheckGoogleConnect();
    }
    Util.Log("Purchased Responce: " + result.Response.ToString() + " " + result.Message);

	}

	
	

	/// <summary>
	/// On success and on failure alike, the order leaves ConsumeList and the next pending purchase
	/// is started.
	/// </summary>
	public static void OnProductConsumed(BillingResult result) {
		
		if(result.IsSuccess) {
			Util.Log("Consumed ok " + result.Purchase.SKU);
        
		} else {
            Util.Log("Consumed false");
			
		}

        ConsumeList.Remove(result.Purchase.OrderId);
        CheckConsumeList();

        Util.Log("Purchased Responce: " + result.Response.ToString() + " " + result.Message);
    }

    #endregion
    /// <summary>
    /// Unconsumed Google purchases keyed by order ID, shared across instances; filled from the
    /// inventory and new purchases and drained one entry per consumption.
    /// </summary>
    public static Dictionary<string, GooglePurchaseTemplate> ConsumeList = new Dictionary<string, GooglePurchaseTemplate>();
  
	/// <summary>
	/// Consumes by SKU, without sending, any payload that lacks five fields or belongs to another
	/// user; otherwise it fills the order fields from the payload, turns the receipt strings into
	/// Base64 of their UTF-8 bytes and passes them to the Lua sendPorductToServer.
	/// </summary>
	protected virtual void GooglePayCompleted(string orderId, string gDeveloperPayload, string gJson, string gSku,string gToken, string gSignature)
    {

        Util.Log("*****************GooglePayCompleted******************************payload="+ gDeveloperPayload);
        string[] payload = gDeveloperPayload.Split(',');
        if (payload == null)
        {
            Util.Log("google error payload*********************payload=" + gDeveloperPayload + " sku=" + gSku);
            AndroidInAppPurchaseManager.Client.Consume(gSku);
            isPurchasing = false;
            return;
        }
        else
        {

            // E.g. "1,1001,42,0,4.98" gives five parts; the int, long and double parses below
            // throw on malformed fields.
            if (payload.Length != 5)
            {
                Util.Log("google error payload*********************len=" + payload.Length + " sku=" + gSku);
                AndroidInAppPurchaseManager.Client.Consume(gSku);
                isPurchasing = false;
                return;
            }
        }
        curSid = int.Parse(payload[0]);
        curGiftPackageID = int.Parse(payload[1]);
        string strUserID = payload[2];
        curToUserID = long.Parse(payload[3]);
        // The count is fixed at 1 for Google purchases, whatever count was ordered.
        curCount = 1;
        curPriceID = gSku;
        curPrice = double.Parse(payload[4]);
        // A purchase made under another account is consumed without being sent to the server.
        if (strUserID != curUserID)
        {
            AndroidInAppPurchaseManager.Client.Consume(gSku);
            isPurchasing = false;
            return;
        }

        gJson = Convert.ToBase64String(Encoding.UTF8.GetBytes(gJson));
        gToken = Convert.ToBase64String(Encoding.UTF8.GetBytes(gToken));
        gSignature = Convert.ToBase64String(Encoding.UTF8.GetBytes(gSignature));
        Util.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!????????????????????????????????????????????????????");
        Util.CallGlobalMethod("sendPorductToServer", gJson, gSku, gToken, gSignature, curGiftPackageID, curCount, curToUserID);

    }


    /// <summary>
    /// Sets the static sandbox flag read by PayOK and PayFail.
    /// </summary>
    public void SetSandboxTest(bool b)
    {
        bSandboxTest = b;
    }
    #endregion

    /// <summary>
    /// Called once the server grants the item; it clears the pending flag and closes the analytics
    /// charge with the current order fields.
    /// </summary>
    public void BuyOK()
    {
        isPurchasing = false;
        Util.Log("Buy ok ,Get Item Form Server!");
        PayOK(curOrderId, GetPayTypeStr(curPayType), curCurrencyType, (float)curPrice);
    }

    /// <summary>
    /// Leaves isPurchasing unchanged; the Google failure path clears it before calling here.
    /// </summary>
    public void BuyFail()
    {
        PayFail(curOrderId, GetPayTypeStr(curPayType), curCurrencyType, (float)curPrice);
    }

    /// <summary>
    /// Static so the static Google handlers can set it; one flag serves whichever purchase result
    /// is reported next.
    /// </summary>
    static bool bSandboxTest = false;
}
