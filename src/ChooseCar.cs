/*
 * Drives the car-selection screen. A raycast from raycasterTr hits the car model in front of it,
 * whose collider name is its numeric id, and SetSelectedCar redraws the UI for that id. Unlocked
 * cars show their stat gauges and enable Play; locked ones show the games still needed, the unlock
 * buttons and a purchase action, and id 5 also shows the rate-to-unlock panel. lastCarId
 * suppresses repeated work while the same car stays selected, and each id indexes Gauges,
 * UnlockedCars and NbGamesToUnlock.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ChooseCar : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Transform raycasterTr;
    public CanvasGroup LockCarCg;
    public Text CarUnlockedIn;
    public GameObject QuickUnlockBt;
    public GameObject UnlockAllBt;
    public GameObject SelectCarAndPlayBt;
    public GameObject Left;
    public GameObject Right;

    private Button quickUnlockBt;
    /// <summary>
    /// Id of the car whose panel is currently shown, or -1 when none, so that the next
    /// SetSelectedCar call always redraws.
    /// </summary>
    private float lastCarId = -1;

    public CanvasGroup PlayBtCg;

    public InAppMessageManager iamm;

    private int carIdToBuy = -1;

    public List<AnimateShopGauge> Gauges = new List<AnimateShopGauge>();

    public CanvasGroup RateToUnlockCg;
    public Text messageRateToUnlock;

    // Use this for initialization
    void Start()
    {
        ResetGaugesValues();
        this.quickUnlockBt = QuickUnlockBt.GetComponent<Button>();

        messageRateToUnlock.text = TranslateManager.Instance.GameTexts[26];
    }

    public void ShowScrollRectVal()
    {
        RaycastHit hit;

        if (Physics.Raycast(raycasterTr.position, raycasterTr.forward, out hit, 100))
        {
            if (hit.collider.tag == "CarSelector")
            {
                // The collider's name must parse as an integer; int.Parse throws a FormatException
                // otherwise.
                int carId = int.Parse(hit.collider.name);
                SetSelectedCar(carId);
            }
        }
    }

    public void HideBtAndText()
    {
        CarUnlockedIn.text = string.Empty;
        QuickUnlockBt.gameObject.SetActive(false);
        UnlockAllBt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows both arrows, then hides Left for ids above 4 and Right for ids below 1, so car 0 has
    /// no Right arrow and car 5 has no Left arrow.
    /// </summary>
    public void HideArrow(int n)
    {
        Left.gameObject.SetActive(true);
        Right.gameObject.SetActive(true);

        if (n > 4)
        {
            Left.gameObject.SetActive(false);
        }
        if (n < 1)
        {
            Right.gameObject.SetActive(false);
        }
    }

    private void PurchaseCar(object arg = null)
    {
        // carIdToBuy is set by SetSelectedCar to id minus one, so selecting car 3 buys carSkus[2].
        this.iamm.Purchase(InAppManager.instance.carSkus[carIdToBuy]);
    }

    public void ShowAskToRate()
    {
        Tools3WG.ShowMeThatFuckingCanvas(RateToUnlockCg, false);
    }

    public void HideAskToRate()
    {
        Tools3WG.HideMeThatFuckingCanvas(RateToUnlockCg, false);
    }   

    public void SetSelectedCar(int id)
    {
        if (GlobalsSingleton.Instance.UnlockedCars[id])
        {
            // Only redraws when this unlocked car differs from the one already shown.
            if (lastCarId != id)
            {
                lastCarId = id;
                HideBtAndText();
                HideAskToRate();
                HideArrow(id);
                ResetGaugeValue((int)lastCarId);

                Tools3WG.HideMeThatFuckingCanvas(LockCarCg, true);
                CarUnlockedIn.text = string.Empty;
                UnlockAllBt.gameObject.SetActive(false);
                SelectCarAndPlayBt.gameObject.SetActive(true);

                GlobalsSingleton.Instance.SelectedCar = id;
                Gauges[id].UpdateValues();

                Tools3WG.SetCanvasGroupInteraction(PlayBtCg, true);
            }
        }
        else if (!GlobalsSingleton.Instance.UnlockedCars[id])
        {
            if (this.lastCarId == id)
            {
                return;
            }

            if(id == 5)
            {
                ShowAskToRate();
            }
            else
            {
                HideAskToRate();
            }

            lastCarId = id;
            HideArrow(id);

            HideBtAndText();
            Tools3WG.SetCanvasGroupInteraction(PlayBtCg, false);

            // Games still needed, clamped at zero: if car 3 needs 10 games and 12 have been
            // played, the text shows 0.
            int nbGameTmp = GlobalsSingleton.Instance.NbGamesToUnlock[id] - GlobalsSingleton.Instance.NbGamePlayed;
            if (nbGameTmp < 0) nbGameTmp = 0;
            CarUnlockedIn.text = nbGameTmp + " " + TranslateManager.Instance.GameTexts[21];

            SelectCarAndPlayBt.gameObject.SetActive(false);
            UnlockAllBt.gameObject.SetActive(true);

            carIdToBuy = id - 1;

            // The purchase action is assigned only when id falls within carSkus; otherwise this
            // call assigns nothing.
            if (id >= 0 && id < InAppManager.instance.carSkus.Length)
            {
                Tools3WG.AssignButtonAction(quickUnlockBt, this.PurchaseCar, null);
            }

            Tools3WG.ShowMeThatFuckingCanvas(LockCarCg, false);
            Tools3WG.SetCanvasGroupInteraction(LockCarCg, false);
            Tools3WG.SetCanvasGroupRaycastable(LockCarCg, false);

            // Zeroing the bars first makes the gauge tweens restart from empty for the newly shown
            // car.
            ResetGaugeValue(id);
            Gauges[id].UpdateValues();
        }
    }

    private void ResetGaugesValues()
    {
        for (int i = 0; i < Gauges.Count; i++)
        {
            Gauges[i].DisplayZero();
        }
    }

    private void ResetGaugeValue(int id)
    {
        if (id < 0 || id >= Gauges.Count) return;

        Gauges[id].DisplayZero();
    }

    public void ResetLastCarId()
    {
        this.lastCarId = -1;
        ShowScrollRectVal();
    }

    /// <summary>
    /// Marks car 5 as unlocked and saves, then clears lastCarId and raycasts again so the same car
    /// is redrawn through the unlocked branch.
    /// </summary>
    public void RateAndUnlockLastCar()
    {
        GlobalsSingleton.Instance.RateGame();

        GlobalsSingleton.Instance.UnlockedCars[5] = true;
        GlobalsSingleton.Instance.SaveProgress();

        ResetLastCarId();
        HideAskToRate();
    }
}
