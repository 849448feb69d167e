using UnityEngine;

/// <summary>
/// Turns the joystick's axes into a move direction for MoveT.
/// </summary>
public class DetectMove : MonoBehaviour
{
    public enum MoveType
    {
        Up,
        Down,
        Left,
        Right,
        UpLeft,
        UpRight,
        DownLeft,
        DownRight,
        LeftUp,
        LeftDown,
        RightUp,
        RightDown
    }

    public enum SplitQuartType
    {
        TypeOne,
        TypeTwo,
        TypeThree
    }

    /// <summary>
    /// Input on one axis gives that plain direction. Otherwise the stronger axis is the first word
    /// (the horizontal one on a tie) and the other the second, and the angle from the stronger axis
    /// splits the 45 degrees into thirds: under 15 TypeOne, under 30 TypeTwo, else TypeThree.
    /// </summary>
    public MoveType DetectMoveType(float x, float y, out SplitQuartType quart)
    {
        quart = SplitQuartType.TypeOne;
        if (y == 0)
        {
            return x < 0 ? MoveType.Left : MoveType.Right;
        }
        if (x == 0)
        {
            return y > 0 ? MoveType.Up : MoveType.Down;
        }

        bool horizontal = Mathf.Abs(x) >= Mathf.Abs(y);
        float angle = Vector2.Angle(horizontal ? Vector2.right : Vector2.up, new Vector2(Mathf.Abs(x), Mathf.Abs(y)));
        if (angle >= 30)
        {
            quart = SplitQuartType.TypeThree;
        }
        else if (angle >= 15)
        {
            quart = SplitQuartType.TypeTwo;
        }

        if (horizontal)
        {
            if (x > 0)
            {
                return y > 0 ? MoveType.RightUp : MoveType.RightDown;
            }
            return y > 0 ? MoveType.LeftUp : MoveType.LeftDown;
        }
        if (y > 0)
        {
            return x > 0 ? MoveType.UpRight : MoveType.UpLeft;
        }
        return x > 0 ? MoveType.DownRight : MoveType.DownLeft;
    }
}
