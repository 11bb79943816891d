/*
 * Sets up crash reporting, customer support, analytics, Facebook and a channel payment component,
 * then bridges game requests to the Android activity. InitSDK always starts Bugly; the other
 * services start only when AppConst.bUseVelroZoSDK is set. In that case it also caches the current
 * Android activity and a Java class named in KeyConst, and the bridge methods call static methods
 * on that class. Each bridge method checks both cached objects for null and logs exceptions
 * instead of throwing. URL resolution is asynchronous: ParseURL starts the Java call, and then
 * either SetIP or a 20-second timeout hands one result to the Lua "update_check" module.
 * TalkingData calls depend on the same flag, and each mission ID is reported at most once per
 * event type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Helpshift;
using Facebook.Unity;

namespace LuaFramework
{
    /// <summary>
    /// SDK管理器
    /// </summary>
    /// 
    public class SDKManager : Base
    {
        /// <summary>
        /// Assigned only inside InitSDK's guarded block, so both stay null when the flag is off or
        /// initialisation throws before they are set; every Java bridge method then takes its
        /// fallback path.
        /// </summary>
        private AndroidJavaObject curActivity;
        private AndroidJavaClass curclass;
        private channelSDK SDKScr;
        /// <summary>
        /// Static and null until InitSDK installs Helpshift; showFAQs and AutoShowFAQs return
        /// silently while it is null.
        /// </summary>
        public static HelpshiftSdk _support = null;
        /// <summary>
        /// Becomes true only after Helpshift, TalkingData and Facebook initialisation all return
        /// without throwing.
        /// </summary>
        public static bool bInitSdk = false;

        /// <summary>
        /// Counts GetGoogleAId attempts, failed ones included, so the repeating lookup can be
        /// stopped.
        /// </summary>
        private int n = 0;
        /// <summary>
        /// True from a successful ParseURL Java call until SetIP or the timeout coroutine clears
        /// it; whichever clears it first delivers the result, and the other does nothing.
        /// </summary>
        private bool bWaitForResult = false;
        /// <summary>
        /// Set by ParseURL so that SetIP can log how long the Java resolution took.
        /// </summary>
        private float fRecordTime = 0.0f;
        /// <summary>
        /// GetLanguage checks this map before asking Java, so only unmapped system languages reach
        /// the bridge; for example ChineseTraditional gives "zh-TW" without any Java call.
        /// </summary>
        private static Dictionary<UnityEngine.SystemLanguage, string> s_LanguageMap = new Dictionary<SystemLanguage, string>
        {
            {SystemLanguage.Chinese,"zh-CN" },
            {SystemLanguage.ChineseSimplified,"zh-CN" },
            {SystemLanguage.ChineseTraditional,"zh-TW" },
            {SystemLanguage.English,"en" },
            {SystemLanguage.Russian,"ru" },
            {SystemLanguage.French,"fr"},
            {SystemLanguage.German,"de"},
            {SystemLanguage.Korean,"ko" },
            {SystemLanguage.Japanese,"ja" },
            {SystemLanguage.Spanish,"es" },
            {SystemLanguage.Portuguese,"pt" },

        };
        /// <summary>
        /// Set by SetAccountid; SetLV, SetUserName and SetServer do nothing while it is null, so
        /// SetAccountid must run first.
        /// </summary>
        TDGAAccount account;
        /// <summary>
        /// An ID enters a list the first time it is reported and later reports are dropped; InitSDK
        /// clears all three lists, so IDs can be reported again after a re-init.
        /// </summary>
        private List<string> MissionStartList = new List<string>();
        private List<string> MissionCompleteList = new List<string>();
        private List<string> MissionFailtList = new List<string>();
        private string strCurID = string.Empty;
        /// <summary>
        /// An empty cache means not yet fetched; if the user data has no "id", the cache stays
        /// empty and the next read tries again. Convert.ToInt64 normalises numeric values, so a
        /// stored 12345.0 becomes "12345", while a non-numeric string throws.
        /// </summary>
        public string strUserID
        {
            get
            {
                if (strCurID == string.Empty)
                {
                    object value = gamemager.GetUserDataByKey("id");
                    if (value != null)
                    {
                        strCurID = System.Convert.ToInt64(value).ToString();
                    }
                }
                return strCurID;
            }
        }

        public void SetAliPayURL(string url)
        {
            if (SDKScr != null)
            {
                SDKScr.SetAliPayURL(url);
            }
        }

        private string struser = string.Empty;
        /// <summary>
        /// Cached the same way as strUserID but converted straight to a string; showFAQs uses it as
        /// the support contact's email field.
        /// </summary>
        private string strUserName
        {
            get
            {
                if(struser == string.Empty)
                {
                    object value = gamemager.GetUserDataByKey("name");
                    if (value != null)
                    {
                        struser = System.Convert.ToString(value);
                    }
                }
                return struser;
            }
        }

        public channelSDK getChannelSDK()
        {
            return SDKScr;
        }

        //初始化SDK
        public void InitSDK()
        {
            // Runs before the flag check, so crash reporting starts even when the other SDKs are
            // off; AppConst.nLoginType indexes every per-channel KeyConst array used here.
            BuglyAgent.InitWithAppId(KeyConst.strBuglyID[AppConst.nLoginType]);
            BuglyAgent.EnableExceptionHandler();

            // Clearing the lists here resets per-session mission de-duplication.
            MissionStartList.Clear();
            MissionCompleteList.Clear();
            MissionFailtList.Clear();
            if (AppConst.bUseVelroZoSDK)
            {
                // One try covers every step, so an exception skips all the steps after it; for
                // example, if Helpshift install throws, bInitSdk stays false and SDKScr is never
                // created, and BuyFromShop then only logs.
                try
                {
                    //初始化helpshift
                    _support = HelpshiftSdk.getInstance();
                    Util.Log("start init sdk HelpshiftSdk", true, false, "<color=#ffffff>");
                    _support.install(KeyConst.strHelpShiftKey, KeyConst.strHelpShiftDomain, KeyConst.strHelpShiftID);

                    //初始化TalkingDataGA
                    Util.Log("start init sdk TalkingDataGA", true, false, "<color=#ffffff>");
                    TalkingDataGA.OnStart(KeyConst.strTalkingDataID[AppConst.nLoginType], KeyConst.strTalkingDataChanel[AppConst.nLoginType]);

                    Util.Log("start init sdk face book", true, false, "<color=#ffffff>");

                    InitFB();

                    // Set before the Java lookups, so a failure there leaves bInitSdk true and
                    // SDKScr present while curActivity and curclass stay null.
                    bInitSdk = true;
                    SDKScr = this.gameObject.AddComponent<channelSDK>();

                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    if(jc != null)
                    {
                        Util.Log("com.unity3d.player.UnityPlayer ok!!!!", true, false, "<color=#ffffff>");
                        // currentActivity is read from UnityPlayer's static field; the class named
                        // in KeyConst receives this activity in most bridge calls.
                        curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        Util.Log("currentActivity ok!!!!", true, false, "<color=#ffffff>");

                        curclass = new AndroidJavaClass(KeyConst.strMainClass[AppConst.nLoginType]);

                        Util.Log("curclass ok!!!!", true, false, "<color=#ffffff>");
                    }
                    else
                    {
                        Util.Log("com.unity3d.player.UnityPlayer failed!!!!", true, false, "<color=#ffffff>");
                    }

                    // The channel component gets the same activity and class that this manager's
                    // bridge methods use.
                    SDKScr.InitSDK(curActivity, curclass);
                }
                catch (System.Exception e)
                {
                    Util.Log("Melvero SDK is error", true, false, "<color=#ffffff>");
                    Util.Log(e.ToString(), true, false, "<color=#ffffff>");
                }
            }
        }

        //获取GoogleAID
        private void GetGoogleAId()
        {
            // Incremented before the attempt so failures also count; on the eleventh call n is 11,
            // which exceeds 10, and the repeating invoke is cancelled whether or not the call
            // succeeded.
            n++;
            try
            {
                AndroidJavaClass currentActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = currentActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
                // Called on the activity instance itself, not through curclass, so it works even
                // when InitSDK never ran.
                string str = currentActivity.Call<string>("getGoogleAid");
                Util.Log("googleaid is "+str+ "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\ngoogleaid is " + str + "\n", true, false, "<color=#ffffff>");
                // A successful read stops the repeating invoke at once.
                CancelInvoke("GetGoogleAId");

            }
            catch(System.Exception e)
            {
                Util.Log("getGoogleAid is error " + n.ToString()+ " time !"+e.ToString(), true, false, "<color=#ffffff>");
            }
            if (n > 10)
            {
                CancelInvoke("GetGoogleAId");
            }

        }


        /// <summary>
        /// Waits 20 seconds of scaled game time. If no Java result has arrived by then, it resolves
        /// strDomainUrl through NetManager and sends that result to Lua instead.
        /// </summary>
        IEnumerator WaitForParseResult()
        {
            yield return new WaitForSeconds(20.0f);
            if(bWaitForResult)
            {
                bWaitForResult = false;
                Util.Log("Parse url " + strDomainUrl, true, false, "<color=#ffffff>");
                Util.Log("Andorid Parse url Time out " , true, false, "<color=#ffffff>");
                string strResult = NetManager.ParseUrlToIp(strDomainUrl);
                Util.CallMethod("update_check", "setresult", strResult);
                Util.Log("TAG:Wait Wait Result Time Out ,Result is" + strResult, true, false, "<color=#ffffff>");
            }
        }

        /// <summary>
        /// A result that arrives after the timeout already answered is ignored. "error" or an empty
        /// string falls back to NetManager resolution of the stored URL, so Lua always receives one
        /// result.
        /// </summary>
        public void SetIP(string strResult)
        {
            if (!bWaitForResult)
                return;
            Util.Log("TAG:Parse Time is " + (Time.realtimeSinceStartup - fRecordTime).ToString(), true, false, "<color=#ffffff>");
            bWaitForResult = false;
            // Stopping by name works only because ParseURL started the coroutine with the string
            // overload.
            StopCoroutine("WaitForParseResult");
            Util.Log("TAG:Wait ParseURL Result is " + strResult, new object[] { "Android Back" });
            if (strResult == "error" || strResult == string.Empty)
            {
                Util.Log("TAG:Wait Result is error," + strResult, true, false, "<color=#ffffff>");
                Util.Log("Parse url " + strDomainUrl, true, false, "<color=#ffffff>");
                strResult = NetManager.ParseUrlToIp(strDomainUrl);
            }
            Util.CallMethod("update_check", "setresult", strResult);
            Util.Log("TAG:Wait ParseURL Result is " + strResult, true, false, "<color=#ffffff>");
        }

        /// <summary>
        /// Holds the last URL passed to ParseURL; a second call before the first resolves
        /// overwrites it, and both fallbacks then resolve the newer URL.
        /// </summary>
        private string strDomainUrl = string.Empty;
        /// <summary>
        /// True means the answer will arrive later through update_check and strResult stays empty;
        /// false means strResult was filled right away by NetManager, so callers must check the
        /// return value.
        /// </summary>
        public bool ParseURL(string strURL,out string strResult)
        {
            strDomainUrl = strURL;
            Util.Log("Parse url " + strDomainUrl, true, false, "<color=#ffffff>");
            fRecordTime = Time.realtimeSinceStartup;
            strResult = string.Empty;
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, Restart fail!", true, false, "<color=#ffffff>");
                strResult = NetManager.ParseUrlToIp(strURL);
                return false;
            }
            try
            {
                curclass.CallStatic("PareseURL", strURL);
                // Set only after CallStatic returns, so a throwing Java call never starts a wait
                // or a timeout.
                bWaitForResult = true;
                this.StartCoroutine("WaitForParseResult");
            }
            catch(System.Exception e)
            {
                Util.Log(e.ToString(), true, false, "<color=#ffffff>");
                strResult = NetManager.ParseUrlToIp(strURL);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Without the Java bridge the game quits instead of restarting; a failed Java reboot is
        /// only logged and the game keeps running.
        /// </summary>
        public void ReStartGame()
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, Restart fail!", true, false, "<color=#ffffff>");
                gamemager.QuitGame();
                return;
            }
            try
            {
                curclass.CallStatic("appReboot", curActivity);                
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString(), true, false, "<color=#ffffff>");
            }
        }

        public void TurnToWeb(string strUrl)
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, Turn To web "+strUrl+" fail!", true, false, "<color=#ffffff>");
                return;
            }
            try
            {
                Util.Log("Turn To " + strUrl, true, false, "<color=#ffffff>");
                // The URL is passed before the activity, which is the argument order the Java
                // showWebview method receives.
                curclass.CallStatic("showWebview", strUrl, curActivity);
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString(), true, false, "<color=#ffffff>");
            }
        }

        /// <summary>
        /// Lookup order: the built-in map, then Java's getLanguage, then an empty string when the
        /// bridge is missing or throws.
        /// </summary>
        public string GetLanguage()
        {
            if (s_LanguageMap.ContainsKey(Application.systemLanguage))
            {
                return s_LanguageMap[Application.systemLanguage];
            }

            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, getlanguage fail!", true, false, "<color=#ffffff>");
                return string.Empty;
            }
            try
            {
                return curclass.CallStatic<string>("getLanguage", curActivity);
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString(), true, false, "<color=#ffffff>");
            }
            return string.Empty;
        }

        //设置unity虚拟键盘
        public void setinputH(string strValue)
        {
            try
            {
                Util.Log("InputH is " + strValue, true, false, "<color=#ffffff>");
                float fkey = 0.0f;
                // If parsing fails, fkey stays 0, so input such as "abc" sends 0 to panel_chat's
                // setinputh.
                float.TryParse(strValue, out fkey);
                Util.CallMethod("panel_chat", "setinputh", fkey);
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString(), true, false, "<color=#ffffff>");
            }
           
        }

        //设置剪贴板内容
        public void SetClipBoard(string str)
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, getlanguage fail!", true, false, "<color=#ffffff>");
                return;
            }
            try
            {
                // The text goes first and the activity second, unlike the getters, which pass only
                // the activity.
                curclass.CallStatic("setClipBoardText", str,curActivity);
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString(), true, false, "<color=#ffffff>");
            }
        }

        //获取剪贴板内容
        public string GetClipBoard()
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, getlanguage fail!", true, false, "<color=#ffffff>");
                return string.Empty;
            }
            try
            {
                // Returns whatever Java returns; an empty string signals a missing bridge or an
                // exception.
                return curclass.CallStatic<string>("getClipBoardText", curActivity);
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString(), true, false, "<color=#ffffff>");
            }
            return string.Empty;
        }

        //获取客户端内存使用
        public string GetMemory()
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, getlanguage fail!", true, false, "<color=#ffffff>");
                return string.Empty;
            }
            try
            {
                // The memory report is returned exactly as Java formats it.
                return curclass.CallStatic<string>("getCurPhoneMemInfo", curActivity);
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString(), true, false, "<color=#ffffff>");
            }
            return string.Empty;
        }

        public void LoginToServer()
        {
        }

        public void LoginOut()
        {
        }

        //退出
        public void ExitGame()
        {
            gamemager.QuitGame();
        }

        public string channelName()
        {
            return string.Empty;
        }

        public string channelVersion()
        {
            return string.Empty;
        }

        public int channelType()
        {
            return -1;
        }

        public void CreateNewAccount(long id, string strname, int serverid, int nGold)
        {
        }

        public void SetIsLogin(bool bValue)
        {
        }

        public void SetLogOutStatus(bool bValue)
        {
        }

        public void SetChangeStatus(bool bValue)
        {
        }

        public bool IsChangeAccount()
        {
            return false;
        }

        public void LoginGame(int nRoleLV)
        {
        }

        public void RoleLVUp(int nLV)
        {
        }

        public void EnterServer()
        {
        }

        public void LoginGameRole()
        {
        }

        /// <summary>
        /// Identifies the user to Helpshift with the cached ID and name, which may be empty strings
        /// if user data is not loaded yet.
        /// </summary>
        public void showFAQs()
        {
            if (_support == null)
                return;
            _support.setNameAndEmail(strUserID, strUserName);
            _support.showFAQs();
        }

        public void AutoShowFAQs()
        {

            if (_support == null)
                return;
            // Uses a fixed "1"/"guest" identity, so it does not depend on user data being loaded.
            _support.setNameAndEmail("1", "guest");
            _support.showFAQs();
        }

        public void InitFB()
        {
            // OnInitComplete only logs; OnHideUnity is given as the hide-Unity callback and has an
            // empty body.
            FB.Init(OnInitComplete, OnHideUnity);
        }

        public void LoginFB()
        {
            var perms = new List<string>() { "public_profile","email","user_friends"};
            // The login result goes only to HandleResult, which logs it and stores nothing.
            FB.LogInWithReadPermissions(perms, HandleResult);
        }

        private void OnInitComplete()
        {
            Util.Log("FB Init Success - Check log for details", true, false, "<color=#ffffff>");
        }

        private void OnHideUnity(bool isGameShown)
        {

        }

        /// <summary>
        /// Checks run in a fixed order: error, then cancellation, then a non-empty raw result, then
        /// an empty response.
        /// </summary>
        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                Util.Log("facebook is Null Response", true, false, "<color=#ffffff>");
                return;
            }

            if (!string.IsNullOrEmpty(result.Error))
            {
                Util.Log("facebook Error Response:" + result.Error, true, false, "<color=#ffffff>");
            }
            else if (result.Cancelled)
            {
                Util.Log("facebook Cancelled  Response:" + result.RawResult, true, false, "<color=#ffffff>");
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                Util.Log("facebook Success Response " + result.RawResult, true, false, "<color=#ffffff>");
            }
            else
            {
                Util.Log("facebook Empty Response", true, false, "<color=#ffffff>");
            }

        }

        public void BuyFromShop(string strBuy,int packageId, int count, string strPackageName, string strPriceBySDK, int nSDKPackID, long nReciveID)
        {
            if (SDKScr == null)
            {
                Util.Log("sdkscr is null", true, false, "<color=#ffffff>");
                return;
            }
            // The server ID comes from gamemager and the third argument is null; strBuy is passed
            // after count, so the channel component receives the arguments in a different order
            // from this method's parameters.
            SDKScr.ProcessBuy(gamemager.GetServerID(), packageId, null, count, strBuy,strPriceBySDK,nSDKPackID,nReciveID);
        }


        private string GetGCMRegID()
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, Get GCMRegID fail!", true, false, "<color=#ffffff>");
                return string.Empty;
            }
            // Both branches return an empty string.
            return string.Empty;
        }

        private void SetGCMDataToAnroid(string strURL)
        {
        }

        private string GetGCMServerURL()
        {
            return string.Empty;
        }

        public void SendMsgToServer()
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, start GCM fail!", true, false, "<color=#ffffff>");
                return;
            }
        }

        private void SendGCM()
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, start GCM fail!", true, false, "<color=#ffffff>");
                return;
            }
            try
            {
                string strGSMtoken = GetGCMRegID();
                // An empty token returns without cancelling the invoke, so a repeating SendGCM
                // would try again; a missing server URL cancels it instead.
                if (strGSMtoken == string.Empty)
                {
                    Util.Log("GCMRegistrationToken is null~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ in invoke", true, false, "<color=#ffffff>");
                    return;
                }
                string strGCMServerUrl = GetGCMServerURL();
                if (strGCMServerUrl == string.Empty || strGCMServerUrl == null)
                {
                    Util.Log("Get ServerURL Fail!!!!!!!!!!!!!!!! in invoke", true, false, "<color=#ffffff>");
                    if (base.IsInvoking("SendGCM"))
                    {
                        base.CancelInvoke("SendGCM");
                    }
                    return;
                }
                // The query string carries the registration token, the cached user ID and the
                // current server ID.
                string strSendURL = strGCMServerUrl + "/RegID?type=reg&RegID=" + strGSMtoken + "&UID=" + strUserID + "&zoneID=" + gamemager.GetServerID();
                // A WWW request starts when it is constructed and is not awaited here, so the next
                // log line runs without looking at any response.
                WWW uw = new WWW(strSendURL);
                Util.Log("send gcm to server success", true, false, "<color=#ffffff>");
                // Cancelled after one send so that a repeating invoke registers only once.
                if (base.IsInvoking("SendGCM"))
                {
                    base.CancelInvoke("SendGCM");
                }
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString(), true, false, "<color=#ffffff>");
            }
        }

        //设置账户ID
        public void SetAccountid(string strID)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                // The same ID becomes both the TalkingData account and the Bugly user ID, and only
                // when the flag is set.
                account = TDGAAccount.SetAccount(strID);
                BuglyAgent.SetUserId(strID);
            }
        }
        //成功进入游戏设置玩家等级
        public void SetLV(int nLV)
        {
            if (AppConst.bUseVelroZoSDK && account != null)
            {
                account.SetLevel(nLV);
            }
        }

        //请求购买时调用
        public void BeginPay(string strPackID,string strSku,double fCost,int nGold)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                // The currency is fixed to "USD" and the payment type to "Google", so fCost must
                // already be in US dollars.
                TDGAVirtualCurrency.OnChargeRequest(strPackID, strSku, fCost, "USD", nGold, "Google");
            }
        }
        //设置角色名字
        public void SetUserName(string strName)
        {
            if (AppConst.bUseVelroZoSDK && account != null)
            {
                account.SetAccountName(strName);
            }
        }
        //设置服务器
        public void SetServer(string strServer)
        {
            if (AppConst.bUseVelroZoSDK && account != null)
            {
                account.SetGameServer(strServer);
            }
        }

        //设置虚拟物品
        public void BuyItem(string strItem,int nCount,double fPrice)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAItem.OnPurchase(strItem, nCount, fPrice);
            }
        }
        //使用虚拟物品
        public void UseItem(string strItem,int nCount)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAItem.OnUse(strItem, nCount);
            }
        }

        //开始任务
        public void StartMission(string strID)
        {
            if (MissionStartList.Contains(strID))
                return;
            // The ID is recorded even when analytics is off, so it still counts as reported for
            // this session.
            MissionStartList.Add(strID);
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAMission.OnBegin(strID);
            }
        }
        //完成任务
        public void CompletedMission(string strID)
        {
            if (MissionCompleteList.Contains(strID))
                return;
            // Kept apart from the failure list, so one mission ID can be reported both as
            // completed and as failed.
            MissionCompleteList.Add(strID);
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAMission.OnCompleted(strID);
            }
        }
        //失败任务
        public void FailMission(string strID, string strCause)
        {
            if (MissionFailtList.Contains(strID))
                return;
            // strCause is sent only with the first failure of an ID; later causes for that ID are
            // dropped.
            MissionFailtList.Add(strID);
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAMission.OnFailed(strID, strCause);
            }
        }
    }

    //google orber data
    public class Productdata
    {
        /// <summary>
        /// Public fields with no checks or defaults, so any of them can be null when read.
        /// </summary>
        public string strJson;
        public string strToken;
        public string strSignature;
        public string strSku;
        public string strPackid;
        public string ToUser;
    }
}
