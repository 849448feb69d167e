/*
 * Removes its own GameObject once `time` seconds have passed after `Start` runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float time;

	IEnumerator Start ()
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
