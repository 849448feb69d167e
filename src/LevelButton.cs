/*
 * Shows a level button as either its number or its lock: each call leaves exactly one of the two
 * objects active.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public Text textLevel;
    public GameObject imgLock;

    public void EnableLevel(int level)
    {
        textLevel.text = level.ToString();
        textLevel.gameObject.SetActive(true);
        imgLock.SetActive(false);
    }

    public void DisableLevel()
    {
        textLevel.gameObject.SetActive(false);
        imgLock.SetActive(true);
    }
}
