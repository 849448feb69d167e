/// <summary>
/// None comes first, so a new block hides nothing.
/// </summary>
public class Items
{
    public enum ItemType
    {
        None,
        Bomb,
        Coin,
        Life,
        Speed,
        Time,
        Range
    }
}
