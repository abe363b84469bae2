/*
 * The store's listener: starts the store once with the VIP products from the remote params, buys
 * and restores VIP, and on a completed VIP purchase marks VIP and unlocks every level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class RENRIRENPurchaser : MonoBehaviour, IStoreListener
{
    public static RENRIRENPurchaser instance;

    private IStoreController storeController;
    private IExtensionProvider storeExtensionProvider;
    /// <summary>
    /// Set before the store answers, so a second Init is ignored even while the first is still
    /// pending or if it never succeeds.
    /// </summary>
    private bool isInitStarted;
    /// <summary>
    /// True from IosRestore until the restore callback runs; ProcessPurchase reads it to decide
    /// whether a VIP delivery counts as a restore or as a new purchase.
    /// </summary>
    private bool isRestoring;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Built anew from the current remote params on each call; the set merges fields that hold the
    /// same id, so such a product is registered and matched only once.
    /// </summary>
    private HashSet<string> VipProductIds()
    {
        RENRIRENGlobalParams.GlobalParamsObj data = RENRIRENGlobalParams.instance.data;
        return new HashSet<string> { data.vipProductId, data.vipMonthProductId, data.vipYearProductId, data.vipQlProductId };
    }

    /// <summary>
    /// RENRIRENGlobalParams.instance.data must already hold the product ids, because they are read
    /// here only once.
    /// </summary>
    public void Init()
    {
        if (isInitStarted)
            return;

        isInitStarted = true;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string productId in VipProductIds())
        {
            builder.AddProduct(productId, ProductType.Subscription);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// storeController is set only by OnInitialized, so a call before that does nothing; the result
    /// arrives later through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void IosPurchase()
    {
        if (storeController == null)
        {
            Debug.Log("IosPurchase: the store is not ready");
            return;
        }
        Debug.Log("IosPurchase " + RENRIRENGlobalParams.instance.data.vipQlProductId);
        storeController.InitiatePurchase(RENRIRENGlobalParams.instance.data.vipQlProductId);
    }

    public void IosRestore()
    {
        if (storeExtensionProvider == null)
        {
            Debug.Log("IosRestore: the store is not ready");
            return;
        }
        isRestoring = true;
        storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            isRestoring = false;
            Debug.Log("RestoreTransactions: " + result);
        });
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Purchaser initialized");
        storeController = controller;
        storeExtensionProvider = extensions;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        Debug.Log("ProcessPurchase " + productId);
        // Any of the four VIP ids grants VIP; any other product is completed without changing
        // anything.
        if (VipProductIds().Contains(productId))
        {
            RENRIRENVipManager.SetIsVIP(true);
            RENRIRENPlayerData.instance.BecomeVip();
            // For example, a delivery that arrives while isRestoring is true calls
            // OnRestoreVipSuccess; either handler may be unset, hence the null check.
            Action onSuccess = isRestoring ? OLFXIOSManager.Instance.OnRestoreVipSuccess : OLFXIOSManager.Instance.OnBuyVipSuccess;
            if (onSuccess != null)
            {
                onSuccess();
            }
        }
        // Complete tells the store the purchase is finished, so it is not delivered to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + " " + reason);
    }
}
