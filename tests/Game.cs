/*
 * A shared base for the xUnit tests. Its constructor resets the Engine, clears saved prefs,
 * captures console output and starts the program on a first launch. Its helpers then drive the
 * program with text commands and find objects by name. All of this state is static, so test
 * parallelization is turned off.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program on a first launch and drives it as a player would.</summary>
public abstract class Game
{
    protected readonly StringWriter output = new StringWriter();

    protected Game()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        Program.Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadSceneAsync(scene);
        Engine.Frame();
    }

    /// <summary>
    /// Marks the tutorial as done, so PlayGame loads the scene at once instead of offering the
    /// tutorial.
    /// </summary>
    protected static void Play(string scene) => Run("pref TutorialComplete 1", "click MenuManager PlayGame " + scene);

    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static bool Shown(string name) => GameObject.Find(name);
    protected static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    protected static int Pref(string key) => PlayerPrefs.GetInt(key);
    protected static MenuManager Menu => GameObject.Find("MenuManager").GetComponent<MenuManager>();
    protected static Player Player => GameObject.Find("Player").GetComponent<Player>();
    protected static PlayerShoot Shoot => GameObject.Find("Player").GetComponent<PlayerShoot>();
}
