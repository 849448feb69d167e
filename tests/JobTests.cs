/*
 * Plays each feature of the game through the Play helpers: Start loads the scene with a saved
 * level and coin balance in a new temp save folder, Do feeds text commands such as click, move and
 * wait, and Find, Drawn and Player read the scene that results. Most tests then call Level1 to
 * open level 1 and start it, and check blocks, bombs, prices and saved prefs. The analytics and
 * promo tests instead launch the example in a process of its own through Run, and read its screen
 * and log text.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job, played through the example's scene and commands.
/// </summary>
public class JobTests
{
    [Fact]
    public void LevelSelectOpensReachedLevelsOnly()
    {
        Start();
        // buttons[0] stands for level 1, so with level 1 reached only the first button is
        // unlocked, and clicking the locked Level2 opens no ReadyGame.
        LevelButton[] buttons = Find<LevelSelect>().buttons;
        Assert.Equal("1", buttons[0].textLevel.text);
        Assert.False(buttons[0].imgLock.activeSelf);
        Assert.True(buttons[1].imgLock.activeSelf);
        Do("click LevelSelect.Level2");
        Assert.Null(Find<ReadyGame>());
        Do("click LevelSelect.Level1");
        Assert.NotNull(Find<ReadyGame>());
        Assert.Null(Find<LevelSelect>());

        // State 2 shows levels 21 onward, so index 4 is 21 + 4 = 25, the reached level, and index
        // 5 (level 26) stays locked. Clicking Level5 on this page therefore selects level 25.
        Start(currLevel: 25);
        Do("click GameManager.SelectState 2");
        buttons = Find<LevelSelect>().buttons;
        Assert.Equal("25", buttons[4].textLevel.text);
        Assert.True(buttons[5].imgLock.activeSelf);
        Do("click LevelSelect.Level5");
        Assert.Equal(25, GameManager.CurrSelectLevel);
        Assert.NotNull(Find<ReadyGame>());
    }

    [Fact]
    public void ShopSpendsRefundsAndHandsTheLevelsOn()
    {
        Start(coin: 1000);
        Do("click LevelSelect.Level1");
        ReadyGame shop = Find<ReadyGame>();
        // Four bombs take 1000 to 600, 100 each. A fifth click does not buy but drops the bombs to
        // 0 and refunds all 1000.
        Do("click ReadyGame.PlusBomb", "click ReadyGame.PlusBomb", "click ReadyGame.PlusBomb", "click ReadyGame.PlusBomb");
        Assert.Equal((4, 600), (shop.currBomb, shop.currCoin));
        Do("click ReadyGame.PlusBomb");
        Assert.Equal((0, 1000), (shop.currBomb, shop.currCoin));
        // Each buy is undone by its minus, and the second MinusRange at zero leaves range at 0
        // without a refund, so the balance stays 1000.
        Do("click ReadyGame.PlusBomb", "click ReadyGame.MinusBomb", "click ReadyGame.PlusRange", "click ReadyGame.MinusRange",
            "click ReadyGame.MinusRange", "click ReadyGame.PlusSpeed", "click ReadyGame.MinusSpeed", "click ReadyGame.PlusTime", "click ReadyGame.MinusTime");
        Assert.Equal((0, 0, 0, 0, 1000), (shop.currBomb, shop.currRange, shop.currSpeed, shop.currTime, shop.currCoin));
        // Three PlusHiden clicks still give one true flag, and hiden plus frezze together cost
        // 800.
        Do("click ReadyGame.PlusHiden", "click ReadyGame.PlusHiden", "click ReadyGame.PlusHiden", "click ReadyGame.PlusFrezze");
        Assert.Equal((true, true, 200), (shop.currHiden, shop.currFrezze, shop.currCoin));
        // The two speed steps cost 160 together, and PlusTime leaves time at 0 with the 40 that
        // remain, which the coin label shows too.
        Do("click ReadyGame.PlusSpeed", "click ReadyGame.PlusSpeed", "click ReadyGame.PlusTime");
        Assert.Equal((2, 0, 40), (shop.currSpeed, shop.currTime, shop.currCoin));
        Assert.Equal("40", shop.coin.text);

        // ClearShop refunds everything first, so the four buys cost 400 of the 1000 and 600 is
        // saved on StartGame. The bought steps reach GlobalVar, and the level builds all 143 cells
        // of its 13 by 11 grid.
        Do("click ReadyGame.ClearShop", "click ReadyGame.PlusBomb", "click ReadyGame.PlusRange", "click ReadyGame.PlusTime",
            "click ReadyGame.PlusSpeed", "click ReadyGame.StartGame");
        GlobalVar values = GlobalVar.Instance;
        Assert.Equal((2, 2, 195), (values.bomb, values.range, values.time));
        Assert.Equal(0.058f, values.speed, 5);
        Assert.Equal(600, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(GameManager.StateGame.Play, Game.stateGame);
        Assert.Equal(143, BlockLevel.LsBlock.Count);

        // With the sound manager destroyed and its instance nulled, placing a bomb must still
        // work, and after 2.1 s the bomb is gone.
        Start();
        Object.Destroy(SoundManager.instance.gameObject);
        SoundManager.instance = null;
        Level1();
        Assert.Equal(GameManager.StateGame.Play, Game.stateGame);
        Do("click GameManager.PlaceBomb", "wait 2.1");
        Assert.Null(Find<Bomb>());
    }

    [Fact]
    public void LevelIsBuiltFromItsMap()
    {
        Start(currLevel: 10, coin: 400);
        Do("click LevelSelect.Level10", "click ReadyGame.PlusHiden", "click ReadyGame.StartGame");
        JsonElement map = JsonDocument.Parse(File.ReadAllText(Path.Combine("Resources", "Maps", "Map1Level10.json"))).RootElement;
        JsonElement data = map.GetProperty("layers")[0].GetProperty("data");
        // Tile ids in the map index this table: 1 is an open cell, 2 and 3 are walls, 4 is
        // breakable, and index 0 only fills the slot.
        Block.BlockType[] types = { 0, Block.BlockType.None, Block.BlockType.NoneDestroyable, Block.BlockType.NoneDestroyable, Block.BlockType.Destroyable };
        Assert.Equal(143, BlockLevel.LsBlock.Count);
        for (int i = 0; i < 143; i++)
        {
            // Map data runs row by row from the top, so cell i sits at column i % 13, row 10 - i /
            // 13. For example i = 14 gives (1, 9), the player's start cell.
            Assert.Equal(types[data[i].GetInt32()], Block.GetBlockAt(i % 13, 10 - i / 13).blockType);
        }
        Block gate = Assert.Single(BlockLevel.LsBlock, b => b.hasGate);
        Block key = Assert.Single(BlockLevel.LsBlock, b => b.hasKey);
        // The gate and the key each lie under exactly one breakable block, and neither block also
        // holds an item.
        Assert.All(new[] { gate, key }, b => Assert.Equal((Block.BlockType.Destroyable, Items.ItemType.None), (b.blockType, b.itemType)));
        Assert.Equal(new Vector3(1, 9), Player);

        Worm[] worms = Object.FindObjectsOfType<Worm>();
        Assert.Equal(new[] { Worm.MonsterType.Monster, Worm.MonsterType.Ghost, Worm.MonsterType.Zombie }, worms.Select(w => w.monsterType).OrderBy(t => t));
        // No monster except the ghost may start within two cells of the player in a straight line
        // or on a diagonal. For example d = (2, 0) or (-2, 2) would fail, while (3, 1) passes.
        foreach (Worm worm in worms.Where(w => w.monsterType != Worm.MonsterType.Ghost))
        {
            Vector3 d = worm.transform.position - Player;
            Assert.False(d.x == 0 && Mathf.Abs(d.y) <= 2 || d.y == 0 && Mathf.Abs(d.x) <= 2 || Mathf.Abs(d.x) == Mathf.Abs(d.y) && Mathf.Abs(d.x) <= 2);
        }
        // The ghost starts inside exactly one breakable block, which points back at it through its
        // ghost field and shares its position.
        Worm ghost = worms.Single(w => w.monsterType == Worm.MonsterType.Ghost);
        Block home = Assert.Single(BlockLevel.LsBlock, b => b.ghost != null);
        Assert.Equal((ghost.gameObject, Block.BlockType.Destroyable), (home.ghost, home.blockType));
        Assert.Equal(home.transform.position, ghost.transform.position);

        // With hiden bought, the gate block's first child is active and drawn with the sprite
        // named G.
        GameObject preview = gate.transform.GetChild(0).gameObject;
        Assert.True(preview.activeSelf);
        Assert.Equal("G", preview.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void JoystickMovesAlongLanesUntilBlocked()
    {
        Start();
        Level1();
        // One second of full right input carries the player from x = 1 to about x = 3. Pushing
        // straight up from there leaves y at 9.
        Do("move 1 0 1");
        Assert.InRange(Player.x, 2.94f, 3.01f);
        Assert.Equal(9, Player.y);
        Do("move 0 1 0.5");
        Assert.Equal(9, Player.y);

        // Input that is mostly downward slides the player left along row 9 rather than leaving it.
        // The arrow's angle follows atan2(-1, -0.5) = -116.57 degrees, and the arrow stays hidden
        // until MoveStart is called.
        Do("move -0.5 -1 0.1");
        Assert.InRange(Player.x, 2.5f, 2.9f);
        Assert.Equal(9, Player.y);
        MoveT moveT = Find<MoveT>();
        Assert.False(moveT.direct.gameObject.activeSelf);
        Assert.Equal(-116.57f, moveT.direct.rotation.eulerAngles.z, 2);
        moveT.MoveStart();
        Assert.True(moveT.direct.gameObject.activeSelf);

        // Standing 0.2 below row 9, pushing right moves the player up toward the row and not
        // sideways.
        Find<Bomber>().transform.position = new Vector3(1, 8.8f);
        Do("move 1 0 0.05");
        Assert.Equal(1, Player.x);
        Assert.True(Player.y > 8.8f);
    }

    [Fact]
    public void PlacedBombBlocksItsCellAndWaitsForABombToComeBack()
    {
        Start();
        Level1();
        Do("click GameManager.PlaceBomb");
        Assert.Equal(new Vector3(1, 9), Find<Bomb>().transform.position);
        // Placing the bomb uses up the one bomb the player has, so the count drops to 0.
        Assert.Equal(0, BombDrop.totalBomb);
        // After walking away and back, the player stops at x = 2 to 2.1, because the bomb's cell
        // at x = 1 blocks the way.
        Do("move 1 0 0.5", "move -1 0 0.5");
        Assert.InRange(Player.x, 2f, 2.1f);

        // A press with no bomb left places nothing extra. Once the first bomb has gone off, a
        // single bomb stands at the player's cell (2, 9) and isBombPlace is false.
        Do("click GameManager.PlaceBomb");
        Assert.Single(Object.FindObjectsOfType<Bomb>());
        Do("wait 1.1");
        Assert.Equal(new Vector3(2, 9), Find<Bomb>().transform.position);
        Assert.False(GameManager.isBombPlace);
    }

    [Fact]
    public void ExplosionBreaksTheFirstBlocksAndRevealsWhatTheyHid()
    {
        Start(coin: 120);
        Level1("PlusRange");
        Do("move 1 0 1");
        // The block two cells right of the bomb cell is rigged to hide a coin, and a ghost is
        // planted in the block below the bomb cell, so the blast is checked against both.
        Block right = Block.GetBlockAt(4, 9);
        (right.itemType, right.hasGate, right.hasKey) = (Items.ItemType.Coin, false, false);
        GameObject ghost = Object.Instantiate(Game.monster, new Vector3(3, 8), Quaternion.identity);
        Block below = Block.GetBlockAt(3, 8);
        (below.ghost, below.itemType) = (ghost, Items.ItemType.None);
        Do("click GameManager.PlaceBomb");
        // The count is held at 1 so the assert after the blast can check that the explosion leaves
        // it there.
        BombDrop.totalBomb = 1;
        // At 1.9 s the fuse has not run out yet. By 2.05 s the blast has broken the blocks.
        Do("wait 1.9");
        Assert.Equal(Block.BlockType.Destroyable, right.blockType);

        Do("wait 0.15");
        // Flames cover the bomb cell and two cells to its left. The bought range of 2 would reach
        // (5, 9), but the flame stops at the first breakable block (4, 9), so (5, 9) stays whole.
        Assert.Equal(new[] { new Vector3(1, 9), new Vector3(2, 9), new Vector3(3, 9) }, Drawn("*").OrderBy(p => p.x));
        Assert.Equal(new[] { new Vector3(3, 8), new Vector3(4, 9) }, Drawn("x").OrderBy(p => p.x));
        Assert.Equal((Block.BlockType.None, Block.BlockType.None), (right.blockType, Block.GetBlockAt(3, 8).blockType));
        Assert.Equal(Block.BlockType.Destroyable, Block.GetBlockAt(5, 9).blockType);
        Assert.Equal(15, GlobalVar.Instance.coin);
        // Breaking the block that holds the ghost destroys the ghost, which the stub's == then
        // reports as null.
        Assert.True(ghost == null);
        Assert.Equal(1, BombDrop.totalBomb);
        // The hidden coin only shows up some 0.3 s after the block breaks.
        Assert.Empty(Drawn("c"));
        Do("wait 0.3");
        Assert.Equal(new Vector3(4, 9), Assert.Single(Drawn("c")));

        // Breaking a block directly sets off nothing further, so the next block (6, 9) stays
        // whole.
        Block.DestroyBlockAt(5, 9);
        Do("wait 0.02");
        Assert.Equal(Block.BlockType.Destroyable, Block.GetBlockAt(6, 9).blockType);
    }

    /// <summary>
    /// Puts the player at map cell (6, 5), drops a bomb there, steps left, then pushes right
    /// against the bomb so that a punch sends it right.
    /// </summary>
    static Bomb KickRight()
    {
        Start();
        Level1();
        Game.SetPlayerPosByMap(6, 5);
        Do("click GameManager.PlaceBomb", "move -1 0 0.4", "move 1 0 0.05");
        return Find<Bomb>();
    }

    [Fact]
    public void KickedBombSlidesThreeCellsForAPunch()
    {
        Bomb bomb = KickRight();
        // A punch carries the bomb three cells, from x = 6 to 9, takes punch down to 2 and frees
        // the cell it left.
        Do("click Bomber.PunchBomb", "wait 0.6");
        Assert.Equal(new Vector3(9, 5), bomb.transform.position);
        Assert.Equal(2, GlobalVar.Instance.punch);
        Assert.Equal(Block.BlockType.None, Block.GetBlockAt(6, 5).blockType);

        bomb = KickRight();
        // With a wall at the landing cell (9, 5), the bomb lands one cell further, at (10, 5).
        Block.GetBlockAt(9, 5).blockType = Block.BlockType.NoneDestroyable;
        Do("click Bomber.PunchBomb", "wait 0.8");
        Assert.Equal(new Vector3(10, 5), bomb.transform.position);

        bomb = KickRight();
        // With no punches left the bomb stays where it was put.
        GlobalVar.Instance.punch = 0;
        Do("click Bomber.PunchBomb", "wait 0.6");
        Assert.Equal(new Vector3(6, 5), bomb.transform.position);
    }

    /// <summary>
    /// Breaks the gate's block so the gate appears within 0.4 s, then stands the player on it for
    /// 0.7 s to finish the level.
    /// </summary>
    static void WinLevel1(int currLevel)
    {
        Start(currLevel);
        Level1();
        Block gate = BlockLevel.LsBlock.Single(b => b.hasGate);
        gate.DestroyBlock();
        Do("wait 0.4");
        Assert.NotNull(Find<Gate>());
        Game.SetPlayerPosByMap((int)gate.transform.position.x, (int)gate.transform.position.y);
        Do("wait 0.7");
    }

    [Fact]
    public void StandingOnTheGateWinsAndOpensTheNextLevel()
    {
        WinLevel1(currLevel: 1);
        Assert.True(Find<ResultGame>().leveComplete.activeInHierarchy);
        // The balance is 5 for the broken gate block, the amount the coin label shows, plus the
        // time left as a bonus. The reached level becomes 2.
        Assert.Equal(5 + GlobalVar.Instance.time, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrLevel"));

        // Winning level 1 after level 3 was reached keeps the reached level at 3, not 2.
        WinLevel1(currLevel: 3);
        Assert.Equal(3, GameManager.CurrLevel);
    }

    /// <summary>
    /// Breaks one ordinary block for 5 coins, then sets one second left so the level is lost after
    /// 1.7 s.
    /// </summary>
    static void LoseLevel1()
    {
        Level1();
        BlockLevel.LsBlock.First(b => b.blockType == Block.BlockType.Destroyable && !b.hasGate).DestroyBlock();
        GlobalVar.Instance.time = 1;
        Do("wait 1.7");
    }

    [Fact]
    public void RunningOutOfTimeLosesWithoutTheTimeBonus()
    {
        Start(coin: 7);
        LoseLevel1();
        Assert.True(Find<ResultGame>().gameOver.activeInHierarchy);
        Assert.Equal("game over", Find<ResultGame>().gameOver.GetComponent<UnityEngine.UI.Text>().text);
        // 7 + 5 = 12: a loss pays for the broken block but adds no time bonus.
        Assert.Equal(12, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void HomeReturnsToLevelSelectAndTheNextMapIsFresh()
    {
        Start(currLevel: 4, coin: 7);
        LoseLevel1();
        Do("click GameManager.Home");
        Assert.NotNull(Find<LevelSelect>());
        Assert.Equal("4", Find<LevelSelect>().buttons[3].textLevel.text);
        Assert.Equal(12, PlayerPrefs.GetInt("Coin"));

        // The next level is built anew: all 143 cells, the start cell filled again, and a bomb can
        // be placed.
        Level1();
        Assert.Equal(143, BlockLevel.LsBlock.Count);
        Assert.True(Block.GetBlockAt(1, 9) != null);
        Do("click GameManager.PlaceBomb");
        Assert.NotNull(Find<Bomb>());
    }

    [Fact]
    public void AdsAreRequestedAtStartAndShownAtTheResult()
    {
        // Log captures what goes to Console.Error during the action.
        string log = Log(() => Start());
        Assert.Contains("Ads: banner banner-unit loaded\nAds: banner banner-unit shown\nAds: interstitial interstitial-unit loaded", log);
        log = Log(LoseLevel1);
        Assert.Contains("Ads: interstitial interstitial-unit shown\nAds: interstitial interstitial-unit loaded", log);
        // Going home loads and shows no banner again.
        Assert.DoesNotContain("Ads: banner", Log(() => Do("click GameManager.Home")));
    }

    [Fact]
    public void AnalyticsCachesTheLatestScreenUntilInit()
    {
        Fresh();
        // The screens seen before analytics is set up are not sent. After init only the latest,
        // Ready, is sent, then each screen that follows.
        string log = Run(Data, "click LevelSelect.Level1", "wait 1", "click ReadyGame.StartGame", "click GameManager.Home", "click LevelSelect.Level1").log;
        string[] lines = log.Split('\n').Where(l => l.StartsWith("Analytics")).ToArray();
        Assert.Equal(new[] { "Analytics: init UA-000000-1", "Analytics: screen Ready-BombGrid-1.0", "Analytics: screen Play-BombGrid-1.0",
            "Analytics: screen SelectLevel-BombGrid-1.0", "Analytics: screen Ready-BombGrid-1.0" }, lines);
    }

    [Fact]
    public void PromoPanelShowsOneFetchedImageOnce()
    {
        Fresh();
        // A temp web root holds the promo feed, listing two packages, and the two images it links
        // to.
        string web = Directory.CreateTempSubdirectory("web").FullName;
        Directory.CreateDirectory(Path.Combine(web, "promo-feed.example", "img"));
        File.WriteAllText(Path.Combine(web, "promo-feed.example", "adsgp-v1"),
            "[{\"package\":\"a.one\",\"sortlink\":\"https://promo-feed.example/go\",\"img\":\"https://promo-feed.example/img/1\"},{\"package\":\"a.two\",\"sortlink\":\"https://promo-feed.example/go\",\"img\":\"https://promo-feed.example/img/2\"}]");
        File.WriteAllText(Path.Combine(web, "promo-feed.example", "img", "1"), "one");
        File.WriteAllText(Path.Combine(web, "promo-feed.example", "img", "2"), "two");

        (string screen, string log) = Run(web, "wait 0.1", "show", "click GetAds.LinkAd", "show", "click GetAds.CloseAd", "wait 0.1", "show");
        // Splitting on each show's "Level1: " leaves the first show in shows[1]. Only that one has
        // the panel, and after the link or close it does not come back.
        string[] shows = screen.Split("Level1: ");
        Assert.Contains("Promo: shown", shows[1]);
        Assert.DoesNotContain("Promo: shown", shows[2] + shows[3]);
        string[] fetched = log.Split("WWW https://promo-feed.example/img/").Skip(1).Select(l => l.Substring(0, 1)).ToArray();
        Assert.Equal(3, fetched.Length);
        // The store link opened is for whichever package's image was fetched first, and the saved
        // large.jpg holds one of the two images.
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=a." + (fetched[0] == "1" ? "one" : "two"), log);
        Assert.Contains(File.ReadAllText(Path.Combine(Data, "large.jpg")), new[] { "one", "two" });

        Fresh();
        // With the data folder as web root there is no feed, so no panel is shown and no large.jpg
        // is saved.
        screen = Run(Data, "wait 0.1", "show").screen;
        Assert.DoesNotContain("Promo", screen);
        Assert.False(File.Exists(Path.Combine(Data, "large.jpg")));
        Assert.Contains("Promo: shown", Run(web, "wait 0.1", "show").screen);
        string saved = File.ReadAllText(Path.Combine(Data, "large.jpg"));
        // Closing the panel in a later run leaves the saved image unchanged.
        Run(Data, "click GetAds.CloseAd", "wait 0.1");
        Assert.Equal(saved, File.ReadAllText(Path.Combine(Data, "large.jpg")));
    }

    [Fact]
    public void DebugOverlayDrawsTheLastElevenLines()
    {
        Start();
        for (int i = 1; i <= 12; i++)
        {
            DebugLog.Log("line " + i);
        }
        Do("wait 0.02");
        string expected = string.Concat(Enumerable.Range(2, 11).Select(i => "line " + i + "\n"));
        Assert.Contains(expected, Host.Labels);
    }

    [Fact]
    public void CoinLabelGoesAfterItsTime()
    {
        Start();
        Level1();
        BlockLevel.LsBlock.First(b => b.blockType == Block.BlockType.Destroyable).DestroyBlock();
        // Breaking a block shows a "+5" label, which still exists after 0.9 s and is gone by 1.1
        // s.
        Assert.Equal("+5", Find<TextMesh>().text);
        Do("wait 0.9");
        Assert.NotNull(Find<TextMesh>());
        Do("wait 0.2");
        Assert.Null(Find<TextMesh>());
    }
}
