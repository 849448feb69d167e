/*
 * Represents one map cell that can be a breakable block, an unbreakable stone or an empty spot,
 * and that can hide an item, a gate or a key. Static lookups search the shared `Blocks` cache by
 * exact world position, so other code can find, classify or mark a cell without holding a
 * reference to it. `DestroyBlock` turns a breakable cell into an empty one in place, pays coins
 * and kills any attached ghost. After a short delay it spawns the hidden gate, key or item under
 * the object tagged Block. `ShowOrHideItem` toggles a translucent preview of that hidden content
 * on the first child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
    public GameObject coinText;

    /// <summary>
    /// Gate takes priority over key wherever both are set, and either one replaces the item drop in
    /// `InitGateOrItem`.
    /// </summary>
    public bool hasGate = false;
    public bool hasKey = false;

    /// <summary>
    /// Set and cleared by `SetBombAtPlace` together with `blockType`.
    /// </summary>
    public bool hasBomb = false;

    /// <summary>
    /// Prefabs indexed by item type: 0 Bomb, 1 Coin, 2 Life, 3 Speed, 4 Time, 5 Range, matching
    /// both switches below. Each prefab's first child must carry a `SpriteRenderer` for the
    /// preview.
    /// </summary>
    public GameObject[] items;

    public GameObject gate;

    public GameObject key;

    public Items.ItemType itemType;

    /// <summary>
    /// Shared lookup cache. It is filled on the first lookup that finds it null or empty, and
    /// BlockLevel.InitMap empties it for each new map.
    /// </summary>
    public static Block[] Blocks;

    public enum BlockType
    {
        /// <summary>
        /// `None` marks an open cell: `GetBlockNotNoneAt` skips it, and `DestroyBlock` sets it once
        /// a block breaks.
        /// </summary>
        None = 0,
        Destroyable,
        NoneDestroyable,
    }
    public BlockType blockType = BlockType.None;

    /// <summary>
    /// When not null, `DestroyBlock` calls `Dead` on its `Worm` component.
    /// </summary>
    public GameObject ghost;
    
    /// <summary>
    /// Passing true shows the hidden content as a translucent sprite on the first child, and
    /// passing false hides that child. The item switch runs first, so when a gate or key is also
    /// set, its sprite overwrites the item's. Item types outside the six cases leave the child
    /// untouched unless a gate or key is set.
    /// </summary>
    public void ShowOrHideItem(bool isHiden)
    {
        switch (itemType)
        {
            case Items.ItemType.Bomb:
                ChangeSpriteShowHideItem(0, isHiden);
                break;
            case Items.ItemType.Coin:
                ChangeSpriteShowHideItem(1, isHiden);
                break;
            case Items.ItemType.Life:
                ChangeSpriteShowHideItem(2, isHiden);
                break;
            case Items.ItemType.Speed:
                ChangeSpriteShowHideItem(3, isHiden);
                break;
            case Items.ItemType.Time:
                ChangeSpriteShowHideItem(4, isHiden);
                break;
            case Items.ItemType.Range:
                ChangeSpriteShowHideItem(5, isHiden);
                break;
        }

        if (hasGate || hasKey)
        {
            if (isHiden)
            {
                this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                // The gate's sprite sits two levels down its hierarchy, while the key's sits one
                // level down.
                this.gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = hasGate ? gate.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite : key.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
                this.gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = isHiden ? new Color(1, 1, 1, 0.8f) : new Color(1, 1, 1, 1);
                this.gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 100;
                this.gameObject.transform.GetChild(0).localScale = new Vector3(1.6f, 1.6f, 1);
            }
            else
            {
                this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
            
        }
    }

    /// <summary>
    /// `index` picks the prefab in `items` whose sprite is copied, and `sortingOrder` 100 draws the
    /// preview above the block. Only Life (index 2) sets a scale here, 1.5; other items keep the
    /// child's current scale.
    /// </summary>
    private void ChangeSpriteShowHideItem(int index,bool isHiden)
    {
        if (isHiden)
        {
            this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            if (index == 2)
            {
                this.gameObject.transform.GetChild(0).localScale = new Vector3(1.5f,1.5f,1);
            }
            this.gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = items[index].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
            this.gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 100;
            this.gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = isHiden ? new Color(1,1,1,0.7f) : new Color(1,1,1,1);
        }
        else
        {
            this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the first cached block at exactly (x, y) whose type is not `None`, or null. The
    /// comparison is exact float equality, so callers must pass the same grid values the blocks sit
    /// at. Entries destroyed since caching compare equal to null under Unity's overloaded operator
    /// and are skipped.
    /// </summary>
    public static Block GetBlockNotNoneAt(float x,float y)
    {
        if (Blocks == null || Blocks.Length == 0)
        {
            Blocks = GameObject.FindObjectsOfType<Block>();
        }

        foreach (Block item in Blocks)
        {
            if (item != null && item.transform.position.x == x)
            {
                if (item.transform.position.y == y)
                {
                    if (item.blockType != BlockType.None)
                    {
                        return item;
                    }
                    
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike the getters, this updates every cached block at the position, not just the first one.
    /// For example, passing `Destroyable` sets `hasBomb` true, while passing `None` clears it and
    /// makes `GetBlockNotNoneAt` ignore that cell.
    /// </summary>
    public static void SetBombAtPlace(float x,float y,BlockType typeBlock)
    {
        if (Blocks == null || Blocks.Length == 0)
        {
            Blocks = GameObject.FindObjectsOfType<Block>();
        }

        foreach (Block item in Blocks)
        {
            if (item != null && item.transform.position.x == x)
            {
                if (item.transform.position.y == y)
                {
                    item.blockType = typeBlock;
                    item.hasBomb = typeBlock != BlockType.None;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same search as `GetBlockNotNoneAt` but accepts `None` blocks too, so it also finds
    /// already broken cells.
    /// </summary>
    public static Block GetBlockAt(float x, float y)
    {
        if (Blocks == null || Blocks.Length == 0)
        {
            Blocks = GameObject.FindObjectsOfType<Block>();
        }

        foreach (Block item in Blocks)
        {
            if (item != null && item.transform.position.x == x)
            {
                if (item.transform.position.y == y)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the cell only when it is `NoneDestroyable`, so callers get null for empty and
    /// breakable cells alike.
    /// </summary>
    public static Block GetStoneBlockAt(float x, float y)
    {
        Block returnBlock = GetBlockNotNoneAt(x, y);
        if (returnBlock != null)
        {
            if (returnBlock.blockType == BlockType.NoneDestroyable)
            {
                return returnBlock;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the whole GameObject of a `Destroyable` cell and leaves other types alone.
    /// `DestroyBlock`, by contrast, keeps the object as an empty cell.
    /// </summary>
    public static void DestroyBlockAt(float x, float y)
    {
        Block returnBlock = GetBlockNotNoneAt(x, y);
        if (returnBlock != null)
        {
            if (returnBlock.blockType == BlockType.Destroyable)
            {
                Destroy(returnBlock.gameObject);
            }
        }
    }

    /// <summary>
    /// `blockType` becomes `None` first so lookups stop treating this cell as solid, and the
    /// collider is removed so nothing collides with it any more.
    /// </summary>
    public void DestroyBlock()
    {
        blockType = BlockType.None;
        Destroy(GetComponent<BoxCollider2D>());
        BlockLevel blockLevelScript = GameObject.FindGameObjectWithTag("GameController").GetComponent<BlockLevel>();
        // The second child's sprite switches to `BlockLevel.sprite3` at `sortingOrder` 0, found
        // through the object tagged GameController.
        this.gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = blockLevelScript.sprite3;
        this.gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 0;
        // Each broken block pays five coins and spawns the floating +5 text one unit above it.
        GlobalVar.Instance.coin += 5;
        GameObject text = Instantiate(coinText, new Vector3(transform.position.x, transform.position.y + 1), Quaternion.identity);
        text.GetComponent<TextMesh>().text = "+5";
        this.gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        // Hides any preview left on by `ShowOrHideItem` and recentres the second child.
        this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        this.gameObject.transform.GetChild(1).localPosition = new Vector3(0, 0, 0);
        if (ghost != null)
        {
            ghost.GetComponent<Worm>().Dead();
        }
        StartCoroutine(DelayShowItem());
        
    }

    IEnumerator DelayShowItem()
    {
        // The drop appears 0.3 seconds after the block breaks.
        yield return new WaitForSeconds(.3f);
        InitGateOrItem();
    }

    /// <summary>
    /// Spawns at this cell's position, parented to the object tagged Block. Without a gate or key,
    /// `itemType` picks the `items` prefab, and unmatched types spawn nothing. A gate wins over a
    /// key when both are set.
    /// </summary>
    void InitGateOrItem()
    {
        var parent = GameObject.FindGameObjectWithTag("Block");
        if (!hasGate && !hasKey)
        {
            switch (itemType)
            {
                case Items.ItemType.Bomb:
                    GameObject bombItem = Instantiate(items[0], transform.position, Quaternion.identity);
                    bombItem.transform.parent = parent.transform;
                    break;
                case Items.ItemType.Coin:
                    GameObject goldItem = Instantiate(items[1], transform.position, Quaternion.identity);

                    goldItem.transform.parent = parent.transform;
                    break;
                case Items.ItemType.Life:
                    GameObject lifeItem = Instantiate(items[2], transform.position, Quaternion.identity);
                    lifeItem.transform.parent = parent.transform;
                    break;
                case Items.ItemType.Speed:
                    GameObject speedItem = Instantiate(items[3], transform.position, Quaternion.identity);
                    speedItem.transform.parent = parent.transform;
                    break;
                case Items.ItemType.Time:
                    GameObject timeItem = Instantiate(items[4], transform.position, Quaternion.identity);
                    timeItem.transform.parent = parent.transform;
                    break;
                case Items.ItemType.Range:
                    GameObject rangeItem = Instantiate(items[5], transform.position, Quaternion.identity);
                    rangeItem.transform.parent = parent.transform;
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (hasGate)
            {
                GameObject gateItem = Instantiate(gate, transform.position, Quaternion.identity);
                gateItem.transform.parent = parent.transform;
            }
            else
            {
                if (hasKey)
                {
                    GameObject keyItem = Instantiate(key, transform.position, Quaternion.identity);
                    keyItem.transform.parent = parent.transform;
                }
                
            }
        }
    }
}
