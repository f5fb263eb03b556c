using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each test starts from a fresh world and fresh PlayerPrefs, then drives the host as a player does.
/// </summary>
static class World
{
    static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "fps-tests-" + Environment.ProcessId + ".txt");

    /// <summary>What the game printed since the test's start.</summary>
    public static StringWriter Log;

    /// <summary>Fresh PlayerPrefs holding the given ints, then scene 0 as the host starts it.</summary>
    public static void Start(params (string key, int value)[] prefs)
    {
        Console.SetOut(Log = new StringWriter());
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefsFile);
        PlayerPrefs.DeleteAll();
        foreach ((string key, int value) in prefs)
            PlayerPrefs.SetInt(key, value);
        Program.Start();
    }

    /// <summary>Scene 1 on the given mission, as the menu's play button leaves it.</summary>
    public static void Mission(int no, params (string key, int value)[] prefs)
    {
        Start(prefs);
        PlayerPrefs.SetInt("CurrentMission", no);
        if (!PlayerPrefs.HasKey("UnlockedMission"))
            PlayerPrefs.SetInt("UnlockedMission", 3);
        Do("load 1");
    }

    /// <summary>Runs host commands and returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        int from = Log.GetStringBuilder().Length;
        foreach (string command in commands)
            Program.Execute(command);
        return Log.ToString().Substring(from);
    }

    public static GameObject Obj(string name) => Engine.Find(name);
    public static T Get<T>(string name) => Engine.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;
    public static bool Active(string name) => Engine.Find(name).activeSelf;
}
