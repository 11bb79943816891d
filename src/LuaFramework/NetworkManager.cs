/*
 * Keeps one TCP connection to a game server: it connects, retries after a lost link, reads
 * incoming bytes every frame, sends queued messages one at a time and runs a heartbeat.
 * ConnectSever must run first, because Reconnect and StartReconnect reuse the SeverIP and IPType
 * it stores. Update polls the socket without blocking, copies each read into MsgList and calls the
 * global "gs_recv", and callers then take exact byte counts out through GetMsg. Outgoing bytes
 * queue in SendQueue, and MsgSend starts the next send only after sendCallback has marked the
 * previous one finished. SendHeartMsg and ReciveHeartMsg measure ping and track the last reply,
 * and a long silence leads to StartReconnect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System;
using LuaInterface;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace LuaFramework
{
    /// <summary>
    /// Reset returns most fields to the same defaults as their initializers, so a new field default
    /// has to be kept in step in both places.
    /// </summary>
    public class NetworkManager : Base
    {
        /// <summary>
        /// The only live socket. Every connect attempt replaces it and Closed sets it to null, and
        /// Update, MsgSend and SendMessage all test it before use.
        /// </summary>
        private Socket ClientSock = null;

        public float send_time_out_set = 5f;

        private float send_start_tm = 0.0f;
        /// <summary>
        /// The IP that ConnectSever last used, after its own overrides. CompareIP checks it against
        /// the selected IP.
        /// </summary>
        private string strSever = string.Empty;

        /// <summary>
        /// Gates reading in Update and queuing in SendMessage. It is set by a successful Reconnect
        /// wait or by connectCallback, and cleared by StopHeartMsg and Reset.
        /// </summary>
        private bool bNetwork_valiable = false;

        /// <summary>
        /// Received chunks in arrival order. GetMsg consumes them from the front, and
        /// CoverMsgToList and InsertMsg can put bytes back.
        /// </summary>
        private List<byte[]> MsgList = new List<byte[]>();
        /// <summary>
        /// Reused each frame for Socket.Select, which removes any socket that is not readable from
        /// the list.
        /// </summary>
        private ArrayList SocketList = new ArrayList();

        private Queue<byte[]> SendQueue = new Queue<byte[]>();
        /// <summary>
        /// True when no BeginSend is outstanding, so MsgSend keeps at most one send in flight.
        /// </summary>
        private bool bSendComplated = true;
        private IPEndPoint SeverIP = null;
        private AddressFamily IPType;
        private int nPort;
        private bool bReconnect = false;
        private int nReconnectTime = 0;
        /// <summary>
        /// Upper bound on attempts per StartReconnect run.
        /// </summary>
        private int nMaxReconnectTime = 3;

        /// <summary>
        /// Time of the last heartbeat reply, or of StartHeartMsg. SendHeartMsg compares it against
        /// fHeartRepeatTime.
        /// </summary>
        private float fHeartTime = 0;
        private float fHeartRepeatTime = 40;
        private float fCheckReconnectTime = 20;
        /// <summary>
        /// Raised when replies are overdue. ReciveHeartMsg clears it, and the 20 s timer in
        /// SendHeartMsg reconnects only if it is still set.
        /// </summary>
        private bool bCheckNoConnect = false;
        private float fStartConnectTime = 0;
        private float fPing = 0;
        private float fHeartSendTime = 0;
        private int n = 0;
        private bool bSelServer = false;

        private string strSelIp = string.Empty;
        /// <summary>
        /// Once set by a read, it stays true until SetReciveFlag(false), and Update calls "gs_recv"
        /// every frame while it holds.
        /// </summary>
        private bool bReciveFlag = false;

        /// <summary>
        /// The message most recently handed to BeginSend, kept so sendCallback can hex-dump it.
        /// </summary>
        private byte[] msg;

        public bool bReconnecting
        {
            get
            {
                return bReconnect;
            }
        }
 
        void Awake() 
        {
           
        }

        /// <summary>
        /// Starts the heartbeat at once and then repeats it every 20 s. Resetting fHeartTime makes
        /// the 40 s silence limit count from now.
        /// </summary>
        public void StartHeartMsg()
        {
            InvokeRepeating("SendHeartMsg", 0, 20);
            fHeartTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Resolves a host name with a blocking DNS lookup and returns the first address as text.
        /// It returns null when the list is empty or the lookup throws.
        /// </summary>
        public string ParseUrlToIp(string strUrl)
        {
            try
            {
                float begin = Time.realtimeSinceStartup;

                IPHostEntry hostInfo = Dns.GetHostEntry(strUrl);
         
                IPAddress[] address = hostInfo.AddressList;

                if (address != null && address.Length > 0)
                {
                    return address[0].ToString();
                }

                // The timing log is only reached when the lookup returns no addresses.
                Util.Log("time" + (Time.realtimeSinceStartup - begin).ToString());
            }
            catch (Exception e)
            {
                Util.Log(e.Message);
            }
            return null;
        }

        //通讯管理器，服务器连接测试重连
        public void TestReconnect()
        {
            bReconnect = true;
            CancelInvoke("SendHeartMsg");
            StartCoroutine(StartReconnect());
        }

        /// <summary>
        /// Clearing bNetwork_valiable also stops Update from reading and makes SendMessage refuse
        /// input until a connect succeeds again.
        /// </summary>
        public void StopHeartMsg()
        {
            CancelInvoke("SendHeartMsg");
            bNetwork_valiable = false;
        }

        public float PingValue
        {
            get
            {
                return fPing;
            }
        }

        /// <summary>
        /// Each tick records the send time for the ping and asks the global "SendHeart" to send.
        /// Example: last reply at 100 s and a tick at 141 s gives 41 &gt; 40, so the flag is raised
        /// and a 20 s timer starts. A reply before about 161 s logs OK, otherwise the reconnect
        /// starts. Every overdue tick schedules another timer.
        /// </summary>
        private void SendHeartMsg()
        {
            Util.Log("Heart Msg! " + n, true, false, "<color=#ff0000>");
            fHeartSendTime = Time.realtimeSinceStartup;
            Util.CallGlobalMethod("SendHeart");

            if (!bReconnect && Time.realtimeSinceStartup - fHeartTime > fHeartRepeatTime)
            {
                Util.Log("Check Is No Connect ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
                bCheckNoConnect = true;

                TimerManager.Add(fCheckReconnectTime, p => { 
                            if (bCheckNoConnect)
                            {
                                Util.Log("Check Connect False Reconnect ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
                                bCheckNoConnect = false;
                                bReconnect = true;
                                CancelInvoke("SendHeartMsg");
                                //这里要重连的
                                StartCoroutine(StartReconnect());
                            }
                            else
                            {
                                Util.Log("Check Connect OK ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
                            }
                   }, null);
            }
        }

        /// <summary>
        /// Ping is measured from the most recent heartbeat send, so a send at 200.00 s and a reply
        /// at 200.15 s gives fPing 0.15 s. The reply also clears the overdue flag.
        /// </summary>
        public void ReciveHeartMsg()
        {
            fPing = Time.realtimeSinceStartup - fHeartSendTime;
            fHeartTime = Time.realtimeSinceStartup;
            bCheckNoConnect = false;
            Util.Log("Recive Heart Msg! " + n, true, false, "<color=#ff0000>");
            n++;
        }

        public string strNewIP
        {
            get
            {
                return strSelIp;
            }
        }

        public string GetCurServerIP()
        {
            return strSever;
        }

        public bool IsSelSever()
        {
            return bSelServer;
        }

        public void SetIsSelServer(bool bValue)
        {
            bSelServer = bValue;
        }

        /// <summary>
        /// Stores the chosen IP. Only the ConnectSever, StartGame, LogFail and ChangeSever states
        /// switch at once through CompareIP. In other states ConnectSever picks the IP up later.
        /// </summary>
        public void SetNewSelIP(string strIP)
        {
            strSelIp = strIP;
            switch (gamemager.CurState)
            {
                case GameState.Game_CheckDB:
                    break;
                case GameState.Game_Update:
                    break;
                case GameState.Game_LoadLua:
                    break;
                case GameState.Game_ConnectSever:
                    CompareIP();
                    break;
                case GameState.Game_ReciveDataAndLoad:
                    break;
                case GameState.Game_StartGame:
                    CompareIP();
                    break;
                case GameState.Game_LogFail:
                    CompareIP();
                    break;
                case GameState.Game_ChangeSever:
                    CompareIP();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 对比服务器IP是否相同
        /// </summary>
        public bool CompareIP()
        {
            if (strSelIp == string.Empty)
            {
                return true;
            }
            if (this.strSever != strSelIp)
            {
                Util.Log("SelServer " + strSelIp, true, false, "<color=#ff0000>");
                gamemager.SetServerIp(strSelIp);
                gamemager.ResetGame();

                Util.CallGlobalMethod("ReSetGame");

                gamemager.SetCurGameState(8);

                ConnectSever(strSelIp, 2016);
                gamemager.SetServerIp(strSelIp);
                return false;
            }
            return true;
        }

        //收获数据
        private void Harvest()
        {
            Util.CallGlobalMethod("harvest_res");
        }

        /// <summary>
        /// 链接服务器
        /// </summary>
        public void ConnectSever(string strIP, int Port)
        {
            if (strSelIp != string.Empty && strSelIp != strIP)
            {
                strIP = strSelIp;
                gamemager.SetServerIp(strSelIp);
            }

            Logmager.AddDataToList("boot", "connectgameserver", "boot");

			if (gamemager.bDevelopMode && gamemager.strTestIP != null && gamemager.strTestIP != string.Empty)
	        {
				Port = gamemager.nTestPort;
				strIP = gamemager.strTestIP;
	        }

            string strHost;
            CompatibilityIP.GetIpType(strIP, Convert.ToString(Port), out strHost, out IPType);

            // IPAddress.Parse throws if strHost is not a literal address.
            IPAddress ipAddress = IPAddress.Parse(strHost);

            SeverIP = new IPEndPoint(ipAddress, Port);
             
            Reconnect();

            // Stored after the attempt whatever its outcome, so CompareIP sees this IP even when
            // the connect failed.
            strSever = strIP;
            nPort = Port;

            UpdateMager.RefreshProcess(84, 100);
        }

        public static bool IsLocalIPV4()
        {
            return GetLocalIPType() == AddressFamily.InterNetwork;
        }

        /// <summary>
        /// Returns InterNetworkV6 if any local address is IPv6. It returns InterNetwork otherwise,
        /// including when the host has no addresses.
        /// </summary>
        public static AddressFamily GetLocalIPType()
        {
            IPAddress[] ipaddresses = Dns.GetHostAddresses(Dns.GetHostName()); //获取本机ip地址
            foreach (IPAddress ip in ipaddresses)
            {
                if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    return AddressFamily.InterNetworkV6;
                }
            }
            return AddressFamily.InterNetwork;
        }

        //重连
        public bool Reconnect(int nWaitTime = 10000, bool bWait = true)
        {
            if (ClientSock != null)
            {
                ClientSock.Close();
            }
            ClientSock = null;

            ClientSock = new Socket(IPType, SocketType.Stream, ProtocolType.Tcp);

            var connect = ClientSock.BeginConnect(SeverIP, new AsyncCallback(connectCallback), ClientSock);
            Util.Log("connectIP:" + SeverIP.ToString());
            if (gamemager.IpText != null)
            {
                gamemager.IpText.text = SeverIP.ToString();
            }

            // The parent of the IP label is shown only when the endpoint text contains "192".
            if (SeverIP.ToString().IndexOf("192") != -1 && gamemager.IpText != null)
            {
                gamemager.IpText.transform.parent.gameObject.SetActive(true);
            }

            bool success = false;
            success = connect.AsyncWaitHandle.WaitOne(nWaitTime, bWait) && ClientSock.Connected;
            bNetwork_valiable = success;
 
            if (!success)
            {
                Util.Log("connect Time out");
                gamemager.LocalBox.OPenMsg("Connect Server Fail", MsgType.Type_ConnectFail);
            }

            return success;
        }

        public void SetIsReconnect(bool bValue)
        {
            bReconnect = bValue;
        }
        //开始重连
        public IEnumerator StartReconnect()
        {
            Util.CallMethod("chat_main", "RemoveAllData");

            bReconnect = true;
            // Yields one frame before the attempts start.
            yield return 1;
            nReconnectTime = 0;

            gamemager.WaitObj.ShowReconnectWait();

            if (ClientSock != null)
            {
                ClientSock.Close();
            }
            ClientSock = null;
            // Clearing the queue keeps messages meant for the old connection off the new one.
            SendQueue.Clear();

            // SetIsReconnect(false) from elsewhere ends the loop before the next attempt.
            while (bReconnect && nReconnectTime < nMaxReconnectTime)
            { 
                Util.Log("The " + nReconnectTime + "  time");
                nReconnectTime++;
                if (ClientSock != null)
                {
                    ClientSock.Close();
                }
                ClientSock = new Socket(IPType,
                                        SocketType.Stream, ProtocolType.Tcp);

                var connect = ClientSock.BeginConnect(SeverIP, new AsyncCallback(connectCallback), ClientSock);
                Util.Log("connectIP:" + SeverIP.ToString());
  
                if (gamemager.IpText != null)
                {
                    gamemager.IpText.text = SeverIP.ToString();
                }
                fStartConnectTime = Time.time;

                yield return new WaitForSeconds(10);
                if (ClientSock != null && ClientSock.Connected)
                {
                    gamemager.WaitObj.HideReconectWait();
                    yield break;
                }
            }
            bReconnect = false;
            gamemager.WaitObj.HideReconectWait();

            Util.CallGlobalMethod("call_message_box", new object[] { "net_work_error", 10053 });
        }
 

        //链接通知
        private void connectCallback(IAsyncResult asyncConnect)
        {
            try
            {
                ((Socket)asyncConnect.AsyncState).EndConnect(asyncConnect);
            }
            catch (Exception e)
            {
                Util.Log("connect error:" + e.Message);
                return;
            }
            bNetwork_valiable = true;
            bSendComplated = true;
            Util.Log("connectSuccess",false);
        }

        public void SetReciveFlag(bool bFlag)
        {
            bReciveFlag = bFlag;
        }

        private int nLoopCount = 0;

        /// <summary>
        /// Runs every frame. Select with a 0 timeout polls without blocking, so a read happens only
        /// when data or a close is pending. A 0-byte read means the peer closed, and a
        /// SocketException also closes. In that case Size stays -1, so the null-data log runs as
        /// well. After Closed, ClientSock is null and later frames return early.
        /// </summary>
        void Update() 
        {
            if (!bNetwork_valiable)
                return;

            if (ClientSock == null || !ClientSock.Connected)
            {
                return;
            }
            SocketList.Clear();
            SocketList.Add(ClientSock);

            Socket.Select(SocketList, null, null, 0);

            for (int i = 0; i < SocketList.Count; i++)
            {
                int Size = -1;
                try
                {
                    // The shared 4096-byte buffer is reused, so each read is copied out before the
                    // next one.
                    Size = ((Socket)SocketList[i]).Receive(bytes);
                }
                catch (SocketException e)
                {
                    Util.Log("Socket Exception:" + e);

                    if (e.ErrorCode == 10054)
                    {
                        Util.Log("server disconnected.");
                    }

                    if (e.ErrorCode == 10053)
                    {
                        Util.Log("ConnectionAborted.", true, false, "<color=#ff0000>");
                    }

                    Closed();
                }
                catch (Exception e)
                {
                    Util.Log("Socket Exception:" + e.Message, true, false, "<color=#ff0000>");
                }

                if (Size > 0)
                {
                    byte[] tmp = new byte[Size];
                    Array.Copy(bytes, 0, tmp, 0, Size);
                    
                    MsgList.Add(tmp);

                    bReciveFlag = true;
                }
                else
                {
                    Util.Log("ReciveData is null");
                    if (Size == 0)
                    {
                        Closed();
                    }
                }
            }

            if(bReciveFlag)
            {
                CallMethod("gs_recv");
            }

            // Called last, so at most one send starts per frame.
            MsgSend();
        }
 

        /// <summary>
        /// Takes the next message only when no send is pending. If BeginSend returns null, the slot
        /// is freed for the next queued message.
        /// </summary>
        void MsgSend()
        {
            if (SendQueue.Count <= 0)
                return;

            try
            {

                if (bSendComplated && ClientSock != null)
                {
                    byte[] tmpMsg = SendQueue.Dequeue();

                    msg = tmpMsg;

                    bSendComplated = false;

                    send_start_tm = Time.time;
                    SocketError Err;
                    var re = ClientSock.BeginSend(tmpMsg, 0, tmpMsg.Length, SocketFlags.None, out Err, new AsyncCallback(sendCallback), ClientSock); 
                    if (re == null)
                    {
                        bSendComplated = true;
                    }
                }
            }
            catch (SocketException)
            {
                bSendComplated = true;
                Util.Log("send message error");
            }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        public void SendMessage(byte[] SendMsg)
        {
            if (ClientSock == null || !ClientSock.Connected || !bNetwork_valiable)
            {
                Util.Log("Socket Not Connected");
                return;
            }

            SendQueue.Enqueue(SendMsg);
        }

        StringBuilder sendoutinfo = new StringBuilder();

        //发送通知
        void sendCallback(IAsyncResult asyncSend)
        {
            try
            {
                int bytesSend = ((Socket)asyncSend.AsyncState).EndSend(asyncSend);
            }
            catch (Exception e)
            {
                Util.Log("send message error:" + e.Message);
            }
            bSendComplated = true;
            if (!AppConst.bPostInfoToServer)
            {
                return;
            }
            sendoutinfo.Length = 0;

            if (msg != null && msg.Length != 0)
            {
                foreach (byte b1 in msg)
                {
                    sendoutinfo.Append(string.Format("{0:X2}", b1));
                }
            }
            Debug.Log("Send:" + sendoutinfo.ToString());
        }

        //关闭通讯
        public void Closed()
        {

            if (ClientSock != null)
            {
                ClientSock.Close();
                ClientSock = null;
            }
        } 

        /// <summary>
        /// Largest number of bytes a single Receive in Update can return.
        /// </summary>
        private byte[] bytes = new byte[4096];

        private int GetTotalLen()
        {
            int nTotalLen = 0;
            for (int i = 0; i < MsgList.Count; i++)
            {
                nTotalLen += MsgList[i].Length;
            }
            return nTotalLen;
        }

	    // 获取指定长度数据,无数据则返回null
        public byte[] GetMsg(int nLen)
        {
            lock (MsgList)
            {

                int nLenRecv = GetTotalLen();
                if (nLenRecv < nLen)
                    return null;

                byte[] tmpMsg = new byte[nLen];

                nLenRecv = 0;

                for (int i = 0; i < MsgList.Count; i++)
                {
                    byte[] stuRecvData = MsgList[i];

                    if (stuRecvData == null)
                    {
                        // The i-- keeps the loop on the element that moved into this index.
                        MsgList.RemoveAt(i--);
                        continue;
                    }

                    int nTemp = nLen - nLenRecv;
                    if (stuRecvData.Length < nTemp)
                    {
                        Array.Copy(stuRecvData, 0, tmpMsg, nLenRecv, stuRecvData.Length);
                        nLenRecv += stuRecvData.Length;
                        MsgList.RemoveAt(i--);
                    }
                    else
                    {
                        Array.Copy(stuRecvData, 0, tmpMsg, nLenRecv, nTemp);
                        byte[] stuTempData = new byte[stuRecvData.Length - nTemp];
                        Array.Copy(stuRecvData, nTemp, stuTempData, 0, stuRecvData.Length - nTemp);
                        stuRecvData = null;
                        MsgList[i] = null;
                        MsgList[i] = stuTempData;
                        break;
                    }
                }
                return tmpMsg;
            }
        }

        /// <summary>
        /// Replaces the entry at nIndex if it exists. Otherwise it appends, and nIndex is ignored.
        /// </summary>
        public void CoverMsgToList(byte[] msg, int nIndex = 0)
        {
            if (MsgList.Count > nIndex)
            {
                MsgList[nIndex] = msg;
            }
            else
            {
                MsgList.Add(msg);
            }

        }

        /// <summary>
        /// Puts bytes at nIndex so they are consumed before later chunks. Null is ignored.
        /// </summary>
        public void InsertMsg(byte[] Msg, int nInddex = 0)
        {
            if (Msg == null)
                return;
            MsgList.Insert(nInddex, Msg);
        }

        /// <summary>
        /// The global method gets two arguments: the function name and the args array packed as one
        /// element.
        /// </summary>
        public object[] CallMethod(string func, params object[] args)
        {
            return Util.CallGlobalMethod(func, new object[] { func, args });
        }

        void OnDestroy() 
        {
            Closed();
        }

        /// <summary>
        /// Closes the socket and restores the defaults. strSelIp, bSelServer, IPType, fPing, n and
        /// bReciveFlag keep their values, and the heartbeat invoke is not cancelled.
        /// </summary>
        public override void Reset()
        {
            //---- 初始化 ------ 
            OnDestroy();
            ClientSock = null;
            SocketList = new ArrayList(); ;
            MsgList.Clear();
            SendQueue = new Queue<byte[]>();
            bSendComplated = true;
            
            send_start_tm = 0.0f;
            send_time_out_set = 5f;

            bNetwork_valiable = false;
            SeverIP = null;
            strSever = string.Empty;

            nPort = 0;
            bReconnect = false; 
            nReconnectTime = 0;
            nMaxReconnectTime = 3;

            fHeartTime = 0;
            fHeartRepeatTime = 40;
            fCheckReconnectTime = 20;
            bCheckNoConnect = false;
            fStartConnectTime = 0;
            nLoopCount = 0;
            msg = null;
            sendoutinfo = new StringBuilder();
        }

        class MsgBuf
        { 
            public byte[] Msg;
            public int nLen;
        }
    }
}
