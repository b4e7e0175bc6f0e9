/*
 * Lets this car damage Player-tagged cars it hits, only from the instance its owner controls.
 * Start turns the script off on remote copies; the hit target receives Damage and WeaponType
 * unless this car is dead.
 */
using UnityEngine;

public class KillPlayer : Photon.MonoBehaviour {

    public DamagePlayer m_DmgPlayer;
    public float Damage = 25;
    public string WeaponType = "Big Player";
	// Use this for initialization
	void Start () {
        if (photonView) {
            if (!photonView.isMine) {
                this.enabled = false;
            } else {
                m_DmgPlayer = GetComponent<DamagePlayer>();
            }
        }
        else {
            m_DmgPlayer = GetComponent<DamagePlayer>();
        }
	}

    public void OnCollisionEnter(Collision other) {
        if (photonView && !photonView.isMine)
            return;

        if (other.collider.tag == "Player") {
            // Without a PhotonView no damage is applied here.
            if (photonView) {
                if (photonView.isMine) {
                    DamagePlayer m_DmgTarget = other.collider.transform.root.GetComponent<DamagePlayer>();
                    
                    // The hit object's root must carry a PhotonView; its owner is passed to Damage
                    // along with the local player.
                    PhotonPlayer owner = other.collider.transform.root.GetComponent<PhotonView>().owner;

                    if (m_DmgTarget && m_DmgPlayer && !m_DmgPlayer.isDead) {
                        m_DmgTarget.Damage(Damage, PhotonNetwork.player, owner, WeaponType);
                    }
                }
            }
        } else {
        }
    }
}
