/*
 * Shows the end-of-level result panel. It registers with GameManager and hides the panel on
 * StartGame. On EndGame it shows a full-screen ad if an AdManager exists, waits half a second,
 * then fills in the win or loss layout. It also adds the level's earnings to the saved PlayerPrefs
 * "Coin" balance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using  UnityEngine.UI;

public class ResultGame : MonoBehaviour, ILifeCycleGame
{
    public GameObject resultGame;
    public GameObject leveComplete;
    public GameObject gameOver;
    public Sprite[] stars;
    public Sprite[] bgResult;
    public GameObject joystick;
    public GameObject placeBomb;
    public GameObject punchBomb;
    public GameObject buttonEndGame1;
    public GameObject buttonEndGame2;
    public Image imgBgResult;

    public Text score;
    public Text time;
    public Text level;
    public Text total;
    // Start is called before the first frame update
    void Start()
    {
        GameManager.Attach(this);
    }

   

    #region Unity Life Cycle

    public void StartGame()
    {
        resultGame.SetActive(false);
    }

    public void EndGame()
    {
        
        StartCoroutine(DelayShowAd());
       
    }

    IEnumerator DelayShowAd()
    {
        if (AdManager.Ins != null)
        {
            AdManager.Ins.ShowFull();
        }

        // WaitForSeconds counts scaled time, so the panel appears after 0.5 s of game time
        // following the ad call.
        yield return new WaitForSeconds(0.5f);
        
        
        resultGame.SetActive(true);
        // Gate.inGate selects the level-complete layout and background 0. Otherwise the game-over
        // layout and background 1 are shown.
        if (Gate.inGate)
        {
            leveComplete.SetActive(true);
            gameOver.SetActive(false);
            imgBgResult.sprite = bgResult[0];
            buttonEndGame1.SetActive(true);
            buttonEndGame2.SetActive(false);
        }
        else
        {
            leveComplete.SetActive(false);
            gameOver.SetActive(true); 
            imgBgResult.sprite = bgResult[1];
            buttonEndGame1.SetActive(false);
            buttonEndGame2.SetActive(true);
        }
        placeBomb.SetActive(false);
        punchBomb.SetActive(false);
        joystick.SetActive(false);

        // Each run of this coroutine adds the earnings to the saved balance again. After a death,
        // the time shows 0 and GetTotalCoinDie supplies the amount instead of GetTotalCoin.
        if (!GameManager.IsDead)
        {
            int oldCoin = PlayerPrefs.GetInt("Coin");
            PlayerPrefs.SetInt("Coin", oldCoin + GlobalVar.Instance.GetTotalCoin());
            
            score.text = GlobalVar.Instance.coin.ToString();
            level.text = GameManager.CurrSelectLevel.ToString();
            time.text = GlobalVar.Instance.time.ToString();
            total.text = GlobalVar.Instance.GetTotalCoin().ToString();
        }
        else
        {
            score.text = GlobalVar.Instance.coin.ToString();
            level.text = GameManager.CurrSelectLevel.ToString();
            time.text = "0";
            total.text = GlobalVar.Instance.GetTotalCoinDie().ToString();

           int oldCoin = PlayerPrefs.GetInt("Coin");
            print(oldCoin);
            PlayerPrefs.SetInt("Coin", oldCoin + GlobalVar.Instance.GetTotalCoinDie());

             oldCoin = PlayerPrefs.GetInt("Coin");
            print(oldCoin);
            print(GlobalVar.Instance.GetTotalCoinDie());
        }
       
    }

    #endregion
}
