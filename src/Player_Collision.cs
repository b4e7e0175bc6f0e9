/*
 * Runs fuel, collision damage and item pickups for the car owned by this client. Update drains
 * fuel over time and kills the car when fuel runs out. Collisions go to CheckImpact, which turns
 * relative speed into damage based on the other object's tag. Hits on players go through a
 * buffered RPC, hits on AI go to IA_Manager and back to this car, and walls damage only this car.
 * Trigger pickups hide the item and ask the matching spawn manager to put one back on the map; NoS
 * items instead come back after five seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ExitGames.Client.Photon;

public class Player_Collision : Photon.MonoBehaviour
{
	private Text FuelTxt;

	public FuelSpawnManager FSM;
	public HealthSpawnManager HSM;
	public LivePointSpawnManager LPSM;
	private Player_Health healthScript;
	private RCC_CarControllerV3 carControllerScript;
	public GameObject ExplosionItem;
	public AudioClip CollectSound;

	public UnityStandardAssets.Utility.SmoothFollow CamScript;
	public Image GaugeFuelImg;
	public Rigidbody rb;

	private int damage = 20;

	private float FuelLvl = 100;
	private float MaxFuelLvl = 100;
	public GameObject[] NosItems;

	void Start()
	{
		if (GlobalsSingleton.Instance.listingMode)
		{
			return;
		}
			
		// The spawn managers, camera and fuel gauge are looked up only when a PhotonView is
		// present; otherwise they must already be set on the public fields.
		if(photonView)
		{
			GameObject Main = GameObject.FindWithTag("GameController");
			HSM = Main.GetComponent<HealthSpawnManager>();
			FSM = Main.GetComponent<FuelSpawnManager>();
			LPSM = Main.GetComponent<LivePointSpawnManager>();
			CamScript = FindObjectOfType<UnityStandardAssets.Utility.SmoothFollow>();
			GaugeFuelImg = GameObject.Find("GaugeFuel").GetComponent<Image>();
		}
		healthScript = GetComponent<Player_Health>();
		carControllerScript = GetComponent<RCC_CarControllerV3>();
		rb = GetComponent<Rigidbody>();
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
		if (FuelLvl > 0)
		{
			// Once a frame's drain pushes the level below zero, the next frame clamps it and kills
			// the car.
			FuelLvl -= Time.deltaTime * MyGlobals.fuelTimeScale;
		}
		else if (FuelLvl < 0)
		{
			FuelLvl = 0;
			// Deducting the whole current health takes it to zero, and the "no more fuel" tag
			// tells DeductHealth which game over message to show.
			healthScript.DeductHealth(healthScript.health, null, "no more fuel", string.Empty);
		}
		GaugeFuelImg.fillAmount = Tools3WG.PercentToDisplay(MaxFuelLvl, FuelLvl);
	}

	public float KineticEnergy(Rigidbody rb)
	{
		// Classic 0.5·m·v²: mass 1000 at 10 m/s gives 50000.
		return 0.5f * rb.mass * Mathf.Pow(rb.velocity.magnitude, 2);
	}

	void CheckImpact(Collider col, Collision coli)
	{
		if (col.transform.tag == "Player")
		{
			// A relative speed of 30 gives round(30 / 1.5) = 20 damage.
			int dmg = Mathf.RoundToInt(coli.relativeVelocity.magnitude / 1.5f);
			// Ids are object names because the RPC receiver finds both cars with GameObject.Find.
			string victimId = col.transform.root.name;
			string killerId = transform.name;
			CamScript.HighShakeMoment();
			TellServerWhoWasHit(victimId, killerId, dmg, PhotonNetwork.player, string.Empty, transform.name);
		}
		else if (col.transform.tag == "IA")
		{
			CamScript.HighShakeMoment();
			IA_Manager M = col.transform.root.GetComponent<IA_Manager>();
			if (M.isDead)
				return;
			// The full relative speed hits both cars: at 12 the AI takes 12 and this car takes 12.
			int dmg = Mathf.RoundToInt(coli.relativeVelocity.magnitude);
			M.TakeDamage(dmg, PhotonNetwork.player);

			healthScript.DeductHealth(dmg, null, string.Empty, string.Empty);
		}
		else if (col.transform.tag == "Wall")
		{
			// Wall damage counts only when the first contact's own collider is not a
			// SphereCollider; a speed of 30 gives 15.
			bool isPlayerCollide = !(coli.contacts[0].thisCollider.GetType() == typeof(SphereCollider));
			if (isPlayerCollide)
			{
				CamScript.HighShakeMoment();
				int dmg = Mathf.RoundToInt(coli.relativeVelocity.magnitude / 2);
				healthScript.DeductHealth(dmg, null, "crash", string.Empty);
			}
		}
	}

	void OnCollisionEnter(Collision col)
	{
		if (photonView && !photonView.isMine)
		{
			return;
		}
		// While invincible (dead or respawning), collisions do nothing at all.
		if (healthScript && healthScript.IsInvinsible() )
		{
			return;
		}

		CheckImpact(col.collider , col);
	}

	//PICK UP ITEMS-------
	void OnTriggerEnter(Collider other)
	{
		if (photonView && !photonView.isMine)
		{
			return;
		}
		//parse others trigger to pickup fuel/health, gravity is set to limit number of collider sended (i'm quite sure we lost a little performance cause of that)
		if (other.tag == "ItemFuel")
		{
			FuelLvl = MaxFuelLvl;
			MakeItemExplosion();
			other.gameObject.SetActive(false);
			FSM.AddFuelOnMap(1);
		}
		else if (other.tag == "ItemHealth")
		{
			healthScript.OnHealthChanged(healthScript.GetMaxHealth(), false, 0);
			other.gameObject.SetActive(false);
			MakeItemExplosion();
			HSM.AddHealthOnMap(1);
		}
		else if (other.tag == "LivePoint")
		{
			MakeItemExplosion();
			PhotonNetwork.player.AddScore(MyGlobals.pointsWhenPickUpLivePoints);
			other.gameObject.SetActive(false);
			LPSM.AddOnMap(1);
		}
		else if (other.tag == "NosItem")
		{
			// NoS gains 20, capped at 100, so 90 becomes 100.
			if (carControllerScript.NoS + 20 > 100)
			{
				carControllerScript.NoS = 100;
			}
			else
			{
				carControllerScript.NoS += 20;
			}

			// On first use the array is filled with every NosItem-tagged object. This runs before
			// the picked item is deactivated because the tag search finds only active objects.
			if (NosItems.Length == 0)
			{
				NosItems = GameObject.FindGameObjectsWithTag("NosItem");
				for (int i = 0; i < NosItems.Length; i++)
				{
					NosItems[i].SetActive(true);
				}
			}
			other.gameObject.SetActive(false);
			for (int i = 0; i < NosItems.Length; i++)
			{
				// Items are matched by name, so with duplicate names the first match is the one
				// scheduled.
				if (NosItems[i].name == other.name)
				{
					Debug.Log("ok food");
					// Starting the coroutine by name passes the index boxed, which is why
					// ReactivateNosItem takes an object.
					StartCoroutine("ReactivateNosItem", i);
					break;
				}
			}
		}

	}

	private IEnumerator ReactivateNosItem(object id)
	{
		yield return new WaitForSeconds(5);
		int index = (int)id;
		// Guards against an index out of range or an item destroyed during the five second wait.
		if (NosItems.Length > index && NosItems[index] != null)
		{
			NosItems[index].SetActive(true);
		}
	}

	void MakeItemExplosion()
	{
		Instantiate(ExplosionItem, transform.position, transform.rotation);
	}

	void PlayItemSound()
	{
		AudioSource.PlayClipAtPoint(CollectSound, transform.position);
	}

	//PICK UP ITEMS-------



	//DAMAGE & DEATH-------
	void TellServerWhoWasHit(string victimId, string killerId, int dmg, PhotonPlayer killer, string weapon, string killerObjName = "")
	{
		// Every client, the sender included, runs the hit in server order, and clients who join
		// later get it replayed.
		photonView.RPC("RPCTellServerWhoWasHit", PhotonTargets.AllBufferedViaServer, victimId, killerId, dmg, killer, weapon, killerObjName);
	}

	[PunRPC]
	void RPCTellServerWhoWasHit(string victimId, string killerId, int dmg, PhotonPlayer killer, string weapon, string killerObjName = "")
	{
		//parse playerlist to make the commun between the deducted player and the player who hit
		GameObject victimObj = GameObject.Find(victimId);
		if (victimObj != null)
		{
			GameObject killerObj = GameObject.Find(killerId);
			if (killerObj)
			{
				Player_Health h = killerObj.GetComponent<Player_Health>();
				// A hit from a car that is already dead is dropped.
				if (h && h.isDead)
				{
					return;
				}
			}
			Player_Health health = victimObj.transform.root.GetComponent<Player_Health>();
			if (health)
			{
				//deduct da health
				health.DeductHealth(dmg, killer, weapon, killerObjName);
			}
		}
	}
	//DAMAGE & DEATH-------

	#region Fuel
	public void SetFuelLvl(float lvl)
	{
		FuelLvl = lvl;
	}

	public float GetMaxFuelLvl()
	{
		return MaxFuelLvl;
	}

	public void UpdateMaxFuel(float addAmount)
	{
		// Raises the cap and refills: 100 plus 50 leaves the tank full at 150.
		MaxFuelLvl += addAmount;
		FuelLvl = MaxFuelLvl;
	}
	#endregion Fuel
}
