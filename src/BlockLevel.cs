/*
 * Builds a tile map from a JSON level resource and keeps the created blocks in a static list that
 * other code queries. CreateMapByJson picks the sprite set for the current selection and reads the
 * map size and three monster entries. It then hands each layer either to InitMap, which builds the
 * grid, or to GameManager for the player cell. InitMap creates one block per cell and sets its
 * type, sprite, draw order and an optional random item. It then places a gate and then a key among
 * destroyable blocks that hold no item. Every static query here reads LsBlock, so it needs a map
 * to have been built first.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class BlockLevel : MonoBehaviour
{

    /// <summary>
    /// SwitchSprite reads indices 0 to 3 of whichever array is selected, so that array needs at
    /// least four sprites.
    /// </summary>
    public Sprite[] spriteBlockState1;
    public Sprite[] spriteBlockState2;
    public Sprite[] spriteBlockState3;
    public Sprite[] spriteBlockState4;

    /// <summary>
    /// These four sprites are the ones InitMap puts on blocks. SwitchSprite overwrites them for
    /// State2 to State5; for any other value the inspector values stay.
    /// </summary>
    public Sprite sprite1;
    public Sprite sprite2;
    public Sprite sprite3;
    public Sprite sprite4;

    /// <summary>
    /// The integer value is matched against GameManager.CurrSelectState; State2 to State5 select
    /// spriteBlockState1 to spriteBlockState4.
    /// </summary>
    public enum State
    {
        State1 = 0,
        State2 = 1,
        State3 = 2,
        State4 = 3,
        State5 = 4
    }

    public Transform parentBlocks;
    public GameObject block;

    /// <summary>
    /// Holds every block of the current map in creation order: row y = 0 left to right, then y = 1
    /// and so on, so the block at (x, y) sits at index y * width + x.
    /// </summary>
    public static List<Block> LsBlock;

    /// <summary>
    /// Set by InitMap and exposed through TotalRow and TotalCol, which Bomb uses as grid bounds.
    /// </summary>
    private int totalRow;
    private int totalCol;

    /// <summary>
    /// Rebuilt by each CreateMapByJson call with exactly three entries, in the order Monster,
    /// Ghost, Zombie.
    /// </summary>
    public List<LevelMonster> monstersList = new List<LevelMonster>();

    /// <summary>
    /// The resource path joins the two numbers, so map 2 and level 5 load "Maps/Map2Level5".
    /// </summary>
    public void CreateMapByJson(int level, int map)
    {
        // This must run before the layer loop, because InitMap copies sprite1 to sprite4 onto the
        // new blocks.
        SwitchSprite();
        var text = (Resources.Load("Maps/Map" + map + "Level" + level) as TextAsset).text;
        JSONNode json = JSONNode.Parse(text); // SimpleJSON
        int height = json["height"].AsInt;
        int width = json["width"].AsInt;
        GlobalVar.Instance.heighMap = height;
        GlobalVar.Instance.widthMap = width;
        monstersList.Clear();
        monstersList.Add(new LevelMonster(Worm.MonsterType.Monster, json["monster"]["speed"].AsFloat, json["monster"]["total"].AsInt));
        monstersList.Add(new LevelMonster(Worm.MonsterType.Ghost, json["ghost"]["speed"].AsFloat, json["ghost"]["total"].AsInt));
        monstersList.Add(new LevelMonster(Worm.MonsterType.Zombie, json["zombie"]["speed"].AsFloat, json["zombie"]["total"].AsInt));

        var layers = json["layers"].AsArray; // SimpleJSON
        for (int i = 0; i < layers.Count; i++)
        {
            // Layers are matched by name and any other name is skipped, so the order of layers in
            // the JSON decides whether the grid or the player position is set first.
            if (layers[i]["name"].Value == "Background")
            {
                {
                    var layerData = layers[i]["data"].AsArray; // SimpleJSON
                    // The layer data is one flat row-major list. With width 15, row 2 and column 3
                    // read index 2 * 15 + 3 = 33.
                    int[,] arr = new int[height, width];
                    for (int j = 0; j < height; j++)
                    {
                        for (int a = 0; a < width; a++)
                        {
                            arr[j, a] = int.Parse(layerData[j * width + a]); // SimpleJSON
                        }
                    }
                    InitMap(height, width, arr);
                }
            }
            else if (layers[i]["name"].Value == "Player")
            {
                // Pixel coordinates are divided by 64 with integer division to get a cell. The row
                // is flipped because data row 0 is the top while grid y = 0 is the bottom: with
                // height 13, a y of 128 gives row 2 and grid y 10.
                GameManager gameManager = gameObject.GetComponent<GameManager>();
                gameManager.SetPlayerPosByMap(layers[i]["objects"][0]["x"].AsInt / 64,
                        height - 1 - layers[i]["objects"][0]["y"].AsInt / 64);
            }
        }
    }

    void SwitchSprite()
    {
        switch (GameManager.CurrSelectState)
        {
            case ((int)State.State2):
                {
                    sprite1 = spriteBlockState1[0];
                    sprite2 = spriteBlockState1[1];
                    sprite3 = spriteBlockState1[2];
                    sprite4 = spriteBlockState1[3];
                    break;
                }
            case ((int)State.State3):
                {
                    sprite1 = spriteBlockState2[0];
                    sprite2 = spriteBlockState2[1];
                    sprite3 = spriteBlockState2[2];
                    sprite4 = spriteBlockState2[3];
                    break;
                }
            case ((int)State.State4):
                {
                    sprite1 = spriteBlockState3[0];
                    sprite2 = spriteBlockState3[1];
                    sprite3 = spriteBlockState3[2];
                    sprite4 = spriteBlockState3[3];
                    break;
                }
            case ((int)State.State5):
                {
                    sprite1 = spriteBlockState4[0];
                    sprite2 = spriteBlockState4[1];
                    sprite3 = spriteBlockState4[2];
                    sprite4 = spriteBlockState4[3];
                    break;
                }
        }
    }

    /// <summary>
    /// Row i of arr is placed at y = height - 1 - i, so the last data row becomes y = 0.
    /// </summary>
    void InitMap(int height, int width, int[,] arr)
    {
        this.totalRow = height;
        this.totalCol = width;
        // Each map starts its own block list, and the lookup cache is emptied so that the next
        // lookup finds this map's blocks.
        LsBlock = new List<Block>();
        Block.Blocks = null;
        // Sorting order starts at height and drops by one per row, so lower rows draw over higher
        // ones: with height 13, y = 0 gets 13 and y = 12 gets 1.
        int order = height;
        int indY = 0;
        for (int i = height - 1; i >= 0; i--)
        {
            for (int j = 0; j < width; j++)
            {
                Vector3 position = new Vector3(j, indY, 0);
                GameObject iter = Instantiate(block, position, Quaternion.identity);
                iter.transform.parent = parentBlocks;
                // Code 1 becomes an open None cell, and its collider is removed so nothing
                // collides with it. Codes 2 and 3 are NoneDestroyable with different sprites. Code
                // 4 is Destroyable. Any other code keeps the prefab's type and sprite.
                switch (arr[i, j])
                {
                    case 1:
                        iter.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = sprite3;
                        iter.GetComponent<Block>().blockType = Block.BlockType.None;
                        Destroy(iter.GetComponent<BoxCollider2D>());
                        break;
                    case 2:
                        iter.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = sprite2;
                        iter.GetComponent<Block>().blockType = Block.BlockType.NoneDestroyable;
                        break;
                    case 3:
                        iter.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = sprite4;
                        iter.GetComponent<Block>().blockType = Block.BlockType.NoneDestroyable;
                        break;
                    case 4:
                        {
                            // Range(0, 101) yields 0 to 100, so rand <= 30 hits 31 of 101 values.
                            // The inner Range(0, 6) then picks one of the six items evenly.
                            int rand = Random.Range(0, 101);
                            if (rand <= 30)
                            {
                                switch (Random.Range(0, 6))
                                {
                                    case 0:
                                        iter.GetComponent<Block>().itemType = Items.ItemType.Bomb;
                                        break;
                                    case 1:
                                        iter.GetComponent<Block>().itemType = Items.ItemType.Coin;
                                        break;
                                    case 2:
                                        iter.GetComponent<Block>().itemType = Items.ItemType.Life;
                                        break;
                                    case 3:
                                        iter.GetComponent<Block>().itemType = Items.ItemType.Speed;
                                        break;
                                    case 4:
                                        iter.GetComponent<Block>().itemType = Items.ItemType.Time;
                                        break;
                                    case 5:
                                        iter.GetComponent<Block>().itemType = Items.ItemType.Range;
                                        break;
                                }
                            }
                            
                            iter.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = sprite1;
                            // The sprite child of a destroyable block is raised 0.13 units above
                            // the cell.
                            iter.transform.GetChild(1).localPosition = new Vector3(0, 0.13f, 0);
                            iter.GetComponent<Block>().blockType = Block.BlockType.Destroyable;
                        }
                        break;
                }
                // None cells keep the prefab's sorting order.
                if (iter.GetComponent<Block>().blockType != Block.BlockType.None)
                {
                    iter.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = order;
                }
                // Every cell is added, open ones included, which keeps the index-to-position rule
                // above.
                LsBlock.Add(iter.GetComponent<Block>());

            }
            order -= 1;
            indY++;
        }
        // The gate is placed before the key, and RandomKey skips any block that has the gate, so
        // the two never share a block.
        RandomGate();
        RandomKey();
    }

    /// <summary>
    /// Counts the candidates for a gate or key: destroyable blocks with no item, key or gate.
    /// </summary>
    int CountBlockNone()
    {
        int count = 0;

        for (int i = 0; i < LsBlock.Count; i++)
        {
            Block block = LsBlock[i];
            if (block.blockType == Block.BlockType.Destroyable && block.itemType == Items.ItemType.None &&
                !block.hasKey && !block.hasGate)
            {
                count = count + 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Walks the candidates in list order and gives each one a 40 in 101 chance to take the gate
    /// and end the search. count holds the candidates not yet passed, including the current one, so
    /// count &lt;= 1 means the last candidate takes the gate regardless. With 3 candidates, the
    /// first two each have a 40 in 101 chance and the third takes it if neither did. With no
    /// candidates, no gate is placed.
    /// </summary>
    void RandomGate()
    {
        // Lấy số lượng ô none
        int count = CountBlockNone();
        bool isRandomGate = false;

        for (int i = 0; i < LsBlock.Count; i++)
        {
            Block block = LsBlock[i];
            if (block.blockType == Block.BlockType.Destroyable && block.itemType == Items.ItemType.None 
                && !block.hasKey)
            {
                int rand = Random.Range(0, 101);

                if (!isRandomGate)
                {
                    if (count <= 1)
                    {
                        block.hasGate = true;
                        isRandomGate = true;
                    }
                    
                    if (rand < 40)
                    {
                        block.hasGate = true;
                        isRandomGate = true;
                        break;
                    }
                }
                // Decremented once per candidate visited, which keeps count equal to the
                // candidates remaining.
                count = count - 1;
            }
        }
    }

    /// <summary>
    /// Places the key the same way as RandomGate: each candidate has a 40 in 101 chance in turn,
    /// and the last one takes it if none has. The block with the gate is left out of both the count
    /// and the walk.
    /// </summary>
    void RandomKey()
    {
        // Lấy số lượng ô none
        int count = CountBlockNone();
        bool isRandomKey = false;

        for (int i = 0; i < LsBlock.Count; i++)
        {
            Block block = LsBlock[i];
            if (block.blockType == Block.BlockType.Destroyable && block.itemType == Items.ItemType.None
                && !block.hasGate)
            {
                int rand = Random.Range(0, 101);

                if (!isRandomKey)
                {
                    if (count <= 1)
                    {
                        block.hasKey = true;
                        isRandomKey = true;
                    }

                    if (rand < 40)
                    {
                        block.hasKey = true;
                        isRandomKey = true;
                        break;
                    }
                }
                count = count - 1;
            }
        }
    }

    /// <summary>
    /// Counts the entries equal to 3; for example {1, 3, 3, 4} gives 2.
    /// </summary>
    int TotalBlockDestroy(int[] list)
    {
        int count = 0;
        foreach (var item in list)
        {
            if (item == 3)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Passes the flag to each block that is Destroyable at the time of the call.
    /// </summary>
    public void ShowOrHidenItem(bool isHiden)
    {
        List<Block> arr = GetBlocksByType(Block.BlockType.Destroyable);
        for (int i = 0; i < arr.Count; i++)
        {
            arr[i].ShowOrHideItem(isHiden);
        }
    }

    /// <summary>
    /// Builds a new list on each call, keeping LsBlock order.
    /// </summary>
    public static List<Block> GetBlocksByType(Block.BlockType blockType)
    {
        List<Block> arr = new List<Block>();

        for (int i = 0; i < LsBlock.Count; i++)
        {
            if (LsBlock[i].blockType == blockType)
            {
                arr.Add(LsBlock[i]);
            }
        }

        return arr;
    }

    /// <summary>
    /// Collects the open cells where a monster may appear. The excluded area is the bomber cell
    /// plus the two nearest cells in each of the eight straight and diagonal directions. For a
    /// bomber at (5, 5), (5, 7), (7, 7) and (3, 3) are excluded, while (6, 7) is allowed.
    /// </summary>
    public static List<Block> AllPosMonsterCanSpawn(Vector3 bomberPos)
    {
        List<Vector3> listPosMonsterNotSpawn = new List<Vector3>();
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x, bomberPos.y + 1, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x, bomberPos.y + 2, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x + 1, bomberPos.y, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x + 2, bomberPos.y, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x, bomberPos.y - 1, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x, bomberPos.y - 2, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x - 1, bomberPos.y, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x - 2, bomberPos.y, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x + 1, bomberPos.y + 1, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x + 2, bomberPos.y + 2, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x - 1, bomberPos.y + 1, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x - 2, bomberPos.y + 2, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x + 1, bomberPos.y - 1, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x + 2, bomberPos.y - 2, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x - 1, bomberPos.y - 1, 0));
        listPosMonsterNotSpawn.Add(new Vector3(bomberPos.x - 2, bomberPos.y - 2, 0));

        List<Block> listBlockNone = BlockLevel.GetBlocksByType(Block.BlockType.None);
        List<Block> listBlockMonsterCanSpawn = new List<Block>();
        List<Block> listBlockMonsterNotSpawn = new List<Block>();

        foreach (var blockNone in listBlockNone)
        {
            foreach (var posMonsterNotSpawn in listPosMonsterNotSpawn)
            {
                // The offset cells use Vector3 ==, which allows a tiny float error. The bomber
                // cell itself uses Equals, which needs an exact match including z.
                if (blockNone.transform.position == posMonsterNotSpawn
                    || blockNone.transform.position.Equals(bomberPos))
                {
                    listBlockMonsterNotSpawn.Add(blockNone);
                    break;
                }
            }
        }

        // Keeps every open block that the first pass did not mark, so the result is a subset of
        // listBlockNone in the same order.
        foreach (var blockNoneBeSpawn in listBlockNone)
        {
            bool isNotSpawn = false;
            foreach (var blockDontSpawn in listBlockMonsterNotSpawn)
            {
                if (blockDontSpawn.Equals(blockNoneBeSpawn))
                {
                    isNotSpawn = true;
                    break;
                }
            }
            if (!isNotSpawn)
            {
                listBlockMonsterCanSpawn.Add(blockNoneBeSpawn);
            }
        }

        return listBlockMonsterCanSpawn;
    }

    /// <summary>
    /// Both properties read 0 until InitMap has run.
    /// </summary>
    public int TotalRow
    {
        get
        {
            return totalRow;
        }
    }
    public int TotalCol
    {
        get
        {
            return totalCol;
        }
    }

}
