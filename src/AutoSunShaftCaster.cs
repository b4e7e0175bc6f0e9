/*
 * At start, makes the first SunShafts image effect found in the scene use this object's transform
 * as its sun.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class AutoSunShaftCaster : MonoBehaviour
{
    SunShafts _sunshaft;
	// Use this for initialization
	void Start () {
        _sunshaft = FindObjectOfType<SunShafts>();
        _sunshaft.sunTransform = transform;
	}
}
