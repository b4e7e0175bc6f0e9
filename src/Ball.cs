/*
 * Tracks which player owns a networked ball and handles goals and out-of-bounds. Only the owning
 * client reacts to triggers. On a goal it adds 200 score to the ball's owner and shows that player
 * the goal text. On a goal or out-of-bounds it sends a buffered RPC that clears ownership on every
 * client and moves the ball back to its start point three seconds later. Ownership is spread
 * through a buffered RPC carrying the owner object's name.
 */
using UnityEngine;

using DG.Tweening;

public class Ball : Photon.MonoBehaviour {
    public Transform myOwner;
    private PhotonPlayer myNetworkOwner;

    private Rigidbody BallRigidbody;
    private Transform BallStart;

    public AudioSource BounceAS;

    private bool inactive;

    private CanvasGroup GoalTxtCg;

    void Start() {
        BallStart = GameObject.Find("BallStart").transform;
        BallRigidbody = GetComponent<Rigidbody>();

        GoalTxtCg = Tools3WG.GetCanvasFromGameObject("GoalTxt");
    }

    public void SetNewOwnerForAll(string newOwner, PhotonPlayer newPhotonOwner) {
        photonView.TransferOwnership(newPhotonOwner.ID);//以防SwitchMasterClient出現

        // Buffered, so players who join later also resolve the current owner by name.
        photonView.RPC("SetNewOwner", PhotonTargets.AllBuffered, newOwner);
    }

    public void SetNoOwnerForAll() {
        photonView.RPC("SetNewOwner", PhotonTargets.AllBuffered, string.Empty);
    }

    [PunRPC]
    public void SetNewOwner(string newOwnerName) {
        // An empty name means no owner. Otherwise the name must match a scene object with a
        // PhotonView, or the lookup yields null and this line throws.
        if (newOwnerName == string.Empty) {
            myOwner = null;
            myNetworkOwner = null;
        }
        else {
            myOwner = GameObject.Find(newOwnerName).transform;
            myNetworkOwner = myOwner.GetComponent<PhotonView>().owner;
        }
    }

    void OnTriggerEnter(Collider col) {
        if (!photonView.isMine) return;

        if (inactive) return;//避免在時間差內發生多次落入球門/場外的事件

        //進球
        if (col.tag.Contains("GoalZone")) {
            Debug.Log("GOAL");

            // Set locally at once so the owner ignores repeat triggers before the buffered OnGoal
            // comes back.
            inactive = true;

            if (myNetworkOwner != null) {
                myNetworkOwner.AddScore(200);
                photonView.RPC("ShowGoalTxt", myNetworkOwner);
            }

            OnGoalNetwork();
        }

        if (col.tag == "BallRespawner") {
            

            OnBallOutNetwork();

        }

    }

    [PunRPC]
    void ShowGoalTxt() {
        Tools3WG.ShowThenHideCanvasGroup(GoalTxtCg, 3f, 0);

        GoalTxtCg.transform.DOShakeScale(3f, 1f, 10, 90f, true);
    }

    void OnCollisionEnter(Collision col) {
        BounceAS.Play();
    }

    void OnGoalNetwork() {
        photonView.RPC("OnGoal", PhotonTargets.AllBuffered);
    }

    [PunRPC]
    void OnGoal() {
        inactive = true;

        myOwner = null;
        myNetworkOwner = null;

        Invoke("ResetBallPos", 3f);
    }

    void OnBallOutNetwork() {
        photonView.RPC("OnBallOut", PhotonTargets.AllBuffered);
    }

    [PunRPC]
    void OnBallOut() {
        inactive = true;

        myOwner = null;
        myNetworkOwner = null;

        Invoke("ResetBallPos", 3f);
    }

    /// <summary>
    /// Clearing inactive turns trigger handling back on. OnGoal and OnBallOut schedule this call on
    /// every client.
    /// </summary>
    public void ResetBallPos() {
        transform.position = BallStart.position;
        BallRigidbody.velocity = Vector3.zero;
        BallRigidbody.angularVelocity = Vector3.zero;

        inactive = false;
    }
}
