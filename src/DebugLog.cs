/*
 * Keeps the last few log strings in static state and draws them, one per line, as a screen label;
 * Log works only after Awake has created the list.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
	public MonoPInvokeCallbackAttribute(System.Type type)
	{
	}
}
public class DebugLog : MonoBehaviour {

    public static int MaxItem = 10;
    static string Content;
    static List<string> Contents;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        Contents = new List<string>();
    }

    public static void Log(string log)
    {
        // The list is trimmed before the new line is added, so with MaxItem 10 it holds up to 11
        // lines.
        if (Contents.Count > MaxItem)
        {
            Contents.RemoveAt(0);
        }
        Contents.Add(log);
        Content = string.Empty;
        for (int i = 0; i < Contents.Count; i++)
        {
            Content = Content + Contents[i] + "\n";
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 1000, 200), Content);
    }
}
