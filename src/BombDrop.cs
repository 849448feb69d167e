/*
 * Places the player's bombs. Each frame while play is active, a pending GameManager.isBombPlace
 * request spends one of the static totalBomb bombs, which Bomb.OnDestroy refills, to spawn a bomb
 * on the player's rounded cell and record it in listBombs. GetBombAtPos looks that list up by
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombDrop : MonoBehaviour {

	public static int totalBomb;
	public GameObject bombPrefab;

	public List<GameObject> listBombs = new List<GameObject>();

    private void Update()
    {
        if (GameManager.IsEndGame || GameManager.IsDead || GameManager.GamePause || Gate.inGate)
        {
            return;
        }
        if (GameManager.isBombPlace)
        {
            // The request is cleared only when a bomb is available, so with none left it stays set
            // until one returns.
            if (totalBomb > 0)
            {
                GameManager.isBombPlace = false;
                Vector2 bomberPos = transform.position;
                bomberPos.x = Mathf.Round(bomberPos.x);
                bomberPos.y = Mathf.Round(bomberPos.y);

                Block block = Block.GetBlockAt(bomberPos.x, bomberPos.y);
                // If the cell already holds a bomb, no bomb is spent, but SetBombAtPlace below
                // still runs.
                if (block.hasBomb == false)
                {
                    GameObject blocks = GameObject.FindGameObjectWithTag("Block");

                    GameObject bomb = Instantiate(bombPrefab, bomberPos, Quaternion.identity);

                    bomb.transform.parent = blocks.transform;
                    listBombs.Add(bomb);
                    totalBomb--;
                }

                Block.SetBombAtPlace(bomberPos.x, bomberPos.y, Block.BlockType.Destroyable);
            }
        }
    }

    /// <summary>
    /// Destroyed bombs compare equal to null, so they are removed and the search starts again from
    /// the beginning. Positions must match exactly.
    /// </summary>
    public GameObject GetBombAtPos(Vector3 pos)
    {
        for (int i = 0; i < listBombs.Count; i++)
        {
            if (listBombs[i] != null)
            {
                if (listBombs[i].transform.position.Equals(pos))
                {
                    return listBombs[i];
                }
            }
            else
            {
                listBombs.RemoveAt(i);
                return GetBombAtPos(pos);
            }
        }
        return null;
    }

}
