/*
 * Tracks a car's hit points and fuel, applies damage and death, and handles garage safe zones and
 * fuel pickups. With a PhotonView, only the owning client drains fuel and sends its health. Damage
 * broadcasts Damage_Player, but non-owners return, so only the owner subtracts and calls Die.
 * Without a PhotonView, Damage subtracts directly, and Die counts a kill, gives the killer 50
 * points and calls RespawnIA after one second. The owner's Die stops the car and passes it to
 * MyGameManager.Dead.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamagePlayer : Photon.MonoBehaviour
{
    public float PlayerHitPoints = 100f;
    public float MaxHitPoints = 100f;

    public MyGameManager GM;

    public FuelSpawnManager FSM;

    /// <summary>
    /// Seconds of fuel left: Update drains it in real time, and a fuel pickup refills it to 60.
    /// </summary>
    private float FuelLvl = 60f;

    public PhotonView pv;
    public RCC_CarControllerV3 carController;
    public KillPlayer killPlayerScript;
    public DirftIndicator driftIndicatorScript;

    public MeshCollider mc;
    public Rigidbody rigidbody;
    public bool isSafe;

    public bool inSafeZone;

    public Text playerHealthTxt;
    public GameObject Explosion;

    public bool isDead = false;
    // Use this for initialization
    void Start()
    {
        GameObject gameController = GameObject.FindWithTag("GameController");
        GM = gameController.GetComponent<MyGameManager>();
        FSM = gameController.GetComponent<FuelSpawnManager>();

        GameObject driftIndicatorObject = GameObject.Find("DriftIndicator");
        if(driftIndicatorObject)
        {
            driftIndicatorScript = driftIndicatorObject.GetComponent<DirftIndicator>();
        }

        pv = GetComponent<PhotonView>();
        carController = GetComponent<RCC_CarControllerV3>();
        killPlayerScript = GetComponent<KillPlayer>();
        mc = GetComponentInChildren<MeshCollider>();
        rigidbody = GetComponent<Rigidbody>();
        isDead = false;

        if (pv && pv.isMine)
        {
            SendHealth(PlayerHitPoints);
        }
        else if (!pv)
        {
            SetHealth(PlayerHitPoints);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (pv && pv.isMine)
        {
            // Only the owner drains fuel; once it drops below zero it is clamped to 0 and all
            // remaining hit points are dealt as damage with no killer.
            if (FuelLvl > 0)
            {
                FuelLvl -= Time.deltaTime;
            }
            else if (FuelLvl < 0)
            {
                FuelLvl = 0;
                Damage(PlayerHitPoints,null,null,string.Empty);
            }
        }
        // Clamps hit points to the range 0 to MaxHitPoints on every frame.
        if (PlayerHitPoints >= MaxHitPoints)
        {
            PlayerHitPoints = MaxHitPoints;
        }
        else if (PlayerHitPoints <= 0)
        {
            PlayerHitPoints = 0;
        }
    }

    void OnGUI()
    { 
    }

    void SendHealth(float hp)
    {
        // A buffered RPC is also replayed to players who join the room later.
        pv.RPC("SetHealth", PhotonTargets.AllBuffered, hp);
    }

    [PunRPC]
    public void SetHealth(float hp)
    {
        playerHealthTxt.text = "hp " + hp.ToString();
    }

    public void ImSafe(bool safe)
    {
        // ImSafeRPC runs on all clients, so the rigidbody is frozen or released on every copy of
        // the car.
        pv.RPC("ImSafeRPC", PhotonTargets.All, safe);
    }

    [PunRPC]
    public void ImSafeRPC(bool safe)
    {
        isSafe = safe;
        if (isSafe)
        {
            rigidbody.isKinematic = true;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }
        else
        {
            rigidbody.isKinematic = false;
            rigidbody.constraints = RigidbodyConstraints.None;
        }
    }

    public void Damage(float LocalDamage, PhotonPlayer Killer,PhotonPlayer Victim ,string Gun)
    {
        // Once the car is dead or out of hit points, later damage is ignored.
        if (PlayerHitPoints <= 0 || isDead == true)
        {
            return;
        }

        if (pv)
        {
            pv.RPC("Damage_Player", PhotonTargets.AllBuffered, LocalDamage, Killer, Victim, Gun);
        }
        else
        {
            PlayerHitPoints -= LocalDamage;
            playerHealthTxt.text = "hp " + PlayerHitPoints.ToString();
            if (PlayerHitPoints <= 0)
            {
                Die(Killer, Gun);
            }
        }
    }

    [PunRPC]
    public void Damage_Player(float P_Damage, PhotonPlayer Killer_2,PhotonPlayer Victim , string Gun2)
    {
  
        // Every client receives the RPC, but only the view's owner, or a car without a view,
        // changes health.
        if (pv && !pv.isMine)
        {
            return;
        }


        if (PlayerHitPoints <= 0)
        {
            return;
        }        
        PlayerHitPoints -= P_Damage;
        playerHealthTxt.text = "hp " + PlayerHitPoints.ToString();

        // Fuel damage (Victim null) kills too.
        if (PlayerHitPoints <= 0)
        {          
                Die(Killer_2, Gun2);          
        }
    }


    public void SendImDead ()
    {
        pv.RPC("ImDead", PhotonTargets.AllBuffered);
    }

    [PunRPC]
    public void ImDead()
    {
        Die(null,null);
    }

    [PunRPC]
    public void AddKillStat()
    {
        GlobalsSingleton.Instance.NbKilled++;
        GlobalsSingleton.Instance.SaveProgress();
        GooglePlayServiceManager.Instance.SubmitKill();
    }

    public void Die(PhotonPlayer Killer,string Gun2)
    {
        if (pv && pv.isMine)
        {
            if (driftIndicatorScript)
            {
                driftIndicatorScript.IsStarted = false;
            }
            if (Killer != null)
            {
                // Sends AddKillStat only to the killer's client, so the kill stat is saved and
                // submitted on that player's device.
                photonView.RPC("AddKillStat",Killer);
                ScoreExtensions.AddScore(Killer, 50);
            }

            isDead = true;
            // The dead player's own score is reset to 0.
            ScoreExtensions.SetScore(PhotonNetwork.player, 0);
            carController.canControl = false;
            carController.handbrakeInput = 1;
            carController.brakeInput = 0;
            carController.gasInput = 0;
            carController.KillOrStartEngine();
            GM.Dead(gameObject);
        }
        else if (!pv)
        {
            GlobalsSingleton.Instance.NbKilled++;
            GlobalsSingleton.Instance.SaveProgress();
            GooglePlayServiceManager.Instance.SubmitKill();

            //Add Score
            ScoreExtensions.AddScore(Killer, 50);
            if (Explosion)
            {
                Explosion.SetActive(true);
                Explosion.transform.SetParent(null);
            }
            Invoke("RespawnIA", 1);
        }

    }

    public void RespawnIA ()
    {
        // Removes the current AI player through MyGameManager and spawns a new one.
        GM.RemoveIAPlayer();
        GM.SpawnIAPlayer();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (pv && pv.isMine)
        {
            // A garage freezes the car for 5 s, then NotSafeAnymore releases it and
            // NotInSafeZoneAnymore clears inSafeZone 3 s later, so one car can start the garage
            // sequence again 8 s after the last one began.
            if (other.tag == "Garage" && !inSafeZone)
            {
                inSafeZone = true;
                ImSafe(true);
                Invoke("NotSafeAnymore", 5.0f);
            }
            else if (other.tag == "ItemFuel")
            {
                FuelLvl = 60f;
                // The pickup is hidden and FuelSpawnManager is asked to place one more fuel item.
                other.gameObject.SetActive(false);
                FSM.AddFuelOnMap(1);
            }
        }
    }

    public void NotSafeAnymore()
    {
        ImSafe(false);
        Invoke("NotInSafeZoneAnymore", 3f);
    }

    public void NotInSafeZoneAnymore()
    {
        inSafeZone = false;
    }
}
