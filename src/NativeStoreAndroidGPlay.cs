using System;
using UnityEngine;
#if UNITY_ANDROID || UNITY_IPHONE 
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using System.Security.Cryptography.X509Certificates;
#endif
using RC;
using RC.SDK;
using RoverPart = RC.RoverPart;


public class NativeStoreAndroidGPlay : BaseSDKManager, IStoreListener
{
    private NativeStoreAndroidGPlay() { }
  
    public static string kProductIDConsumable = "consumable";  
    public static string kProductIDNonConsumable = "nonconsumable";    
    public static string kProductIDSubscription = "subscription";
#if UNITY_ANDROID || UNITY_IPHONE
    private static IStoreController m_StoreController = null;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider = null; // The store-specific Purchasing subsystems.
#endif

    private static NativeStoreAndroidGPlay instanceCache;
    
    public static NativeStoreAndroidGPlay Instance
    {
        get { return instanceCache; }
    }
    
    public static bool WasInit
    {
        get
        {
            return (Instance != null && Instance.InitWasSuccess) ? true : false;
        }
    }
    
    public static void InitStore(NativeStoreAndroidGPlay instancePref)
    {
        if (instanceCache == null)
        {
            var _instance = Instantiate(instancePref) as NativeStoreAndroidGPlay;
            instanceCache = _instance;
            
            Instance.Init();
        }
    }
    
    public void Init()
    {
        DontDestroyOnLoad(gameObject);
        this.InitWasSuccess = true;
        NativeStore.RestoreContentAvalible = false;
    }

#region NativeStore

    public void LoadStoreContent()
    {
        Debug.Log("NativeStoreAndroidGPlay.LoadStoreContent");
        if(NativeStore.ShopPriceIsLoaded) return;
#if UNITY_ANDROID || UNITY_IPHONE
        InitializePurchasing();
#endif        
    }

