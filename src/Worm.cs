using UnityEngine;

/// <summary>
/// A monster, with the type and speed it was spawned with.
/// </summary>
public class Worm : MonoBehaviour
{
    public enum MonsterType
    {
        Monster,
        Ghost,
        Zombie
    }

    public MonsterType monsterType;
    public float speed;

    public void Dead()
    {
        Destroy(gameObject);
    }
}
