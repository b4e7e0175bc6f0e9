/*
 * Keeps one persistent billing object that starts Google Play billing, asks for the inventory of
 * ten skus, and turns each owned or newly bought sku into game unlocks. The inventory result and a
 * successful purchase both pass the sku to OnProcessingPurchasedProduct, which records it in
 * itemTab, reapplies every recorded unlock to GlobalsSingleton, saves progress and refreshes an
 * open car shop. Billing handlers are attached in OnEnable and removed in OnDisable, so only an
 * enabled instance receives events.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class InAppManager : MonoBehaviour {

    private string BaseKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    public string[] carSkus = new string[] { InAppManager.ITEM1, InAppManager.ITEM2, InAppManager.ITEM3, InAppManager.ITEM4, InAppManager.ITEM5, InAppManager.ITEM6, InAppManager.ITEM7 };
    public const string NO_ADS = "no_ads";
    public const string UNLOCK_ALL_CARS = "unlock_all_cars";
    public const string UNLIMITED_CREDITS = "unlimited_credits";
    public const string ITEM1 = "car_1";
    public const string ITEM2 = "car_2";
    public const string ITEM3 = "car_3";
    public const string ITEM4 = "car_4";
    public const string ITEM5 = "car_5";
    public const string ITEM6 = "car_6";
    public const string ITEM7 = "car_7";
    private bool _isInited = false;
    /// <summary>
    /// One flag per granted sku for the life of this object: slot 0 unlocks all cars, 1 removes
    /// ads, 2 gives unlimited credits, and slots 3 to 9 stand for car_1 to car_7.
    /// </summary>
    private bool[] itemTab = new bool[11];
    static Dictionary<string, int> productPrices;
    private static InAppManager m_Instance = null;



    /// <summary>
    /// Returns the cached instance, else the first one found in the loaded scenes, else a copy of
    /// the InAppManager prefab loaded from Resources.
    /// </summary>
    public static InAppManager instance {
        get {
            if (m_Instance == null) {
                m_Instance = FindObjectOfType(typeof(InAppManager)) as InAppManager;
                if (m_Instance == null) {
                    InAppManager prefab = Resources.Load("InAppManager", typeof(InAppManager)) as InAppManager;
                    m_Instance = Instantiate(prefab);
                }
            }
            return m_Instance;
        }
    }

    public void Create() {

    }

    void Start () {
        // Keeps this object alive across scene loads so billing events still have a listener after
        // the scene changes.
        DontDestroyOnLoad(this);

        GoogleIAB.init(BaseKey);

        // Queried right after init; the answer arrives in queryInventorySucceededEvent, which
        // replays each owned sku, so unlocks are restored on every launch.
        string[] skusarray = new string[] { NO_ADS, UNLOCK_ALL_CARS, UNLIMITED_CREDITS, ITEM1, ITEM2, ITEM3, ITEM4, ITEM5, ITEM6, ITEM7 };
        GoogleIAB.queryInventory(skusarray);
    }

    public void PurchaseProduct(string sku) {
        // Only starts the store flow; the unlock happens later in purchaseSucceededEvent.
        GoogleIAB.purchaseProduct(sku);
    }

    /// <summary>
    /// Grants the unlock for one sku and marks its slot, then reapplies every slot marked so far,
    /// so repeated calls from the inventory query build up the full set. Each car purchase and both
    /// bundle skus also remove ads.
    /// </summary>
    void OnProcessingPurchasedProduct(string sku) {
        Debug.Log("Purchase " + sku);
        switch (sku) {
            case UNLOCK_ALL_CARS:
                GlobalsSingleton.Instance.UnlockAllVehicle();
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[0] = true;
            break;
            case NO_ADS:
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[1] = true;
            break;
            case UNLIMITED_CREDITS:
                GlobalsSingleton.Instance.UnlimitedCredits();
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[2] = true;
            break;
            case ITEM1:
                GlobalsSingleton.Instance.UnlockedCars[1] = true;
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[3] = true;
            break;
            case ITEM2:
                GlobalsSingleton.Instance.UnlockedCars[2] = true;
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[4] = true;
            break;
            case ITEM3:
                GlobalsSingleton.Instance.UnlockedCars[3] = true;
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[5] = true;
            break;
            case ITEM4:
                GlobalsSingleton.Instance.UnlockedCars[4] = true;
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[6] = true;
            break;
            case ITEM5:
                GlobalsSingleton.Instance.UnlockedCars[5] = true;
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[7] = true;
            break;
            case ITEM6:
                GlobalsSingleton.Instance.UnlockedCars[6] = true;
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[8] = true;
            break;
            case ITEM7:
                GlobalsSingleton.Instance.UnlockedCars[7] = true;
                GlobalsSingleton.Instance.NoMoreAds();
                itemTab[9] = true;
                break;
        }

        // Every known sku marks a slot above, so NoAds is reset to false only for an unknown sku
        // when no earlier call marked anything.
        bool checkNewGame = true;

        for (int i = 0; i < itemTab.Length; i++) {
            if (itemTab[i]) {
                checkNewGame = false;
                break;
            }
        }
        if (checkNewGame) {
            GlobalsSingleton.Instance.NoAds = false;
        }

        if (itemTab[0]) {
            GlobalsSingleton.Instance.UnlockAllVehicle();
        }
        if (itemTab[1]) {
            GlobalsSingleton.Instance.NoAds = true;
        }
        if (itemTab[2]) {
            GlobalsSingleton.Instance.UnlimitedCredits();
        }
        // Car slots map back to car indexes by subtracting 2: car_3 is stored in slot 5 and
        // unlocks UnlockedCars[3].
        for (int i = 3; i < itemTab.Length; i++) {
            if (itemTab[i]) {
                GlobalsSingleton.Instance.UnlockedCars[i - 2] = true;
            }
        }

        // Runs after all flags are applied so the saved progress and the refreshed shop include
        // them.
        GlobalsSingleton.Instance.CheckIfUnlockCar();
        GlobalsSingleton.Instance.SaveProgress();

        RefreshCarShop();
    }

    /// <summary>
    /// Finds a ChooseCar in the loaded scenes and calls ResetLastCarId on it; when no shop is open,
    /// nothing happens.
    /// </summary>
    static void RefreshCarShop() {
        ChooseCar carShop = FindObjectOfType<ChooseCar>();
        if (carShop) {
            carShop.ResetLastCarId(); // refresh
        }
    }

    /// <summary>
    /// Each handler added here has a matching removal in OnDisable; keeping the pairs in step stops
    /// a disabled or destroyed object from getting store callbacks.
    /// </summary>
    void OnEnable() {
        // Listen to all events
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable() {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// The billing support, verification and consume handlers only write to the log.
    /// </summary>
    void billingSupportedEvent() {
        Debug.Log("billingSupportedEvent");
    }

    void billingNotSupportedEvent(string error) {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    /// <summary>
    /// Replays every owned purchase through OnProcessingPurchasedProduct; an empty purchase list
    /// grants nothing and saves nothing.
    /// </summary>
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
        Debug.Log("queryInventorySucceededEvent. total purchases: " + purchases.Count + ", total skus: " + skus.Count);

        for (int i = 0; i < purchases.Count; i++) {
            OnProcessingPurchasedProduct(purchases[i].productId);
            Prime31.Utils.logObject(purchases);
            Prime31.Utils.logObject(skus);
        }
    }

    void queryInventoryFailedEvent(string error) {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature) {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }

    /// <summary>
    /// A completed purchase is logged through LogPage and then granted the same way as an owned sku
    /// from the inventory.
    /// </summary>
    void purchaseSucceededEvent(GooglePurchase purchase) {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        GlobalsSingleton.Instance.LogPage("Purchase succeed : " + purchase.productId);
        OnProcessingPurchasedProduct(purchase.productId);
    }

    /// <summary>
    /// A failure only logs the error and response code; no unlock or saved state changes.
    /// </summary>
    void purchaseFailedEvent(string error, int response) {
        GlobalsSingleton.Instance.LogPage("purchaseFailedEvent: " + error + ", response: " + response);
        Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);
    }

    void consumePurchaseSucceededEvent(GooglePurchase purchase) {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    void consumePurchaseFailedEvent(string error) {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }

}
