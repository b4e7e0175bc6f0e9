/*
 * Owns a networked car's health, death and respawn. The owner changes health through DeductHealth
 * or OnHealthChanged, which send a buffered RPCSetHealth so every client, late joiners included,
 * ends up with the same value and updates either its own gauge or the gauge shown over other cars.
 * On the owner, Update adds up alive time, and CheckCondition raises EventDie once when health
 * reaches zero. Death, explosion and respawn run in pairs: an owner-side Send method changes local
 * visuals, physics and camera, then RPCs the matching handler to other clients. While the
 * invincibility flag is set, incoming damage counts as zero.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.Utility;

public class Player_Health : Photon.MonoBehaviour
{
	public delegate void DieDelegate();

	public delegate void RespawnDelegate();
	private bool cantBeTouch = false;
	private Text healthText;
	/// <summary>
	/// Latch so EventDie fires once per death: DeductHealth or CheckCondition sets it, and
	/// CheckCondition clears it after firing.
	/// </summary>
	private bool shouldDie = false;

	public bool isDead = false;
	public Image GaugeHPImg;
	public Image OthersGaugeHPImg;
	public MyGameManager GM;
	public GameObject Explosion;
	public GameObject Carcass;
	public float aliveTime;
	public RCC_CarControllerV3 carController;
	public UnityStandardAssets.Utility.SmoothFollow camFollow;
	public Rigidbody mRigid;
	public Player_Death mPlayerDeath;
	public Player_AirTime mPlayerAirTime;
	public Player_Upgrade mPlayerUpgrade;
	public Transform originalCamTarget;
	public List<GameObject> DisabledComponentsWhenDead = new List<GameObject>();
	public List<MeshRenderer> MeshesToHide = new List<MeshRenderer>();
	CanvasGroup FaderCGWhite;
	[SerializeField]
	public int health = 100; //health on inspector for debug
	[SerializeField]
	private int maxHealth = 100;
	public event DieDelegate EventDie;
	public event RespawnDelegate EventRespawn;

	public void Start()
	{
		if (GlobalsSingleton.Instance.listingMode)
		{
			return;
		}

		FaderCGWhite = Tools3WG.GetCanvasFromGameObject("FaderCGWhite");
		mRigid = GetComponent<Rigidbody>();
		mPlayerDeath = GetComponent<Player_Death>();
		mPlayerAirTime = GetComponent<Player_AirTime>();
		mPlayerUpgrade = GetComponent<Player_Upgrade>();

		GameObject Main = GameObject.FindWithTag("GameController");
		GM = Main.GetComponent<MyGameManager>();

		GaugeHPImg = GameObject.Find("GaugeHp").GetComponent<Image>();
		// Pushes the starting value out; SetHealth sends only on the owner.
		OnHealthChanged(health);

		if (photonView.isMine)
		{
			camFollow = GameObject.Find("RCCMainCamera").GetComponent<UnityStandardAssets.Utility.SmoothFollow>();
			if (camFollow)
			{
				originalCamTarget = camFollow.target;
				camFollow.ChangeDistance(camFollow.OriginalDistance);
				camFollow.ChangeHeight(camFollow.OriginalHeight);
			}
		}
	}

	void Update()
	{
		if (GlobalsSingleton.Instance.listingMode)
		{
			return;
		}
		if (photonView && !photonView.isMine)
		{
			return;
		}

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// On mobile, the home or menu key drops the Photon connection.
			if (Input.GetKey(KeyCode.Home) || Input.GetKey(KeyCode.Menu))
			{
				Debug.Log("home button pressed");
				PhotonNetwork.Disconnect();
			}
		}

		//check alive time
		if (health > 0 && !isDead)
		{
			aliveTime += Time.deltaTime;
		}

		CheckCondition();
	}

	#region health management
	private void CheckCondition()
	{
		//check the dead
		if (health <= 0 && shouldDie == false && isDead == false)
		{
			shouldDie = true;
		}
		// After DeductHealth sets the latch and SendDeath sets isDead, the next frame fires
		// EventDie and clears the latch. Later frames, with health at zero, the latch clear and
		// isDead set, do nothing.
		if (health <= 0f && shouldDie)
		{
			if (EventDie != null)
			{
				EventDie();
			}
			shouldDie = false;
		}
		if (health > 0 && isDead)
		{
			//dead , need respawn
		}
	}



	//SYNC HEALTH
	void SetHealth(int hp, bool maxHealthChanged = false, int healthUpdateAmount = 0)
	{
		if (photonView.isMine)
		{
			// The owner also runs this RPC itself, and buffering replays every health change to
			// later joiners in order.
			photonView.RPC("RPCSetHealth", PhotonTargets.AllBuffered, hp, maxHealthChanged, healthUpdateAmount);
		}
	}

	[PunRPC]
	void RPCSetHealth(int hp, bool maxHealthChanged = false, int healthUpdateAmount = 0)
	{
		if (maxHealthChanged)
		{
			// Each receiver adds the same amount, so a max of 100 raised by 20 becomes 120 on
			// every client.
			maxHealth += healthUpdateAmount;
		}
		health = hp;
		if (photonView.isMine)
		{
			GaugeHPImg.fillAmount = Tools3WG.PercentToDisplay((float)maxHealth, hp);
		}
		else if (OthersGaugeHPImg)
		{
			OthersGaugeHPImg.fillAmount = Tools3WG.PercentToDisplay((float)maxHealth, hp);
		}
	}
	//SYNC HEALTH

	public void DeductHealth(int dmg, PhotonPlayer killer, string weapon, string killerObjName = "")
	{
		if (!photonView)
		{
			return;
		}
		if (photonView && !photonView.isMine)
		{
			return;
		}
		if (isDead || health <= 0)
		{
			return;
		}
		if (cantBeTouch)
			dmg = 0;
		health -= dmg;
		OnHealthChanged(health);

		if (health < 30f)
		{
			mPlayerUpgrade.CheckLowLife();
		}
		if (health <= 0)
		{
			shouldDie = true;
			SendDeath();
			// The record keeps whole seconds, so 83.7 s is stored as 83.
			if (aliveTime > GlobalsSingleton.Instance.MaxAlivetime)
			{
				GlobalsSingleton.Instance.MaxAlivetime = (int)aliveTime;
			}
			if (GM == null)
			{
				GM = FindObjectOfType<MyGameManager>();
			}
			if (GM)
			{
				GM.Dead(this.gameObject);
			}
			if (killerObjName != string.Empty)
			{
				GameObject g = GameObject.Find(killerObjName);
				if (g)
				{
					Transform target = g.transform;
					if (target)
					{
						StartCoroutine("SetCamOnKiller", target);
					}
				}
			}

			// The cause picks the message. A killer with no weapon means another player, who gets
			// points and a kill stat. "no more fuel" means out of gas. No killer and no weapon
			// means the AI, whose damage path passes null and an empty weapon. "crash" means a
			// wall.
			if (killer != null && weapon == string.Empty && health <= 0)
			{
				MessageWindow.ShowMessage("GAME OVER", TranslateManager.Instance.GameTexts[19] + " " + killer.name, GM.GoHome, "RESTART");
				killer.AddScore(MyGlobals.pointsWhenKillPlayer);
				// Targeted at the killer, so their client runs AddKillStat and saves the kill in
				// their own progress.
				photonView.RPC("AddKillStat", killer);
				GlobalsSingleton.Instance.LogPage("Killed by : another player");
			}
			else if (weapon == "no more fuel" && health <= 0)
			{
				GlobalsSingleton.Instance.NdDeathByGasoline++;
				MessageWindow.ShowMessage("GAME OVER", TranslateManager.Instance.GameTexts[20], GM.GoHome, "RESTART");
				GlobalsSingleton.Instance.LogPage("Killed by : out of gas");
			}
			else if (killer == null && weapon == string.Empty && health <= 0)
			{
				MessageWindow.ShowMessage("GAME OVER", TranslateManager.Instance.GameTexts[19] + " bot", GM.GoHome, "RESTART");
				GlobalsSingleton.Instance.LogPage("Killed by : the bot");
			}
			else if (killer == null && weapon == "crash" && health <= 0)
			{
				MessageWindow.ShowMessage("GAME OVER", TranslateManager.Instance.GameTexts[22], GM.GoHome, "RESTART");
				GlobalsSingleton.Instance.LogPage("Killed by : car crash");
			}

			GlobalsSingleton.Instance.SaveProgress();
			GooglePlayServiceManager.Instance.SubmitAll();
		}
	}

	private IEnumerator SetCamOnKiller(object target)
	{
		// The target arrives as an object because the coroutine is started by name; after one
		// second the camera pulls back to 10 and 6 on the killer.
		yield return new WaitForSeconds(1);
		if (camFollow)
		{
			camFollow.target = (Transform)target;
			camFollow.ChangeDistance(10);
			camFollow.ChangeHeight(6);
		}
	}

	[PunRPC]
	public void AddKillStat()
	{
		GlobalsSingleton.Instance.NbKilled++;
		GlobalsSingleton.Instance.SaveProgress();
	}

	/// <summary>
	/// Owner-side death: makes the car invincible, shows the carcass and points the camera at it,
	/// flashes the fader, freezes physics and marks the car dead, then tells the other clients.
	/// </summary>
	public void SendDeath()
	{
		if (photonView.isMine)
		{
			BecomeInvinsible(true);
			if (Carcass)
			{
				DisabledCompWhenDead();
				Carcass.SetActive(true);
				if (camFollow)
				{
					camFollow.target = Carcass.transform;
				}
			}
			if (Explosion)
			{
				Explosion.SetActive(true);
			}
			if (FaderCGWhite)
				FaderCGWhite.ShowThenHideCanvasGroup(0.2f, 0.3f);
			mRigid.isKinematic = true;
			isDead = true;
			photonView.RPC("DeathForOthers", PhotonTargets.Others);
		}
	}

	public void SendDeathWithoutExplosion()
	{
		// Same as SendDeath but with no explosion or white flash.
		if (photonView.isMine)
		{
			BecomeInvinsible(true);
			if (Carcass)
			{
				DisabledCompWhenDead();
				Carcass.SetActive(true);
				if (camFollow)
				{
					camFollow.target = Carcass.transform;
				}
			}
			mRigid.isKinematic = true;
			isDead = true;
			photonView.RPC("DeathForOthers", PhotonTargets.Others);
		}
	}

	public void SendBackToLife()
	{
		if (photonView.isMine)
		{
			BecomeInvinsible(false);
			EnabledCompWhenDead();
			if (Carcass)
			{
				Carcass.SetActive(false);
				Carcass.transform.SetParent(transform);
			}
			if (Explosion)
			{
				Explosion.SetActive(false);
				Explosion.transform.SetParent(transform);
			}
			if (camFollow)
			{
				camFollow.target = originalCamTarget;
				camFollow.ChangeDistance(camFollow.OriginalDistance);
				camFollow.ChangeHeight(camFollow.OriginalHeight);
				camFollow.SetCarcassCam(false);
			}
			// Health is restored and sent before the car is unfrozen and isDead cleared;
			// StartDetector then restarts airtime scoring, and EnablePlayer comes last.
			health = GetMaxHealth();
			OnHealthChanged(health);
			mRigid.isKinematic = false;
			carController.StartEngine();
			isDead = false;
			mPlayerAirTime.StartDetector();

			photonView.RPC("BackToLifeForOthers", PhotonTargets.Others);

			mPlayerDeath.EnablePlayer();
		}
	}

	[PunRPC]
	public void BackToLifeForOthers()
	{
		carController.StartEngine();
		BecomeInvinsible(false);
		EnabledCompWhenDead();
		if (Carcass)
		{
			Carcass.SetActive(false);
			Carcass.transform.SetParent(transform);
		}
		if (Explosion)
		{
			Explosion.SetActive(false);
			Explosion.transform.SetParent(transform);
		}
		mRigid.isKinematic = false;
		isDead = false;
	}

	[PunRPC]
	public void DeathForOthers()
	{
		BecomeInvinsible(true);
		if (Carcass)
		{
			DisabledCompWhenDead();
			Carcass.SetActive(true);
			// Detached so the wreck stays where the car died while the hidden car object is moved.
			Carcass.transform.SetParent(null);
		}
		if (Explosion)
		{
			Explosion.SetActive(true);
		}
		isDead = true;
		mRigid.isKinematic = true;
	}

	public void SendExplosion()
	{
		if (photonView.isMine)
		{
			BecomeInvinsible(true);
			if (Explosion)
			{
				Explosion.SetActive(true);
				// The explosion is detached and followed by the camera so it stays at the blast
				// point.
				Explosion.transform.SetParent(null);

				if (camFollow)
				{
					camFollow.target = Explosion.transform;
				}


				DisabledCompWhenDead();
				if (Carcass)
				{
					Carcass.SetActive(true);
				}
			}
			photonView.RPC("Explode", PhotonTargets.Others);
		}
	}

	[PunRPC]
	public void Explode()
	{
		if (Explosion)
		{
			Explosion.SetActive(true);
			Explosion.transform.SetParent(null);
			DisabledCompWhenDead();
			if (Carcass)
			{
				Carcass.SetActive(true);
			}
		}
	}

	public bool IsInvinsible()
	{
		return cantBeTouch;
	}

	public void BecomeInvinsible(bool on)
	{
		cantBeTouch = on;
	}
	public void OnHealthChanged(int hlth, bool maxHealthChange = false, int healthUpdateAmount = 0)
	{
		SetHealth(hlth, maxHealthChange,healthUpdateAmount);
	}


	void OnCantBeTouchChanged(bool cbt)
	{
		cantBeTouch = cbt;
	}


	public void ResetHealth()
	{
		// Changes only this client's field, with no RPC or gauge update, unlike OnHealthChanged.
		health = maxHealth;
	}

	public int GetMaxHealth()
	{
		return maxHealth;
	}

	public void UpdateMaxHealth(int healthUpdateAmount)
	{
		// The new health is the raised max: 100 plus 20 sets both health and max to 120 on every
		// client.
		OnHealthChanged(maxHealth + healthUpdateAmount, true, healthUpdateAmount);
	}

	public void DisabledCompWhenDead()
	{
		for (int i = 0; i < DisabledComponentsWhenDead.Count; i++)
		{
			DisabledComponentsWhenDead[i].SetActive(false);
		}
		// The listed objects are deactivated first, so their colliders are not found here. The
		// carcass is switched on only after this runs, so its colliders stay enabled.
		Collider[] cols = GetComponentsInChildren<Collider>();
		for (int i = 0; i < cols.Length; i++)
		{
			cols[i].enabled = false;
		}
		for (int i = 0; i < MeshesToHide.Count; i++)
		{
			MeshesToHide[i].enabled = false;
		}
	}

	public void EnabledCompWhenDead()
	{
		for (int i = 0; i < DisabledComponentsWhenDead.Count; i++)
		{
			DisabledComponentsWhenDead[i].SetActive(true);
		}
		// The listed objects are reactivated first so that their colliders are found and
		// re-enabled here.
		Collider[] cols = GetComponentsInChildren<Collider>();
		for (int i = 0; i < cols.Length; i++)
		{
			cols[i].enabled = true;
		}
		for (int i = 0; i < MeshesToHide.Count; i++)
		{
			MeshesToHide[i].enabled = true;
		}

	}
	#endregion
}
