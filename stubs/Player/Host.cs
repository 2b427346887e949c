// Stand-in for the Unity player: starts the first scene (a GameObject with Launcher), runs
// frames at 60 per second of game time, delivers typed messages and prints the screen.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float frameTime = 1 / 60f;

    /// <summary>Registers the scenes and prefabs, builds the first scene and runs two seconds.</summary>
    public static void Boot()
    {
        PlayScene.Register();
        Engine.scenes["Launch"] = () => new GameObject("Launcher").AddComponent<Launcher>();
        SceneManager.LoadScene("Launch");
        Run(2);
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / frameTime); i++) Engine.Frame(frameTime);
    }

    /// <summary>The active object of that name, the n-th (from 0) in hierarchy order for "name#n".</summary>
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        GameObject found = Engine.All(true).Where(g => g.name == parts[0]).ElementAtOrDefault(n);
        if (found == null) throw new ArgumentException("no active object " + name);
        return found;
    }

    /// <summary>
    /// `object[#n] method [argument]`: SendMessage to the object, the argument converted to the
    /// method's parameter type (a component type takes the named object's component), then one
    /// second of frames. `wait seconds` only runs frames.
    /// </summary>
    public static void Send(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3);
        if (parts[0] == "wait")
        {
            Run(float.Parse(parts[1]));
            return;
        }
        GameObject target = Find(parts[0]);
        MethodInfo method = target.GetComponentsInChildren<Component>().Where(c => c.gameObject == target)
            .Select(c => Engine.Method(c.GetType(), parts[1])).FirstOrDefault(m => m != null);
        if (method == null) throw new ArgumentException(parts[0] + " has no method " + parts[1]);
        ParameterInfo[] args = method.GetParameters();
        object value = null;
        if (args.Length > 0)
        {
            Type type = args[0].ParameterType;
            string text = parts.Length > 2 ? parts[2] : "";
            value = typeof(Component).IsAssignableFrom(type) ? Find(text).GetComponent(type) : Convert.ChangeType(text, type);
        }
        target.SendMessage(parts[1], value);
        Run(1);
    }

    /// <summary>Every active object, indented by depth, with its Text's text.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (GameObject g in Engine.All(true))
        {
            int depth = 0;
            for (Transform t = g.transform.parent; t != null; t = t.parent) depth++;
            Text text = g.GetComponent<Text>();
            screen.Append(new string(' ', depth * 2)).Append(g.name);
            if (text != null) screen.Append(": ").Append(text.text);
            screen.AppendLine();
        }
        return screen.ToString();
    }
}
