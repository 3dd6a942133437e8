/*
 * Checks what happens inside a stage when the player acts: the stage picked in the store loading,
 * walking, jumping, manual, held and exploding weapons, the chosen suit, the following camera and
 * the skeleton a killed enemy leaves. Each test enters through Store or Stage with the preferences
 * it needs already saved, presses the on-screen buttons as ButtonControl commands, then reads
 * positions, velocities and components of live objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests : Session
{
    [Fact]
    public void StartGameLoadsTheStageChosenInTheStore()
    {
        // Harbour is marked bought so ActivateBorder 1 can pick it; without that pick the store
        // still starts Streets.
        PlayerPrefs.SetInt("Harbour", 1);
        Stage();
        Assert.Equal("Streets", Application.loadedLevelName);
        Store("StoreControl.ActivateBorder 1", "StoreControl.StartGame", "wait 0.1");
        Assert.Equal("Harbour", Application.loadedLevelName);
        Assert.NotNull(GameObject.FindWithTag("Player"));
    }

    [Fact]
    public void MoveWalksAndTurnsAndOnlyItsOwnStopStopsIt()
    {
        // Stop 1 releases the right button, which was not held, so the player keeps walking left.
        Stage("ButtonControl.Move -1", "wait 1", "ButtonControl.Stop 1", "wait 0.1");
        // The walk speed settles at about 5 units a second.
        Assert.InRange(Player.GetComponent<Rigidbody2D>().velocity.x, -5.01f, -4.9f);
        // Facing left sets the sprite's x scale to -1 and keeps the Run animation flag on.
        Assert.Equal(-1, GameObject.Find("Sprite").transform.localScale.x);
        Assert.True(Player.transform.Find("Sprite").GetComponent<Animator>().bools["Run"]);
        Then("ButtonControl.Stop -1", "wait 1");
        // Releasing the left button slows the player to between -0.1 and 0 within a second.
        Assert.InRange(Player.GetComponent<Rigidbody2D>().velocity.x, -0.1f, 0);
    }

    [Fact]
    public void JumpLeavesTheGroundAndAPressInTheAirIsDropped()
    {
        // From the ground at y 0.4, a jump rises to 0.8 to 1.2 within 0.1 s.
        Stage("ButtonControl.Jump", "wait 0.1");
        Assert.InRange(At("Player").y, 0.8f, 1.2f);
        // A second Jump in the air is ignored, so 0.5 s later the player is back at 0.4.
        Then("ButtonControl.Jump", "wait 0.5");
        Assert.Equal(0.4f, At("Player").y, 3);
    }

    [Fact]
    public void ManualWeaponFiresOncePerPressTheWayThePlayerFaces()
    {
        // A 0.04 s step turns the player left before a single Fire press.
        var output = Stage("ButtonControl.Move -1", "wait 0.04", "ButtonControl.Stop -1", "ButtonControl.Fire", "wait 0.06", "show", "wait 1");
        Assert.Contains("Fire Circle", output);
        Assert.DoesNotContain("Bullet(Clone)", output);
        // One press gives one bullet, flying left faster than 10 units a second and past x -10
        // after a second.
        var bullet = Assert.Single(Clones("Pistol Bullet"));
        Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.x < -10);
        Assert.True(bullet.transform.position.x < -10);
        Assert.NotEmpty(Clones("Fire Sound"));
    }

    [Fact]
    public void HeldWeaponFiresEachFireTimeUntilStopFireAndUnboughtOnesAreOff()
    {
        // The Machine Gun is marked bought and selected as weapon 1.
        PlayerPrefs.SetInt("Machine Gun", 1);
        Store("StoreControl.ChangeWeapon 1", "StoreControl.StartGame", "wait 0.1", "ButtonControl.Fire", "wait 1", "ButtonControl.StopFire", "wait 0.4");
        // A second of held fire gives 4 to 6 bullets, about one every 0.2 s.
        Assert.InRange(Clones("Machine Gun Bullet").Length, 4, 6);
        // The pistol and bought Machine Gun buttons are on; the third weapon, not bought, is off.
        Assert.Equal(new[] { true, true, false }, Spawner.weaponButtons.Select(b => b.interactable));
    }

    [Fact]
    public void ExplodingBulletsExplodeOnHitsAndStopHittingAfterDestroyTime()
    {
        // Weapon 2 fires rockets.
        PlayerPrefs.SetInt("Weapon", 2);
        Stage("wait 5");
        Aim();
        Then("ButtonControl.Fire", "wait 0.5");
        // Within 0.5 s there is an Explosion, yet the rocket is still alive; 0.4 s later its
        // collider is off.
        Assert.NotEmpty(Clones("Explosion"));
        var rocket = Assert.Single(Clones("Rocket"));
        Then("wait 0.4");
        Assert.False(rocket.GetComponent<Collider2D>().enabled);
        var trail = GameObject.Find("Trail");
        // Its trail is detached from the rocket and no longer emits.
        Assert.True(trail.transform.parent == null && !trail.GetComponent<ParticleSystem>().enableEmission);
    }

    [Fact]
    public void TheSuitChosenInTheStoreShowsOnThePlayerAndTheHealthImage()
    {
        // Suit 1, the Army Suit, shows on the player sprite and on the health image.
        Store("StoreControl.ChangeSuit 1", "StoreControl.StartGame", "wait 0.1");
        Assert.Equal("Army Suit", GameObject.Find("Sprite").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Army Suit", GameObject.Find("Health Image").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void CameraFollowsOutsideItsDeadZoneAndHoldsAtTheBorders()
    {
        // At about 5 units a second the player is near x 2 after 0.4 s, still inside the dead
        // zone, so the camera stays at 0.
        Stage("ButtonControl.Move 1", "wait 0.4");
        Assert.Equal(0, At("Main Camera").x);
        Then("wait 1");
        // Once outside it, the camera trails 2 units behind the player, to the nearest unit.
        Assert.Equal(At("Player").x - 2, At("Main Camera").x, 0);
        Then("wait 2");
        Assert.True(At("Player").x > 10);
        // With the player past x 10 the camera is held between 5.5 and 6 at the border.
        Assert.InRange(At("Main Camera").x, 5.5f, 6);
    }

    [Fact]
    public void SkeletonLiesOnItsSideIsThrownAndGoesAfterItsTime()
    {
        Stage("wait 5");
        Kill();
        var skeleton = Assert.Single(Clones("Skeleton"));
        // Rotation times facing is 85 to 90 degrees: the skeleton lies on its side, turned the way
        // it faces.
        Assert.InRange(skeleton.transform.eulerAngles.z * skeleton.transform.localScale.x, 85, 90);
        // It is thrown the way it faces.
        Assert.Equal(System.Math.Sign(skeleton.transform.localScale.x), System.Math.Sign(skeleton.GetComponent<Rigidbody2D>().velocity.x));
        Then("wait 2");
        // It is gone within 2 s.
        Assert.Empty(Clones("Skeleton"));
    }
}
