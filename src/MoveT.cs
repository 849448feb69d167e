/*
 * Drives a grid-aligned character from a joystick. Each MovePlayer call checks whether input is
 * allowed, classifies the stick direction, rotates the `direct` indicator and moves by `speed`
 * along one axis. Movement along an axis only happens once the other axis is within `pivot` of an
 * integer grid line; otherwise the character is first nudged toward that line. ValidDirections
 * stops movement into a neighbouring cell occupied by Block.GetBlockNotNoneAt. For diagonal input,
 * the SplitQuartType returned by DetectMove chooses which axis is tried first. The indicator is
 * shown by MoveStart and hidden by MoveEnd, by disabling, and whenever input is refused.
 */
using UnityEngine;
using static DetectMove;

public class MoveT : MonoBehaviour
{
    private MoveType moveTypeD = MoveType.Right;

    private DetectMove detectMove;
    private MoveType currDir = MoveType.Right;
    /// <summary>
    /// This is static, so every instance shares the same step, which is applied once per MovePlayer
    /// call.
    /// </summary>
    public static float speed = 0.05f;
    public Transform direct;

    private Animator anim;

    /// <summary>
    /// This is the tolerance in world units for counting a coordinate as on a grid line and for
    /// stopping short of a blocked cell.
    /// </summary>
    private float pivot = 0.05f;
    private SplitQuartType quartType;
    private Bomber bomber;

    private Vector2 destination;

    private void Awake()
    {
        detectMove = GetComponent<DetectMove>();
        bomber = GetComponent<Bomber>();
    }

    private void Start()
    {
        anim = transform.GetChild(0).GetComponent<Animator>();
        anim.Play("Idle");

        direct.gameObject.SetActive(false);
    }

    /// <summary>
    /// OnEnable runs before Start, so on the first enable `anim` may still be null and is fetched
    /// here.
    /// </summary>
    private void OnEnable()
    {
        if (anim == null) anim = transform.GetChild(0).GetComponent<Animator>();

        anim.Play("Idle");
    }

    private void OnDisable()
    {
        direct.gameObject.SetActive(false);
    }


    public void MoveStart()
    {
        // The indicator is not shown for a dead character.
        if (!bomber.IsDead)
        {
            direct.gameObject.SetActive(true);
        }
    }

    public void MoveEnd()
    {
        direct.gameObject.SetActive(false);
    }

    private bool CanAccessControl()
    {
        if (GameManager.IsEndGame || GameManager.IsDead || GameManager.GamePause || Gate.inGate || bomber.IsDead)
        {
            // The indicator is hidden here so it does not stay visible while control is blocked.
            direct.gameObject.SetActive(false);

            return false;
        }
        return true;
    }

    private float angleJoystick;

    public MoveType CurrentMove => currDir;

    public void MovePlayer(ETCJoystick move) 
    {
        if (!CanAccessControl()) return;

        // quartType is filled here and decides below which axis a diagonal input tries first.
        moveTypeD = detectMove.DetectMoveType(move.axisX.axisValue, move.axisY.axisValue, out quartType);
        RotationDir(move.axisX.axisValue, move.axisY.axisValue);

        switch (moveTypeD)
        {
            case MoveType.Up:
                anim.Play("WalkUp");
                currDir = MoveType.Up;
                if (ValidDirections(MoveType.Up)) MoveY(MoveType.Up);
                break;
            case MoveType.Down:
                anim.Play("WalkDown");
                currDir = MoveType.Down;
                if (ValidDirections(MoveType.Down)) MoveY(MoveType.Down);
                break;
            case MoveType.Right:
                anim.Play("WalkRight");
                currDir = MoveType.Right;
                transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = false;
                if (ValidDirections(MoveType.Right)) MoveX(MoveType.Right);
                break;
            case MoveType.Left:
                // Left reuses the WalkRight animation with the sprite mirrored.
                anim.Play("WalkRight");
                currDir = MoveType.Left;
                transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = true;
                if (ValidDirections(MoveType.Left)) MoveX(MoveType.Left);
                break;

            case MoveType.DownLeft:
                MoveQuart(quartType, MoveType.Down, MoveType.Left);
                break;
            case MoveType.DownRight:

                MoveQuart(quartType, MoveType.Down, MoveType.Right);
                break;
            case MoveType.LeftDown:

                MoveQuart(quartType, MoveType.Left, MoveType.Down);
                break;
            case MoveType.LeftUp:

                MoveQuart(quartType, MoveType.Left, MoveType.Up);
                break;
            case MoveType.RightDown:

                MoveQuart(quartType, MoveType.Right, MoveType.Down);
                break;
            case MoveType.RightUp:

                MoveQuart(quartType, MoveType.Right, MoveType.Up);
                break;
            case MoveType.UpLeft:

                MoveQuart(quartType, MoveType.Up, MoveType.Left);
                break;
            case MoveType.UpRight:

                MoveQuart(quartType, MoveType.Up, MoveType.Right);
                break;
        }
    }

    /// <summary>
    /// Vector2.Angle is unsigned (0–180), so downward directions are negated. For example, input
    /// (0, −1) gives 90, which becomes −90.
    /// </summary>
    void RotationDir(float x, float y)
    {
        angleJoystick = Vector2.Angle(Vector2.right, new Vector2(x, y));
        if (moveTypeD == MoveType.Down || moveTypeD == MoveType.DownLeft || moveTypeD == MoveType.DownRight || moveTypeD == MoveType.LeftDown || moveTypeD == MoveType.RightDown)
            angleJoystick = -angleJoystick;
        direct.rotation = Quaternion.Euler(new Vector3(0f, 0f, angleJoystick));
    }

