using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is global, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the start on typed commands, as a player does, from empty saved preferences.
public abstract class Session
{
    protected Session() => PlayerPrefs.DeleteAll();

    protected static string Play(params string[] commands)
    {
        var output = new StringWriter();
        Program.Run(new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }

    // From the splash through the title to the store.
    protected static string Store(params string[] commands) =>
        Play(new[] { "wait 5.1", "TitleScreen.StartGame", "wait 0.1" }.Concat(commands).ToArray());

    protected static Vector3 At(string name) => GameObject.Find(name).transform.position;

    protected static Text Text(string name) => GameObject.Find(name).GetComponent<Text>();
}
