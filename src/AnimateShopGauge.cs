/*
 * Fills four shop stat bars for one car. Start copies the four inspector values into GaugesValues
 * and finds the four child Image gauges by name in the same order, so index i of each list pairs a
 * value with its bar. DisplayZero empties every bar at once, and UpdateValues tweens each bar to
 * its value over one second, starting each bar a little later than the one before.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class AnimateShopGauge : MonoBehaviour
{
    public float ValGaugeAccel;
    public float ValGaugeMaxSpeed;
    public float ValGaugeShield;
    public float ValGaugeFuel;

    private Image GaugeAccel;
    private Image GaugeMaxSpeed;
    private Image GaugeShield;
    private Image GaugeFuel;

    private List<float> GaugesValues = new List<float>();
    public List<Image> Gauges = new List<Image>();

    // Use this for initialization
    void Start()
    {
        //Add the values
        GaugesValues.Add(this.ValGaugeAccel);
        GaugesValues.Add(this.ValGaugeMaxSpeed);
        GaugesValues.Add(this.ValGaugeShield);
        GaugesValues.Add(this.ValGaugeFuel);

        //Get The visual gauge images
        GaugeAccel = Tools3WG.FindChildFromGameObject(this.gameObject, "GaugeAccel").GetComponent<Image>();
        Gauges.Add(GaugeAccel);
        GaugeMaxSpeed = Tools3WG.FindChildFromGameObject(this.gameObject, "GaugeMaxSpeed").GetComponent<Image>();
        Gauges.Add(GaugeMaxSpeed);
        GaugeShield = Tools3WG.FindChildFromGameObject(this.gameObject, "GaugeShield").GetComponent<Image>();
        Gauges.Add(GaugeShield);
        GaugeFuel = Tools3WG.FindChildFromGameObject(this.gameObject, "GaugeFuel").GetComponent<Image>();
        Gauges.Add(GaugeFuel);
    }

    public void DisplayZero()
    {
        foreach (Image bar in Gauges)
        {
            bar.fillAmount = 0;
        }
    }

    public void UpdateValues()
    {
        int i = 0;
        foreach (Image bar in Gauges)
        {
            // Bar i waits 0.15 * i seconds before its one-second fill, so the fuel bar (i = 3)
            // starts 0.45 s after the accel bar; the target is read by the same index, so both
            // lists must stay in step.
            bar.DOFillAmount(GaugesValues[i], 1).SetDelay(0.15f * i);
            i++;
        }

        i = 0;
    }
}
