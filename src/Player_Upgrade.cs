/*
 * Runs the garage for the local player's car. Entering a trigger tagged Garage refills health,
 * stops the car and opens an upgrade screen, and a countdown or the Quit button sends the car back
 * out at a random exit. Upgrades are paid for with the Photon score through one spending threshold
 * that all stats share; it rises by PointsToUpgrade after each purchase. Only the owning client
 * runs Init, the timer and the trigger, but the invincibility RPCs it sends run on every client
 * against components cached in Start. The points text and garage icons are refreshed whenever the
 * local score or a purchase changes what can be spent.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player_Upgrade : Photon.MonoBehaviour {
    public GameObject GarageGO;
    public CanvasGroup GarageCG;
    public GameObject AccelerationGO;
    public GameObject MaxSpeedGO;
    public GameObject EnergyGO;
    public GameObject EssenceGO;
    public GameObject NosGO;

    public Button AccelerationBt;
    public Button MaxSpeedBt;
    public Button EnergyBt;
    public Button EssenceBt;
    public Button NosBt;
    public Button QuitGarageBt;

    public Image AccelerationImg;
    public Image MaxSpeedImg;
    public Image EnergyImg;
    public Image EssenceImg;
    public Image NosImg;

    public Text GaragetTimerTxt;
    public Text PointDeCompetenceTxt;
    public Text PointDeCompetenceGarageTxt;
    public Player_Health HealthScript;
    public Player_Collision CollisionScript;
    public RCC_CarControllerV3 CarControllerScript;
    Rigidbody mRigid;
    Player_Collision mColScript;
    public bool InGarage;
    MeshCollider mCol;
    Player_Health mPlayerHealthScript;
    Player_AirTime mPlayerAirTimeScript;
    /// <summary>
    /// Filled only on the owning client; on remote copies it stays null, which HandleIconAnimator
    /// checks for.
    /// </summary>
    GarageIconAnimator[] garageIconAnimators;
    /// <summary>
    /// Can be set in the inspector; when it is empty, GetRandomGarageExit fills it from objects
    /// tagged GarageExit.
    /// </summary>
    public GameObject[] GarageExits;
    public int TopEnergy = 200;
    public float TopFuel = 200f;
    public float TopMaxSpeed = 260f;
    public float TopAcceleration = 25000;
    public float TopNosRegenSpeed = 3f;
    /// <summary>
    /// Score the player must have reached to buy the next upgrade of any stat; Init resets it to
    /// PointsToUpgrade and each purchase adds PointsToUpgrade.
    /// </summary>
    public int LastUpgradeReference = 1000;
    public int PointsToUpgrade = 1000;
    /// <summary>
    /// Cap on purchases per stat, and after AssignRelatedScripts also the top value that the
    /// energy, max speed and acceleration gauges are drawn against.
    /// </summary>
    public int MaxUpdateLevel = 10;
    public float FuelUpgradeAmount = 10f;
    public int HealthUpgradeAmount = 10;
    public float MaxSpeedUpgradeAmount = 10f;
    float AccelerationUpgradeAmount = 10;
    public float NosRegenSpeedUpgradeAmount = 0.2f;
    /// <summary>
    /// Purchase count per stat, indexed 0 energy, 1 fuel, 2 max speed, 3 acceleration, 4 NOS
    /// regeneration.
    /// </summary>
    public int[] UpdatesLevel = new int[5];

    /// <summary>
    /// Components are cached before the ownership check because the invincibility RPCs also run on
    /// remote copies of this car and need them there; only the owner goes on to bind the scene UI.
    /// </summary>
    void Start() {
        mRigid = GetComponent<Rigidbody>();
        mColScript = GetComponent<Player_Collision>();
        mPlayerHealthScript = GetComponent<Player_Health>();
        mPlayerAirTimeScript = GetComponent<Player_AirTime>();
        mCol = GetComponentInChildren<MeshCollider>();


        if (photonView && !photonView.isMine)
            return;

        garageIconAnimators = FindObjectsOfType<GarageIconAnimator>();
        Init();
    }

    /// <summary>
    /// Init overwrites it with the inspector value of GarageTime, so each garage visit restarts the
    /// countdown from that value.
    /// </summary>
    float MaxGarageTimeRef = 30;
    public float GarageTime = 30;

    void Update() {
        if (photonView && !photonView.isMine)
            return;

        // The text is written before the decrement, and once the time drops below zero HideGarage
        // clears InGarage, so the timeout fires once per visit.
        if (InGarage) {
            GaragetTimerTxt.text = GarageTime.ToString("0");
            GarageTime -= Time.deltaTime;
            if (GarageTime < 0) {
                GarageTime = 0;
                HideGarage();
            }
        }
    }

    /// <summary>
    /// The order matters: the threshold and full garage time are captured first, the garage objects
    /// must be found before the buttons, images and texts inside them, and the gauges are drawn
    /// last because they need the images.
    /// </summary>
    void Init() {
        LastUpgradeReference = PointsToUpgrade;
        MaxGarageTimeRef = GarageTime;
        FindRelatedScripts();
        AssignRelatedScripts();
        FindRelatedGameObjects();
        FindRelatedButtons();
        AssignRelatedButtons();
        FindRelatedImages();
        FindRelatedTexts();

        UpdateEnergyGauge();
        UpdateAccelerationGauge();
        UpdateMaxSpeedGauge();
    }

    void FindRelatedScripts() {
        HealthScript = GetComponent<Player_Health>();
        CollisionScript = GetComponent<Player_Collision>();
        CarControllerScript = GetComponent<RCC_CarControllerV3>();
    }

    void FindRelatedGameObjects() {
        GarageGO = GameObject.Find("Garage");
        GarageCG = Tools3WG.GetCanvasFromGameObject(GarageGO);
        AccelerationGO = Tools3WG.FindChildFromGameObject(GarageGO, "Acceleration");
        MaxSpeedGO = Tools3WG.FindChildFromGameObject(GarageGO, "Max Speed");
        EnergyGO = Tools3WG.FindChildFromGameObject(GarageGO, "Energy");
    }

    void FindRelatedButtons() {
        AccelerationBt = Tools3WG.GetButtonFromChildGameObject(AccelerationGO, "BT");
        MaxSpeedBt = Tools3WG.GetButtonFromChildGameObject(MaxSpeedGO, "BT");
        EnergyBt = Tools3WG.GetButtonFromChildGameObject(EnergyGO, "BT");
        QuitGarageBt = Tools3WG.GetButtonFromChildGameObject(GarageGO, "Quit");
    }

    void FindRelatedImages() {
        AccelerationImg = Tools3WG.GetImageFromChildGameObject(AccelerationGO, "Gauge");
        MaxSpeedImg = Tools3WG.GetImageFromChildGameObject(MaxSpeedGO, "Gauge");
        EnergyImg = Tools3WG.GetImageFromChildGameObject(EnergyGO, "Gauge");
    }

    void FindRelatedTexts() {
        GaragetTimerTxt = Tools3WG.GetTextFromChildGameObject(GarageGO, "GarageTimer");
        PointDeCompetenceTxt = GameObject.Find("PointDeCompetenceTxt").GetComponent<Text>();
        PointDeCompetenceGarageTxt = GameObject.Find("GarageUpgradePointsTxt").GetComponent<Text>();
    }

    /// <summary>
    /// The gauge tops become the level cap, so the gauges pass PercentToDisplay the cap and the
    /// purchase count instead of a raw stat value.
    /// </summary>
    void AssignRelatedScripts() {
        TopEnergy = MaxUpdateLevel;
        TopMaxSpeed = MaxUpdateLevel;
        TopAcceleration = MaxUpdateLevel;
    }

    void AssignRelatedButtons() {
        Tools3WG.AssignButtonAction(AccelerationBt, UpgradeAcceleration);
        Tools3WG.AssignButtonAction(MaxSpeedBt, UpgradeMaxSpeed);
        Tools3WG.AssignButtonAction(EnergyBt, UpgradeEnergy);
        // Quit leads to HideGarage, the same exit the countdown uses.
        Tools3WG.AssignButtonAction(QuitGarageBt, HideGarage);
    }

    void UpdateMaxSpeedGauge() {
        MaxSpeedImg.fillAmount = Tools3WG.PercentToDisplay(TopMaxSpeed, UpdatesLevel[2]);
    }

    void UpdateAccelerationGauge() {
        AccelerationImg.fillAmount = Tools3WG.PercentToDisplay(TopAcceleration, UpdatesLevel[3]);
    }

    void UpdateEnergyGauge() {
        EnergyImg.fillAmount = Tools3WG.PercentToDisplay(TopEnergy, UpdatesLevel[0]);
    }


    void UpdateFuelGauge() {
        EssenceImg.fillAmount = Tools3WG.PercentToDisplay(TopFuel, UpdatesLevel[1]);
    }

    void UpdateNosGauge() {
        NosImg.fillAmount = Tools3WG.PercentToDisplay(TopNosRegenSpeed, UpdatesLevel[4]);
    }

    /// <summary>
    /// Every Upgrade method follows the same steps: it refuses once the stat has reached
    /// MaxUpdateLevel, then buys only if the score has reached the shared threshold. For example,
    /// with PointsToUpgrade 1000 and a score of 2500, the first purchase passes at 1000 and moves
    /// the threshold to 2000, the second passes and moves it to 3000, and a third is refused. The
    /// score itself is not lowered here.
    /// </summary>
    void UpgradeEnergy(object arg = null) {
        if (UpdatesLevel[0] >= MaxUpdateLevel)
            return;
        if (PhotonNetwork.player.GetScore() >= LastUpgradeReference) {
            LastUpgradeReference += PointsToUpgrade;
            UpdatesLevel[0]++;
            // An energy purchase raises the maximum in Player_Health by HealthUpgradeAmount.
            HealthScript.UpdateMaxHealth(HealthUpgradeAmount);
            UpdateEnergyGauge();
            UpdatePointDeCompetenceTxt();
        }
    }

    void UpgradeFuel(object arg = null) {
        if (UpdatesLevel[1] >= MaxUpdateLevel)
            return;
        if (PhotonNetwork.player.GetScore() >= LastUpgradeReference) {
            LastUpgradeReference += PointsToUpgrade;
            UpdatesLevel[1]++;
            CollisionScript.UpdateMaxFuel(FuelUpgradeAmount);
            UpdateFuelGauge();
            UpdatePointDeCompetenceTxt();
        }
    }

    void UpgradeMaxSpeed(object arg = null) {
        if (UpdatesLevel[2] >= MaxUpdateLevel)
            return;
        if (PhotonNetwork.player.GetScore() >= LastUpgradeReference) {
            LastUpgradeReference += PointsToUpgrade;
            UpdatesLevel[2]++;
            // Purchases write straight into the car controller, so they stack: ten max speed
            // purchases at 10 add 100 to maxspeed.
            CarControllerScript.maxspeed += MaxSpeedUpgradeAmount;
            UpdateMaxSpeedGauge();
            UpdatePointDeCompetenceTxt();
        }
    }

    void UpgradeAcceleration(object arg = null) {
        if (UpdatesLevel[3] >= MaxUpdateLevel)
            return;
        if (PhotonNetwork.player.GetScore() >= LastUpgradeReference) {
            LastUpgradeReference += PointsToUpgrade;
            UpdatesLevel[3]++;
            // AccelerationUpgradeAmount is private, so each purchase adds a fixed 10 to
            // engineTorque that the inspector cannot change.
            CarControllerScript.engineTorque += AccelerationUpgradeAmount;
            UpdateAccelerationGauge();
            UpdatePointDeCompetenceTxt();
        }
    }

    void UpgradeNos(object arg = null) {
        if (UpdatesLevel[4] >= MaxUpdateLevel)
            return;
        if (PhotonNetwork.player.GetScore() >= LastUpgradeReference) {
            LastUpgradeReference += PointsToUpgrade;
            UpdatesLevel[4]++;
            CarControllerScript.NosRegenerationSpeed += NosRegenSpeedUpgradeAmount;

            UpdateNosGauge();
            UpdatePointDeCompetenceTxt();
        }
    }

    /// <summary>
    /// The InGarage guard makes repeated trigger entries do nothing while the garage is open.
    /// </summary>
    void ShowGarage() {

        if (InGarage)
            return;

        GarageTime = MaxGarageTimeRef;
        InGarage = true;
        mPlayerAirTimeScript.StopDetector();

        // Control is cut and the brake held so the car cannot be driven while its velocity is
        // tweened down.
        if (CarControllerScript) {
            CarControllerScript.canControl = false;
            CarControllerScript.brakeInput = 1f;
        }
        AdmobManager.instance.LoadAd();
        // Velocity eases to zero over one second, and only then is the invincibility RPC sent, so
        // the car turns kinematic after it has stopped.
        DOTween.To(() => mRigid.velocity, velocity => mRigid.velocity = velocity, Vector3.zero, 1f).OnComplete(() => {
            BecomeInvinsibleForEveryone();
        });

        // The canvas opens 1.5 s in, after the stop tween has finished, and the ad is shown 1.1 s
        // after that.
        StartCoroutine("OpenGarageDoor");
    }

    IEnumerator OpenGarageDoor() {
        yield return new WaitForSeconds(1.5f);
        if (GarageCG) {
            Tools3WG.ShowMeThatFuckingCanvas(GarageCG, false);
        }
        yield return new WaitForSeconds(1.1f);
        AdmobManager.instance.ShowAdWithDelay();
    }

    /// <summary>
    /// Reached from the Quit button or from Update when the countdown ends.
    /// </summary>
    void HideGarage(object arg = null) {
        InGarage = false;
        mPlayerAirTimeScript.StartDetector();
        // The buffered RPC restores physics and collisions on every client, and players who join
        // later replay it after the matching invincibility call.
        BackToNormalForEveryone();
        if (CarControllerScript) {
            // The car is placed by its transform, not through the rigidbody, at the chosen exit's
            // position and rotation.
            Transform ExitRandom = GetRandomGarageExit();
            transform.position = ExitRandom.position;
            transform.rotation = ExitRandom.rotation;
            CarControllerScript.brakeInput = 0;
            CarControllerScript.canControl = true;
        }

        if (GarageCG) {
            Tools3WG.HideMeThatFuckingCanvas(GarageCG, false);
        }
    }

    /// <summary>
    /// Next's upper bound is exclusive, so with three exits the index is 0, 1 or 2. When no exit
    /// exists, an error is logged and null is returned.
    /// </summary>
    Transform GetRandomGarageExit() {
        if (GarageExits == null || GarageExits.Length == 0) {
            GarageExits = GameObject.FindGameObjectsWithTag("GarageExit");
        }

        if (GarageExits != null && GarageExits.Length > 0) {
            System.Random RandomExitNB = new System.Random();
            int GarageExitNb = RandomExitNB.Next(0, GarageExits.Length);
            return GarageExits[GarageExitNb].transform;
        } else {
            Debug.LogError("No GarageExit found");
        }

        return null;
    }


    /// <summary>
    /// Health is refilled on every entry, even while the garage is already open, because
    /// ShowGarage's guard comes after the refill.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (photonView && !photonView.isMine)
            return;
        if (other.tag == "Garage") {
            HealthScript.health = HealthScript.GetMaxHealth();
            HealthScript.OnHealthChanged(HealthScript.health, false);
            UpdatePointDeCompetenceTxt();
            ShowGarage();
        }
    }

    ///////////////// FORCE INVISIBILITY /////////////////
    void BecomeInvinsibleForEveryone() {
        // AllBuffered runs the RPC on this client too and keeps it in the room buffer for players
        // who join later.
        photonView.RPC("BecomeInvinsible", PhotonTargets.AllBuffered);
    }

    [PunRPC]
    void BecomeInvinsible() {
        // While listingMode is set, this client leaves the car unchanged.
        if (GlobalsSingleton.Instance.listingMode)
            return;
        // Each component is null-checked because Start cached it with GetComponent. The car goes
        // kinematic, disables its collision script, turns its collider into a trigger and makes
        // its health invincible; BackToNormal undoes the same four steps.
        if (mRigid)
            mRigid.isKinematic = true;
        if (mColScript)
            mColScript.enabled = false;
        if (mCol)
            mCol.isTrigger = true;
        if (mPlayerHealthScript)
            mPlayerHealthScript.BecomeInvinsible(true);
    }

    void BackToNormalForEveryone() {
        photonView.RPC("BackToNormal", PhotonTargets.AllBuffered);
    }

    [PunRPC]
    void BackToNormal() {
        if (GlobalsSingleton.Instance.listingMode)
            return;

        if (mRigid)
            mRigid.isKinematic = false;
        if (mColScript)
            mColScript.enabled = true;
        if (mCol)
            mCol.isTrigger = false;
        if (mPlayerHealthScript)
            mPlayerHealthScript.BecomeInvinsible(false);
    }


    /// <summary>
    /// Photon passes the player first and the changed properties second; the properties are
    /// searched as text for the score key, and only a change to the local player refreshes the
    /// count.
    /// </summary>
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) {
        PhotonPlayer player = (PhotonPlayer)playerAndUpdatedProps[0];
        string updatedProps = playerAndUpdatedProps[1].ToString();

        if (player == PhotonNetwork.player && updatedProps.Contains("score")) {
            UpdatePointDeCompetenceTxt();
        }
    }

    void UpdatePointDeCompetenceTxt() {
        // This is the number of affordable upgrades still unspent. Example: score 3500 and
        // threshold 2000 give 3 - 2 + 1 = 2 (with PointsToUpgrade 1000).
        int pointToSpend = (PhotonNetwork.player.GetScore() / PointsToUpgrade) - (LastUpgradeReference / PointsToUpgrade) + 1;
        // The count goes negative when the threshold is more than one step above the score: a
        // score of 500 with a threshold of 2000 gives 0 - 2 + 1 = -1, so it is floored at zero.
        if (pointToSpend < 0) {
            pointToSpend = 0;
        }
        if (PointDeCompetenceTxt) {
            PointDeCompetenceTxt.text = pointToSpend.ToString();
        }

        if (PointDeCompetenceGarageTxt) {
            PointDeCompetenceGarageTxt.text = pointToSpend.ToString();
        }
        HandleIconAnimator(pointToSpend);
    }

    /// <summary>
    /// With no points left and health above 30 every icon gets NoPoint; low health alone is enough
    /// for HasPoint, even with zero points.
    /// </summary>
    void HandleIconAnimator(int pdc) {
        // Null on remote copies, where Start returned before finding the animators.
        if (garageIconAnimators == null) {
            return;
        }

        for (int i = 0; i < garageIconAnimators.Length; i++) {
            if (pdc <= 0 && HealthScript.health > 30) {
                garageIconAnimators[i].NoPoint();
            } else
                garageIconAnimators[i].HasPoint();
        }
    }

    /// <summary>
    /// Sets every icon to HasPoint with no check on points or health, relying on the animators that
    /// only the owning client finds.
    /// </summary>
    public void CheckLowLife() {
        for (int i = 0; i < garageIconAnimators.Length; i++) {
            garageIconAnimators[i].HasPoint();
        }
    }
}
