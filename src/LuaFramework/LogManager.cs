/*
 * Collects usage records as JSON text, Base64-encodes each one and queues it for a coroutine that
 * posts it as the "txt" form field to the log address. Records are only built after SetLogIP has
 * supplied the addresses and set bLoopSend. Boot milestones reported before that are held in
 * BootTimeList and flushed at that point, while online-time ticks from Awake are dropped until
 * then. All record builders share one StringBuilder and one queue, which the send loop drains on a
 * one-second cycle until OnDestroy clears the flag. Device details are also sent separately as
 * TalkingData events.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using LuaFramework;
using System.Text;

namespace LuaFramework
{
public class LogManager : Base
{
    /// <summary>
    /// Set by SetLogIP and cleared by OnDestroy. It both keeps the send loop running and lets
    /// AddDataToList and AddBootTime queue records directly.
    /// </summary>
    bool bLoopSend = false;
    string strLogIP = string.Empty;
    string strMyIP = string.Empty;
    /// <summary>
    /// Holds finished Base64 payloads in arrival order. SendLogToServer removes each one before
    /// posting it, so a payload whose every attempt fails is gone.
    /// </summary>
    Queue<string> MsgList = new Queue<string>();
    string userid = string.Empty;
    /// <summary>
    /// Reused by every record builder, so each use first resets Length to zero.
    /// </summary>
    System.Text.StringBuilder strBuild = new StringBuilder();
    /// <summary>
    /// Counts online-time ticks starting from 1; each tick stands for one five-minute interval.
    /// </summary>
    int nTime = 1;
    /// <summary>
    /// Maps a label to its info text. Add throws on a repeated label while entries are waiting
    /// here.
    /// </summary>
    Dictionary<string, string> BootTimeList = new Dictionary<string, string>();
    /// <summary>
    /// Built lazily on the first TalkingData event and then reused for every later event.
    /// </summary>
    Dictionary<string, object> DataList;

    string strUserId
    {
        get {
            // The user id is looked up only until a non-null value is found. If the lookup returns
            // null, the property returns an empty string and tries again on the next access.
            if (userid==string.Empty)
            {
                object strUserId = gamemager.GetUserDataByKey("id");
                if (strUserId!=null) 
                {
                    userid = Convert.ToString(strUserId);
                }
            }
            return userid;
        }
    }

    void Awake() {
        // The first tick fires after 1 second, then every 300 seconds (5 × 60).
        InvokeRepeating("SendUserOnLineTime",1,5* 60);
    }

    void SendUserOnLineTime() {
        if (AppConst.bLog==false|| AppConst.bUseVelroZoSDK==false)
        {
            return;
        }
        // Before SetLogIP runs, AddDataToList drops this record, but nTime still advances below.
        // The count therefore keeps measuring time since start.
        AddDataToList("onlinetime", nTime.ToString(), string.Empty);
        nTime++;
    }

    public void SetLogIP(string strIP, string strMeIP) {
        if (AppConst.bLog == false || AppConst.bUseVelroZoSDK == false)
        {
            return;
        }
        strMyIP = strMeIP;
        strLogIP = strIP;
        bLoopSend = true;
        // ToString on this builder is evaluated as the argument before AddDataToList clears the
        // builder for its own JSON, so the device text survives the reuse.
        strBuild.Length = 0;
        strBuild.Append("设备模型：" + SystemInfo.deviceModel);
        strBuild.Append(" 设备名称：" + SystemInfo.deviceName + " 设备类型：" + SystemInfo.deviceType);
        strBuild.Append(" 设备唯一标识符：" + SystemInfo.deviceUniqueIdentifier);
        strBuild.Append(" 显卡标识符：" + SystemInfo.graphicsDeviceID);
        strBuild.Append(" 显卡设备名称：" + SystemInfo.graphicsDeviceName);
        strBuild.Append(" 显卡厂商：" + SystemInfo.graphicsDeviceVendor);
        strBuild.Append(" 显卡厂商ID:" + SystemInfo.graphicsDeviceVendorID);
        strBuild.Append(" 显存（M）：" + SystemInfo.graphicsMemorySize);
        strBuild.Append(" 显卡像素填充率(百万像素/秒)，-1未知填充率：" + SystemInfo.graphicsPixelFillrate);
        strBuild.Append(" 显卡支持Shader层级：" + SystemInfo.graphicsShaderLevel);
        strBuild.Append(" 支持最大图片尺寸：" + SystemInfo.maxTextureSize);
        strBuild.Append(" npotSupport：" + SystemInfo.npotSupport);
        strBuild.Append(" 操作系统：" + SystemInfo.operatingSystem);
        strBuild.Append(" CPU处理核数：" + SystemInfo.processorCount);
        strBuild.Append(" CPU类型：" + SystemInfo.processorType);
        strBuild.Append(" 支持的渲染目标数量：" + SystemInfo.supportedRenderTargetCount);
        strBuild.Append(" supports3DTextures：" + SystemInfo.supports3DTextures);
        strBuild.Append(" 支持计算着色器：" + SystemInfo.supportsComputeShaders);
        strBuild.Append(" 支持图像特效：" + SystemInfo.supportsImageEffects);
        strBuild.Append(" supportsInstancing：" + SystemInfo.supportsInstancing);
        strBuild.Append(" supportsRenderTextures：" + SystemInfo.supportsRenderTextures);
        strBuild.Append(" supportsRenderToCubemap：" + SystemInfo.supportsRenderToCubemap);
        strBuild.Append(" supportsShadows：" + SystemInfo.supportsShadows);
        strBuild.Append(" supportsSparseTextures：" + SystemInfo.supportsSparseTextures);
        strBuild.Append(" supportsStencil：" + SystemInfo.supportsStencil);
        strBuild.Append(" supportsVertexPrograms：" + SystemInfo.supportsVertexPrograms);
        strBuild.Append(" supportsVibration：" + SystemInfo.supportsVibration);
        strBuild.Append(" 内存大小：" + SystemInfo.systemMemorySize);
        AddDataToList("device", strBuild.ToString(), "device");

        // Flushes milestones collected before logging started. Each one has an empty column, with
        // its label taken from the key.
        foreach (KeyValuePair<string, string> kv in BootTimeList) {
            AddDataToList(string.Empty,kv.Value,kv.Key);
        }
        BootTimeList.Clear();
        // Started only here, so nothing is posted until SetLogIP has given a log address.
        StartCoroutine(SendLogToServer());
    }

    IEnumerator SendLogToServer() {
        // Drains the whole queue, then waits one second before checking again. The loop ends once
        // bLoopSend is false.
        while (bLoopSend) {
            while (MsgList.Count>0)
            {
                string strMsg = MsgList.Dequeue();
                WWWForm form = new WWWForm();
                form.AddField("txt", strMsg);
                WWW w = new WWW(strLogIP, form);
                yield return w;
                // A failed first post gets up to three more attempts, so a message is posted at
                // most four times. After that it is dropped and the loop moves on to the next
                // message.
                if (w.error != null)
                {
                    w.Dispose();
                    int i = 0;
                    while (i<3)
                    {
                        WWWForm form1 = new WWWForm();
                        form1.AddField("txt", strMsg);
                        WWW w1 = new WWW(strLogIP, form1);
                        yield return w1;
                        if (w1.error==null)
                        {
                            w1.Dispose();
                            break;
                        }
                        w1.Dispose();
                        ++i;
                    }
                }
                else {
                    w.Dispose();
                }
            }
            // Yielding a one-second wait keeps an empty queue from being polled every frame.
            yield return new WaitForSeconds(1f);
        }
        yield return 0;
    }

    public void AddBootTime(string strlabel,string strInfo) {
        // Once logging is live, the milestone goes straight into the queue; otherwise it waits for
        // SetLogIP.
        if (bLoopSend)
        {
            AddDataToList(string.Empty, strInfo, strlabel);
        }
        else {
            BootTimeList.Add(strlabel,strInfo);
        }
    }

    public void AddTalkingDataGAEvent(string strEvent) {
        try
        {
            // The device values are read once, so every event carries the same dictionary.
            if (DataList==null)
            {
                DataList = new Dictionary<string, object>();
                DataList.Add("设备唯一标识符：", UnityEngine.SystemInfo.deviceUniqueIdentifier);
                DataList.Add("设备模型：", UnityEngine.SystemInfo.deviceModel);
                DataList.Add(" 设备名称：", UnityEngine.SystemInfo.deviceName);
                DataList.Add(" 设备类型：",  UnityEngine.SystemInfo.deviceType.ToString());
                DataList.Add(" 支持最大图片尺寸：", UnityEngine.SystemInfo.maxTextureSize.ToString());
                DataList.Add(" 操作系统：", UnityEngine.SystemInfo.operatingSystem);
                DataList.Add(" CPU处理核数：",  UnityEngine.SystemInfo.processorCount.ToString());
                DataList.Add(" CPU类型：", UnityEngine.SystemInfo.processorType);
                DataList.Add(" 显存（M）：", UnityEngine.SystemInfo.graphicsMemorySize.ToString());
                DataList.Add(" 总内存大小：", SDKMager.GetMemory());
                DataList.Add(" 可用内存：", UnityEngine.SystemInfo.processorType);
            }
            TalkingDataGA.OnEvent(strEvent,DataList);
        }
        catch (System.Exception ex)
        {
            // Any exception thrown while building the data or sending the event is logged instead
            // of propagating to the caller.
            Util.Log(ex.ToString(),true);
        }
    }

    /// <summary>
    /// Builds the same record as AddDataToList but does not check bLoopSend. It can therefore queue
    /// records before SetLogIP, and the send loop delivers them once it starts.
    /// </summary>
    public void AddDataToCache(string strCol, string strInfo, string strLable = "boot")
    {
        if (AppConst.bLog == false || AppConst.bUseVelroZoSDK == false)
        {
            return;
        }
        strBuild.Length = 0;
        strBuild.Append("{");
        strBuild.Append(SetKeyAndValue("ping", NetManager.PingValue.ToString("F2")) + ",");
        // Frame rate comes from the last frame time: a deltaTime of 0.02 gives 1 / 0.02 = 50.
        // Casting to int truncates the result, so 0.03 gives 33.
        strBuild.Append(SetKeyAndValue("fps", ((int)(1 / Time.deltaTime)).ToString()) + ",");
        strBuild.Append(SetKeyAndValue("udid", gamemager.MobileID) + ",");
        strBuild.Append(SetKeyAndValue("ip", strMyIP) + ",");
        strBuild.Append(SetKeyAndValue("userid", strUserId) + ",");
        strBuild.Append(SetKeyAndValue("version", AppConst.strGameVersion) + ",");
        strBuild.Append("\"msgs\":[{");
        strBuild.Append(SetKeyAndValue("tm", gamemager.GetCurServerTime().ToString()) + ",");
        strBuild.Append(SetKeyAndValue("col", strCol) + ",");
        strBuild.Append(SetKeyAndValue("str", strInfo) + ",");
        strBuild.Append(SetKeyAndValue("label", strLable) + "}]");
        strBuild.Append("}");
        // The JSON is encoded as UTF-8 and then Base64, so the posted form field is plain ASCII
        // even when the text holds non-ASCII labels.
        MsgList.Enqueue(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strBuild.ToString())));

    }

    public void AddDataToList(string strCol, string strInfo, string strLable) {
        // Records are dropped rather than held when logging is off or the send loop has not
        // started.
        if (bLoopSend == false || AppConst.bLog == false)
        {
            return;
        }
        strBuild.Length = 0;
        strBuild.Append("{");
        strBuild.Append(SetKeyAndValue("ping", NetManager.PingValue.ToString("F2")) + ",");
        strBuild.Append(SetKeyAndValue("fps", ((int)(1 / Time.deltaTime)).ToString())+",");
        strBuild.Append(SetKeyAndValue("udid", gamemager.MobileID) + ",");
        strBuild.Append(SetKeyAndValue("ip", strMyIP) + ",");
        strBuild.Append(SetKeyAndValue("userid", strUserId) + ",");
        strBuild.Append(SetKeyAndValue("version", AppConst.strGameVersion) + ",");
        strBuild.Append("\"msgs\":[{");
        strBuild.Append(SetKeyAndValue("tm", gamemager.GetCurServerTime().ToString()) + ",");
        strBuild.Append(SetKeyAndValue("col", strCol) + ",");
        strBuild.Append(SetKeyAndValue("str", strInfo) + ",");
        strBuild.Append(SetKeyAndValue("label", strLable) + "}]");
        strBuild.Append("}");
        MsgList.Enqueue(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strBuild.ToString())));
    }

    string SetKeyAndValue(string strKey, string strValue)
    {
        // Returns "key":"value" with quotes and backslashes in the value escaped. Callers join these
        // pieces with commas and braces to form the record.
        return "\"" + strKey + "\"" + ":" + "\"" + EscapeJson(strValue) + "\"";
    }

    private static string EscapeJson(string s)
    {
        if (s == null) return string.Empty;
        return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    private void OnDestroy()
    {
        // Clearing the flag first makes the send loop's condition false, and StopAllCoroutines
        // then ends any request the loop is waiting on.
        bLoopSend = false;
        StopAllCoroutines();
    }
}
}
