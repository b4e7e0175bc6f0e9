/*
 * Destroys its own game object immediately, two seconds after starting.
 */
using UnityEngine;

public class DestroyAfterDelay : MonoBehaviour {

    void Start() {
        Invoke("DestroyNow", 2f);
    }

    public void DestroyNow() {
        DestroyImmediate(gameObject);
    }
}
