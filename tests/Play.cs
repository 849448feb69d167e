using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the example joins it: its scene, its commands, a save folder of the test's own.
/// </summary>
static class Play
{
    public static string Data;

    public static void Fresh()
    {
        Data = Directory.CreateTempSubdirectory("bombgrid").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
        Environment.SetEnvironmentVariable("WWW_ROOT", Data);
    }

    /// <summary>
    /// Loads the scene at level select with this progress and balance.
    /// </summary>
    public static void Start(int currLevel = 1, int coin = 0)
    {
        Fresh();
        PlayerPrefs.SetInt("CurrLevel", currLevel);
        PlayerPrefs.SetInt("Coin", coin);
        GameManager.CurrSelectState = 1;
        Host.Load(Scene.Build);
    }

    /// <summary>
    /// Opens level 1, buys what is asked in the shop and starts it.
    /// </summary>
    public static void Level1(params string[] shop)
    {
        Do("click LevelSelect.Level1");
        Do(shop.Select(s => "click ReadyGame." + s).ToArray());
        Do("click ReadyGame.StartGame");
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    public static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    public static GameManager Game
    {
        get { return Find<GameManager>(); }
    }

    public static Vector3 Player
    {
        get { return Find<Bomber>().transform.position; }
    }

    public static Vector3[] Drawn(string sprite)
    {
        return Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sprite != null && r.sprite.name == sprite)
            .Select(r => r.transform.position).ToArray();
    }

    public static string Log(Action action)
    {
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(error);
        }
        return log.ToString();
    }

    /// <summary>
    /// Runs the example as a player starts it, in a process of its own, with the save folder Data.
    /// </summary>
    public static (string screen, string log) Run(string wwwRoot, params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        start.Environment["PERSISTENT_DATA_PATH"] = Data;
        start.Environment["WWW_ROOT"] = wwwRoot;
        using (Process process = Process.Start(start))
        {
            Task<string> log = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            string screen = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (screen, log.Result);
        }
    }
}
