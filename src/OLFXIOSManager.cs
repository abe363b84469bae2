/*
 * Holds app-wide purchase, restore and global-data callbacks; the first Awake claims Instance and
 * later copies never replace it.
 */
using System;
using UnityEngine;

public class OLFXIOSManager : MonoBehaviour
{
    public static OLFXIOSManager Instance;

    public Action OnBuyVipSuccess;
    public Action OnRestoreVipSuccess;
    public Action OnGetGlobalFinish;

    void Awake()
    {
        if (!Instance) {
            Instance = this;
        }
    }

    /// <summary>
    /// Always returns false as written.
    /// </summary>
    public static bool isIPhoneX(){
        return false;
    }
}
