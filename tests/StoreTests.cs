/*
 * Store tests each seed saved preferences, call Store with a sequence of command strings, then
 * check saved preferences, scene objects and the text that Store returns. The Control and Price
 * helpers look up live scene objects each time they run, so they show the state after the latest
 * Store call. A test that calls Store more than once checks a later state within the same test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : Session
{
    /// <summary>
    /// Looked up on every access, so it always returns the component from the scene currently
    /// loaded.
    /// </summary>
    static StoreControl Control => Camera.main.GetComponent<StoreControl>();

    /// <summary>
    /// The item's on-screen price is the Text on a child object named "Price" under the item's
    /// object.
    /// </summary>
    static Text Price(string item) => GameObject.Find(item).transform.Find("Price").GetComponent<Text>();

    [Fact]
    public void OpeningTheStoreShowsTheSavedChoicesCoinsAndGadgets()
    {
        PlayerPrefs.SetString("Level", "Harbour");
        PlayerPrefs.SetInt("Weapon", 2);
        PlayerPrefs.SetInt("Suit", 1);
        PlayerPrefs.SetInt("Coins", 250);
        PlayerPrefs.SetInt("Ghosts", 3);
        Store();
        Assert.Equal("Store", Application.loadedLevelName);
        // A saved level of "Harbour" selects the second stage border, and weapon 2 selects the
        // third weapon border below.
        Assert.Equal(new[] { false, true }, System.Array.ConvertAll(Control.stageBorders, b => b.activeSelf));
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(Control.weaponBorders, b => b.activeSelf));
        Assert.True(Control.suitBorders[1].activeSelf);
        Assert.Equal("Select a Stage", Text("Select Text").text);
        Assert.Equal("250", Text("Coins").text);
        Assert.Equal("3", Text("Ghosts").text);
        Assert.Equal("0", Text("Jetpacks").text);
    }

    [Fact]
    public void BuyingTakesThePriceAndAddsTheGadgetOrUnlocksTheItem()
    {
        PlayerPrefs.SetInt("Coins", 700);
        // With 700 coins, the Machine Gun costs 200 and leaves 500. A Ghost at 600 is then refused
        // with a warning, and a 250 purchase goes through.
        var output = Store("StoreControl.ItemName Machine Gun", "StoreControl.ShowBuyWeapon 200", "show", "StoreControl.BuyItem", "StoreControl.CloseMsg",
            "StoreControl.ItemName Ghost", "StoreControl.ShowBuyItem 600", "show", "StoreControl.CloseOtherMsg",
            "StoreControl.ShowBuyItem 250", "StoreControl.BuyItem", "StoreControl.CloseMsg", "wait 0.1");
        Assert.Contains("Prompt Text (0, 0) text \"Are you sure you want to purchase this weapon for $200?\"", output);
        Assert.Contains("Warning Text (0, 0) text \"You don't have enough money to buy a Ghost Power!\"", output);
        Assert.Equal(1, PlayerPrefs.GetInt("Machine Gun"));
        Assert.Equal(1, PlayerPrefs.GetInt("Weapon"));
        Assert.True(Control.weaponBorders[1].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Ghosts"));
        Assert.Equal("1", Text("Ghosts").text);
        // 700 − 200 − 250 = 250. The refused 600 purchase took nothing.
        Assert.Equal(250, PlayerPrefs.GetInt("Coins"));
        // The ?? operator makes this pass only if neither the buy prompt nor the warning is still
        // found.
        Assert.Null(GameObject.Find("Buy Prompt") ?? GameObject.Find("Warning"));
    }

    [Fact]
    public void ChoosingAStageWeaponAndSuitSavesThemAndMovesTheBorders()
    {
        // ActivateBorder 1 is expected to save "Harbour" as the level, matching the second stage
        // border.
        Store("StoreControl.ActivateBorder 1", "StoreControl.ChangeWeapon 2", "StoreControl.ChangeSuit 1");
        Assert.Equal("Harbour", PlayerPrefs.GetString("Level"));
        Assert.Equal(2, PlayerPrefs.GetInt("Weapon"));
        Assert.Equal(1, PlayerPrefs.GetInt("Suit"));
        Assert.False(Control.stageBorders[0].activeSelf);
        Assert.True(Control.stageBorders[1].activeSelf && Control.weaponBorders[2].activeSelf && Control.suitBorders[1].activeSelf);
    }

    [Fact]
    public void MenusOpenAloneAndGoBackClosesThemThenLeaves()
    {
        Store("StoreControl.GoToWeapons", "StoreControl.GoToGadgets");
        Assert.Equal("Select your Gadgets", Text("Select Text").text);
        Assert.NotNull(GameObject.Find("Gadgets Menu"));
        Assert.Null(GameObject.Find("Weapons Menu"));
        // While a menu is open, GoBack closes it and stays in the Store scene. The second GoBack,
        // with no menu open, loads the title screen.
        Store("StoreControl.GoToSuits", "StoreControl.GoBack", "wait 0.1");
        Assert.Equal("Select a Stage", Text("Select Text").text);
        Assert.Null(GameObject.Find("Suits Menu"));
        Assert.Equal("Store", Application.loadedLevelName);
        Store("StoreControl.GoBack", "wait 0.1");
        Assert.Equal("Title Screen", Application.loadedLevelName);
    }

    [Fact]
    public void HoldingCWipesTheSavedGame()
    {
        PlayerPrefs.SetInt("Coins", 500);
        PlayerPrefs.SetInt("Highscore", 80);
        Store("press C", "wait 0.1", "release C");
        // The sum is zero only if both the highscore and the coins were cleared.
        Assert.Equal(0, PlayerPrefs.GetInt("Highscore") + PlayerPrefs.GetInt("Coins"));
        Assert.Equal("0", Text("Coins").text);
    }

    [Fact]
    public void MoneyButtonStaysLockedUntilBoughtAndColoursItsPrice()
    {
        PlayerPrefs.SetInt("Coins", 300);
        var output = Store("StoreControl.GoToWeapons", "wait 0.1", "show",
            "StoreControl.ItemName Machine Gun", "StoreControl.ShowBuyWeapon 200", "StoreControl.BuyItem", "wait 0.1");
        // With 300 coins, Harbour's 500 price is shown in red (1, 0, 0, 1). The Machine Gun's 200
        // price is shown in green, and both buttons are still locked in that snapshot.
        Assert.Contains("Harbour (100, 0) button off\n      Price (100, -30) text \"500\" (1, 0, 0, 1)\n      Lock", output);
        Assert.Contains("Machine Gun (100, -100) button off\n        Price (100, -130) text \"200\" (0, 1, 0, 1)\n        Lock", output);
        Assert.True(GameObject.Find("Machine Gun").GetComponent<Button>().interactable);
        Assert.False(GameObject.Find("Machine Gun").transform.Find("Lock").gameObject.activeSelf);
        Assert.Equal(new Color(1, 0, 0), Price("Rocket Launcher").color);
    }

    [Fact]
    public void GadgetButtonShowsItsPriceColouredByTheCoins()
    {
        PlayerPrefs.SetInt("Coins", 200);
        Store("StoreControl.GoToGadgets", "wait 0.1");
        Assert.Equal("$150", Price("Shield").text);
        Assert.Equal(new Color(0, 1, 0), Price("Shield").color);
        // Buying the 100 Health Pack leaves 100 of the 200 coins. The 150 Shield then turns red,
        // while the 100 Health Pack stays green.
        Store("StoreControl.GoToGadgets", "StoreControl.ItemName Health Pack", "StoreControl.ShowBuyItem 100", "StoreControl.BuyItem", "wait 0.1");
        Assert.Equal(new Color(1, 0, 0), Price("Shield").color);
        Assert.Equal(new Color(0, 1, 0), Price("Health Pack").color);
    }
}
