using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Gives the trick direction asked for this frame, or null (TricksController).
    /// </summary>
    public interface IInputDetector
    {
        InputDirection? DetectInputDirection();
    }

    public enum InputDirection
    {
        Left,
        Right,
        Top,
        Bottom
    }

    [System.Flags]
    public enum SwipeDirection
    {
        None = 0,
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8
    }

    /// <summary>
    /// Phones: a drag of the pointer (touches drive the mouse) longer than MinSwipeDistance pixels
    /// gives the direction of its longer axis when released; screen y grows upwards.
    /// </summary>
    public class SwipeDetector : IInputDetector
    {
        public float MinSwipeDistance = 50f;
        private State state = State.SwipeNotStarted;
        private Vector3 startPos;

        public InputDirection? DetectInputDirection()
        {
            if (Input.GetMouseButtonDown(0))
            {
                state = State.SwipeStarted;
                startPos = Input.mousePosition;
            }
            if (state != State.SwipeStarted || !Input.GetMouseButtonUp(0))
                return null;

            state = State.SwipeNotStarted;
            Vector3 delta = Input.mousePosition - startPos;
            if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
            {
                if (Mathf.Abs(delta.x) > MinSwipeDistance)
                    return delta.x > 0 ? InputDirection.Right : InputDirection.Left;
            }
            else if (Mathf.Abs(delta.y) > MinSwipeDistance)
            {
                return delta.y > 0 ? InputDirection.Top : InputDirection.Bottom;
            }
            return null;
        }
    }
}
