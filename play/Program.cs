// The start: does the Unity engine's part that no script calls. It builds each scene in code
// (Scenes.cs), runs the frames, and takes the player's button presses as typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Run(Console.In, Console.Out);
        PlayerPrefs.Save();
    }

    // Loads scene 0, then carries out one command a line until the input ends.
    public static void Run(TextReader input, TextWriter output)
    {
        Engine.Out = output;
        Engine.Begin(Scenes.BuildOrder);
        for (var line = input.ReadLine(); line != null; line = input.ReadLine()) Do(line.Trim());
    }

    public static void Do(string line)
    {
        try
        {
            Carry(line);
        }
        catch (Exception e)
        {
            Engine.Out.WriteLine("can't carry out \"" + line + "\": " + (e.InnerException ?? e).Message);
        }
    }

    static void Carry(string line)
    {
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        var argument = words.Length > 1 ? words[1] : null;
        if (words[0] == "wait")
        {
            var seconds = float.Parse(argument, CultureInfo.InvariantCulture);
            for (var i = 0; i < Math.Round(seconds / Engine.Step); i++) Engine.Frame();
        }
        else if (words[0] == "press" || words[0] == "release") Engine.Press(Enum.Parse<KeyCode>(argument), words[0] == "press");
        else if (words[0] == "show") Show();
        else if (words[0].Contains('.')) Click(words[0].Split('.')[0], words[0].Split('.')[1], argument);
        else Engine.Out.WriteLine("unknown command: " + line);
    }

    // What a UI button's On Click entry or an Event Trigger does: calls a public method on the
    // active object that carries the script.
    static void Click(string script, string method, string argument)
    {
        var type = typeof(Splash).Assembly.GetType(script) ?? throw new Exception("no script " + script);
        var target = Engine.Live().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType)
            ?? throw new Exception("no active object with " + script);
        var call = type.GetMethod(method, BindingFlags.Public | BindingFlags.Instance) ?? throw new Exception("no method " + method);
        var parameters = call.GetParameters();
        call.Invoke(target, parameters.Length == 0 ? null
            : new[] { Convert.ChangeType(argument ?? throw new Exception(method + " takes an argument"), parameters[0].ParameterType, CultureInfo.InvariantCulture) });
    }

    // The renderer's stand-in: the scene's name, then each active object with what it shows.
    static void Show()
    {
        Engine.Out.WriteLine("scene " + Application.loadedLevelName);
        foreach (var g in Engine.Live().Where(g => g.transform.parent == null)) Show(g, "  ");
    }

    static void Show(GameObject g, string indent)
    {
        var line = indent + g.name + " " + Format(g.transform.position.x, g.transform.position.y);
        var text = g.GetComponent<Text>();
        if (text) line += " text \"" + text.text + "\" " + Format(text.color.r, text.color.g, text.color.b, text.color.a);
        var image = g.GetComponent<Image>();
        if (image) line += " fill " + Format(image.fillAmount);
        var button = g.GetComponent<Button>();
        if (button) line += button.interactable ? " button on" : " button off";
        Engine.Out.WriteLine(line);
        foreach (var child in g.transform.children.Where(c => c.gameObject.activeSelf)) Show(child.gameObject, indent + "  ");
    }

    static string Format(params float[] values)
    {
        var parts = values.Select(v => Math.Round(v, 2).ToString(CultureInfo.InvariantCulture));
        return values.Length == 1 ? parts.First() : "(" + string.Join(", ", parts) + ")";
    }
}
