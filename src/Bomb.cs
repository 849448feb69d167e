/*
 * Drives a placed bomb, which either burns its fuse and explodes or, once punched, slides across
 * the grid cell by cell before it settles. Explode gathers the cells in each of four directions up
 * to the shared range through GetBlocksFromDirect. DrawBombDir then draws flame on open cells and
 * destroys the destroyable block that ends a direction. The bomb's cell is registered and released
 * through Block.SetBombAtPlace, and OnDestroy gives a bomb back to BombDrop's static counter.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bomb : MonoBehaviour
{
    private const int DIRECT_UP = 0;
    private const int DIRECT_RIGHT = 1;
    private const int DIRECT_DOWN = 2;
    private const int DIRECT_LEFT = 3;

    public GameObject bombCenter;
    public GameObject bombMidle; // left, right
    public GameObject bombLast; // left, right
    /// <summary>
    /// Shared by every bomb: how many open cells a blast may cover in each direction.
    /// </summary>
    public static int range;

    /// <summary>
    /// Punch bomb Action
    /// </summary>
    bool isPunch = false;
    
    /// <summary>
    /// Per-frame step while sliding: speed along one axis, set by PunchBomb.
    /// </summary>
    Vector2 dirPunch = Vector2.up;
    DetectMove.MoveType moveType = DetectMove.MoveType.Right;
    /// <summary>
    /// The whole cell the sliding bomb is heading for; it is recomputed each time that cell is
    /// reached.
    /// </summary>
    Vector3 targetPos = Vector3.zero;
    float speed = 0.1f;
    BlockLevel blockLevel;


    private void Start()
    {
        blockLevel = FindObjectOfType<BlockLevel>();
    }
    void Update()
    {
        if (isPunch)
        {
            // A slide continues only while the bomb stays at least two cells inside the grid: with
            // TotalCol 15, x must lie in 2 to 12. Leaving that area stops the bomb and snaps it to
            // the nearest cell.
            if (transform.position.x >= 2 && transform.position.x <= blockLevel.TotalCol - 3
                && transform.position.y >= 2 && transform.position.y <= blockLevel.TotalRow - 3)
            {
                transform.Translate(dirPunch);

                // Unity's Vector3 == allows a small float error, so ten steps of 0.1 count as
                // reaching the next cell.
                if (transform.position == targetPos)
                {
                    targetPos = GetNextPos(moveType);
                    timeJump--;
                }

                // The bomb covers three cells. If it would stop on a NoneDestroyable block,
                // timeJump is set to 1 so it slides one more cell, and this repeats until a free
                // cell is found.
                if (timeJump == 0)
                {
                    if (Block.GetBlockAt(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y)).blockType == Block.BlockType.NoneDestroyable)
                    {
                        timeJump = 1;
                        targetPos = GetNextPos(moveType);
                    }
                    else
                    {
                        isPunch = false;
                        if (Block.GetBlockAt(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y)).blockType != Block.BlockType.NoneDestroyable)
                        {
                            Block.SetBombAtPlace(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Block.BlockType.Destroyable);
                        }
                        transform.position = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
                    }                                        
                }
            }
            else
            {
                isPunch = false;
                if (Block.GetBlockAt(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y)).blockType != Block.BlockType.NoneDestroyable)
                {
                    Block.SetBombAtPlace(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Block.BlockType.Destroyable);
                }
                transform.position = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
            }
        }
        else
        {
            // The fuse burns only while the bomb is not sliding, so a punch pauses the countdown.
            time -= Time.deltaTime;
            if (time <= 0)
            {
                Explode();
            }
        }
    }
    
    /// <summary>
    /// Fuse length in seconds.
    /// </summary>
    private float time = 2;
    public GameObject explosion;

    /// <summary>
    /// Nổ dây truyền sang quả bom khác
    /// </summary>
    public void KickByOtherBomb()
    {
        // A chain reaction explodes the bomb at once, whatever fuse time is left.
        Explode();
    }

    /// <summary>
    /// Đá bom
    /// </summary>
    public void PunchBomb(DetectMove.MoveType moveType)
    {
        // Each punch spends one GlobalVar.punch; with none left the call does nothing.
        if (GlobalVar.Instance.punch > 0)
        {
            GlobalVar.Instance.punch--;
        }
        else
        {
            return;
        }
        timeJump = 3;
        isPunch = true;
        targetPos = GetNextPos(moveType);
        this.moveType = moveType;
        
        switch (moveType)
        {
            case DetectMove.MoveType.Up:
                dirPunch = new Vector3(0, speed);
                break;
            case DetectMove.MoveType.Down:
                dirPunch = new Vector3(0, -speed);
                break;
            case DetectMove.MoveType.Right:
                dirPunch = new Vector3(speed, 0);
                break;
            case DetectMove.MoveType.Left:
                dirPunch = new Vector3(-speed, 0);
                break;
        }
        // The starting cell is released with None unless it is NoneDestroyable; the landing cell
        // is registered again when the slide ends.
        if (Block.GetBlockAt(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y)).blockType != Block.BlockType.NoneDestroyable)
        {
            Block.SetBombAtPlace(transform.position.x, transform.position.y, Block.BlockType.None);
        }
    }

    int timeJump = 3;

    /// <summary>
    /// Returns the cell one step from the current, unrounded position. Any move type other than Up,
    /// Down or Right goes left.
    /// </summary>
    public Vector3 GetNextPos(DetectMove.MoveType moveType)
    {
        switch (moveType)
        {
            case DetectMove.MoveType.Up:
                return new Vector3(transform.position.x, transform.position.y + 1);
            case DetectMove.MoveType.Down:
                return new Vector3(transform.position.x, transform.position.y - 1);
            case DetectMove.MoveType.Right:
                return new Vector2(transform.position.x + 1, transform.position.y);
            default:
                return new Vector2(transform.position.x - 1, transform.position.y);
        }
    }

	void Explode() 
	{
        if (SoundManager.instance != null)
        {
            SoundManager.instance.PlayBombExplotion();
        }
        // Destroy takes effect only at the end of the frame, so transform.position stays readable
        // for the rest of this method.
        Destroy(gameObject);
		Instantiate(bombCenter, transform.position, Quaternion.identity);

        List<Block> upListBlock = GetBlocksFromDirect(DIRECT_UP, range);
        List<Block> rightListBlock = GetBlocksFromDirect(DIRECT_RIGHT, range);
        List<Block> downListBlock = GetBlocksFromDirect(DIRECT_DOWN, range);
        List<Block> leftListBlock = GetBlocksFromDirect(DIRECT_LEFT, range);

        DrawBombDir(upListBlock, DIRECT_UP);
        DrawBombDir(rightListBlock, DIRECT_RIGHT);
        DrawBombDir(downListBlock, DIRECT_DOWN);
        DrawBombDir(leftListBlock, DIRECT_LEFT);

        //Check vị trí bom hiện tại có phải NoneDestroyable không ?
        if (Block.GetBlockAt(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y)).blockType != Block.BlockType.NoneDestroyable)
        {
            Block.GetBlockAt(transform.position.x, transform.position.y).DestroyBlock();
            Block.SetBombAtPlace(transform.position.x, transform.position.y, Block.BlockType.None);

        }
    }

    /// <summary>
    /// Open cells get a flame piece turned to face the direction: right is 0°, up 90°, down -90°
    /// and left 180°. The end piece appears only at index range - 1, so a flame cut short by a
    /// block is all middle pieces. With range 2 upward, y + 1 gets a middle piece and y + 2 the
    /// end. NoneDestroyable entries get nothing.
    /// </summary>
    private void DrawBombDir(List<Block> blockDir, int dir)
    {
        for (int i = 0; i < blockDir.Count; i++)
        {
            switch (blockDir[i].blockType)
            {
                case Block.BlockType.None:
                    Vector3 rot = Vector3.zero;
                    switch (dir)
                    {
                        case DIRECT_UP:
                            rot = new Vector3(0, 0, 90);
                            break;
                        case DIRECT_RIGHT:
                            rot = Vector3.zero;
                            break;
                        case DIRECT_DOWN:
                            rot = new Vector3(0, 0, -90);
                            break;
                        case DIRECT_LEFT:
                            rot = new Vector3(0, 0, 180);
                            break;
                    }
                        if (i != range - 1)
                        {
                            Instantiate(bombMidle, blockDir[i].transform.position, Quaternion.Euler(rot));
                        }
                        else
                        {
                            Instantiate(bombLast, blockDir[i].transform.position, Quaternion.Euler(rot));
                        }
                    break;
                case Block.BlockType.Destroyable:
                    blockDir[i].DestroyBlock();
                    Instantiate(explosion, blockDir[i].transform.position, Quaternion.identity);
                    break;
            }
        }
    }

    /// <summary>
    /// Trả về danh sách vị trí cần phát nổ theo hướng
    /// </summary>
    /// <param name="direct">0 is up, 1 is right, 2 is down, 3 is left</param>
    List<Block> GetBlocksFromDirect(int direct, int range)
    {
        List<Block> listBlockDir = new List<Block>();
        int countBomb = 0;
        Vector2 bomberPos = transform.position;
        bomberPos.x = Mathf.Round(bomberPos.x);
        bomberPos.y = Mathf.Round(bomberPos.y);

        for (; ; )
        {
            Block block = null;
            switch (direct)
            {
                case DIRECT_UP:
                    block = Block.GetBlockAt(bomberPos.x, bomberPos.y + countBomb + 1);
                    if (block.blockType == Block.BlockType.None)
                    {
                        countBomb++;
                    }
                    listBlockDir.Add(block);
                    break;
                case DIRECT_RIGHT:
                    block = Block.GetBlockAt(bomberPos.x + countBomb + 1, bomberPos.y);
                    if (block.blockType == Block.BlockType.None)
                    {
                        countBomb++;
                    }
                    listBlockDir.Add(block);
                    break;
                case DIRECT_DOWN:
                    block = Block.GetBlockAt(bomberPos.x, bomberPos.y + countBomb - 1);
                    if (block.blockType == Block.BlockType.None)
                    {
                        countBomb--;
                    }
                    listBlockDir.Add(block);
                    break;
                case DIRECT_LEFT:
                    block = Block.GetBlockAt(bomberPos.x + countBomb - 1, bomberPos.y);
                    if (block.blockType == Block.BlockType.None)
                    {
                        countBomb--;
                    }
                    listBlockDir.Add(block);
                    break;
            }
            if (block.blockType == Block.BlockType.Destroyable
                || block.blockType == Block.BlockType.NoneDestroyable
                || Mathf.Abs(countBomb) >= range)
            {
                return listBlockDir;
            }
        }
    }

    //Add Bomb
    private void OnDestroy()
    {
        // Gives the bomb back to the player's count without exceeding GlobalVar.bomb. With a cap
        // of 3, a count of 2 rises to 3, while a count of 3 stays 3.
        if (GlobalVar.Instance.bomb <= BombDrop.totalBomb)
        {
            BombDrop.totalBomb = GlobalVar.Instance.bomb;
        }
        else
        {
            BombDrop.totalBomb++;
        }
    }
}
