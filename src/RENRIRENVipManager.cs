/*
 * Whether the player is VIP, kept in PlayerPrefs under LOCALKEY_VIP.
 */
using UnityEngine;

public class RENRIRENVipManager
{
    public static bool GetIsVIP()
    {
        return PlayerPrefs.GetInt(CommonKeyDefine.LOCALKEY_VIP, 0) == CommonKeyDefine.IsVipKey;
    }

    public static void SetIsVIP(bool isVip)
    {
        PlayerPrefs.SetInt(CommonKeyDefine.LOCALKEY_VIP, isVip ? CommonKeyDefine.IsVipKey : 0);
        PlayerPrefs.Save();
    }
}
