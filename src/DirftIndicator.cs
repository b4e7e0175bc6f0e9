/*
 * Scores drifting for the local player. While the car reports driftingNow, CurrentDriftPoints
 * grows at PointToAddPerCycle per second and is shown through DriftPointsVisual. When drifting
 * stops, a delayBetweenDrift wait begins. If no drift resumes before it ends, UpdateDriftStatus
 * banks the rounded-up points into the player's Photon score and the saved totals. SetPlayer must
 * run before SetCar, which reads mPlayer's score, and Update does nothing until SetCar sets
 * IsStarted.
 */
using UnityEngine;
using UnityEngine.UI;

public class DirftIndicator : MonoBehaviour
{
    public float PointToAddPerCycle = 20;
    public float delayBetweenDrift = 0.5f;

    private PhotonPlayer mPlayer;

    public RCC_CarControllerV3 car;
    public bool isInited;

    public Image Indicator;
    public DriftPointsVisual driftvisual;
    public float TotalDriftPoints;
    public float CurrentDriftPoints;
    public Text TotalScore;
    public AudioClip ScoreSound;
    
    public float nextDrift;

    public bool AsFinishedDrifting = false;
    public bool HasDrifted = false;

    public bool CancelCurrentDrift = false;

    public bool IsStarted = false;

    public void SetPlayer(PhotonPlayer p)
    {
        mPlayer = p;
        TotalDriftPoints = 0;
        CurrentDriftPoints = 0;
        AsFinishedDrifting = false;
        HasDrifted = false;
        CancelCurrentDrift = false;
        TotalScore.text = "Score :" + mPlayer.GetScore().ToString();
    }

    public void SetCar(RCC_CarControllerV3 c, DriftPointsVisual dfp)
    {
        Indicator = GetComponent<Image>();
        car = c;
        isInited = true;
        driftvisual = dfp;
        driftvisual.TargetCam = GameObject.Find("TheCamera").transform;
        driftvisual.Started = true;
        TotalScore.text = "Score :" + mPlayer.GetScore().ToString();
        IsStarted = true;
    }

    void Update()
    {
        if (!IsStarted)
        {
            if (driftvisual && driftvisual.IsDrifting)
            {
                driftvisual.IsDrifting = false;
            }
            return;
        }
        if (car.driftingNow && !CancelCurrentDrift)
        {
            driftvisual.IsDrifting = true;
                // At 20 points per second, a 1.3 s drift builds 26 points; the display shows the
                // value rounded up each frame.
                CurrentDriftPoints += PointToAddPerCycle * Time.deltaTime;
                driftvisual.ActualDrift = Mathf.Ceil(CurrentDriftPoints);

            AsFinishedDrifting = false;
            HasDrifted = true;
        }
        else if (!AsFinishedDrifting)
        {
            AsFinishedDrifting = true;

            // Records when the wait ends; drifting again before then continues the same run
            // instead of banking it.
            nextDrift = Time.time + delayBetweenDrift;
        }
        if(AsFinishedDrifting && HasDrifted)
        {
            if (Time.time > nextDrift)
            {
                HasDrifted = false;
                UpdateDriftStatus();
            }
        }
    }

    public void CancelTheCurrentDrift()
    {
        // Clears the pending points but leaves HasDrifted set, so a bank that follows adds 0.
        driftvisual.CancelTheDrift();
        CurrentDriftPoints = 0;
    }

    public void UpdateDriftStatus()
    {
        // Rounds up before banking: 25.2 accumulated points add 26 to the score.
        float point = Mathf.Ceil(CurrentDriftPoints);
        ScoreExtensions.AddScore(mPlayer, (int)point);

        // longestDrift keeps the best single banked run.
        if (GlobalsSingleton.Instance.longestDrift < (int)point)
        {
            GlobalsSingleton.Instance.longestDrift = (int)point;
        }

        TotalDriftPoints += point;
        GlobalsSingleton.Instance.TotalDriftPoints += (int)point;
        CurrentDriftPoints = 0;
        driftvisual.IsDrifting = false;
        nextDrift = Time.time + delayBetweenDrift;

        CancelCurrentDrift = false;
    }
}
