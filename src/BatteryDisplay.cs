/*
 * Shows the remaining lives from LifeManager as a battery gauge and a number. DisplayBattery fills
 * the bar up from empty after 1.5 s, and UnloadBattery drains it from full after 0.5 s; both end
 * at the same fraction from Tools3WG.PercentToDisplay. With hideafterdelay set, hideThis
 * deactivates the whole object 2.5 s later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class BatteryDisplay : MonoBehaviour {

    public Image BatteryGauge;
    public Text TxtLeft;
    public bool isHome = false;

    public void DisplayBattery(bool hideafterdelay)
    {
        this.BatteryGauge.fillAmount = 0;
        this.BatteryGauge.DOFillAmount(Tools3WG.PercentToDisplay(LifeManager.Instance.lifeNbMax, LifeManager.Instance.lifeNb), 1).SetDelay(1.5f);
        this.TxtLeft.text = LifeManager.Instance.lifeNb.ToString();

        if (hideafterdelay) {
            StartCoroutine("hideThis");
        }
    }

    public void UnloadBattery(bool hideafterdelay)
    {
        this.BatteryGauge.fillAmount = 1;
        this.BatteryGauge.DOFillAmount(Tools3WG.PercentToDisplay(LifeManager.Instance.lifeNbMax, LifeManager.Instance.lifeNb), 1).SetDelay(0.5f);
        this.TxtLeft.text = LifeManager.Instance.lifeNb.ToString();
       
        if (hideafterdelay) {
            StartCoroutine("hideThis");
        }
    }

    IEnumerator hideThis()
    {
        yield return new WaitForSeconds(2.5f);
        this.gameObject.SetActive(false);
    }
}
