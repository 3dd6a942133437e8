// The scenes of the build, made in code as the engine would load them from scene files: every
// object that the scripts find by name or tag and every field they use, in the plainest form.
// Art and sound are blank placeholders.
using System;
using System.Linq;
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
        ("Store", BuildStore),
    };

    // The store sells these and the stage's weapon menu lists them.
    static readonly string[] WeaponNames = { "Pistol", "Machine Gun", "Rocket Launcher" };
    static readonly Color CanBuy = new Color(0, 1, 0), CannotBuy = new Color(1, 0, 0);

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

    static void BuildStore()
    {
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var store = camera.AddComponent<StoreControl>();
        var canvas = Make("Canvas");
        store.selectText = Label("Select Text", canvas, 0, 200);
        store.coinsObj = Label("Coins", canvas, 300, 200);
        var stages = Items(canvas, store.stageNames = new[] { "Streets", "Harbour" }, 0, 500);
        store.stageBorders = stages.Select(Border).ToArray();
        store.stageButtons = stages.Select(s => s.GetComponent<Button>()).ToArray();
        store.WeaponMenu = new[] { Hidden(Make("Weapons Menu", canvas, 0, -100)) };
        store.weaponBorders = Items(store.WeaponMenu[0], store.weaponNames = WeaponNames, 0, 200, 400).Select(Border).ToArray();
        store.SuitsMenu = new[] { Hidden(Make("Suits Menu", canvas, 0, -100)) };
        store.suitBorders = Items(store.SuitsMenu[0], store.suitNames = new[] { "Default Suit", "Army Suit" }, 0, 300).Select(Border).ToArray();
        store.gadgetsMenu = Hidden(Make("Gadgets Menu", canvas, 0, -100));
        foreach (var (name, price, x) in new[] { ("Health Pack", 100, 0), ("Shield", 150, 100), ("Jetpack", 200, 200), ("Ghost", 250, 300) })
        {
            var gadget = Make<GadgetButton>(name, store.gadgetsMenu, x);
            gadget.price = price;
            gadget.priceText = Label("Price", gadget.gameObject, 0, -30);
            gadget.canBuyColor = CanBuy;
            gadget.canntBuyColor = CannotBuy;
        }
        store.healthPacksTxt = Label("Health Packs", canvas, 0, -200);
        store.shieldsTxt = Label("Shields", canvas, 100, -200);
        store.jetpacksTxt = Label("Jetpacks", canvas, 200, -200);
        store.ghostsTxt = Label("Ghosts", canvas, 300, -200);
        store.msg = Hidden(Make("Buy Prompt", canvas));
        store.msgText = Label("Prompt Text", store.msg);
        store.otherMsg = Hidden(Make("Warning", canvas));
        store.otherMsgText = Label("Warning Text", store.otherMsg);
    }

    // A row of store items, each a button with its border, the first one's shown; an item with a
    // price must be bought first, and carries a MoneyButton with its price and lock.
    static GameObject[] Items(GameObject menu, string[] names, params int[] prices) => names.Select((name, i) =>
    {
        var item = Make(name, menu, i * 100);
        var button = item.AddComponent<Button>();
        Make("Border", item).SetActive(i == 0);
        if (prices[i] == 0) return item;
        var money = item.AddComponent<MoneyButton>();
        money.myName = name;
        money.price = prices[i];
        money.myButton = button;
        money.textObj = Label("Price", item, 0, -30);
        money.lockObjects = new[] { Make("Lock", item) };
        money.canBuy = CanBuy;
        money.canntBuy = CannotBuy;
        return item;
    }).ToArray();

    static GameObject Border(GameObject item) => item.transform.Find("Border").gameObject;
}
