/*
 * Runs the pre-level shop. It loads the saved coin balance, lets buttons buy or refund levels of
 * four stackable upgrades and two on/off items, and redraws pip rows and badges after each change.
 * Each Plus method checks the balance, then changes a counter and currCoin; the upgrade methods
 * then call PlusMinusSprite to refresh the pips and coin text. ResetSetting clears every purchase
 * and reloads the balance from PlayerPrefs; it runs from Awake, OnEnable and ClearShop. StartGame
 * folds the purchases into GlobalVar and then calls GameManager.GameReady; PlayerPrefs is only
 * read in this class, never written.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ReadyGame : MonoBehaviour
{
    /// <summary>
    /// Pip images for the bomb upgrade. PlusMinusSprite writes indices 0 to 3, so at least four
    /// elements are needed.
    /// </summary>
    public UnityEngine.UI.Image[] cellBomb;

    /// <summary>
    /// Pip images for range, also indexed 0 to 3.
    /// </summary>
    public UnityEngine.UI.Image[] cellRange;

    /// <summary>
    /// Pip images for speed. PlusMinusSprite writes indices 0 to 4, so at least five elements are
    /// needed.
    /// </summary>
    public UnityEngine.UI.Image[] cellSpeed;

    /// <summary>
    /// Pip images for time, also indexed 0 to 4.
    /// </summary>
    public UnityEngine.UI.Image[] cellTime;

    /// <summary>
    /// Shop entries in a fixed order: 0 bomb, 1 range, 2 time, 3 speed, 4 hidden, 5 freeze. Entries
    /// 0 to 3 keep their badge on child 1 and entries 4 and 5 on child 0; child 2 of that badge is
    /// shown while the item is bought.
    /// </summary>
    public UnityEngine.GameObject[] cells;

    /// <summary>
    /// Sprite table read by position: 0 and 1 are the unbought and bought pip, 3 and 4 the idle and
    /// active badge. Index 2 is not read here.
    /// </summary>
    public Sprite[] cellUpgrate;

    public GameManager gameManager;

    public UnityEngine.UI.Text coin;

    /// <summary>
    /// Purchase counters. Bomb and range run 0 to 4, and speed and time run 0 to 5, matching the
    /// cases in PlusMinusSprite.
    /// </summary>
    public int currBomb;

    public int currRange;

    public int currSpeed;

    public int currTime;

    public int currPunch;

    public bool currHiden;

    public bool currFrezze;

    /// <summary>
    /// Working balance for the shop session. ResetSetting loads it from PlayerPrefs "Coin", and
    /// every purchase or refund changes it.
    /// </summary>
    public int currCoin;
    public const int COINNORMALITEM = 60;

    /// <summary>
    /// Per-level price of bomb and time.
    /// </summary>
    public const int COINNORMALITEM1 = 100;

    /// <summary>
    /// Per-level price of range.
    /// </summary>
    public const int COINNORMALITEM2 = 120;

    public const int COINNORMALITEM3 = 100;

    /// <summary>
    /// Per-level price of speed.
    /// </summary>
    public const int COINNORMALITEM4 = 80;

    public const int COINRANGEITEM = 100;

    /// <summary>
    /// Price of hidden and freeze. It is also the refund when bomb or speed wraps from full back to
    /// zero, because 4 × 100 and 5 × 80 both equal 400.
    /// </summary>
    public const int HOTITEM = 400;

    /// <summary>
    /// Awake and OnEnable both reset, so on first activation the reset runs twice. Each later
    /// re-enable starts from an empty cart and the saved balance.
    /// </summary>
    private void Awake()
    {

        ResetSetting();

    }

    private void OnEnable()
    {

        ResetSetting();
    }

    private void ResetSetting()
    {
        // GetInt yields 0 when the key has never been saved, so a first run opens with an empty
        // balance.
        currCoin = PlayerPrefs.GetInt("Coin");
        coin.text = currCoin.ToString();

        currBomb = 0;
        currRange = 0;
        currSpeed = 0;
        currTime = 0;
        currPunch = 0;
        currHiden = false;
        currFrezze = false;
        // Redraws all four pip rows from the zeroed counters. Each call also plays the click sound
        // when a SoundManager exists.
        PlusMinusSprite(1);
        PlusMinusSprite(2);
        PlusMinusSprite(3);
        PlusMinusSprite(4);
        // Returns every badge to its idle sprite and hides its bought marker. The upgrade cells
        // use child 1 and the two toggle cells use child 0.
        cells[0].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
        (cells[0].transform.GetChild(1).GetChild(2)).gameObject.SetActive(false);
        cells[1].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
        (cells[1].transform.GetChild(1).GetChild(2)).gameObject.SetActive(false);
        cells[2].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
        (cells[2].transform.GetChild(1).GetChild(2)).gameObject.SetActive(false);
        cells[3].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
        (cells[3].transform.GetChild(1).GetChild(2)).gameObject.SetActive(false);
        cells[4].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
        (cells[4].transform.GetChild(0).GetChild(2)).gameObject.SetActive(false);
        cells[5].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
        (cells[5].transform.GetChild(0).GetChild(2)).gameObject.SetActive(false);
    }
    public void PlusBomb()
    {
        // The balance check comes before the wrap test. With fewer than 100 coins, even the
        // refunding wrap from 4 back to 0 is blocked.
        if (currCoin < COINNORMALITEM1)
        {
            return;
        }
        // Levels 0 to 3 can still rise, so the counter caps at 4. Example: with 450 coins, four
        // presses give currBomb 4 and leave 50 coins.
        if (currBomb <= 3)
        {
            currBomb++;
            currCoin -= COINNORMALITEM1;
            cells[0].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[4];
            (cells[0].transform.GetChild(1).GetChild(2)).gameObject.SetActive(true);
        }
        else
        {
            // A press at level 4 wraps the counter to 0 and refunds all four levels at once
            // through HOTITEM: 4 × 100 = 400.
            currBomb = 0;
            currCoin += HOTITEM;
            cells[0].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
            (cells[0].transform.GetChild(1).GetChild(2)).gameObject.SetActive(false);
        }

        // Redraws the bomb pips and coin text after either branch.
        PlusMinusSprite(1);
    }

    /// <summary>
    /// Refunds one level at the purchase price and does nothing at 0. The badge sprite and marker
    /// are left as they are.
    /// </summary>
    public void MinusBomb()
    {
        if (currBomb > 0)
        {
            currBomb--;
            currCoin += COINNORMALITEM1;
            PlusMinusSprite(1);
        }
    }

    public void PlusRange()
    {
        if (currCoin < COINNORMALITEM2)
        {
            return;
        }
        // Same scheme as PlusBomb at 120 per level. Up to 4 levels can be bought.
        if (currRange <= 3)
        {
            currRange++;
            currCoin -= COINNORMALITEM2;
            cells[1].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[4];
            (cells[1].transform.GetChild(1).GetChild(2)).gameObject.SetActive(true);
        }
        else
        {
            currRange = 0;
            // 480 is four levels at COINNORMALITEM2, so wrapping returns exactly what was spent.
            currCoin += 480;
            cells[1].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
            (cells[1].transform.GetChild(1).GetChild(2)).gameObject.SetActive(false);

        }
        PlusMinusSprite(2);
    }

    /// <summary>
    /// Refunds one range level at 120; at 0 nothing happens.
    /// </summary>
    public void MinusRange()
    {
        if (currRange > 0)
        {
            currRange--;
            currCoin += COINNORMALITEM2;
            PlusMinusSprite(2);
        }

    }

    public void PlusSpeed()
    {
        if (currCoin < COINNORMALITEM4)
        {
            return;
        }
        // Speed allows five levels (counter 0 to 5) at 80 each. The wrap at 5 refunds 5 × 80 =
        // 400, the value of HOTITEM.
        if (currSpeed <= 4)
        {
            currSpeed++;
            currCoin -= COINNORMALITEM4;
            // Speed uses cells[3], but its pips are redrawn as type 3.
            cells[3].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[4];
            (cells[3].transform.GetChild(1).GetChild(2)).gameObject.SetActive(true);
        }
        else
        {
            currSpeed = 0;
            currCoin += HOTITEM;
            cells[3].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
            (cells[3].transform.GetChild(1).GetChild(2)).gameObject.SetActive(false);

        }
        PlusMinusSprite(3);
    }

    /// <summary>
    /// Refunds one speed level at 80; at 0 nothing happens.
    /// </summary>
    public void MinusSpeed()
    {
        if (currSpeed > 0)
        {
            currSpeed--;
            currCoin += COINNORMALITEM4;
            PlusMinusSprite(3);
        }

    }

    public void PlusTime()
    {
        if (currCoin < COINNORMALITEM1)
        {
            return;
        }
        // Time also allows five levels, at 100 each. It updates cells[2] and redraws pip type 4.
        if (currTime <= 4)
        {
            currTime++;
            currCoin -= COINNORMALITEM1;
            cells[2].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[4];
            (cells[2].transform.GetChild(1).GetChild(2)).gameObject.SetActive(true);
        }
        else
        {
            currTime = 0;
            // 500 is five levels at COINNORMALITEM1, returned in full on the wrap.
            currCoin += 500;
            cells[2].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
            (cells[2].transform.GetChild(1).GetChild(2)).gameObject.SetActive(false);

        }
        PlusMinusSprite(4);
    }

    /// <summary>
    /// Refunds one time level at 100; at 0 nothing happens.
    /// </summary>
    public void MinusTime()
    {
        if (currTime > 0)
        {
            currTime--;
            currCoin += COINNORMALITEM1;
            PlusMinusSprite(4);
        }

    }
    /// <summary>
    /// Toggles the hidden item for 400 coins. The balance check runs before the toggle, so turning
    /// it off, which is a refund, also needs at least 400 coins on hand.
    /// </summary>
    public void PlusHiden()
    {
        if (currCoin < HOTITEM)
        {
            return;
        }

        if (currHiden == false)
        {
            currHiden = true;
            currCoin -= HOTITEM;
            cells[4].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = cellUpgrate[4];
            (cells[4].transform.GetChild(0).GetChild(2)).gameObject.SetActive(true);
        }
        else
        {
            currHiden = false;
            currCoin += HOTITEM;
            cells[4].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
            (cells[4].transform.GetChild(0).GetChild(2)).gameObject.SetActive(false);
        }
        // Sets the coin text directly instead of calling PlusMinusSprite. Toggles therefore play
        // no click sound and redraw no pip row.
        coin.text = currCoin.ToString();

    }
    /// <summary>
    /// Same toggle as PlusHiden, for the freeze item on cells[5].
    /// </summary>
    public void PlusFrezze()
    {
        if (currCoin < HOTITEM)
        {
            return;
        }

        if (currFrezze == false)
        {
            currFrezze = true;
            currCoin -= HOTITEM;
            cells[5].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = cellUpgrate[4];
            (cells[5].transform.GetChild(0).GetChild(2)).gameObject.SetActive(true);
        }
        else
        {
            currFrezze = false;
            currCoin += HOTITEM;
            cells[5].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = cellUpgrate[3];
            (cells[5].transform.GetChild(0).GetChild(2)).gameObject.SetActive(false);
        }
        coin.text = currCoin.ToString();

    }

    /// <summary>
    /// Plays the click sound, refreshes the coin label and redraws one pip row: type 1 bomb, 2
    /// range, 3 speed, 4 time. For a count n, the first n pips get sprite 1 and the rest get sprite
    /// 0; for example, currRange 2 gives 1, 1, 0, 0. A count or type outside the cases leaves the
    /// pips unchanged, but the sound and label update still happen.
    /// </summary>
    public void PlusMinusSprite(int type)
    {

        // Guarded because the shop may run without a SoundManager.
        if (SoundManager.instance != null)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.click);
        }

        coin.text = currCoin.ToString();

        switch (type)
        {
            case 1:
                // Bomb and range have cases 0 to 4 over four pips. Speed and time have cases 0 to
                // 5 over five pips.
                switch (currBomb)
                {


                    case 0:
                        cellBomb[0].sprite = cellUpgrate[0];
                        cellBomb[1].sprite = cellUpgrate[0];
                        cellBomb[2].sprite = cellUpgrate[0];
                        cellBomb[3].sprite = cellUpgrate[0];
                        break;

                    case 1:
                        cellBomb[0].sprite = cellUpgrate[1];
                        cellBomb[1].sprite = cellUpgrate[0];
                        cellBomb[2].sprite = cellUpgrate[0];
                        cellBomb[3].sprite = cellUpgrate[0];
                        break;

                    case 2:
                        cellBomb[0].sprite = cellUpgrate[1];
                        cellBomb[1].sprite = cellUpgrate[1];
                        cellBomb[2].sprite = cellUpgrate[0];
                        cellBomb[3].sprite = cellUpgrate[0];
                        break;

                    case 3:
                        cellBomb[0].sprite = cellUpgrate[1];
                        cellBomb[1].sprite = cellUpgrate[1];
                        cellBomb[2].sprite = cellUpgrate[1];
                        cellBomb[3].sprite = cellUpgrate[0];
                        break;

                    case 4:
                        cellBomb[0].sprite = cellUpgrate[1];
                        cellBomb[1].sprite = cellUpgrate[1];
                        cellBomb[2].sprite = cellUpgrate[1];
                        cellBomb[3].sprite = cellUpgrate[1];
                        break;

                }
                break;

            case 2:
                switch (currRange)
                {

                    case 0:
                        cellRange[0].sprite = cellUpgrate[0];
                        cellRange[1].sprite = cellUpgrate[0];
                        cellRange[2].sprite = cellUpgrate[0];
                        cellRange[3].sprite = cellUpgrate[0];
                        break;

                    case 1:
                        cellRange[0].sprite = cellUpgrate[1];
                        cellRange[1].sprite = cellUpgrate[0];
                        cellRange[2].sprite = cellUpgrate[0];
                        cellRange[3].sprite = cellUpgrate[0];
                        break;

                    case 2:
                        cellRange[0].sprite = cellUpgrate[1];
                        cellRange[1].sprite = cellUpgrate[1];
                        cellRange[2].sprite = cellUpgrate[0];
                        cellRange[3].sprite = cellUpgrate[0];
                        break;

                    case 3:
                        cellRange[0].sprite = cellUpgrate[1];
                        cellRange[1].sprite = cellUpgrate[1];
                        cellRange[2].sprite = cellUpgrate[1];
                        cellRange[3].sprite = cellUpgrate[0];
                        break;

                    case 4:
                        cellRange[0].sprite = cellUpgrate[1];
                        cellRange[1].sprite = cellUpgrate[1];
                        cellRange[2].sprite = cellUpgrate[1];
                        cellRange[3].sprite = cellUpgrate[1];
                        break;

                }
                break;

            case 3:
                switch (currSpeed)
                {

                    case 0:
                        cellSpeed[0].sprite = cellUpgrate[0];
                        cellSpeed[1].sprite = cellUpgrate[0];
                        cellSpeed[2].sprite = cellUpgrate[0];
                        cellSpeed[3].sprite = cellUpgrate[0];
                        cellSpeed[4].sprite = cellUpgrate[0];
                        break;

                    case 1:
                        cellSpeed[0].sprite = cellUpgrate[1];
                        cellSpeed[1].sprite = cellUpgrate[0];
                        cellSpeed[2].sprite = cellUpgrate[0];
                        cellSpeed[3].sprite = cellUpgrate[0];
                        cellSpeed[4].sprite = cellUpgrate[0];
                        break;

                    case 2:
                        cellSpeed[0].sprite = cellUpgrate[1];
                        cellSpeed[1].sprite = cellUpgrate[1];
                        cellSpeed[2].sprite = cellUpgrate[0];
                        cellSpeed[3].sprite = cellUpgrate[0];
                        cellSpeed[4].sprite = cellUpgrate[0];
                        break;

                    case 3:
                        cellSpeed[0].sprite = cellUpgrate[1];
                        cellSpeed[1].sprite = cellUpgrate[1];
                        cellSpeed[2].sprite = cellUpgrate[1];
                        cellSpeed[3].sprite = cellUpgrate[0];
                        cellSpeed[4].sprite = cellUpgrate[0];
                        break;

                    case 4:
                        cellSpeed[0].sprite = cellUpgrate[1];
                        cellSpeed[1].sprite = cellUpgrate[1];
                        cellSpeed[2].sprite = cellUpgrate[1];
                        cellSpeed[3].sprite = cellUpgrate[1];
                        cellSpeed[4].sprite = cellUpgrate[0];
                        break;

                    case 5:
                        cellSpeed[0].sprite = cellUpgrate[1];
                        cellSpeed[1].sprite = cellUpgrate[1];
                        cellSpeed[2].sprite = cellUpgrate[1];
                        cellSpeed[3].sprite = cellUpgrate[1];
                        cellSpeed[4].sprite = cellUpgrate[1];
                        break;

                }
                break;

            case 4:
                switch (currTime)
                {

                    case 0:
                        cellTime[0].sprite = cellUpgrate[0];
                        cellTime[1].sprite = cellUpgrate[0];
                        cellTime[2].sprite = cellUpgrate[0];
                        cellTime[3].sprite = cellUpgrate[0];
                        cellTime[4].sprite = cellUpgrate[0];
                        break;

                    case 1:
                        cellTime[0].sprite = cellUpgrate[1];
                        cellTime[1].sprite = cellUpgrate[0];
                        cellTime[2].sprite = cellUpgrate[0];
                        cellTime[3].sprite = cellUpgrate[0];
                        cellTime[4].sprite = cellUpgrate[0];
                        break;

                    case 2:
                        cellTime[0].sprite = cellUpgrate[1];
                        cellTime[1].sprite = cellUpgrate[1];
                        cellTime[2].sprite = cellUpgrate[0];
                        cellTime[3].sprite = cellUpgrate[0];
                        cellTime[4].sprite = cellUpgrate[0];
                        break;

                    case 3:
                        cellTime[0].sprite = cellUpgrate[1];
                        cellTime[1].sprite = cellUpgrate[1];
                        cellTime[2].sprite = cellUpgrate[1];
                        cellTime[3].sprite = cellUpgrate[0];
                        cellTime[4].sprite = cellUpgrate[0];
                        break;

                    case 4:
                        cellTime[0].sprite = cellUpgrate[1];
                        cellTime[1].sprite = cellUpgrate[1];
                        cellTime[2].sprite = cellUpgrate[1];
                        cellTime[3].sprite = cellUpgrate[1];
                        cellTime[4].sprite = cellUpgrate[0];
                        break;

                    case 5:
                        cellTime[0].sprite = cellUpgrate[1];
                        cellTime[1].sprite = cellUpgrate[1];
                        cellTime[2].sprite = cellUpgrate[1];
                        cellTime[3].sprite = cellUpgrate[1];
                        cellTime[4].sprite = cellUpgrate[1];
                        break;

                }
                break;



        }

    }

    /// <summary>
    /// Applies the purchases to GlobalVar in place. The result builds on whatever values GlobalVar
    /// holds when this runs, so each call compounds on the last.
    /// </summary>
    public void StartGame()
    {
        if (SoundManager.instance != null)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.click);
            SoundManager.instance.PlayBackGround(SoundManager.instance.musicMain);
        }

        // Bomb and range become base × (count + 1). For example, a base of 1 with currBomb 2 gives
        // 3.
        GlobalVar.Instance.bomb = currBomb * GlobalVar.Instance.bomb + GlobalVar.Instance.bomb;
        GlobalVar.Instance.range = currRange * GlobalVar.Instance.range + GlobalVar.Instance.range;
        // Speed adds 0.008 per level, so 5 levels add 0.04. Time adds 15 per level, so 3 levels
        // add 45.
        GlobalVar.Instance.speed = currSpeed * 0.008f + GlobalVar.Instance.speed;
        GlobalVar.Instance.time = currTime * 15 + GlobalVar.Instance.time;
        GlobalVar.Instance.freeze = currFrezze;
        GlobalVar.Instance.hiden = currHiden;
        // Called last, after every GlobalVar field has been written.
        gameManager.GameReady();


    }
    /// <summary>
    /// Cancels the cart. Counters are zeroed and currCoin is reloaded from PlayerPrefs; no shop
    /// spending was ever saved, so the spent coins return.
    /// </summary>
    public void ClearShop()
    {
        ResetSetting();
    }
}
