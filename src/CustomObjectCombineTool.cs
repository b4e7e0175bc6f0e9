/*
 * Component holding only an object reference and a flag, with no behaviour.
 */
using UnityEngine;

public class CustomObjectCombineTool : MonoBehaviour {
    public GameObject objectToCombine;
    public bool findLocalPosition = false;
}
