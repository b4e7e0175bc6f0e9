/*
 * Shows a confirmation panel before a store purchase: Purchase picks a translated message by sku
 * and binds the Yes button to PurchaseAction with that sku, and PurchaseAction hands the sku to
 * InAppManager and hides the panel.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InAppMessageManager : MonoBehaviour {
    public List<string> productListSku = new List<string>() {
        "no_ads",
        "unlock_all_cars",
        "unlimited_credits",
        "car_1",
        "car_2",
        "car_3",
        "car_4",
        "car_5",
        "car_6",
        "car_7"
    };

    public CanvasGroup MessagePanelCG;
    public Text MessageTxt;
    public Button YesBt;
    public Button NoBt;

    public Text YesTxt;
    public Text NoTxt;

    public List<string> preMadeMessages = new List<string>() {
        "blabla",
        "blibla",
        "bloblo",
        "bou",
        "bi",
        "ba",
        "blaz",
        "oioioi",
        "okokoko",
        "blulbublu"
    };
    public List<string> YesNoMessages = new List<string>() {
        "OUI",
        "NON MERCI"
        };
    void OpenMessage(string msg, UnityEngine.Events.UnityAction<object> action, string inappId) {
        Tools3WG.AssignButtonAction(YesBt, action, inappId);
        MessageTxt.text = msg;
        Tools3WG.ShowMeThatFuckingCanvas(MessagePanelCG);
    }
    public void Cancel() {
        Tools3WG.HideMeThatFuckingCanvas(MessagePanelCG);
    }
    public void Purchase(string prodId) {
        Debug.Log("prod id = "+ prodId );
        int id = GetMessageIdByProduct(prodId);
        Debug.Log("int id " + id);
        // The button labels are set from translated texts 17 and 18 on every call, before the
        // message is chosen.
        YesTxt.text = TranslateManager.Instance.GameTexts[17];
        NoTxt.text = TranslateManager.Instance.GameTexts[18];
        // These are separate checks; any sku containing "car_" gets the single-car text, and a sku
        // matching none leaves the panel closed.
        if (prodId.Contains("car_")) {
            OpenMessage(TranslateManager.Instance.GameTexts[8], PurchaseAction, prodId);
        }
        if (prodId == InAppManager.UNLOCK_ALL_CARS) {
            OpenMessage(TranslateManager.Instance.GameTexts[7], PurchaseAction, prodId);
        }
        if (prodId == InAppManager.UNLIMITED_CREDITS) {
            OpenMessage(TranslateManager.Instance.GameTexts[9], PurchaseAction, prodId);
        }
        if (prodId == InAppManager.NO_ADS) {
            OpenMessage(TranslateManager.Instance.GameTexts[25], PurchaseAction, prodId);
        }
    }
    void PurchaseAction(object prodId) {
        Debug.Log("Purchasing " + prodId );
        // The object argument must be a string sku or the cast throws.
        InAppManager.instance.PurchaseProduct((string)prodId);
        Cancel();
    }
    /// <summary>
    /// Linear search for prodId's position in productListSku, so "car_1" gives 3; an unknown sku
    /// gives 0, the same as "no_ads".
    /// </summary>
    public int GetMessageIdByProduct(string prodId) {
        for (int i = 0; i < productListSku.Count; i++) {
            if (prodId == productListSku[i]) {
                return i;
            }
        }
        return 0; // nonetrouvé
    }

}
