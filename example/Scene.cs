// The engine's part: the game's scene and prefabs, built in code and wired as the scripts expect.
// Sprites and clips are blank placeholders; a sprite's name is the character the screen draws.
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Only a name is set; Screen prints that name as the cell's character.
    /// </summary>
    static Sprite Art(string character)
    {
        return new Sprite { name = character };
    }

    /// <summary>
    /// A null parent leaves the new object at the root of the scene.
    /// </summary>
    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    /// <summary>
    /// The order decides which sprite Screen shows when several share a cell: the player's body at
    /// 50 wins over a bomb at 20.
    /// </summary>
    static GameObject Draw(GameObject go, string character, int order)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Art(character);
        renderer.sortingOrder = order;
        return go;
    }

    /// <summary>
    /// Each label is a child object with a Text, which Screen lists as "name: text" while it is
    /// active and non-empty.
    /// </summary>
    static Text Label(string name, GameObject parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// All count Images are named Level, so only their place in the array tells them apart.
    /// </summary>
    static Image[] Bar(int count, GameObject parent)
    {
        Image[] bar = new Image[count];
        for (int i = 0; i < count; i++)
        {
            bar[i] = Make("Level", parent).AddComponent<Image>();
        }
        return bar;
    }

    /// <summary>
    /// A shop cell: its purchase frame is child 1 (child 0 for the power-ups), and child 2 of the
    /// frame is the marker shown while something is bought.
    /// </summary>
    static GameObject ShopCell(string name, GameObject parent, bool powerUp)
    {
        GameObject cell = Make(name, parent);
        // Only the upgrade cells get this leading Icon, which pushes the frame from child 0 to
        // child 1.
        if (!powerUp)
        {
            Make("Icon", cell);
        }
        GameObject frame = Make("Frame", cell);
        frame.AddComponent<Image>();
        Make("Icon", frame);
        Make("Price", frame);
        // The marker is the frame's child 2, after Icon and Price; because it is a Text named
        // after the cell, Screen lists it as "name: bought" whenever it is active.
        Label(name, frame, "bought");
        return cell;
    }

    static Sprite[] BlockArt()
    {
        // Each call returns a new array, so the four block states do not share one.
        return new[] { Art("%"), Art("#"), Art("."), Art("O") };
    }

    public static void Build()
    {
        // Prefabs hang under an inactive root, so Click and Screen, which look only at active
        // objects, skip them.
        GameObject prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);

        GameObject controller = Make("GameController", null);
        controller.tag = "GameController";
        // GameManager, BlockLevel and GlobalVar share one object because GameManager.GameReady
        // reads BlockLevel with GetComponent on itself.
        GameManager gameManager = controller.AddComponent<GameManager>();
        BlockLevel blockLevel = controller.AddComponent<BlockLevel>();
        controller.AddComponent<GlobalVar>();
        blockLevel.sprite1 = Art("%");
        blockLevel.sprite2 = Art("#");
        blockLevel.sprite3 = Art(".");
        blockLevel.sprite4 = Art("O");
        blockLevel.spriteBlockState1 = BlockArt();
        blockLevel.spriteBlockState2 = BlockArt();
        blockLevel.spriteBlockState3 = BlockArt();
        blockLevel.spriteBlockState4 = BlockArt();
        blockLevel.parentBlocks = Make("Blocks", null).transform;
        Make("Revealed", null).tag = "Block";

        GameObject[] items = new GameObject[6];
        // The letters follow the order of ItemType after None: Bomb, Coin, Life, Speed, Time,
        // Range.
        string[] itemArt = { "b", "c", "l", "s", "t", "r" };
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Make("Item", prefabs);
            // At order 10, an item draws over a block tile, which keeps the default order 0, in
            // the same cell.
            Draw(Make("Sprite", items[i]), itemArt[i], 10);
        }
        GameObject key = Make("Key", prefabs);
        Draw(Make("Sprite", key), "K", 10);
        GameObject gate = Make("Gate", prefabs);
        gate.AddComponent<Gate>();
        Draw(Make("Sprite", Make("Art", gate)), "G", 10);
        GameObject coinText = Make("CoinText", prefabs);
        coinText.AddComponent<TextMesh>();
        coinText.AddComponent<AutoDestroy>().time = 1;

        GameObject blockPrefab = Make("Block", prefabs);
        Block block = blockPrefab.AddComponent<Block>();
        // Every block instantiated from this prefab carries references to the coin-text, item,
        // gate and key prefabs.
        block.coinText = coinText;
        block.items = items;
        block.gate = gate;
        block.key = key;
        blockPrefab.AddComponent<BoxCollider2D>();
        // Preview starts inactive and Tile has no sprite, so Screen draws neither until a script
        // sets one.
        GameObject preview = Make("Preview", blockPrefab);
        preview.AddComponent<SpriteRenderer>();
        preview.SetActive(false);
        Make("Tile", blockPrefab).AddComponent<SpriteRenderer>();
        blockLevel.block = blockPrefab;

        // At order 20, a bomb sits above items (10) and below flames (30) and the player (50).
        GameObject bombPrefab = Draw(Make("Bomb", prefabs), "B", 20);
        Bomb bomb = bombPrefab.AddComponent<Bomb>();
        bomb.bombCenter = Flame("Center", "*", prefabs);
        bomb.bombMidle = Flame("Middle", "*", prefabs);
        bomb.bombLast = Flame("Last", "*", prefabs);
        bomb.explosion = Flame("Explosion", "x", prefabs);
        // Worm is on the prefab so that GameManager.SpawnMonsters can set the type and speed on
        // each copy it instantiates.
        gameManager.monster = Draw(Make("Monster", prefabs), "M", 0);
        gameManager.monster.AddComponent<Worm>();

        GameObject player = Make("Player", null);
        // Bomber, MoveT, DetectMove and BombDrop must stay on one object, since Bomber.PunchBomb
        // reads MoveT and BombDrop with GetComponent on itself.
        gameManager.bomber = player.AddComponent<Bomber>();
        MoveT moveT = player.AddComponent<MoveT>();
        player.AddComponent<DetectMove>();
        player.AddComponent<BombDrop>().bombPrefab = bombPrefab;
        Draw(Make("Body", player), "P", 50).AddComponent<Animator>();
        moveT.direct = Make("Direct", player).transform;

        GameObject canvas = Make("Canvas", null);
        GameObject selectPanel = Make("LevelSelect", canvas);
        LevelSelect levelSelect = selectPanel.AddComponent<LevelSelect>();
        levelSelect.gameManager = gameManager;
        levelSelect.buttons = new LevelButton[20];
        // Each button gets two Texts, both named LevelN: the number, which starts empty, and the
        // "locked" label. Screen lists whichever one LevelButton leaves active with text.
        for (int i = 0; i < 20; i++)
        {
            GameObject button = Make("Button", selectPanel);
            levelSelect.buttons[i] = button.AddComponent<LevelButton>();
            levelSelect.buttons[i].textLevel = Label("Level" + (i + 1), button, "");
            levelSelect.buttons[i].imgLock = Label("Level" + (i + 1), button, "locked").gameObject;
        }
        // GameManager.SwitchStateGame turns this panel on in the SelectLevel state and fills its
        // buttons.
        gameManager.levelSelect = levelSelect;

        GameObject shopPanel = Make("Shop", canvas);
        ReadyGame shop = shopPanel.AddComponent<ReadyGame>();
        shop.gameManager = gameManager;
        shop.coin = Label("Coin", shopPanel, "");
        shop.cellUpgrate = new[] { Art("-"), Art("+"), Art(""), Art("o"), Art("x") };
        shop.cellBomb = Bar(4, shopPanel);
        shop.cellRange = Bar(4, shopPanel);
        shop.cellSpeed = Bar(5, shopPanel);
        shop.cellTime = Bar(5, shopPanel);
        // The first four cells have the frame as child 1; the two power-ups have it as child 0.
        shop.cells = new[]
        {
            ShopCell("Bomb", shopPanel, false), ShopCell("Range", shopPanel, false), ShopCell("Time", shopPanel, false),
            ShopCell("Speed", shopPanel, false), ShopCell("Hiding", shopPanel, true), ShopCell("Freezing", shopPanel, true)
        };
        // The shop starts inactive; SwitchStateGame turns it on only in the Ready state.
        shopPanel.SetActive(false);
        gameManager.readyGame = shop;

        GameObject joystick = Make("Joystick", canvas);
        joystick.AddComponent<ETCJoystick>();
        GameObject resultObject = Make("Result", canvas);
        ResultGame result = resultObject.AddComponent<ResultGame>();
        GameObject panel = Make("ResultPanel", resultObject);
        result.resultGame = panel;
        result.imgBgResult = panel.AddComponent<Image>();
        result.bgResult = new[] { Art("W"), Art("L") };
        // The two outcomes share the name Result, and both end buttons share the name Home, so
        // Screen tells them apart only by their text.
        result.leveComplete = Label("Result", panel, "complete").gameObject;
        result.gameOver = Label("Result", panel, "game over").gameObject;
        result.score = Label("Score", panel, "");
        result.time = Label("Time", panel, "");
        result.level = Label("Level", panel, "");
        result.total = Label("Total", panel, "");
        result.buttonEndGame1 = Label("Home", panel, "next").gameObject;
        result.buttonEndGame2 = Label("Home", panel, "retry").gameObject;
        result.joystick = joystick;
        result.placeBomb = Make("PlaceButton", canvas);
        result.punchBomb = Make("PunchButton", canvas);
        // The result panel starts hidden.
        panel.SetActive(false);

        GameObject promo = Make("Promo", canvas);
        // The promo starts invisible with its Animator off, and Screen prints "Promo: shown" only
        // once that Animator is enabled.
        promo.AddComponent<CanvasGroup>().alpha = 0;
        promo.AddComponent<Animator>().enabled = false;
        promo.AddComponent<GetAds>().imgAd = promo.AddComponent<Image>();

        AdManager adManager = Make("AdManager", null).AddComponent<AdManager>();
        adManager.AdmobBanner = "banner-unit";
        adManager.AdmobFull = "interstitial-unit";
        adManager.IDGA = "UA-000000-1";
        GameObject analytics = Make("GA", null);
        analytics.AddComponent<GA>();
        analytics.AddComponent<GoogleAnalyticsV4>();
        Make("DebugLog", null).AddComponent<DebugLog>();
        GameObject sound = Make("SoundManager", null);
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        // Effects and music each get their own AudioSource, so playing an effect does not replace
        // the looping music clip.
        soundManager.efxSource = sound.AddComponent<AudioSource>();
        soundManager.musicSource = sound.AddComponent<AudioSource>();
        soundManager.click = new AudioClip { name = "click" };
        soundManager.musicMain = new AudioClip { name = "music" };
        soundManager.bombExplotion = new AudioClip { name = "bomb" };
    }

    static GameObject Flame(string name, string character, GameObject prefabs)
    {
        GameObject flame = Draw(Make(name, prefabs), character, 30);
        // Flames draw at order 30, above bombs, and get an AutoDestroy time of 0.5 s.
        flame.AddComponent<AutoDestroy>().time = 0.5f;
        return flame;
    }
}
