/*
 * Sets up a networked car when it spawns. Remote copies lose damage, their shadow and the listed
 * components; the local copy resets its score, hides its own name label, sends its object and
 * player names to other clients through a buffered RPC, and hands its body to the stuck detector.
 * Each frame the name label turns toward its target.
 */
using UnityEngine;

public class InitPhotonPlayer : Photon.MonoBehaviour {
    public MonoBehaviour[] disabledComponents;

    public RCC_CarControllerV3 CarScript;
    public CarInfo carInfoScript;
    public GameObject ShadowBlob;
    [SerializeField]
    UnityEngine.UI.Text PlayerNameTxt;
    [SerializeField]
    Transform PlayerNameTarget;
    public Rigidbody rigid;
    public IsVehicleMoving ivm;

    void Start() {
        // With no PhotonView neither branch runs and nothing is set up.
        if (photonView && !photonView.isMine) {
            GetComponent<RCC_CarControllerV3>().useDamage = false;
            if(ShadowBlob) ShadowBlob.gameObject.SetActive(false);

            for(int i=0; i < disabledComponents.Length; i++) {
                disabledComponents[i].enabled = false;
            }
        } else if(photonView && photonView.isMine) {
            // Enregistrement du score perso
            PhotonNetwork.player.SetScore(0);

            // Hides the label's parent so players do not see their own name.
            PlayerNameTxt.transform.parent.gameObject.SetActive(false);
            SendGameObjectName(name, PhotonNetwork.playerName);
            CarScript = GetComponent<RCC_CarControllerV3>();
            rigid = GetComponent<Rigidbody>();
            ivm = FindObjectOfType<IsVehicleMoving>();
            // The stuck detector is linked only when all three parts were found.
            if (ivm && CarScript && rigid) {
                ivm.SetCar(rigid,CarScript);
            }
        } else {

        }
    }

    void AddMapArrow(bool isPlayer) {
        carInfoScript = GetComponent<CarInfo>();
        // carId counts from 1 while CarVisuals counts from 0, so car 1 shows visual 0.
        int id = carInfoScript.carId-1;
        if (isPlayer) {
            GameObject mapArrow1 = Instantiate(Resources.Load("props/ArrowPlayerCont", typeof(GameObject))) as GameObject;
            // Placed 2 units above the car and parented to it so the minimap arrow moves with the
            // car.
            mapArrow1.transform.position = transform.position + new Vector3(0, 2, 0);
            mapArrow1.transform.rotation = transform.rotation;
            mapArrow1.transform.SetParent(transform);
            ArrowPlayerMiniMap apmm = mapArrow1.GetComponent<ArrowPlayerMiniMap>();
            apmm.CarVisuals[id].SetActive(true);
        } else {
            GameObject mapArrow2 = Instantiate(Resources.Load("props/ArrowOtherCont", typeof(GameObject))) as GameObject;
            mapArrow2.transform.position = transform.position + new Vector3(0, 2, 0);
            mapArrow2.transform.rotation = transform.rotation;
            mapArrow2.transform.SetParent(transform);
            ArrowPlayerMiniMap apmm = mapArrow2.GetComponent<ArrowPlayerMiniMap>();
            apmm.CarVisuals[id].SetActive(true);
        }
        
    }

    void Update() {
        if(PlayerNameTarget != null) {
            PlayerNameTxt.transform.LookAt(PlayerNameTarget);
        }
    }
    public void SendName(string pName, string senderTr) {
        // OthersBuffered also delivers the call to players who join later.
        photonView.RPC("SetName", PhotonTargets.OthersBuffered, pName, senderTr);
    }
    [PunRPC]
    public void SetName(string playerName, string senderTr) {
        PlayerNameTxt.text = playerName;
        // senderTr must name an active object in the scene, otherwise reading transform throws.
        PlayerNameTarget = GameObject.Find(senderTr).transform;
    }

    public void SendGameObjectName(string pName, string networkName) {
        photonView.RPC("SetGameObjectName", PhotonTargets.OthersBuffered, pName, networkName);
    }
    [PunRPC]
    public void SetGameObjectName(string playerName, string networkName) {
        name = playerName;
        PlayerNameTxt.text = networkName;
        GameObject go = GameObject.Find(playerName);
        PlayerNameTarget = Camera.main.transform;
    }
}
