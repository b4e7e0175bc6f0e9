/*
 * Defines a two-value enum recording whether a swipe has started.
 */
using UnityEngine;
using System.Diagnostics;
using DG.Tweening;
using Debug = UnityEngine.Debug;

public enum State
{
    SwipeNotStarted=0,SwipeStarted=1
}
