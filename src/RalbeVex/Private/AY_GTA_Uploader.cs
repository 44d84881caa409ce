/*
 * Queues analytics events in a JSON array, keeps that queue in a cache file and uploads it in
 * batches. UploadEvent records the base parameters and appends each event, Init reloads the saved
 * queue and schedules UploadLogList to run every interval, and install, open and close events are
 * also sent at once. Each event is keyed by its "s" value: requestBusyList holds keys already in
 * flight so neither path resends them, and an event leaves the queue only after a request carrying
 * it succeeds. WriteGtaLogList saves the queue only when it has changed.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using RalbeVex.Public;

namespace RalbeVex.Private
{
    public class AY_GTA_Uploader
    {
        private const string DEBUG_GTA = "debug_gta";
        private static bool baseParamsVerify = false;
    
        private static bool isDebug = false;

        private static bool logListUpdateFlag   = false;
        private static string logListFn         = "gta_log_list";
        private static string requestUrl        = string.Empty;
        private static JSONNode logList         = JSONNode.Parse("{}");
        private static JSONNode baseParams      = null;

        private static DateTime lastRequestTime = DateTime.MinValue;

        private static List<string> requestBusyList = new List<string>();
        private static int requestPerCount = 100;
        private static int requestPerSecond = 30;
        private static int requestFailCount = 0;

        // Mission: Init
        public static void Init()
        {
            if (AY_Data.GetInt(AY_Data.STR_SYS, DEBUG_GTA, 0) > 0) {
                isDebug = true;
            }

            InitRequestUrl();

            logList = ReadGtaLogList();

            // A negative iteration count repeats forever. The interval is read only here, so a
            // later gta_interval change affects just the throttle in UploadLogList.
            AY_Helper.PerformWithDelay(GetRequestIntervalSec(), () => { UploadLogList(); }, -1);
        }

        public static void SetDebug(bool debug) {
            isDebug = debug;
            // Persisting the flag lets Init restore it on the next start, and the URL is rebuilt
            // because debug mode uses a different path.
            AY_Data.SetInt(AY_Data.STR_SYS, DEBUG_GTA, debug ? 1 : 0 , true);
            InitRequestUrl();
        }

        // Mission: Upload Event
        public static bool UploadEvent(JSONNode baseParams, JSONNode rtParams)
        {
            SetBaseParams(baseParams);

            // A nonzero gta_disabled app parameter drops the event without queuing it and returns
            // false, though the base parameters were already recorded.
            if (AY_Data.GetInt("appparams", "gta_disabled", 0) != 0) {
                return false;
            }

            AddGtaLogList(rtParams);

            return true;
        }

        private static void AddGtaLogList(JSONNode rtParams)
        {
            if (rtParams == null) {
                return;
            }

            // Queuing comes before the immediate send, so a system event whose direct upload fails
            // is retried by the batch loop.
            logList.Add(rtParams);

            if (isDebug) {
                AY_Debug.Log ("AddGtaLogList: Add log list:\n" + rtParams.ToString());
            }
            logListUpdateFlag = true;

            if (rtParams["e"] != null) {
                string eventName = rtParams["e"].Value;
                if (eventName == "install" || eventName == "open" || eventName == "close") {
                    NetworkUploadSystemEvent(rtParams);
                }
            }
        }

        private static void InitRequestUrl()
        {
            // The host combines the target type and the aid setting, and debug mode changes only
            // the path. Since only Init and SetDebug call this, a new aid takes effect only then.
            int targetType = AY_Utils.GetTargetType();
            string aid = AY_Data.GetString("appcfg", "aid", string.Empty);
            if (isDebug) {
                requestUrl = string.Format ("https://t{0}{1}.tracker.example/t2/", targetType, aid);
            } else {
                requestUrl = string.Format ("https://t{0}{1}.tracker.example/t/", targetType, aid);
            }
        }

        // 存储和读取日志的一些方法
        private static JSONNode ReadGtaLogList() {
            JSONNode gtaLogList = null;
            string logListStr = AY_File.ReadFromFile(logListFn, Application.temporaryCachePath);
            if (!string.IsNullOrEmpty(logListStr)) {
                gtaLogList = JSONNode.Parse(logListStr);
            }

            // A missing or empty cache file, or a parse returning null, gives an empty array.
            if (gtaLogList == null) {
                gtaLogList = JSONNode.Parse("[]");
            }

            return gtaLogList;
        }

        private static int GetRequestIntervalSec()
        {
            return AY_Data.GetInt("appparams", "gta_interval", requestPerSecond);
        }

        private static JSONNode GetBaseParams()
        {
            // Reparsing gives a fresh copy, so NetworkUploadEvent can add events and cd without
            // touching the stored set. SetBaseParams must have run first.
            return JSONNode.Parse(baseParams.ToString());
        }

        private static bool CheckBaseParams(JSONNode baseParams)
        {
            foreach(JSONNode eachNode in baseParams.Childs) {
                if (eachNode == null || eachNode.Value == null || eachNode.Value == string.Empty || eachNode.AsInt == 0) {
                    return false;
                }
            }
            return true;
        }

        private static void SetBaseParams(JSONNode baseParams) {
            // The first base parameters stick. Later calls replace them only while the stored set
            // has failed CheckBaseParams, where any child with an empty value or an AsInt of 0
            // fails.
            if (AY_GTA_Uploader.baseParams == null || (!baseParamsVerify)) {
                baseParamsVerify = CheckBaseParams(baseParams);
                AY_GTA_Uploader.baseParams = JSONNode.Parse(baseParams.ToString());
            }
        }

        // 上传GTALOG
        private static void UploadLogList() {
            if (logList == null || logList.Count == 0) {
                return;
            }

            DateTime nowDateTime = System.DateTime.Now;
            // Each consecutive failure adds two intervals of backoff: with a 30 s interval and two
            // failures, the next batch waits until 30 + 120 = 150 s after the last attempt.
            int extraSec = GetRequestIntervalSec() * 2 * requestFailCount;
            if ((nowDateTime - lastRequestTime).TotalSeconds < GetRequestIntervalSec() + extraSec) {
                return;
            }
            lastRequestTime = nowDateTime;

            NetworkUploadLogList();
        }

        // Network Function
        private static void NetworkUploadLogList()
        {
            List<string> requestSendListMd5 = new List<string>();
            JSONNode logSendList = JSONNode.Parse("[]");

            int sendCount = 0;
            // A batch takes up to requestPerCount (100) events in queue order, skipping keys
            // already in flight.
            foreach(JSONNode item in logList.Childs)
            {
                if (sendCount >= requestPerCount) { break; }

                string md5 = item ["s"].Value;
                if(!requestBusyList.Contains(md5)) 
                {
                    requestBusyList.Add(md5);
                    requestSendListMd5.Add(md5);
                    logSendList.Add(item);
                    sendCount ++;
                }
            }
            if(logSendList.Count > 0)
            {
                NetworkUploadEvent(logSendList, (www) => {
                    if(isDebug) {
                        AY_Debug.Log("AY_GTA RESPONSE: \n" + www.text);
                    }
                    // On success the sent events leave the queue and the busy list, and the
                    // backoff resets. On failure they only leave the busy list, so they stay
                    // queued for a later batch and the failure count rises.
                    if(string.IsNullOrEmpty(www.error))
                    {
                        if(isDebug) {
                            AY_Debug.Log("AY_GTA RESPONSE OK");
                        }
                        RmvGtaLogList(requestSendListMd5);
                        RmvGtaBusyList(requestSendListMd5);
                        requestFailCount = 0;
                    } else {
                        if(isDebug) {
                            AY_Debug.Log("AY_GTA RESPONSE ERR: " + www.error);
                        }
                        RmvGtaBusyList(requestSendListMd5);
                        requestFailCount ++;
                    }
                });
            }
        }

        // 第一优先级上传GTALOG
        private static void NetworkUploadSystemEvent(JSONNode rtParams)
        {
            JSONNode logSendList = JSONNode.Parse("[]");
            logSendList.Add(rtParams);

            string md5 = rtParams["s"].Value;
            // If this key is already in flight nothing is sent. A failure here leaves the event
            // queued and does not change requestFailCount.
            if(!requestBusyList.Contains(md5))
            {
                requestBusyList.Add(md5);
                NetworkUploadEvent(logSendList, (www) => {
                    if(isDebug) {
                        AY_Debug.Log("RESPONSE: \n" + www.text);
                    }
                    if(string.IsNullOrEmpty(www.error))
                    {
                        if(isDebug) {
                            AY_Debug.Log("RESPONSE OK");
                        }
                        RmvGtaLogList(md5);
                        RmvGtaBusyList(md5);
                    } else {
                        if(isDebug) {
                            AY_Debug.Log("RESPONSE ERR: " + www.error);
                        }
                        RmvGtaBusyList(md5);
                    }
                });
            }
        }

        private static void NetworkUploadEvent(JSONNode eventParams, Action<WWW> networkListener = null)
        {
            // Each request posts, as one data form field, a copy of the base parameters with the
            // events under events and the value of AY_GTA.GetUtcDtSec under cd.
            JSONNode clientParams = GetBaseParams();
            clientParams["events"] = eventParams;
            clientParams["cd"].AsInt = AY_GTA.GetUtcDtSec();

            WWWForm form = new WWWForm();
            form.AddField("data", clientParams.ToString());
            if(isDebug) {
                AY_Debug.Log("network_upload_event\n" + clientParams.ToString());
            }
            AY_Helper.NetworkHelper(requestUrl, form, networkListener);
        }

        private static void RmvGtaLogList(string sign)
        {
            for(int i = 0; i < logList.Count; i ++)
            {
                JSONNode eachNode = logList [i];
                if(sign == eachNode["s"].Value)
                {
                    // Only the first match is removed, and the update flag is set even if nothing
                    // matched.
                    logList.Remove(i);
                    break;
                }
            }
            logListUpdateFlag = true;
        }

        private static void RmvGtaLogList(List<string> signs)
        {
            foreach (var eachSign in signs)
            {
                for(int i = 0; i < logList.Count; i ++)
                {
                    JSONNode eachNode = logList [i];
                    if(eachSign == eachNode["s"].Value)
                    {
                        logList.Remove(i);
                        break;
                    }
                }
            }
            logListUpdateFlag = true;
        }

        private static void RmvGtaBusyList(string sign)
        {
            requestBusyList.Remove(sign);
        }

        private static void RmvGtaBusyList(List<string> signs)
        {
            foreach (var eachSign in signs)
            {
                requestBusyList.Remove(eachSign);
            }
        }

        public static void WriteGtaLogList()
        {
            // Writes to the same cache file that ReadGtaLogList reads, and only after an add or
            // remove since the last write.
            if (logListUpdateFlag) {
                AY_File.WriteToFile(logListFn, Application.temporaryCachePath, logList.ToString(), false);
                logListUpdateFlag = false;
            }
        }
    }
}
