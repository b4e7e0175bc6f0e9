/*
 * Only holds an inspector-filled list of car visual GameObjects and has no logic.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrowPlayerMiniMap : MonoBehaviour {

    public List<GameObject> CarVisuals = new List<GameObject>();
}
