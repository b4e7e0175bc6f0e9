/*
 * Reports at most one arrow key pressed this frame, checked in the order Up, Down, Right, Left,
 * and returns null when none was pressed.
 */
using Assets.Scripts;
using UnityEngine;

public class ArrowKeysDetector : IInputDetector
{
    #region IInputDetector implementation

    public InputDirection? DetectInputDirection()
    {
        if( Input.GetKeyDown(KeyCode.UpArrow))
            return InputDirection.Top;

        if( Input.GetKeyDown(KeyCode.DownArrow))
            return InputDirection.Bottom;

        if( Input.GetKeyDown(KeyCode.RightArrow))
            return InputDirection.Right;

        if( Input.GetKeyDown(KeyCode.LeftArrow))
            return InputDirection.Left;

        return null;
    }

    #endregion
}
