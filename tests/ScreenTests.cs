/*
 * Localization, the subscription screen and buying VIP through the purchaser.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : SceneTest
{
    private static Text LocalizedText(string key, string text)
    {
        // The label gets the localization component, and one frame lets it replace the text; the
        // returned Text shows the result.
        GameObject label = new GameObject("Label");
        Text labelText = label.AddComponent<Text>();
        labelText.text = text;
        label.AddComponent<RENRIRENLocalizationText>().LocalizableKey = key;
        MonoBehaviour.RunFrame();
        return labelText;
    }

    [Fact]
    public void LocaleFileGivesValuesAndMissingOnesFallBack()
    {
        Start();
        Assert.Equal("TRY FOR FREE", RENRIRENLocalizationText.Localize("vip.tryForFree", "default"));
        // A key absent from the locale file gives back the default that was passed in.
        Assert.Equal("default", RENRIRENLocalizationText.Localize("no.such.key", "default"));
        Assert.Equal("TRY FOR FREE", LocalizedText("vip.tryForFree", "own").text);
        Assert.Equal("own", LocalizedText("no.such.key", "own").text);

        // With a German UI culture, after a restart the manager has no value for the key, so the
        // default comes back and the label keeps its own text.
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        Start();
        Assert.Equal("default", RENRIRENLocalManager.instance.GetLocalizedValue("vip.tryForFree", "default"));
        Assert.Equal("own", LocalizedText("vip.tryForFree", "own").text);
    }

    [Fact]
    public void ScreenLocalizesAndPulsesTheButton()
    {
        Start();
        Assert.Equal("TRY FOR FREE", screen.btnTex.text);
        Transform button = screen.transform.Find("Button");
        // min and max start at opposite ends, so the first frame sets both; over 200 frames the
        // button's scale should swing between about 0.95 and 1.
        float min = 1;
        float max = 0;
        for (int i = 0; i < 200; i++)
        {
            MonoBehaviour.RunFrame();
            min = System.Math.Min(min, button.localScale.x);
            max = System.Math.Max(max, button.localScale.x);
        }
        Assert.InRange(min, 0.948f, 0.95f);
        Assert.InRange(max, 1f, 1.002f);
        // Without scType 2 in the params, the image stays hidden.
        Assert.False(screen.image.gameObject.activeSelf);
    }

    [Fact]
    public void ScTypeTwoShowsTheImageFromVipImagePng()
    {
        // The saved params file is read at start, so scType 2 applies before any request.
        File.WriteAllText(dataPath + "/SBSGlobalParamsInfo.dat", "{\"scType\":2}");
        byte[] png = new byte[24] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 0, 2 };
        File.WriteAllBytes(dataPath + "/VipImage.png", png);
        Start();
        // The image is shown, and its texture is loaded from VipImage.png in the data path.
        Assert.True(screen.image.gameObject.activeSelf);
        Assert.Equal((3, 2), (screen.image.texture.width, screen.image.texture.height));
    }

    [Fact]
    public void UnpaidStoreRefusesPurchaseAndRestoresNothing()
    {
        Start();
        RunUntilParamsArrive();
        bool fired = false;
        OLFXIOSManager.Instance.OnBuyVipSuccess = () => fired = true;
        OLFXIOSManager.Instance.OnRestoreVipSuccess = () => fired = true;
        // SendMessage calls the screen's Purchase and PressRestore by name; the purchase should
        // log a failure for kVipProductId, neither callback fires, VIP stays off and level 1 stays
        // locked.
        screen.gameObject.SendMessage("Purchase");
        screen.gameObject.SendMessage("PressRestore");
        Assert.Contains("Purchase failed: " + CommonKeyDefine.kVipProductId, log.ToString());
        Assert.False(fired || RENRIRENVipManager.GetIsVIP());
        Assert.False(RENRIRENPlayerData.instance.CheckLevelUnlock(1));
    }

    [Fact]
    public void CompletedPurchaseMarksVipAndUnlocksEveryLevel()
    {
        Start();
        RunUntilParamsArrive();
        bool bought = false;
        OLFXIOSManager.Instance.OnBuyVipSuccess = () => bought = true;
        // Building a Product with the params' vipQlProductId and passing it to ProcessPurchase
        // acts as a completed store purchase, which should fire OnBuyVipSuccess, set VIP and
        // unlock level 5.
        Product product = new Product { definition = new ProductDefinition { id = RENRIRENGlobalParams.instance.data.vipQlProductId } };
        RENRIRENPurchaser.instance.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        Assert.True(bought && RENRIRENVipManager.GetIsVIP());
        Assert.True(RENRIRENPlayerData.instance.CheckLevelUnlock(5));
        Assert.False(OLFXIOSManager.isIPhoneX());
    }
}
