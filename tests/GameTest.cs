using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game on a new save, the way the player stand-in starts it.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Reload();
        Events.Clear();
        Time.timeScale = 1;
        Host.Boot();
    }

    /// <summary>The saved data is read again on next use, as after a restart.</summary>
    protected static void Reload()
    {
        typeof(UserDataMgr).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>EventCenter's listeners by event type.</summary>
    protected static IDictionary Events
    {
        get { return (IDictionary)typeof(EventCenter).GetField("m_EventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
    }

    protected static UserDataMgr Data { get { return UserDataMgr.getInstance(); } }

    protected static void Send(string line) { Host.Send(line); }

    protected static GameObject Find(string name) { return Host.Find(name); }

    protected static bool Shown(string name) { return Engine.All(true).Any(g => g.name == name); }

    protected static Transform Child(string name, string path) { return Find(name).transform.Find(path); }

    protected static string Text(string name, string path) { return Child(name, path).GetComponent<Text>().text; }

    protected static T Get<T>(string name) { return Find(name).GetComponent<T>(); }

    /// <summary>Calls the method at once, without the second that Send runs after it.</summary>
    protected static void Call(string name, string method, object value = null) { Find(name).SendMessage(method, value); }

    /// <summary>The tip that the method shows (it hides again 1.5 s after it shows).</summary>
    protected static string Tip(string name, string method)
    {
        Call(name, method);
        Host.Run(0.1f);
        return Text("tip", "text_tip");
    }
}
