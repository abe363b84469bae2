/*
 * Starts attribution at app launch and keeps the install's status and media source, saved in
 * PlayerPrefs so that later starts have them before the conversion data arrives.
 */
using System.Collections.Generic;
using AppsFlyerSDK;
using Newtonsoft.Json;
using UnityEngine;

public class AppsFlyerTrackerCallbacks : MonoBehaviour, IAppsFlyerConversionData
{
    public static AppsFlyerTrackerCallbacks instance;

    public string afStatus;
    public string afMediaSource;

    void Awake()
    {
        // Only the first component to wake fills the static and loads the saved values; a later
        // copy keeps null fields and cannot be reached through instance.
        if (instance == null)
        {
            instance = this;
            afStatus = PlayerPrefs.GetString(CommonKeyDefine.kUDKAppsflyerStatus, string.Empty);
            afMediaSource = PlayerPrefs.GetString(CommonKeyDefine.kUDKAppsflyerMedia, string.Empty);
        }
    }

    public void OnAppLaunch()
    {
        // Passing this as the listener sends the conversion result back into
        // onConversionDataSuccess below.
        AppsFlyer.initSDK(CommonKeyDefine.appsFlyerDevKey, CommonKeyDefine.iosAppId, this);
        AppsFlyer.startSDK();
    }

    public void onConversionDataSuccess(string conversionData)
    {
        Debug.Log("ConversionData: " + conversionData);
        // A payload that is not a JSON object makes DeserializeObject throw here, before either
        // field or PlayerPrefs is changed.
        Dictionary<string, object> data = JsonConvert.DeserializeObject<Dictionary<string, object>>(conversionData);
        object value;
        // A missing key or a JSON null gives an empty string; for example {"af_status":"Organic"}
        // gives afStatus "Organic" and afMediaSource "", and both overwrite the saved values.
        afStatus = data.TryGetValue("af_status", out value) && value != null ? value.ToString() : string.Empty;
        afMediaSource = data.TryGetValue("media_source", out value) && value != null ? value.ToString() : string.Empty;
        PlayerPrefs.SetString(CommonKeyDefine.kUDKAppsflyerStatus, afStatus);
        PlayerPrefs.SetString(CommonKeyDefine.kUDKAppsflyerMedia, afMediaSource);
        PlayerPrefs.Save();
    }
}
