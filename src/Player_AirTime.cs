/*
 * Counts how long the locally owned car stays in the air and turns that time into score. Update
 * checks all four wheel colliders. Once they have all been off the ground for delayBeforAirTime
 * seconds, it shows the counter and adds to airtime at airTimeSpeed per second. On landing, or on
 * a collision while airborne, it rounds the total up, adds it to the Photon player's score and the
 * global total, pulses the score text and resets the counters. Detection waits for StartDetector,
 * which Start schedules two seconds after spawn; death switches it off.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using DG.Tweening;

public class Player_AirTime : Photon.MonoBehaviour
{

	public Player_Health playerHealthScript;
	public RCC_CarControllerV3 carScript;

	/// <summary>
	/// Points, not seconds: with airTimeSpeed at 100, 1.5 s of counted flight gives 150.
	/// </summary>
	public float airtime = 0;
	private float airTimeSpeed = 100;

	public GameObject AirTimeObj;
	public CanvasGroup AirTimeCG;
	public Text AirTimeTxt;
	public Text TotalScore;
	public PhotonPlayer mPlayer;

	public bool started = false;
	private float delayBeforAirTime = 1;
	private float lateAirTimer = 0;
	public TricksController sd;

	MyWheel[] allWheels;
	private float delayBeforeAdjustCar = 0.3f;
	private CanvasGroup SwipeForTricksCG;

	void Start()
	{
		if (GlobalsSingleton.Instance.listingMode)
		{
			return;
		}
		// Disabling stops Update on remote copies, but Start does not return here, so the UI
		// lookups below still run for them.
		if (!photonView.isMine)
		{
			this.enabled = false;
		}
		if (playerHealthScript == null)
			playerHealthScript = GetComponent<Player_Health>();
		carScript = GetComponent<RCC_CarControllerV3>();
		sd = GetComponent<TricksController>();
		AirTimeObj = GameObject.Find("AirTimeTxt");
		if (AirTimeObj)
		{
			AirTimeTxt = AirTimeObj.GetComponent<Text>();
			AirTimeCG = AirTimeObj.GetComponent<CanvasGroup>();
		}

		HideAirTime();
		mPlayer = PhotonNetwork.player;
		TotalScore = GameObject.Find("TotalPlayerScore").GetComponent<Text>();

		Invoke("StartDetector", 2f);
	}

	public void StartDetector()
	{
		started = true;
	}

	public void StopDetector()
	{
		started = false;
	}

	void Update()
	{
		if (GlobalsSingleton.Instance.listingMode)
		{
			return;
		}
		if (!started)
		{
			return;
		}
		if (playerHealthScript.isDead)
		{
			started = false;
			HideAirTime();
			return;
		}
		// Airtime counts only while none of the four wheel colliders touches the ground.
		if (!carScript.RearLeftWheelCollider.isGrounded && !carScript.RearRightWheelCollider.isGrounded && !carScript.FrontLeftWheelCollider.isGrounded && !carScript.FrontRightWheelCollider.isGrounded)
		{
			lateAirTimer += Time.deltaTime;
			if (lateAirTimer >= delayBeforAirTime)
			{
				ShowAirTime();
				sd.Grounded = false;
				airtime += Time.deltaTime * airTimeSpeed;
				AirTimeTxt.text = "Air Time \n" + airtime.ToString("0");
			}
		}
		else if (airtime > 0)
		{
			Debug.Log("grounded after an airtime");
			sd.Grounded = true;
			// Rounded up, so 149.2 gives 150 points.
			float finalScore = Mathf.Ceil(airtime);
			mPlayer.AddScore((int)finalScore);
			GlobalsSingleton.Instance.TotalAirTime += finalScore;
			// The score text grows to 1.5x in 0.25 s, holds for 0.75 s, then shrinks back to 1x in
			// 0.25 s.
			TotalScore.transform.DOScale(1.5f, 0.25f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				TotalScore.transform.DOScale(1f, 0.25f).SetDelay(0.75f);
			});
			HideAirTime();
			airtime = 0;
			lateAirTimer = 0;
		}
		else
		{
			//do nothing
		}
	}

	void ShowAirTime()
	{
		AirTimeCG.ShowMeThatFuckingCanvas(false);
	}

	void HideAirTime()
	{
		AirTimeCG.HideMeThatFuckingCanvas(true);
	}

	void OnCollisionEnter(Collision col)
	{
		// Hitting something while airborne ends the jump and scores it the same way as landing.
		if (airtime > 0)
		{
			float finalScore = Mathf.Ceil (airtime);
			mPlayer.AddScore ((int)finalScore);
			GlobalsSingleton.Instance.TotalAirTime += finalScore;
			TotalScore.transform.DOScale(1.5f, 0.25f).SetEase(Ease.OutQuad).OnComplete(() =>
				{
					TotalScore.transform.DOScale(1f, 0.25f).SetDelay(0.75f);
				});
			HideAirTime();
			airtime = 0;
			lateAirTimer = 0;
		}
	}

	/// <summary>
	/// Runs on every physics step while touching anything, and clears the counters without scoring.
	/// </summary>
	void OnCollisionStay(Collision col)
	{
		HideAirTime();
		airtime = 0;
		lateAirTimer = 0;
	}
}