    public void MakeTransaction(string productID)
    {
        Debug.Log("NativeStoreAndroidGPlay.MakeTransaction: preparing to purchase " + productID + " product.");
#if UNITY_ANDROID || UNITY_IPHONE
        if(canMakePayments(productID))
        { 
            BuyProductID(productID);
        }
#endif
    }
#if UNITY_ANDROID || UNITY_IPHONE

    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Debug.Log("NativeStoreAndroidGPlay.BuyProductID " + productId);
            
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("NativeStoreAndroidGPlay.BuyProductID : '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("NativeStoreAndroidGPlay.BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("NativeStoreAndroidGPlay.BuyProductID: FAIL. Not initialized.");
        }
        
    }


    private void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        Debug.Log("NativeStoreAndroidGPlay.InitializePurchasing");
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
        foreach (RC.DataItem.Purchase.PurchaseInfo _purchaseInfo in CoreDataShop.Purchases.Values)
        {
            var iAPInf = _purchaseInfo as RC.DataItem.Purchase.InApplicationPurchaseInfo;
            if(iAPInf != null){
                Debug.Log("NativeStoreAndroidGPlay.InitializePurchasing AddProduct:" + iAPInf.ProductID);
                builder.AddProduct(iAPInf.ProductID, iAPInf.TypeOfProduct);
            }            
        }
        
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("NativeStoreAndroidGPlay.OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        
        NativeStore.ShopPriceIsLoaded = true;
        NativeSDK.ShopPriceWasLoaded();
    }
   

    private bool IsInitialized()
    {
        var result = (m_StoreController != null && m_StoreExtensionProvider != null);        
        Debug.Log("NativeStoreAndroidGPlay.IsInitialized: " + result);
        return result;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("NativeStoreAndroidGPlay.OnInitializeFailed: InitializationFailureReason:" + error);
        
        NativeStore.ShopPriceIsLoaded = false;
    }
    

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(
            string.Format("NativeStoreAndroidGPlay.OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
                
        NativeSDK.StoreSendCallbackEvent();
    }

#endif

#endregion NativeStore

#region Private

    private void provideMoneyContent(CoreDataShop.PurchaseType purchaseType, string productIdentifier)
    {
        Debug.Log("NativeStoreAndroidGPlay.provideMoneyContent: start providing " + purchaseType.ToString());
        var _moneyInApp = CoreDataShop.GetCameCoinsByProductID(productIdentifier);
        if (_moneyInApp.Money > 0)
        {
            RC.Currency.CurrencyManager.AddMoney(_moneyInApp, RC.Currency.CurrencyManager.REASON_OF_CHANGE.provide_inapp);
        }
        else
        {
            Debug.LogWarning("NativeStoreAndroidGPlay.provideMoneyContent: Transaction " + productIdentifier + " not found.");
        }

        Debug.Log("NativeStoreAndroidGPlay.provideMoneyContent: finish providing " + purchaseType.ToString());
    }

#endregion Private

#region Utils

#if UNITY_ANDROID || UNITY_IPHONE
    public UnityEngine.Purchasing.PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productIdentifier = args.purchasedProduct.definition.id;
        string transactionId = args.purchasedProduct.transactionID;
        
        Debug.Log("NativeStoreAndroidGPlay.ProcessPurchase: start providing  content with " + productIdentifier);
        CoreDataShop.PurchaseType purchaseType = CoreDataShop.GetPurchaseTypeByProductID(productIdentifier);
        Debug.Log("NativeStoreAndroidGPlay.ProcessPurchase: purchaseType " + purchaseType);
        if (productIsValid(args))
        {
            ProvideContent(productIdentifier, transactionId, NativeStore.RCTransactionState.Purchased);
            sendContentProvideEvent(productIdentifier, transactionId, purchaseType);
        }
        return PurchaseProcessingResult.Complete;
    }

    private void sendContentProvideEvent(string productIdentifier, string transactionId, CoreDataShop.PurchaseType purchaseType)
    {
        ++CoreData.MainData.SeqiAP;
        CoreData.MainData.MoneyiAP += CoreDataShop.GetPurchaseMoneyByProductID(productIdentifier);

        RC.SDK.Analytics.Instance.LogEventBuyIAP(productIdentifier, GetCurrencyCodeByProductID(productIdentifier), GetFloatPriceByProductID(productIdentifier).ToString());
        
            
        AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_IAP, GetCurrencyCodeByProductID(productIdentifier), GetFloatPriceByProductID(productIdentifier).ToString());
        FacebookSDK.SendPurchaseEvent(GetFloatPriceByProductID(productIdentifier), GetCurrencyCodeByProductID(productIdentifier));
        Debug.Log("NativeStoreAndroidGPlay.ProcessPurchase: transaction " + transactionId + " finished.");
        NativeStore.Instance.ContentWasProvided(purchaseType);
        SyncManager.SendDataToSrv();
    }

    private bool productIsValid(PurchaseEventArgs args)
    {
        bool validPurchase = true; // Presume valid for platforms with no R.V.
        
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
                Application.bundleIdentifier);
        
        IPurchaseReceipt[] purchases = null;
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            purchases = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("NativeStoreAndroidGPlay.productIsValid Receipt is valid. Contents:");
        }
        catch (IAPSecurityException)
        {
            Debug.Log("NativeStoreAndroidGPlay.productIsValid Invalid receipt, not unlocking content");
            validPurchase = false;
        }
        catch (Exception _e)
        {
            Debug.LogWarning("NativeStoreAndroidGPlay.productIsValid Unexpected exception " + _e);
            validPurchase = false;
        }

        if (purchases != null)
        {
            foreach (IPurchaseReceipt purchase in purchases)
            {
                string _purchaseDetail = "productID " + purchase.productID + " purchaseDate " + purchase.purchaseDate + " transactionID " + purchase.transactionID;
                Debug.Log("NativeStoreAndroidGPlay.productIsValid " + _purchaseDetail);
            }
        }
        return validPurchase;
    }
