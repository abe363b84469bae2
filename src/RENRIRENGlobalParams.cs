/*
 * Holds the app's remote configuration as a singleton. InitData fills data either from a saved
 * JSON file or from the ResponseDataObj defaults, and UpdateParams later fetches fresh values over
 * HTTP. A successful response is written onto responseObj, merged field by field into data, and
 * saved back to the same file. After every finished request, whether it succeeded or failed, the
 * optional completion, RENRIRENPurchaser.instance.Init and OnGetGlobalFinish are called in that
 * order. The isRequesting flag stops a second request from starting while one is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class RENRIRENGlobalParams : MonoBehaviour {
    public static RENRIRENGlobalParams instance;
    public static bool isFirstIn = true;
    
    /// <summary>
    /// Shape of the locally saved configuration; JsonUtility writes and reads it under these
    /// camel-case field names.
    /// </summary>
    [Serializable]
    public class GlobalParamsObj
    {
        public int version;
        public string ms;
        public bool fv;

        public int scType;
        public string[] sc = new string[] {};
        
        public string vipProductId;
        public string vipPrice;
        public string vipLasttime;
        
        public string vipMonthProductId;
        public string vipMonthPrice;
        public string vipMonthLasttime;
        
        public string vipYearProductId;
        public string vipYearPrice;
        public string vipYearPerMonthPrice;
        public string vipYearLasttime;
        
        public string vipQlProductId;

        public string mainVipType;

        public bool xsClose;
        public bool xsPrice;
        public bool xsInfo;

        public bool haveLocalData;
    }

    /// <summary>
    /// Shape of the server payload under "data". On first launch, when no saved file exists, its
    /// initializers supply the starting values.
    /// </summary>
    [Serializable]
    public class ResponseDataObj
    {
        public int version;
        public bool fv;
        public string ms = CommonKeyDefine.msSH;
        public string[] sc = new string[] {};
        public int sc_type = 1;
        public string vip_product_id = CommonKeyDefine.kVipProductId;
        public string vip_price = CommonKeyDefine.kVipPrice;
        public string vip_lasttime = CommonKeyDefine.kVipLasttime;
        public string vip_month_product_id = CommonKeyDefine.kVipMonthProductId;
        public string vip_month_price = CommonKeyDefine.kVipMonthPrice;
        public string vip_month_lasttime = CommonKeyDefine.kVipMonthLasttime;
        public string vip_year_product_id = CommonKeyDefine.kVipYearProductId;
        public string vip_year_price = CommonKeyDefine.kVipYearPrice;
        public string vip_year_per_month_price = CommonKeyDefine.kVipYearPerMonthPrice;
        public string vip_year_lasttime = CommonKeyDefine.kVipYearLasttime;
        public string vip_ql_product_id = CommonKeyDefine.kVipProductId;
        public string main_vip_type = "year";
        public bool xs_close = true;
        public bool xs_price = true;
        public bool xs_info = true;
    } 
    
    [Serializable]
    public class ResponseObj
    {
        public ResponseDataObj data;
    }
    
    public GlobalParamsObj data;
    /// <summary>
    /// responseObj is reused for every response rather than rebuilt.
    /// </summary>
    public ResponseObj responseObj;

    /// <summary>
    /// Set while a request coroutine runs. UpdateParamsCoroutine returns at once while it is set,
    /// so overlapping calls are dropped along with their completion callbacks.
    /// </summary>
    public bool isRequesting = false;
    
    private void Awake()
    {
        // Only the first instance registers and runs InitData; any later copy skips both.
        if (instance == null)
        {
            instance = this;
            instance.InitData();
        }
    }

    void Start()
    {
        
    }

    public void UpdateParams()
    {
        StartCoroutine(UpdateParamsCoroutine());
    }

    public void UpdateParams(Action completion)
    {
        StartCoroutine(UpdateParamsCoroutine(completion));
    }

    public bool HaveLocal()
    {
        if (File.Exists(Application.persistentDataPath + CommonKeyDefine.GlobalLocalPath))
        {
            return true;
        }

        return false;
    }

    IEnumerator UpdateParamsCoroutine(Action completion = null)
    {
        if (isRequesting)
            yield break;

        Debug.Log("Update Params");

        isRequesting = true;

        // The query carries the current ms value, a flag chosen by whether the attribution status
        // is "Non-organic", and the URL-escaped media source. Both attribution reads need
        // AppsFlyerTrackerCallbacks.instance to be set.
        var url = String.Format("{0}/v1/zhipei/juquan?ms={1}&aq={2}&media={3}", "https://api.puzzleapp.example", instance.data.ms, AppsFlyerTrackerCallbacks.instance.afStatus == "Non-organic" ? "fou" : "shi", Uri.EscapeDataString(AppsFlyerTrackerCallbacks.instance.afMediaSource));
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            Debug.Log("GET " + url);
            Debug.Log("User-Agent " + CommonKeyDefine.kUserAgent);
            www.timeout = CommonKeyDefine.kTimeOut;
            www.SetRequestHeader("User-Agent", CommonKeyDefine.kUserAgent);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("Update Params Error: " + www.error);
                // On failure nothing is written to disk. An unset ms falls back to msSH in memory
                // only, and because SaveResult fills ms only when it is empty, a later successful
                // response will not replace it.
                if (string.IsNullOrEmpty(data.ms))
                {
                    data.ms = CommonKeyDefine.msSH;
                }
            }
            else
            {
                Debug.Log("Response: " + www.downloadHandler.text);
                SaveResult(www.downloadHandler.text);
            }

            // Runs for both outcomes, before the purchaser is initialized.
            if (completion != null)
            {
                completion();
            }

            RENRIRENPurchaser.instance.Init();
            if (OLFXIOSManager.Instance.OnGetGlobalFinish != null)
            {
                OLFXIOSManager.Instance.OnGetGlobalFinish();
            }

            // Cleared only after the callbacks, so a request started from inside one of them is
            // dropped.
            isRequesting = false;
        }
    }

    void InitData()
    {
        Debug.Log("GlobalParams initData");
        // responseObj is built with defaults first, so SaveResult always has an object to write
        // onto.
        responseObj = new ResponseObj()
        {
            data = new ResponseDataObj()
        };
        if (File.Exists(Application.persistentDataPath + CommonKeyDefine.GlobalLocalPath))
        {
            string json = File.ReadAllText(Application.persistentDataPath + CommonKeyDefine.GlobalLocalPath);

            // A saved file replaces data entirely and no ResponseDataObj defaults are applied.
            // RENRIRENPurchaser.instance must already exist, because Init is called here during
            // Awake.
            instance.data = JsonUtility.FromJson<GlobalParamsObj>(json);

            RENRIRENPurchaser.instance.Init();
        }
        else
        {
            instance.data = new GlobalParamsObj();
            // With no saved file, data starts from the ResponseDataObj defaults and nothing is
            // saved yet. ms is not among the copied fields, so it stays empty until a request
            // finishes.
            FromJsonObjOverWriteInstance(responseObj.data);
        }
    }

    void SaveResult(string result)
    {
        // The response JSON is written onto the existing responseObj and then merged into data.
        JsonUtility.FromJsonOverwrite(result, responseObj);
        FromJsonObjOverWriteInstance(responseObj.data);
        // ms from the server is used only when none is stored, so the first value received is kept
        // across later responses and launches.
        if (string.IsNullOrEmpty(instance.data.ms))
        {
            instance.data.ms = responseObj.data.ms;
        }
        SaveData();
    }

    void SaveData()
    {
        // Overwrites the file with the whole of data.
        File.WriteAllText(Application.persistentDataPath + CommonKeyDefine.GlobalLocalPath, JsonUtility.ToJson(instance.data));
    }

    void FromJsonObjOverWriteInstance(ResponseDataObj dataObj)
    {
        // fv, sc, scType, mainVipType and the three xs flags are copied as received. Each VIP
        // string is copied only when non-empty; for example, a response with vip_price "" keeps
        // the previously stored vipPrice.
        instance.data.fv = dataObj.fv;
        
        instance.data.sc = dataObj.sc;
        instance.data.scType = dataObj.sc_type;
        
        if (!string.IsNullOrEmpty(dataObj.vip_product_id))
            instance.data.vipProductId = dataObj.vip_product_id;
        if (!string.IsNullOrEmpty(dataObj.vip_price))
            instance.data.vipPrice = dataObj.vip_price;
        if (!string.IsNullOrEmpty(dataObj.vip_lasttime))
            instance.data.vipLasttime = dataObj.vip_lasttime;
        
        if (!string.IsNullOrEmpty(dataObj.vip_month_product_id))
            instance.data.vipMonthProductId = dataObj.vip_month_product_id;
        if (!string.IsNullOrEmpty(dataObj.vip_month_price))
            instance.data.vipMonthPrice = dataObj.vip_month_price;
        if (!string.IsNullOrEmpty(dataObj.vip_month_lasttime))
            instance.data.vipMonthLasttime = dataObj.vip_month_lasttime;
        
        if (!string.IsNullOrEmpty(dataObj.vip_year_product_id))
            instance.data.vipYearProductId = dataObj.vip_year_product_id;
        if (!string.IsNullOrEmpty(dataObj.vip_year_price))
            instance.data.vipYearPrice = dataObj.vip_year_price;
        if (!string.IsNullOrEmpty(dataObj.vip_year_per_month_price))
            instance.data.vipYearPerMonthPrice = dataObj.vip_year_per_month_price;
        if (!string.IsNullOrEmpty(dataObj.vip_year_lasttime))
            instance.data.vipYearLasttime = dataObj.vip_year_lasttime;
        
        if (!string.IsNullOrEmpty(dataObj.vip_ql_product_id))
            instance.data.vipQlProductId = dataObj.vip_ql_product_id;
        
        instance.data.mainVipType = dataObj.main_vip_type;

        instance.data.xsClose = dataObj.xs_close;
        instance.data.xsPrice = dataObj.xs_price;
        instance.data.xsInfo = dataObj.xs_info;
    }

    public static bool ShowInFirstView()
    {
        return instance.data.fv;
    }

    /// <summary>
    /// While ms is still empty, both this check and IsQlMs return false.
    /// </summary>
    public static bool IsShMs()
    {
        return instance.data.ms == CommonKeyDefine.msSH;
    }

    public static bool IsQlMs()
    {
        return instance.data.ms == CommonKeyDefine.msQL;
    }
}
