using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start of the game: switches between level select, the shop and play, builds the level and
/// tells the listeners when a game starts and ends.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The level page, 1 to 5.
    /// </summary>
    public static int CurrSelectState = 1;
    public static int CurrSelectLevel;
    /// <summary>
    /// The highest level reached, kept in PlayerPrefs "CurrLevel".
    /// </summary>
    public static int CurrLevel;
    public static bool IsEndGame;
    public static bool IsDead;
    public static bool GamePause;
    public static bool isBombPlace;

    private static List<ILifeCycleGame> listeners = new List<ILifeCycleGame>();

    public enum StateGame
    {
        SelectLevel,
        Ready,
        Play
    }
    public StateGame stateGame = StateGame.SelectLevel;

    public LevelSelect levelSelect;
    public ReadyGame readyGame;
    public Bomber bomber;
    public GameObject monster;

    private float second;

    void Awake()
    {
        // A reloaded scene starts with no listeners.
        listeners.Clear();
    }

    public static void Attach(ILifeCycleGame listener)
    {
        listeners.Add(listener);
    }

    void Start()
    {
        CurrLevel = PlayerPrefs.GetInt("CurrLevel", 1);
        SwitchStateGame();
    }

    public void SwitchStateGame()
    {
        levelSelect.gameObject.SetActive(stateGame == StateGame.SelectLevel);
        readyGame.gameObject.SetActive(stateGame == StateGame.Ready);
        if (stateGame == StateGame.SelectLevel)
        {
            string[] levels = new string[CurrLevel];
            for (int i = 0; i < CurrLevel; i++)
            {
                levels[i] = "Level-" + (i + 1);
            }
            levelSelect.LoadAllButton(CurrSelectState, levels);
        }
        GA.LogScreenAnalytics(stateGame.ToString());
    }

    /// <summary>
    /// The page buttons.
    /// </summary>
    public void SelectState(int state)
    {
        CurrSelectState = state;
        SwitchStateGame();
    }

    /// <summary>
    /// Called by the shop's Start: builds the level with what was bought and starts the game.
    /// </summary>
    public void GameReady()
    {
        stateGame = StateGame.Play;
        SwitchStateGame();
        PlayerPrefs.SetInt("Coin", readyGame.currCoin);
        IsEndGame = false;
        IsDead = false;
        isBombPlace = false;
        Gate.inGate = false;

        BlockLevel blockLevel = GetComponent<BlockLevel>();
        blockLevel.CreateMapByJson(CurrSelectLevel, CurrSelectState);
        blockLevel.ShowOrHidenItem(GlobalVar.Instance.hiden);
        BombDrop.totalBomb = GlobalVar.Instance.bomb;
        Bomb.range = GlobalVar.Instance.range;
        MoveT.speed = GlobalVar.Instance.speed;
        SpawnMonsters(blockLevel.monstersList);

        foreach (ILifeCycleGame listener in listeners)
        {
            listener.StartGame();
        }
    }

    /// <summary>
    /// A ghost hides inside a breakable block that holds no ghost yet; the others appear on floor
    /// cells away from the player.
    /// </summary>
    void SpawnMonsters(List<LevelMonster> monstersList)
    {
        List<Block> floor = BlockLevel.AllPosMonsterCanSpawn(bomber.transform.position);
        foreach (LevelMonster levelMonster in monstersList)
        {
            for (int i = 0; i < levelMonster.total; i++)
            {
                Block block;
                if (levelMonster.monsterType == Worm.MonsterType.Ghost)
                {
                    List<Block> blocks = BlockLevel.GetBlocksByType(Block.BlockType.Destroyable).FindAll(b => b.ghost == null);
                    block = blocks[Random.Range(0, blocks.Count)];
                }
                else
                {
                    block = floor[Random.Range(0, floor.Count)];
                }
                GameObject worm = Instantiate(monster, block.transform.position, Quaternion.identity);
                worm.GetComponent<Worm>().monsterType = levelMonster.monsterType;
                worm.GetComponent<Worm>().speed = levelMonster.speed;
                if (levelMonster.monsterType == Worm.MonsterType.Ghost)
                {
                    block.ghost = worm;
                }
            }
        }
    }

    public void SetPlayerPosByMap(int x, int y)
    {
        bomber.transform.position = new Vector3(x, y);
    }

    void Update()
    {
        if (stateGame != StateGame.Play || IsEndGame)
        {
            return;
        }
        second += Time.deltaTime;
        if (second >= 1)
        {
            second -= 1;
            GlobalVar.Instance.time--;
            if (GlobalVar.Instance.time <= 0)
            {
                IsDead = true;
            }
        }
        if (Gate.inGate || IsDead)
        {
            IsEndGame = true;
            // Only a win on the highest level reached opens the next one.
            if (Gate.inGate && CurrSelectLevel == CurrLevel)
            {
                CurrLevel++;
                PlayerPrefs.SetInt("CurrLevel", CurrLevel);
            }
            foreach (ILifeCycleGame listener in listeners)
            {
                listener.EndGame();
            }
        }
    }

    /// <summary>
    /// The place button.
    /// </summary>
    public void PlaceBomb()
    {
        isBombPlace = true;
    }

    /// <summary>
    /// The result buttons: back to level select.
    /// </summary>
    public void Home()
    {
        SceneManager.LoadScene(0);
    }
}
