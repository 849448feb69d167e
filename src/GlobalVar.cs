using UnityEngine;

/// <summary>
/// The values of the game in play; the shop builds on the defaults.
/// </summary>
public class GlobalVar : MonoBehaviour
{
    public static GlobalVar Instance;

    public int coin = 0;
    public int bomb = 1;
    public int range = 1;
    // MoveT's step per frame.
    public float speed = 0.05f;
    // Seconds.
    public int time = 180;
    public int punch = 3;
    public bool freeze = false;
    public bool hiden = false;
    public int heighMap;
    public int widthMap;

    void Awake()
    {
        Instance = this;
    }

    public int GetTotalCoin()
    {
        return coin + time;
    }

    public int GetTotalCoinDie()
    {
        return coin;
    }
}
