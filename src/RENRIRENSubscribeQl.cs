/*
 * Drives a subscription offer screen. On start, when the global data's scType is 2, it shows a
 * RawImage and fills it from a PNG saved under the persistent data path. Each enable sets the
 * button's localized label. Every frame, the child named "Button" is scaled up and down so it
 * pulses. Purchase and restore presses are passed to the shared RENRIRENPurchaser instance.
 */
using UnityEngine;
using ShadowLands;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;

public enum PType
{
    Consumable,
    NonConsumable,
    Subscription

}

public class RENRIRENSubscribeQl : MonoBehaviour
{
    public RawImage image;
    public Text btnTex;
    /// <summary>
    /// Per-frame scale step. It keeps its sign until the scale crosses a bound, and it starts at
    /// zero.
    /// </summary>
    private float scaleRange;

    void Start()
    {
        if (RENRIRENGlobalParams.instance.data.scType == 2)
        {
            image.gameObject.SetActive(true);
            string filePath = Path.Combine(Application.persistentDataPath, "VipImage.png");
            // If the file is missing, the image stays active with whatever texture it already had.
            if (File.Exists(filePath))
            {
                FileStream fileStream = new FileStream(filePath, FileMode.Open);         // 打开文件留作读取
                byte[] bytes = new byte[fileStream.Length];                              // 创建流的缓冲区，并确定需要的缓冲大小
                fileStream.Read(bytes, 0, bytes.Length);                                 // 读取 FileStream 中的字节流并返回字节计数
                fileStream.Close();                                                      // 读取结束后关闭文件释放资源
                // LoadImage replaces the 2x2 placeholder size with the PNG's own dimensions.
                Texture2D tex = new Texture2D(2, 2);                                     // 创建一个空的纹理，宽高都为2
                bool success = tex.LoadImage(bytes);                                     // 通过读取的字节流生成 Texture
                tex.Apply();
                if (!success)
                {
                    Debug.Log("Texture存在但生成Texture失败");
                    return;                                                              // 如果生成 Texture 生成失败则返回
                }
                image.texture = tex;                                                // 为 image 设置图片
            }
        }

    }

    private void OnEnable()
    {
        btnTex.text = RENRIRENLocalizationText.Localize("vip.tryForFree", "TRY FOR FREE");

    }

    private void OnDisable()
    {

    }

    void Update()
    {
        Transform btnTransform = transform.Find("Button");
        if (btnTransform == null) { return; }
        GameObject btn = btnTransform.gameObject;

        if (btn == null) { return; }
        if (!btn.activeSelf) { return; }

        Vector3 btnScale = btn.transform.localScale;
        // Example: from 1.0 the step is -0.0015 per frame until x drops under 0.95, then +0.002
        // until x reaches 1 again. Because scaleRange starts at 0, a button that begins between
        // 0.95 and 1 does not move.
        if (btnScale.x >= 1)
        {
            scaleRange = -0.0015F;
        }
        else if (btn.transform.localScale.x < 0.95F)
        {
            scaleRange = 0.002F;
        }

        btn.transform.localScale = new Vector3(btnScale.x + scaleRange, btnScale.y + scaleRange, 1);
    }


    void Prepared(VideoPlayer vPlayer)
    {
        Debug.Log("Video should play");
        vPlayer.Play();
    }

    public void Purchase()
    {
        RENRIRENPurchaser.instance.IosPurchase();
    }

    public void PressRestore()
    {
        RENRIRENPurchaser.instance.IosRestore();
    }


}
