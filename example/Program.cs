/*
 * The start: plays the engine's part for one scene. It builds the managers and the subscription
 * screen, runs frames (about 60 a second) until the remote params request is over, taps the screen
 * once for each command-line argument (Purchase, PressRestore), runs a few frames more and quits.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static RENRIRENSubscribeQl BuildScene()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<CommonKeyDefine>();
        managers.AddComponent<CommonBaseManager>();
        managers.AddComponent<OLFXIOSManager>();
        managers.AddComponent<AppsFlyerTrackerCallbacks>();
        managers.AddComponent<RENRIRENLocalManager>();
        managers.AddComponent<RENRIRENPurchaser>();
        managers.AddComponent<RENRIRENGlobalParams>();
        managers.AddComponent<RENRIRENPlayerData>();
        managers.AddComponent<RENRIRENPlayerData2>();
        managers.AddComponent<RENRIRENInitManager>();

        GameObject screenObject = new GameObject("SubscribeQl");
        screenObject.SetActive(false);
        RENRIRENSubscribeQl screen = screenObject.AddComponent<RENRIRENSubscribeQl>();
        GameObject button = new GameObject("Button");
        button.transform.SetParent(screenObject.transform);
        screen.btnTex = button.AddComponent<Text>();
        button.AddComponent<RENRIRENLocalizationText>().LocalizableKey = "vip.tryForFree";
        GameObject image = new GameObject("Image");
        image.transform.SetParent(screenObject.transform);
        image.SetActive(false);
        screen.image = image.AddComponent<RawImage>();
        screenObject.SetActive(true);
        return screen;
    }

    private static void Frame()
    {
        MonoBehaviour.RunFrame();
        Thread.Sleep(16);
    }

    public static void Main(string[] args)
    {
        RENRIRENSubscribeQl screen = BuildScene();
        do
        {
            Frame();
        }
        while (RENRIRENGlobalParams.instance.isRequesting);

        foreach (string tap in args)
        {
            screen.gameObject.SendMessage(tap);
        }
        for (int i = 0; i < 10; i++)
        {
            Frame();
        }
    }
}
