using UnityEngine;

/// <summary>
/// The player.
/// </summary>
public class Bomber : MonoBehaviour
{
    public bool IsDead
    {
        get { return GameManager.IsDead; }
    }

    /// <summary>
    /// The punch button: kicks the bomb in the next cell the player faces; nothing happens when there
    /// is none.
    /// </summary>
    public void PunchBomb()
    {
        DetectMove.MoveType moveType = GetComponent<MoveT>().CurrentMove;
        Vector3 pos = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y));
        switch (moveType)
        {
            case DetectMove.MoveType.Up:
                pos.y += 1;
                break;
            case DetectMove.MoveType.Down:
                pos.y -= 1;
                break;
            case DetectMove.MoveType.Left:
                pos.x -= 1;
                break;
            case DetectMove.MoveType.Right:
                pos.x += 1;
                break;
        }
        GameObject bomb = GetComponent<BombDrop>().GetBombAtPos(pos);
        if (bomb != null)
        {
            bomb.GetComponent<Bomb>().PunchBomb(moveType);
        }
    }
}
