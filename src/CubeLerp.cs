/*
 * Smooths a networked rigidbody on remote clients. The owner streams position, rotation and
 * velocity. Receivers store these with the time they arrived. Each physics step, receivers predict
 * the position from velocity and elapsed time and ease toward it, or snap when 15 or more units
 * off.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Demos.DemoAnimator;

using DG.Tweening;

[RequireComponent(typeof(PhotonView))]
public class CubeLerp : Photon.MonoBehaviour {
    Rigidbody rigid;

    private Vector3 correctPlayerPos;
    private Quaternion correctPlayerRot;
    private Vector3 currentVelocity;
    private float updateTime;

    private void Awake() {
        rigid = GetComponent<Rigidbody>();
    }

	void Start () {
        
    }

    public void FixedUpdate() {
        if (!photonView.isMine) {
            // With a stored position of (0,0,0), a velocity of (2,0,0) and 0.5 s since receipt,
            // the target is (1,0,0).
            Vector3 FuturePosForLerpToGo = correctPlayerPos + this.currentVelocity * (Time.time - this.updateTime);

            //內插和外插數值判斷 距離過大的話直接定位
            if (Vector3.Distance(transform.position, correctPlayerPos) < 15) {
                // A factor of deltaTime*5 closes a fraction of the gap each step, for example
                // 0.02*5 = 0.1 at a 0.02 s step.
                transform.position = Vector3.Lerp(transform.position, FuturePosForLerpToGo, Time.deltaTime * 5);
                transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);

                rigid.velocity = Vector3.Lerp(rigid.velocity, this.currentVelocity, Time.deltaTime * 5);
            }
            else {
                transform.position = correctPlayerPos;
                transform.rotation = correctPlayerRot;

                rigid.velocity = this.currentVelocity;
            }
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (stream.isWriting) {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(rigid.velocity);
        }
        else {
            // The read order must match the write order above.
            this.correctPlayerPos = (Vector3)stream.ReceiveNext();
            this.correctPlayerRot = (Quaternion)stream.ReceiveNext();
            this.currentVelocity = (Vector3)stream.ReceiveNext();
            this.updateTime = Time.time;
        }
    }
}