#endif

    public void ProvideContent(string productIdentifier, string transactionId, NativeStore.RCTransactionState rcTransactionState)
    {
        
        CoreDataShop.PurchaseType _purchaseType = CoreDataShop.GetPurchaseTypeByProductID(productIdentifier);
        switch (_purchaseType)
        {            
            case CoreDataShop.PurchaseType.COINS_PACK_1:                
            case CoreDataShop.PurchaseType.COINS_PACK_2:                
            case CoreDataShop.PurchaseType.COINS_PACK_3:                
            case CoreDataShop.PurchaseType.COINS_PACK_4:                
            case CoreDataShop.PurchaseType.COINS_PACK_5:
                    provideMoneyContent(_purchaseType, productIdentifier);                     
                    KiipSDK.SaveMoment(KiipSDK.coins_purchase, SplashController.SplashNames.SplashCoinShop.ToString());                    
                    break;
            case CoreDataShop.PurchaseType.TOKENS_10:                    
                    provideMoneyContent(_purchaseType, productIdentifier);                    
                    break;
                
            case CoreDataShop.PurchaseType.STARTER_PACK:
                    RoverPart.GamePartData.ProvideStarterPack(CoreDataShop.PurchaseType.STARTER_PACK, false);                    
                    KiipSDK.SaveMoment(KiipSDK.roverpack_purchase, SplashController.SplashNames.SplashCoinShop.ToString());
                    break;
            case CoreDataShop.PurchaseType.STARTER_PACK_UP:
                    RoverPart.GamePartData.ProvideStarterPack(CoreDataShop.PurchaseType.STARTER_PACK_UP, true);
                    KiipSDK.SaveMoment(KiipSDK.roverpack_purchase, SplashController.SplashNames.SplashCoinShop.ToString());
                    break;
            case CoreDataShop.PurchaseType.STARTER_PACK_2:
                    RoverPart.GamePartData.ProvideStarterPack(CoreDataShop.PurchaseType.STARTER_PACK_2, false);
                    KiipSDK.SaveMoment(KiipSDK.roverpack_purchase, SplashController.SplashNames.SplashCoinShop.ToString());                    
                    break;
            case CoreDataShop.PurchaseType.STARTER_PACK_2_UP:
                    RoverPart.GamePartData.ProvideStarterPack(CoreDataShop.PurchaseType.STARTER_PACK_2_UP, true);
                    KiipSDK.SaveMoment(KiipSDK.roverpack_purchase, SplashController.SplashNames.SplashCoinShop.ToString());                    
                    break;            
            case CoreDataShop.PurchaseType.CARBONPACK1:
                    RoverPart.GamePartData.ProvidePartsPack(SplashController.SplashNames.SplashCarbonPartDlg, CoreDataShop.PartsForCarbonPack, CoreDataShop.EquipmentsForCarbonPack, false);                    
                    KiipSDK.SaveMoment(KiipSDK.roverpack_purchase, SplashController.SplashNames.SplashCoinShop.ToString());
                    break;
            case CoreDataShop.PurchaseType.CARBONPACK2:
                RoverPart.GamePartData.ProvidePartsPack(SplashController.SplashNames.SplashCarbonPartDlg, CoreDataShop.PartsForCarbonPack, CoreDataShop.EquipmentsForCarbonPack, true);
                KiipSDK.SaveMoment(KiipSDK.roverpack_purchase, SplashController.SplashNames.SplashCoinShop.ToString());
                break;
            case CoreDataShop.PurchaseType.CARBONPACK3:
                RoverPart.GamePartData.ProvidePartsPack(SplashController.SplashNames.SplashCarbonPartDlg, CoreDataShop.PartsForCarbonPack, CoreDataShop.EquipmentsForCarbonPack, true);
                KiipSDK.SaveMoment(KiipSDK.roverpack_purchase, SplashController.SplashNames.SplashCoinShop.ToString());
                break;
            case CoreDataShop.PurchaseType.CARBONPACK4:
                RoverPart.GamePartData.ProvidePartsPack(SplashController.SplashNames.SplashCarbonPartDlg, CoreDataShop.PartsForCarbonPack, CoreDataShop.EquipmentsForCarbonPack, true);
                KiipSDK.SaveMoment(KiipSDK.roverpack_purchase, SplashController.SplashNames.SplashCoinShop.ToString());
                break;

            case CoreDataShop.PurchaseType.DAY_TIER_1:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 1);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_2:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 2);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_3:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 3);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_4:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 4);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_5:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 5);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_6:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 6);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_7:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 7);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_8:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 8);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_9:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 9);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_10:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 10);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_11:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 11);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_12:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 12);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_13:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 13);
                break;
            case CoreDataShop.PurchaseType.DAY_TIER_14:
                TORDATOR.ChallengeTierPlane.Provide(CoreData.GameModeId.Moon, 14);
                break;
            case CoreDataShop.PurchaseType.SPINSPACK1:
                RC.MiniGame.MiniGames.Provide();
                break;
            case CoreDataShop.PurchaseType.CANDY1:
                provideCandy(100);
                break;
            case CoreDataShop.PurchaseType.CANDY2:
                provideCandy(1000);
                break;
            default:
                Debug.Log("RC NativeStore: default not providing " + _purchaseType);
                break;

        }
    }
