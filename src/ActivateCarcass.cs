/*
 * On enable outside listing mode, shows the carcass object. For the locally owned PhotonView, it
 * also retargets the RCCMainCamera SmoothFollow onto the carcass unless dontFollowCarcass is set.
 * The collider and rigidbody are found once and cached for Activate, which enables the collider
 * and gravity.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

public class ActivateCarcass : MonoBehaviour {

	public GameObject carcass;
	private float waitTime = 10;

	private SmoothFollow cam;
	public CapsuleCollider cc;
	public Rigidbody rigid;
    private PhotonView mPhotonView;
	public bool dontFollowCarcass =false;

    private void OnEnable() //envoyé à l'activation du GameObject
	{
        // In listing mode nothing is looked up or shown.
        if (GlobalsSingleton.Instance.listingMode)
            return;

        if (mPhotonView == null)
        {
            mPhotonView = GetComponentInParent<PhotonView>();
        }

        Debug.Log("On Enable");
		if (cam == null) {
			// Stays null while no active object is named RCCMainCamera.
			GameObject camGo = GameObject.Find("RCCMainCamera");
			if (camGo) cam = camGo.GetComponent<SmoothFollow>();
		}

		if(cc == null){
			cc = GetComponentInChildren<CapsuleCollider> ();
		}
		if(rigid == null){
			rigid = GetComponent<Rigidbody> ();
		}

		carcass.SetActive (true);
        // A missing view, a view owned by another client, or a missing camera skips the retarget,
        // but the carcass is still shown.
        if (mPhotonView && mPhotonView.isMine && cam && !dontFollowCarcass)
        {
            cam.target = carcass.transform;
			cam.SetCarcassCam (true);
		}
	}

	 void Activate(){
		// Either component may be absent, and each is handled on its own.
		if(cc)cc.enabled = true;
		if(rigid)
			rigid.useGravity = true;
	}
}
