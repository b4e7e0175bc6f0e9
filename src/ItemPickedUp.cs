/*
 * Hides a pickup's mesh and collider when PickedUp is called, then shows both again after
 * timeToRevive seconds.
 */
using UnityEngine;

public class ItemPickedUp : MonoBehaviour {

	private MeshRenderer mr;
	private Collider col;
	public float timeToRevive = 30;
	
	void Start () {
		mr = GetComponent<MeshRenderer>();
		col = GetComponent<Collider>();
		gameObject.SetActive(false);
	}
	
	public void PickedUp()
	{
		col.enabled = false;
		mr.enabled = false;
		// Invoke finds Revive by name, so renaming that method silently stops the respawn.
		Invoke ("Revive", timeToRevive);
	}

	void Revive()
	{	
		col.enabled = true;
		mr.enabled = true;
	}
}
