/*
 * Checks combat in a stage by driving the game through Session's typed commands: enemies spawning
 * by score band, walking up and shooting, kills and the player's death, the score, coin and record
 * display, the menus that stop time, and the four gadgets. Each test begins from emptied
 * preferences and saves the ones it needs, such as a weapon, a gadget count or an earlier high
 * score, before Stage loads the stage. It then advances time with Then, Until and SlowFrame and
 * reads the result from live objects, saved preferences and, for an enemy's private health,
 * reflection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : Session
{
    [Fact]
    public void EnemiesDropAfterStartSpawnTimeThenEveryTheSpawnTimeWithTheirScoreBand()
    {
        // Stage already waits 0.1 s after loading, so no enemy at 0.9 s and one at 1.1 s puts the
        // first drop between those two times.
        Stage("wait 0.8");
        Assert.Empty(Clones("Enemy"));
        Then("wait 0.2");
        var enemy = Assert.Single(Clones("Enemy"));
        // The enemy appears 11.5 to 12.5 units to either side of the start, above y 7.
        Assert.InRange(System.Math.Abs(enemy.transform.position.x), 11.5f, 12.5f);
        Assert.True(enemy.transform.position.y > 7);
        var control = enemy.GetComponent<EnemyControl>();
        // At score 0 the enemy is a Soldier worth 10 with 2 health.
        Assert.Equal((10f, 2f, "Soldier"), (control.score, control.maxHealth, enemy.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite.name));
        Assert.InRange(control.walkSpeed, 2.25f, 3);
        // Setting the score straight to 150 makes the next enemy one worth 20, with 4 health and a
        // walk speed of 3 to 4.
        Spawner.score = 150;
        Then("wait 6.2");
        Assert.Equal(2, Clones("Enemy").Length);
        control = Clones("Enemy").Last().GetComponent<EnemyControl>();
        Assert.Equal((20f, 4f), (control.score, control.maxHealth));
        Assert.InRange(control.walkSpeed, 3, 4);
    }

    [Fact]
    public void AnEnemyWalksUpToItsRangeFacesThePlayerAndFiresOncePerFireTime()
    {
        // At 6.6 s into the stage there is still only the first enemy, stopped 0.8 to 4.5 units
        // from the player.
        Stage("wait 6.5");
        var enemy = Assert.Single(Clones("Enemy"));
        var toPlayer = At("Player").x - enemy.transform.position.x;
        Assert.InRange(System.Math.Abs(toPlayer), 0.8f, 4.5f);
        // Facing is the sign of the sprite's x scale, which must match the side the player is on.
        Assert.Equal(System.Math.Sign(toPlayer), System.Math.Sign(enemy.transform.Find("Sprite").localScale.x));
        Assert.NotEmpty(Clones("Fire Sound"));
        var health = Player.health;
        Then("wait 1.5");
        // 1.5 s of enemy fire costs the player 20 to 40 health, and the health bar shows the loss.
        Assert.InRange(health - Player.health, 20, 40);
        Assert.True(GameObject.Find("Health Fill").GetComponent<Image>().fillAmount < 1);
    }

    [Fact]
    public void AKillAddsTheScoreSpawnsAnotherAndLeavesASkeletonFacingTheOtherWay()
    {
        // Weapon 1 is saved before the stage; Fire is pressed, the private health field is polled
        // until it reads 0 or less, then StopFire releases it.
        PlayerPrefs.SetInt("Weapon", 1);
        Stage("wait 5");
        var enemy = Aim();
        var health = typeof(EnemyControl).GetField("health", BindingFlags.NonPublic | BindingFlags.Instance);
        Then("ButtonControl.Fire");
        Until(() => (float)health.GetValue(enemy.GetComponent<EnemyControl>()) <= 0);
        Then("ButtonControl.StopFire");
        // The kill is checked after a frame with two physics steps: the score must rise by 10
        // once, not twice.
        SlowFrame();
        // The destroyed enemy compares false as a Unity object.
        Assert.False(enemy);
        Assert.Equal(10, Spawner.score);
        Assert.Equal(10, PlayerPrefs.GetInt("Score"));
        // A replacement enemy is already falling, above y 3.
        Assert.True(Clones("Enemy").Single().transform.position.y > 3);
        // The skeleton's x scale is minus the sign of the dead enemy's sprite scale.
        Assert.Equal(-System.Math.Sign(enemy.transform.Find("Sprite").localScale.x), Clones("Skeleton").Single().transform.localScale.x);
    }

    [Fact]
    public void DeathLeavesASkeletonThenTheGameOverMenuShowsTheScoreAndRetryReturns()
    {
        // An earlier high score of 5, which this run's 10 must replace.
        PlayerPrefs.SetInt("Highscore", 5);
        Stage("wait 5");
        Kill();
        // With no more shooting, Until lets the enemies wear the player's health down, for up to a
        // minute.
        Until(() => Player.health <= 0);
        var skeletons = Clones("Skeleton").Length;
        SlowFrame();
        Assert.Null(GameObject.Find("Player"));
        // Within that slow frame the Player object is gone and exactly one skeleton has been
        // added.
        Assert.Equal(skeletons + 1, Clones("Skeleton").Length);
        Assert.Equal(0, GameObject.Find("Health Fill").GetComponent<Image>().fillAmount);
        // The Game Over Menu loads within 1.6 s of the death.
        Then("wait 1.6");
        Assert.Equal("Game Over Menu", Application.loadedLevelName);
        Assert.Equal("Your Score: 10", Text("Score").text);
        Assert.Equal(10, PlayerPrefs.GetInt("Highscore"));
        // The stage's name is saved as Level, which Retry then reloads.
        Assert.Equal("Streets", PlayerPrefs.GetString("Level"));
        Then("GameOverMenu.Retry", "wait 0.1");
        Assert.Equal("Streets", Application.loadedLevelName);
        // The retried run kills nothing and plays on until the player dies again; the saved high
        // score must stay 10.
        Until(() => Application.loadedLevelName != "Streets");
        Assert.Equal(10, PlayerPrefs.GetInt("Highscore"));
    }

    [Fact]
    public void ScoreAndCoinsCountUpAndPassingAnEarlierHighScoreShowsTheNewRecord()
    {
        // 100 coins saved beforehand, so the kill's coins show as an increase.
        PlayerPrefs.SetInt("Coins", 100);
        Stage("wait 5");
        // First run: with no earlier high score, the kill's 10 shows no New Record and leaves New
        // Highscore at 0.
        Kill();
        Assert.Null(GameObject.Find("New Record"));
        Assert.Equal(0, PlayerPrefs.GetInt("New Highscore"));
        // Second run, in a new start: now the 10 beats a saved 5.
        PlayerPrefs.SetInt("Highscore", 5);
        Stage("wait 5");
        Aim();
        // Two pistol shots 0.4 s apart, one for each of the soldier's 2 health.
        Then("ButtonControl.Fire", "wait 0.4", "ButtonControl.Fire");
        Until(() => Spawner.score > 0);
        // Right after the kill the score text has not yet reached 10; it counts up, reading 10
        // within 0.5 s and turned gold.
        Assert.NotEqual("10", Text("Score").text);
        Then("wait 0.5");
        Assert.Equal("10", Text("Score").text);
        Assert.Equal(new Color(1, 0.8f, 0), Text("Score").color);
        // The kill raises the coins from 100 to 140, both on screen and in the saved preferences.
        Assert.Equal(("140", 140), (Text("Coins").text, PlayerPrefs.GetInt("Coins")));
        Assert.NotNull(GameObject.Find("New Record"));
        Assert.Equal(1, PlayerPrefs.GetInt("New Highscore"));
    }

    [Fact]
    public void MenusStopTimeAndTurnTheOtherButtonOffRetryReloadsAndGoHomeLeaves()
    {
        // The pause menu opens before Move, so a second of holding Move leaves the player at x 0
        // with time scale 0.
        Stage("EnemySpawner.TriggerPauseMenu", "wait 0.1", "ButtonControl.Move 1", "wait 1");
        Assert.Equal((0f, 0f), (Time.timeScale, At("Player").x));
        Assert.NotNull(GameObject.Find("Pause Menu"));
        Assert.Null(GameObject.Find("Pause Button"));
        // Closing it resumes time, and the still-held Move carries the player past x 1 in 0.5 s.
        Then("EnemySpawner.TriggerPauseMenu", "wait 0.5");
        Assert.True(At("Player").x > 1);
        Then("EnemySpawner.TriggerGadgetsMenu", "wait 0.1");
        Assert.Equal(0, Time.timeScale);
        // An open gadgets menu turns the weapons button off; closing it and opening the weapons
        // menu turns the gadgets button off instead, with time still stopped.
        Assert.False(Spawner.weaponsButton.interactable);
        Then("EnemySpawner.TriggerGadgetsMenu", "EnemySpawner.TriggerWeaponsMenu", "wait 0.1");
        Assert.Equal((0f, false, true), (Time.timeScale, Spawner.gadgetsButton.interactable, Spawner.weaponsButton.interactable));
        Then("EnemySpawner.Retry", "wait 0.1");
        // Retry from a menu reloads the stage with the player back at x 0 and time running again.
        Assert.Equal(("Streets", 0f, 1f), (Application.loadedLevelName, At("Player").x, Time.timeScale));
        Then("EnemySpawner.GoHome", "wait 0.1");
        Assert.Equal("Title Screen", Application.loadedLevelName);
    }

    [Fact]
    public void AHealthPackRefillsOnlyBelowMaxHealthAndIsSpentOnce()
    {
        // Using the one pack at full health does not spend it.
        PlayerPrefs.SetInt("Health Packs", 1);
        Stage("EnemySpawner.UseHealthPack");
        Assert.Equal(1, PlayerPrefs.GetInt("Health Packs"));
        // Once an enemy hit takes the player below 100, a use refills to exactly 100 and spends
        // the pack.
        Until(() => Player.health < 100);
        Then("EnemySpawner.UseHealthPack");
        Assert.Equal((100f, 0), (Player.health, PlayerPrefs.GetInt("Health Packs")));
        Until(() => Player.health < 100);
        // With no pack left, a third use leaves health below 100.
        Then("EnemySpawner.UseHealthPack");
        Assert.True(Player.health < 100);
    }

    [Fact]
    public void AShieldFollowsThePlayerAndTakesEnemyBulletsUntilItsBarDrains()
    {
        // Two shields, so a second can be used after the first drains.
        PlayerPrefs.SetInt("Shields", 2);
        Stage("EnemySpawner.UseShield", "ButtonControl.Move 1", "wait 0.5");
        var shield = Assert.Single(Clones("Shield"));
        // While walking right, the shield stays at most 0.15 units behind the player.
        Assert.InRange(At("Player").x - shield.transform.position.x, 0, 0.15f);
        Assert.Equal(1, PlayerPrefs.GetInt("Shields"));
        Then("ButtonControl.Stop 1");
        // Waits up to a minute for the shield to be destroyed; the player must still have full
        // health, every enemy bullet taken by the shield.
        Until(() => !shield);
        Assert.Equal(100, Player.health);
        // The second use still works and spends the last shield.
        Then("EnemySpawner.UseShield", "wait 0.1");
        Assert.Single(Clones("Shield"));
        Assert.Equal(0, PlayerPrefs.GetInt("Shields"));
    }

    [Fact]
    public void AJetpackLiftsThePlayerAndFiresDownUntilItsGaugeEmpties()
    {
        PlayerPrefs.SetInt("Jetpacks", 1);
        Stage("EnemySpawner.UseJetpack");
        // The jetpack's bullets fly downward, faster than 10 units a second.
        Until(() => Clones("Jetpack Bullet").Any());
        Assert.True(Clones("Jetpack Bullet").Single().GetComponent<Rigidbody2D>().velocity.y < -10);
        Then("wait 0.5");
        // After 0.5 s the player is 2 to 4 units up and the jump button is off.
        Assert.InRange(At("Player").y, 2, 4);
        Assert.False(Spawner.jumpButton.interactable);
        // By 3.5 s the gauge has emptied and the player is back on the ground at y 0.4; the extra
        // UseJetpack, with none left, must not lift them.
        Then("wait 3", "EnemySpawner.UseJetpack", "wait 0.1");
        Assert.Equal(0.4f, At("Player").y, 3);
        Assert.True(Spawner.jumpButton.interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("Jetpacks"));
    }

    [Fact]
    public void AGhostLetsEnemyBulletsThroughUntilItsGaugeEmpties()
    {
        PlayerPrefs.SetInt("Ghosts", 1);
        // Stage with no commands, then a wait for the first hit, so that unchanged health later
        // means bullets passed through.
        Stage();
        Until(() => Player.health < 100);
        Then("EnemySpawner.UseGhost", "wait 0.1");
        var health = Player.health;
        // A ghost moves the player from layer 8 to layer 9 and makes its sprite half transparent.
        Assert.Equal((9, 0.5f), (Player.gameObject.layer, Player.transform.Find("Sprite").GetComponent<SpriteRenderer>().color.a));
        Then("wait 1.1");
        Assert.Equal(health, Player.health);
        // About 1.5 s after use the ghost has ended: layer 8, full opacity, the only ghost spent,
        // and the extra UseGhost, with none left, changes nothing.
        Then("wait 0.3", "EnemySpawner.UseGhost", "wait 0.1");
        Assert.Equal((8, 1f, 0), (Player.gameObject.layer, Player.transform.Find("Sprite").GetComponent<SpriteRenderer>().color.a, PlayerPrefs.GetInt("Ghosts")));
    }
}
