// The host's input: reads the start's commands, one a line, and plays them on the engine.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Commands
{
    /// <summary>Runs commands until the input ends, a quit command comes or the game quits.</summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            int hash = line.IndexOf('#');
            var words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            bool known;
            try
            {
                known = Execute(words);
            }
            catch (FormatException)
            {
                known = false;
            }
            if (!known) Console.WriteLine("unknown command: " + line.Trim());
        }
        PlayerPrefs.Flush();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static bool Execute(string[] w)
    {
        switch (w[0])
        {
            case "wait" when w.Length == 2:
                Engine.Run(Number(w[1]));
                return true;
            case "key" when w.Length >= 2 && Enum.TryParse(w[1], out KeyCode key):
                Input.SetKey(key, true);
                if (w.Length > 2) Engine.Run(Number(w[2]));
                else Engine.Step();
                Input.SetKey(key, false);
                return true;
            case "tilt" when w.Length == 2:
                Input.acceleration = new Vector3(Number(w[1]), 0, 0);
                return true;
            case "mouse" when w.Length == 2 && w[1] == "up":
                Input.mouseButton = false;
                return true;
            case "mouse" when w.Length == 3:
                Input.mouseButton = true;
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                return true;
            case "click" when w.Length == 3 || w.Length == 4:
                Click(w[1], w[2], w.Length == 4 ? int.Parse(w[3], CultureInfo.InvariantCulture) : (object)null);
                return true;
            case "toggle" when w.Length == 4:
                var button = Find(w[1])?.GetComponent<tk2dUIToggleButton>();
                if (button == null) Console.WriteLine("no toggle button: " + w[1]);
                else
                {
                    button.IsOn = !button.IsOn;
                    Click(w[2], w[3], null);
                }
                return true;
            case "show" when w.Length == 1:
                Show(Console.Out);
                return true;
            case "pause" when w.Length == 1:
            case "resume" when w.Length == 1:
                Engine.Broadcast("OnApplicationPause", false, w[0] == "pause");
                return true;
        }
        return false;
    }

    static GameObject Find(string name)
    {
        var found = GameObject.Find(name);
        if (found == null) Console.WriteLine("no active object: " + name);
        return found;
    }

    static void Click(string objectName, string method, object argument)
    {
        Find(objectName)?.SendMessage(method, argument);
    }

    /// <summary>Prints "object: text" for every active text mesh that can be seen (alpha above 0).</summary>
    public static void Show(TextWriter output)
    {
        foreach (var text in Engine.Active<tk2dTextMesh>())
            if (text.color.a > 0) output.WriteLine(text.name + ": " + text.text);
    }
}
