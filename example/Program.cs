// The engine's part: loads the scene, then reads one command a line from standard input, stepping
// frames of 1/60 s, and prints the text screen on `show`. The README lists the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // Scene.Build is handed to Host.Load, and commands are read only after that call returns.
        Host.Load(Scene.Build);
        string line;
        // The loop ends when ReadLine returns null at the end of input; every line, blank ones
        // included, goes to Commands.Run.
        while ((line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
    }
}

public static class Commands
{
    /// <summary>
    /// Every time span a command gives is turned into a whole number of frames of this length.
    /// </summary>
    const float Frame = 1f / 60;

    public static void Run(string line)
    {
        // RemoveEmptyEntries drops repeated spaces, so "click  A.B" still splits into two words; a
        // blank line gives no words and falls into the empty case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    break;
                case "click":
                    // The words after the target become the method's arguments, and one frame is
                    // then stepped so the click's effects have run before the next command.
                    Click(words[1], words.Skip(2).ToArray());
                    Wait(Frame);
                    break;
                case "move":
                    Move(Number(words[1]), Number(words[2]), Number(words[3]));
                    break;
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "show":
                    Console.Write(Screen());
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // A missing word, such as "move 1 2" reading words[3], throws
            // IndexOutOfRangeException, and a word that is not a number throws FormatException;
            // either prints this line instead of ending the loop, while any other exception still
            // propagates.
            Console.WriteLine("bad command: " + line);
        }
    }

    static float Number(string word)
    {
        // Invariant culture, so "0.5" parses the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A button press: the method on the first active component of that type, as a click event
    /// calls it.
    /// </summary>
    static void Click(string target, string[] arguments)
    {
        string[] parts = target.Split('.');
        // The type is looked up in the assembly that holds GameManager, so "GameManager.Home"
        // finds that class; a target with no dot, or with more than one, gets no method in the
        // next line.
        Type type = typeof(GameManager).Assembly.GetType(parts[0]);
        MethodInfo method = parts.Length == 2 && type != null ? type.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance) : null;
        // When several active components of the type exist, the first one returned is used.
        Object component = method == null ? null : Object.FindObjectsOfType(type).FirstOrDefault();
        if (component == null)
        {
            Console.WriteLine("no active " + target);
            return;
        }
        // Each parameter takes the argument at the same index, parsed as an int, so "click
        // GameManager.SelectState 2" calls SelectState(2); too few arguments throws
        // IndexOutOfRangeException, which Run catches, and extra ones are ignored.
        object[] values = method.GetParameters().Select((p, i) => (object)int.Parse(arguments[i])).ToArray();
        try
        {
            method.Invoke(component, values);
        }
        catch (TargetInvocationException e)
        {
            // Reflection wraps whatever the invoked method throws, so only the inner exception is
            // logged, and a failing handler does not end the command loop.
            Debug.Log(e.InnerException);
        }
    }

    /// <summary>
    /// Holds the joystick at (x, y) for that long, as the joystick's events drive MoveT.
    /// </summary>
    static void Move(float x, float y, float seconds)
    {
        ETCJoystick joystick = Object.FindObjectOfType<ETCJoystick>();
        MoveT moveT = Object.FindObjectOfType<MoveT>();
        if (joystick == null || moveT == null)
        {
            Console.WriteLine("no joystick");
            return;
        }
        // The axes are set before MoveStart, stay held for every frame, and are zeroed again
        // before MoveEnd.
        joystick.axisX.axisValue = x;
        joystick.axisY.axisValue = y;
        moveT.MoveStart();
        // The frame count is the rounded number of frames in the span: "move 1 0 0.5" gives
        // round(0.5 × 60) = 30 frames, and a span shorter than half a frame gives none.
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            // With both axes at zero, MovePlayer is skipped, so "move 0 0 t" only lets frames pass
            // between MoveStart and MoveEnd.
            if (x != 0 || y != 0)
            {
                moveT.MovePlayer(joystick);
            }
            Host.Step(Frame);
        }
        joystick.axisX.axisValue = 0;
        joystick.axisY.axisValue = 0;
        moveT.MoveEnd();
    }

    static void Wait(float seconds)
    {
        // Uses the same rounding as Move, so "wait 1" steps 60 frames.
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Host.Step(Frame);
        }
    }

    /// <summary>
    /// The grid (each cell the sprite with the highest sortingOrder there, top row first), then the
    /// active UI texts, the promo panel when shown, and the labels that OnGUI drew.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        GlobalVar globalVar = GlobalVar.Instance;
        // Sprites are bucketed by rounded position; on an equal sortingOrder, the renderer found
        // later replaces the earlier one.
        Dictionary<(int, int), SpriteRenderer> top = new Dictionary<(int, int), SpriteRenderer>();
        foreach (SpriteRenderer renderer in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sprite != null))
        {
            (int, int) cell = (Mathf.RoundToInt(renderer.transform.position.x), Mathf.RoundToInt(renderer.transform.position.y));
            if (!top.TryGetValue(cell, out SpriteRenderer shown) || renderer.sortingOrder >= shown.sortingOrder)
            {
                top[cell] = renderer;
            }
        }
        // Rows run from heighMap - 1 down to 0 and columns from 0 to widthMap - 1, so sprites
        // outside that rectangle are never printed, and an empty cell prints a space.
        for (int y = globalVar.heighMap - 1; y >= 0; y--)
        {
            for (int x = 0; x < globalVar.widthMap; x++)
            {
                screen.Append(top.TryGetValue((x, y), out SpriteRenderer shown) ? shown.sprite.name : " ");
            }
            screen.AppendLine();
        }
        // Texts with an empty string are skipped; each remaining one prints as its object's name
        // and its text.
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
        {
            screen.AppendLine(text.gameObject.name + ": " + text.text);
        }
        GetAds promo = Object.FindObjectOfType<GetAds>();
        // The promo counts as shown only while its Animator is enabled; Scene builds it disabled.
        if (promo != null && promo.GetComponent<Animator>().enabled)
        {
            screen.AppendLine("Promo: shown");
        }
        // Labels are appended as they are, with no separator added between them.
        foreach (string label in Host.Labels.Where(l => !string.IsNullOrEmpty(l)))
        {
            screen.Append(label);
        }
        return screen.ToString();
    }
}
