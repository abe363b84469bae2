/*
 * Stand-in for the attribution SDK (AppsFlyerSDK). startSDK hands the install's conversion data to
 * the object given to initSDK. Setting (environment variable): CONVERSION_DATA, its JSON, e.g.
 * {"af_status":"Non-organic","media_source":"ads"}; unset, an organic install with no media source.
 */
using System;
using UnityEngine;

namespace AppsFlyerSDK
{
    public interface IAppsFlyerConversionData
    {
        void onConversionDataSuccess(string conversionData);
    }

    public static class AppsFlyer
    {
        private static IAppsFlyerConversionData conversionDataListener;

        public static void initSDK(string devKey, string appID, MonoBehaviour gameObject)
        {
            Debug.Log("AppsFlyer.initSDK " + devKey + " " + appID);
            conversionDataListener = gameObject as IAppsFlyerConversionData;
        }

        public static void startSDK()
        {
            string conversionData = Environment.GetEnvironmentVariable("CONVERSION_DATA");
            if (conversionDataListener != null)
            {
                conversionDataListener.onConversionDataSuccess(string.IsNullOrEmpty(conversionData) ? "{\"af_status\":\"Organic\"}" : conversionData);
            }
        }
    }
}