#endregion

#region NativeStore


    public string GetFormattedPriceByProductID(string productID)
    {
        if(!NativeStore.ShopPriceIsLoaded) return TextPresets.Get(TextPresets.BUY);        
#if UNITY_ANDROID || UNITY_IPHONE
        if (m_StoreController.products != null && m_StoreController.products.all.Length > 0)
        {
            var _priceString = m_StoreController.products.WithID(productID).metadata.localizedPriceString;
            Debug.Log("NativeStoreAndroidGPlay.GetCurrencyCodeByProductID: " + _priceString);
            return _priceString;
        }
#endif
        return TextPresets.Get(TextPresets.BUY);
    }

    public float GetFloatPriceByProductID(string productID)
    {
        if(!NativeStore.ShopPriceIsLoaded) return 0;        
#if UNITY_ANDROID || UNITY_IPHONE
        if (m_StoreController.products != null && m_StoreController.products.all.Length > 0)
        {
            var _priceString = (float)m_StoreController.products.WithID(productID).metadata.localizedPrice;
            Debug.Log("NativeStoreAndroidGPlay.GetFloatPriceByProductID: " + _priceString);
            return _priceString;
        }
#endif
        return 0;
    }

    public string GetCurrencyCodeByProductID(string productID)
    {
        if(!NativeStore.ShopPriceIsLoaded) return TextPresets.Get(TextPresets.BUY);
        
#if UNITY_ANDROID || UNITY_IPHONE
        if (m_StoreController.products != null && m_StoreController.products.all.Length > 0)
        {
            var _priceString = m_StoreController.products.WithID(productID).metadata.isoCurrencyCode;
            Debug.Log("NativeStoreAndroidGPlay.GetCurrencyCodeByProductID: " + _priceString);
            return _priceString;
        }
#endif
        return TextPresets.Get(TextPresets.BUY);
    }

    public string GetPriceByProductID(string productID)
    {
        if (!NativeStore.ShopPriceIsLoaded) return TextPresets.Get(TextPresets.BUY);

#if UNITY_ANDROID || UNITY_IPHONE
        if (m_StoreController.products != null && m_StoreController.products.all.Length > 0)
        {
            var _priceString = m_StoreController.products.WithID(productID).metadata.localizedPriceString;
            Debug.Log("NativeStoreAndroidGPlay.GetPriceByProductID: " + _priceString);
            return _priceString;
        }
#endif

        return TextPresets.Get(TextPresets.BUY);
    }



#if UNITY_ANDROID || UNITY_IPHONE

    private bool canMakePayments(string productID)
    {
        if(!NativeStore.ShopPriceIsLoaded) return false;        
        if (m_StoreController.products != null && m_StoreController.products.all.Length > 0)
        {
            var _priceax = m_StoreController.products.WithID(productID).availableToPurchase;
            Debug.Log("NativeStoreAndroidGPlay.canMakePayments: " + _priceax);
            return _priceax;
        }

        return false;
    }



#endif
#endregion
    
    private void provideCandy(int candy)
    {
        RC.Currency.CurrencyManager.GetCurrency(RC.Currency.CurrencyType.CANDY).AddMoney(candy);
        GameModeSpecialEvent.SendCandy(false, true);
    }
}
