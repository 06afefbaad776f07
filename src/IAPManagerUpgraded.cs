/*
 * Sells seven consumable products through Unity IAP and reports each completed purchase to the
 * MenuUpgraded component on the MenuCanvas object. Start configures the store once; Unity IAP then
 * calls OnInitialized, which stores the controller and extension provider that every buy, price
 * and restore call depends on. A purchase starts in BuyProductID, which also overlays the
 * LoadingScreen scene additively. The store answers through ProcessPurchase on success or
 * OnPurchaseFailed on failure; both may mark the loading overlay complete through
 * UIControllerUpgraded.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class IAPManagerUpgraded : MonoSingleton<IAPManagerUpgraded>, IStoreListener
{
    public static string PRODUCT_ASSIGNMENTS100 = "com.doodle.vedah.1assignments100";
    public static string PRODUCT_ASSIGNMENTS250 = "com.doodle.vedah.1assignments250";
    public static string PRODUCT_ASSIGNMENTS500 = "com.doodle.vedah.1assignments500";
    public static string PRODUCT_ASSIGNMENTS1000 = "com.doodle.vedah.1assignments1000";
    public static string PRODUCT_HEALTHTWINNER = "com.doodle.vedah.1healthtwinner";
    public static string PRODUCT_DOUBLEMENT = "com.doodle.vedah.1doublement";
    public static string PRODUCT_LONGLASTER = "com.doodle.vedah.1longlaster";

    /// <summary>
    /// Static, so the references outlive this instance; a later instance's Start sees them set and
    /// skips configuring the store again.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Slots follow the order of GetLocalPriceString: the four assignment packs at 0 to 3, then
    /// health twinner, doublement and long laster at 4 to 6.
    /// </summary>
    public string[] prices = new string[7];

    private void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purachsing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Precondition: OnInitialized must already have run, since m_StoreController is dereferenced
    /// directly; the same shared array is filled and returned on every call.
    /// </summary>
    public string[] GetLocalPriceString()
    {
        // Concatenating with an empty string turns a null price into an empty string instead of
        // storing null.
        prices[0] = "" + m_StoreController.products.WithID(PRODUCT_ASSIGNMENTS100).metadata.localizedPriceString;
        prices[1] = "" + m_StoreController.products.WithID(PRODUCT_ASSIGNMENTS250).metadata.localizedPriceString;
        prices[2] = "" + m_StoreController.products.WithID(PRODUCT_ASSIGNMENTS500).metadata.localizedPriceString;
        prices[3] = "" + m_StoreController.products.WithID(PRODUCT_ASSIGNMENTS1000).metadata.localizedPriceString;
        prices[4] = "" + m_StoreController.products.WithID(PRODUCT_HEALTHTWINNER).metadata.localizedPriceString;
        prices[5] = "" + m_StoreController.products.WithID(PRODUCT_DOUBLEMENT).metadata.localizedPriceString;
        prices[6] = "" + m_StoreController.products.WithID(PRODUCT_LONGLASTER).metadata.localizedPriceString;

        return prices;
    }

    private void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Every product is registered as consumable, so the store allows each to be bought again
        // after a purchase completes.
        builder.AddProduct(PRODUCT_ASSIGNMENTS100, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ASSIGNMENTS250, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ASSIGNMENTS500, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ASSIGNMENTS1000, ProductType.Consumable);

        builder.AddProduct(PRODUCT_HEALTHTWINNER, ProductType.Consumable);
        builder.AddProduct(PRODUCT_DOUBLEMENT, ProductType.Consumable);
        builder.AddProduct(PRODUCT_LONGLASTER, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// OnInitialized sets both references together, so before that callback, and after
    /// OnInitializeFailed, this stays false.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyGems100()
    {
        BuyProductID(PRODUCT_ASSIGNMENTS100);
    }
    public void BuyGems250()
    {
        BuyProductID(PRODUCT_ASSIGNMENTS250);
    }
    public void BuyGems500()
    {
        BuyProductID(PRODUCT_ASSIGNMENTS500);
    }
    public void BuyGems1000()
    {
        BuyProductID(PRODUCT_ASSIGNMENTS1000);
    }

    public void BuyHealthTwinner()
    {
        BuyProductID(PRODUCT_HEALTHTWINNER);
    }
    public void BuyDoublement()
    {
        BuyProductID(PRODUCT_DOUBLEMENT);
    }
    public void BuyLongLaster()
    {
        BuyProductID(PRODUCT_LONGLASTER);
    }

    /// <summary>
    /// Does nothing when the store isn't ready or the product is unknown or unavailable for this
    /// device's store, so no loading overlay appears in those cases.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // The LoadingScreen scene is loaded additively on top of the current scene, after
                // the purchase is requested, so the overlay covers the wait until the store
                // answers.
                m_StoreController.InitiatePurchase(product);
                SceneManager.LoadScene("LoadingScreen", LoadSceneMode.Additive);
            }
            // Otherwise ...
            else
            {
            }
        }
        // Otherwise ...
        else
        {
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... stop restoring.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            // Fetch the Apple store-spsecific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases.
            apple.RestoreTransactions((result) =>
            {
            });
        }
        // Otherwise ...
        else
        {
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Leaves the store references null, so IsInitialized stays false and every buy, price and
    /// restore call is gated by it.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    /// <summary>
    /// Maps the product id to a menu result: assignment packs 100, 250, 500 and 1000 give 1 to 4,
    /// while doublement, long laster and health twinner give add-ons 1, 2 and 3, an order that
    /// differs from the prices array.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        MenuUpgraded menuUpgraded = GameObject.Find("MenuCanvas").GetComponent<MenuUpgraded>();

        if (menuUpgraded != null)
        {
            // Ordinal comparison requires an exact, case-sensitive match with the registered id.
            if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_ASSIGNMENTS100, StringComparison.Ordinal))
            {
                menuUpgraded.Store_AssignmentPurchaseResult(1, true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_ASSIGNMENTS250, StringComparison.Ordinal))
            {
                menuUpgraded.Store_AssignmentPurchaseResult(2, true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_ASSIGNMENTS500, StringComparison.Ordinal))
            {
                menuUpgraded.Store_AssignmentPurchaseResult(3, true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_ASSIGNMENTS1000, StringComparison.Ordinal))
            {
                menuUpgraded.Store_AssignmentPurchaseResult(4, true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DOUBLEMENT, StringComparison.Ordinal))
            {
                menuUpgraded.Store_AddOnsPurchaseResult(1, true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_LONGLASTER, StringComparison.Ordinal))
            {
                menuUpgraded.Store_AddOnsPurchaseResult(2, true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_HEALTHTWINNER, StringComparison.Ordinal))
            {
                menuUpgraded.Store_AddOnsPurchaseResult(3, true);
            }
            else
            {
                // Only for an id that matches none of the seven products does this method flag the
                // loading overlay as done.
                if (SceneManager.GetSceneByName("LoadingScreen").isLoaded == true)
                {
                    MonoSingleton<UIControllerUpgraded>.Instance.isLoadComplete = true;
                }
            }
        }
        // Returned on every path, including when no MenuUpgraded was found, which tells Unity IAP
        // the consumable is delivered and need not be sent again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // The flag is only set while the LoadingScreen scene is actually loaded, so a failure with
        // no overlay showing leaves UIControllerUpgraded untouched.
        if(SceneManager.GetSceneByName("LoadingScreen").isLoaded == true)
        {
            MonoSingleton<UIControllerUpgraded>.Instance.isLoadComplete = true;
        }

    }
}
