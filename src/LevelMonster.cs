/// <summary>
/// One kind of monster read from a map: its type, speed and how many of them the level spawns.
/// </summary>
public class LevelMonster
{
    public Worm.MonsterType monsterType;
    public float speed;
    public int total;

    public LevelMonster(Worm.MonsterType monsterType, float speed, int total)
    {
        this.monsterType = monsterType;
        this.speed = speed;
        this.total = total;
    }
}
