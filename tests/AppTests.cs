/*
 * Device identity, the lasting manager, app launch and the home screen state.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class AppTests : SceneTest
{
    [Fact]
    public void DeviceIdentityAndAdvertisingId()
    {
        Start();
        // The expected hash is the MD5 of the device identifier's UTF-8 bytes; Convert.ToHexString
        // gives 32 uppercase hex characters, which is also the form the kDeviceMd5 pattern below
        // checks.
        string md5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier)));
        Assert.Equal("android/" + Application.productName + "/YOUR_IOS_APP_ID/" + Application.version + "/" + md5, CommonKeyDefine.kUserAgent);
        Assert.Matches("^[0-9A-F]{32}$", CommonKeyDefine.kDeviceMd5);
        // The SceneTest constructor clears ADVERTISING_ID and Start resets kIDFA, so with no
        // variable set the advertising id stays empty.
        Assert.Equal(string.Empty, CommonKeyDefine.kIDFA);

        // Setting the variable and then starting again shows that the id is read at start.
        Environment.SetEnvironmentVariable("ADVERTISING_ID", "ad-1234");
        Start();
        Assert.Equal("ad-1234", CommonKeyDefine.kIDFA);
    }

    [Fact]
    public void LaterCopyOfTheManagerDestroysItsGameObject()
    {
        Start();
        CommonBaseManager first = CommonBaseManager.Instance;
        // A second Managers object is built after start, so the CommonBaseManager added to it is
        // the later copy.
        GameObject copy = new GameObject("Managers");
        copy.AddComponent<CommonBaseManager>();
        // The variable still holds its reference, so comparing it to null checks that the copy's
        // GameObject was destroyed, while the first instance stays the live singleton.
        Assert.True(copy == null);
        Assert.True(CommonBaseManager.Instance == first && first);
    }

    [Fact]
    public void LaunchStartsAttributionFacebookAndParams()
    {
        // With a non-organic status and the media source "ads", the params query should carry
        // media=ads, and the status should be saved in PlayerPrefs.
        Environment.SetEnvironmentVariable("CONVERSION_DATA", "{\"af_status\":\"Non-organic\",\"media_source\":\"ads\"}");
        StartServer("{\"data\":{}}");
        Start();
        // The wait lets the request be sent and logged before the log is searched for the query
        // line.
        RunUntilParamsArrive();
        Assert.Contains("FB.Init", log.ToString());
        Assert.Contains("query: ?ms=&aq=fou&media=ads User-Agent: " + CommonKeyDefine.kUserAgent, log.ToString());
        Assert.Equal("Non-organic", PlayerPrefs.GetString(CommonKeyDefine.kUDKAppsflyerStatus, null));

        // Clearing the conversion data and starting again makes the callbacks report Organic with
        // an empty media source.
        Environment.SetEnvironmentVariable("CONVERSION_DATA", null);
        Start();
        Assert.Equal(("Organic", ""), (AppsFlyerTrackerCallbacks.instance.afStatus, AppsFlyerTrackerCallbacks.instance.afMediaSource));
    }

    [Fact]
    public void HomeModeHoldsTheHomeScreenState()
    {
        // The home screen state lives in static fields, so no scene start is needed to set and
        // read it.
        RENRIRENHomeMode.HomeStage = 7;
        RENRIRENHomeMode.HomeUIMode = RENRIRENHomeMode.UIMODE.UI_SHOP;
        Assert.Equal((7, RENRIRENHomeMode.UIMODE.UI_SHOP), (RENRIRENHomeMode.HomeStage, RENRIRENHomeMode.HomeUIMode));
    }
}
