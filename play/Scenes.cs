// The scenes of the build, made in code as the engine would load them from scene files: every
// object that the scripts find by name or tag and every field they use, in the plainest form.
// Art and sound are blank placeholders.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static readonly (string, Action)[] BuildOrder =
    {
        ("Splash", () => Make<Splash>("Splash")),
        ("Title Screen", BuildTitle),
        ("Credits", () => BuildCredits()),
        ("Game Over Menu", BuildGameOver),
    };

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var made = new GameObject(name);
        made.transform.Attach(parent?.transform);
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    static T Make<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component, new() =>
        Make(name, parent, x, y).AddComponent<T>();

    static Text Label(string name, GameObject parent, float x = 0, float y = 0, string text = "")
    {
        var label = Make<Text>(name, parent, x, y);
        label.text = text;
        return label;
    }

    static GameObject Hidden(GameObject hidden)
    {
        hidden.SetActive(false);
        return hidden;
    }

    static TitleScreen BuildCredits()
    {
        var screen = Make<TitleScreen>("Canvas");
        screen.creditsObj = (RectTransform)Make("Credits Text", screen.gameObject).transform;
        screen.musicPrefab = Engine.Prefab(Make("Music")).AddComponent<DontDestroyMe>().transform;
        return screen;
    }

    static void BuildTitle()
    {
        var screen = BuildCredits();
        screen.highScoreObj = Label("Highscore", screen.gameObject, 0, 100);
    }

    static void BuildGameOver()
    {
        var menu = Make<GameOverMenu>("Canvas");
        menu.scoreObj = Label("Score", menu.gameObject, 0, 100);
        menu.highScoreObj = Label("Highscore", menu.gameObject, 0, 50);
        menu.coins = Label("Coins", menu.gameObject);
        menu.newHighScore = Hidden(Make("New Highscore", menu.gameObject, 0, 150));
    }
}
