using UnityEngine;

public class Gate : MonoBehaviour
{
    /// <summary>
    /// Set once the player's rounded position is the gate's cell.
    /// </summary>
    public static bool inGate;

    private Bomber bomber;

    void Update()
    {
        if (bomber == null)
        {
            bomber = FindObjectOfType<Bomber>();
        }
        Vector3 bomberPos = new Vector3(Mathf.Round(bomber.transform.position.x), Mathf.Round(bomber.transform.position.y));
        if (bomberPos == transform.position)
        {
            inGate = true;
        }
    }
}
