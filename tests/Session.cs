using System.IO;
using UnityEngine;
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

    protected static Vector3 At(string name) => GameObject.Find(name).transform.position;
}