    /// <summary>
    /// If x sits at least `pivot` off a grid line, the character slides toward the nearest integer
    /// x instead. For example, x = 2.9 rounds to 3 and moves Right, and x = 2.4 rounds to 2 and
    /// moves Left. Only within the tolerance is x snapped and the vertical move made.
    /// </summary>
    private void MoveY(MoveType type)
    {
        if (transform.position.x <= Mathf.Round(transform.position.x) - pivot)
        {
            MoveDirect(MoveType.Right);
        }
        else if (transform.position.x >= Mathf.Round(transform.position.x) + pivot)
        {
            MoveDirect(MoveType.Left);
        }
        else
        {
            transform.position = new Vector2(Mathf.Round(transform.position.x), transform.position.y);
            MoveDirect(type);
        }
    }

    /// <summary>
    /// This mirrors MoveY: y is aligned to the nearest integer before any horizontal step.
    /// </summary>
    private void MoveX(MoveType type)
    {
        if (transform.position.y <= Mathf.Round(transform.position.y) - pivot)
        {
            MoveDirect(MoveType.Up);
        }
        else if (transform.position.y >= Mathf.Round(transform.position.y) + pivot)
        {
            MoveDirect(MoveType.Down);
        }
        else
        {
            transform.position = new Vector2(transform.position.x, Mathf.Round(transform.position.y));
            MoveDirect(type);
        }
    }

    void MoveByType(MoveType move1)
    {
        switch (move1)
        {
            case MoveType.Up:
                MoveY(MoveType.Up);
                break;
            case MoveType.Down:
                MoveY(MoveType.Down);
                break;
            case MoveType.Left:
                MoveX(MoveType.Left);
                break;
            case MoveType.Right:
                MoveX(MoveType.Right);
                break;
        }
    }


    /// <summary>
    /// TypeOne tries only move1, TypeTwo tries move1 and then move2, and TypeThree tries move2 and
    /// then move1. Any other quart value does nothing.
    /// </summary>
    void MoveQuart(SplitQuartType quart, MoveType move1, MoveType move2)
    {

        switch (quart)
        {
            case SplitQuartType.TypeOne:
                if (ValidDirections(move1))
                {
                    MoveByType(move1);
                }
                break;
            case SplitQuartType.TypeTwo:
                if (ValidDirections(move1))
                {
                    MoveByType(move1);
                }
                else if (ValidDirections(move2))
                {
                    MoveByType(move2);
                }
                break;
            case SplitQuartType.TypeThree:
                if (ValidDirections(move2))
                {
                    MoveByType(move2);
                }
                else if (ValidDirections(move1))
                {
                    MoveByType(move1);
                }
                break;
        }
    }

    private void MoveDirect(MoveType moveType)
    {
        Vector2 pos = Vector2.zero;
        // `currDir` records the axis actually moved, which can differ from the stick direction
        // while the character is being aligned to the grid.
        currDir = moveType;
        switch (moveType)
        {
            case MoveType.Up:
                pos.y = speed;
                anim.Play("WalkUp");
                break;
            case MoveType.Down:
                pos.y = -speed;
                anim.Play("WalkDown");
                break;
            case MoveType.Left:
                pos.x = -speed;
                anim.Play("WalkRight");
                transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = true;
                break;
            case MoveType.Right:
                pos.x = speed;
                anim.Play("WalkRight");
                transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = false;
                break;
        }
        Debug.Log(pos);
        transform.Translate(pos);
    }


    /// <summary>
    /// A block in the neighbouring cell only blocks movement once the character is at or past
    /// `pivot` short of its own cell centre. For example, moving Up from y = 4.0 with a block at y
    /// = 5 gives 4.0 ≥ 3.95, so it is blocked. From y = 3.7, which also rounds to 4, movement is
    /// allowed so the character can reach the centre. Directions other than the four axes always
    /// pass.
    /// </summary>
    private bool ValidDirections(MoveType dir)
    {
        Vector2 pos = transform.position;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        switch (dir)
        {
            case MoveType.Up:
                if (Block.GetBlockNotNoneAt(pos.x, pos.y + 1) != null)
                {
                    if (transform.position.y >= pos.y - pivot)
                        return false;
                }
                break;
            case MoveType.Right:
                if (Block.GetBlockNotNoneAt(pos.x + 1, pos.y) != null)
                {
                    if (transform.position.x >= pos.x - pivot)
                        return false;
                }
                break;
            case MoveType.Down:
                if (Block.GetBlockNotNoneAt(pos.x, pos.y - 1) != null)
                {
                    if (transform.position.y <= pos.y + pivot)
                        return false;
                }
                break;
            case MoveType.Left:
                if (Block.GetBlockNotNoneAt(pos.x - 1, pos.y) != null)
                {
                    if (transform.position.x <= pos.x + pivot)
                        return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Stores the rounded cell at the current position plus the offset; for example, (2.3, 4.0)
    /// with offset (1, 0) gives (3, 4).
    /// </summary>
    private void SetDestination(int x, int y)
    {
        destination.Set(Mathf.Round(transform.position.x + x), Mathf.Round(transform.position.y + y));
    }
}
