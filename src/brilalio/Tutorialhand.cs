/*
 * Animates a tutorial hand: one second after Start, the object is placed at a left-middle viewport
 * point and its first child slides left on an endless DOTween loop. Other routines place it for
 * tap or swipe hints, or walk it toward a waypoint.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

namespace brilalio
{
    public class Tutorialhand : MonoBehaviour
    {

        public float speed = 8f;
        public Transform[] waypointTransforms;
        public float reachedThreshold = 0.25f;
        // Use this for initialization
        void Start()
        {
            // The delay is one second; the lambda then starts the explore animation.
            StartCoroutine(lwaitForTime(1, () =>
            {

                HandCoroutine();
            }));
        }

        private void HandCoroutine()
        {
            exploreTut();



        }
        private void exploreTut()
        {

            gameObject.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(.2f, .5f, 10));
            // SetLoops(-1) repeats forever and Restart jumps the child back, so it slides to 0.3
            // units left of the parent over 2 seconds, again and again.
            gameObject.transform.GetChild(0).transform.DOMoveX(gameObject.transform.position.x - .3f, 2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
        private void tapTut()
        {

            gameObject.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(.15f, .5f, 0));
            gameObject.transform.GetChild(0).transform.DOMoveY(gameObject.transform.position.y - .2f, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
        private void swipeTut()
        {

            gameObject.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(.3f, .5f, 0));
            gameObject.transform.GetChild(0).transform.DOMoveX(gameObject.transform.position.x + .3f, 2f).SetEase(Ease.Linear).SetLoops(1, LoopType.Restart);
        }

        public IEnumerator HandleWaypoint(Transform waypoint)
        {
            Vector3 pos = waypoint.position;
            // The target uses this object's own y, so only the x and z distance must drop within
            // reachedThreshold.
            float distance = Vector3.Distance(transform.position, new Vector3(pos.x, transform.position.y, pos.z));
            Vector3 direction = (pos - transform.position).normalized;
            while (distance > reachedThreshold)
            {
                transform.position += direction * speed * Time.smoothDeltaTime;
                distance = Vector3.Distance(transform.position, new Vector3(pos.x, transform.position.y, pos.z));
                yield return null;
            }
        }

        public IEnumerator lwaitForTime(float waitTime, Action action = null)
        {
            // With no action the wait is skipped, and actionMethod then receives null.
            if (action != null)
                yield return new WaitForSeconds(waitTime);

            actionMethod(action);
            yield return null;
        }

        public void actionMethod(Action actionmethod)
        {
            if (actionmethod != null)
                actionmethod();
        }
    }
}
