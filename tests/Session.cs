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

    // From the store into its selected stage.
    protected static string Stage(params string[] commands) =>
        Store(new[] { "StoreControl.StartGame", "wait 0.1" }.Concat(commands).ToArray());

    // Goes on with the running game.
    protected static string Then(params string[] commands)
    {
        Engine.Out = new StringWriter();
        foreach (var command in commands) Program.Do(command);
        return Engine.Out.ToString();
    }

    // Plays on, a frame at a time, until the condition holds, for at most a minute.
    protected static void Until(System.Func<bool> condition)
    {
        for (var i = 0; i < 3000 && !condition(); i++) Then("wait 0.02");
    }

    // One frame slower than the physics rate: FixedUpdate runs twice before the frame ends.
    protected static void SlowFrame()
    {
        Engine.StepsPerFrame = 2;
        Engine.Frame();
        Engine.StepsPerFrame = 1;
    }

    protected static GameObject[] Clones(string name) => Engine.Live().Where(g => g.name == name + "(Clone)").ToArray();

    protected static PlayerControl Player => GameObject.Find("Player").GetComponent<PlayerControl>();

    protected static EnemySpawner Spawner => GameObject.Find("Canvas").GetComponent<EnemySpawner>();

    // Turns the player toward the nearest enemy.
    protected static GameObject Aim()
    {
        var enemy = Clones("Enemy").OrderBy(e => System.Math.Abs(e.transform.position.x - At("Player").x)).First();
        var side = enemy.transform.position.x > At("Player").x ? 1 : -1;
        Then("ButtonControl.Move " + side, "wait 0.04", "ButtonControl.Stop " + side);
        return enemy;
    }

    // Fires the pistol at the nearest enemy until it dies.
    protected static GameObject Kill()
    {
        var enemy = Aim();
        for (var shots = 0; enemy && shots < 10; shots++) Then("ButtonControl.Fire", "wait 0.4");
        return enemy;
    }

    protected static Vector3 At(string name) => GameObject.Find(name).transform.position;

    protected static Text Text(string name) => GameObject.Find(name).GetComponent<Text>();
}
