// Does Unity's part for the game's scripts: builds the scenes (Scenes.cs), loads the menu as a
// built game does, then turns typed commands into button presses, triggers, keys and time.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Reads one command per line until input ends; an exception from any command, such as a
    /// missing word or an unknown object, only prints its message, so the run goes on with the next
    /// line.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// Register has to run first, since the load looks the scene name up in Engine.scenes; the load
    /// itself happens only during a frame, which builds the menu, wakes its root objects and starts
    /// their components.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadSceneAsync("Menu");
        Engine.Frame();
    }

    /// <summary>
    /// Runs of spaces give no empty words, so extra spaces do no harm; commands read their
    /// arguments by index and throw when one is missing.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "click":
                Find(words[1]).SendMessage(words[2], words.Length > 3 ? Value(words[3]) : null);
                Engine.Frame();
                break;
            case "enter":
            case "exit":
                // Both the target and the player get the message, each with the other's collider,
                // as a contact is reported to both sides.
                string message = words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                GameObject target = Find(words[1]), player = GameObject.FindGameObjectWithTag("Player");
                Engine.Call(target, message, player.GetComponent<Collider>());
                Engine.Call(player, message, target.GetComponent<Collider>());
                Engine.Frame();
                break;
            case "key":
                Engine.Hold(Enum.Parse<KeyCode>(words[1]));
                Engine.Frame();
                break;
            case "wait":
                // Each frame adds 0.02 s; the 0.001 margin keeps float rounding from costing an
                // extra frame, so wait 0.1 from time 0 runs five frames.
                float until = Engine.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                while (Engine.time < until - 0.001f) Engine.Frame();
                break;
            case "pref":
                // A whole number is stored as an int and anything else has to parse as a float:
                // pref EnableAds 0 sets an int.
                if (int.TryParse(words[2], out int number)) PlayerPrefs.SetInt(words[1], number);
                else PlayerPrefs.SetFloat(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", quality " + QualitySettings.GetQualityLevel());
                foreach (GameObject root in Engine.Live) if (root.transform.parent == null) Show(root, "  ");
                break;
            default:
                throw new ArgumentException("no command " + words[0]);
        }
    }

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    /// <summary>
    /// Tries int, then bool, then keeps the word: 3 gives the int 3, true the bool, and anything
    /// else the string itself.
    /// </summary>
    static object Value(string word) => int.TryParse(word, out int i) ? i : bool.TryParse(word, out bool b) ? (object)b : word;

    static void Show(GameObject o, string indent)
    {
        Text text = o.GetComponent<Text>();
        Console.WriteLine(indent + o.name + (text ? ": " + text.text : ""));
        foreach (Transform child in o.transform)
            if (child.gameObject.activeSelf) Show(child.gameObject, indent + "  ");
    }
}
