// The scenes of the build, made in code as the engine would load them from scene files: every
// object that the scripts find by name or tag and every field they use, in the plainest form.
// Art and sound are blank placeholders.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Engine.Begin loads entry 0 first, and Application.LoadLevel finds a scene here by index or
    /// by the first matching name, so this order is part of the build. Streets and Harbour run the
    /// same BuildStage and differ only in name. Credits is wrapped in a lambda because BuildCredits
    /// returns its TitleScreen and so does not fit Action.
    /// </summary>
    public static readonly (string, Action)[] BuildOrder =
    {
        ("Splash", () => Make<Splash>("Splash")),
        ("Title Screen", BuildTitle),
        ("Credits", () => BuildCredits()),
        ("Game Over Menu", BuildGameOver),
        ("Store", BuildStore),
        ("Streets", BuildStage),
        ("Harbour", BuildStage),
    };

    // The store sells these; the stage's weapon menu and the player's suits follow them.
    static readonly string[] WeaponNames = { "Pistol", "Machine Gun", "Rocket Launcher" };
    /// <summary>
    /// Order matters: the store's suitNames and the stage's playerSprites are both built from this
    /// array, so index 0 is the Default Suit in each, just as WeaponNames lines up the store, the
    /// weapon menu and the player's weapon arrays.
    /// </summary>
    static readonly string[] SuitNames = { "Default Suit", "Army Suit" };
    /// <summary>
    /// Layer numbers as GameObject.layer takes them; the stage's collision matrix and the player's
    /// myMasks are written in these names, while the ground and walls keep the default layer 0.
    /// </summary>
    const int PlayerLayer = 8, GhostLayer = 9, EnemyLayer = 10, BulletLayer = 11, EnemyBulletLayer = 12, ShieldLayer = 13, DeadLayer = 14;
    /// <summary>
    /// Green and red, handed to every MoneyButton and GadgetButton as their can-buy and cannot-buy
    /// colors.
    /// </summary>
    static readonly Color CanBuy = new Color(0, 1, 0), CannotBuy = new Color(1, 0, 0);

    /// <summary>
    /// Uses Attach rather than the parent setter, so x and y land as an offset from the parent, not
    /// as a world position. The GameObject constructor already adds the object to the running
    /// scene, so whatever is built here is live unless Engine.Prefab takes it out.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var made = new GameObject(name);
        made.transform.Attach(parent?.transform);
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    /// <summary>
    /// Gives back the new component, not the object; callers reach the object through its
    /// gameObject.
    /// </summary>
    static T Make<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component, new() =>
        Make(name, parent, x, y).AddComponent<T>();

    static Text Label(string name, GameObject parent, float x = 0, float y = 0) => Make<Text>(name, parent, x, y);

    /// <summary>
    /// Tagged MainCamera for a lookup by tag; the store puts its script on it, and the stage lifts
    /// it to y 2 and adds CameraFollow.
    /// </summary>
    static GameObject MainCamera(float y = 0)
    {
        var camera = Make("Main Camera", null, 0, y);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>
    /// Hiding an object during a build keeps its scripts from waking when Load wakes the scene;
    /// they wake when SetActive(true) is first called on it.
    /// </summary>
    static GameObject Hidden(GameObject hidden)
    {
        hidden.SetActive(false);
        return hidden;
    }

    /// <summary>
    /// Shared by the Credits and Title scenes; Credits leaves highScoreObj unset. The Music object
    /// leaves the scene through Engine.Prefab, so it exists only as the template in musicPrefab.
    /// </summary>
    static TitleScreen BuildCredits()
    {
        var screen = Make<TitleScreen>("Canvas");
        // The cast holds because every GameObject is given a RectTransform as its transform.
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
        // New Highscore starts hidden and sits above the score, at y 150.
        menu.newHighScore = Hidden(Make("New Highscore", menu.gameObject, 0, 150));
    }

    static void BuildStore()
    {
        // The StoreControl lives on the camera, while every UI object it drives hangs under a
        // separate Canvas.
        var store = MainCamera().AddComponent<StoreControl>();
        var canvas = Make("Canvas");
        store.selectText = Label("Select Text", canvas, 0, 200);
        store.coinsObj = Label("Coins", canvas, 300, 200);
        // Prices 0 and 500: Streets is free and gets no MoneyButton, while Harbour costs 500 and
        // gets a price label and a lock.
        var stages = Items(canvas, store.stageNames = new[] { "Streets", "Harbour" }, 0, 500);
        store.stageBorders = stages.Select(Border).ToArray();
        store.stageButtons = stages.Select(s => s.GetComponent<Button>()).ToArray();
        store.WeaponMenu = new[] { Hidden(Make("Weapons Menu", canvas, 0, -100)) };
        // Prices 0, 200 and 400 in WeaponNames order: the Pistol is free, and the Machine Gun and
        // Rocket Launcher carry a MoneyButton.
        store.weaponBorders = Items(store.WeaponMenu[0], store.weaponNames = WeaponNames, 0, 200, 400).Select(Border).ToArray();
        store.SuitsMenu = new[] { Hidden(Make("Suits Menu", canvas, 0, -100)) };
        // Default Suit free, Army Suit 300.
        store.suitBorders = Items(store.SuitsMenu[0], store.suitNames = SuitNames, 0, 300).Select(Border).ToArray();
        store.gadgetsMenu = Hidden(Make("Gadgets Menu", canvas, 0, -100));
        // The gadgets sit 100 apart along x, each with its price and a price label 30 below it.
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
        // The prompt and the warning start hidden; their Text labels are children, so they show
        // only while the parent does.
        store.msg = Hidden(Make("Buy Prompt", canvas));
        store.msgText = Label("Prompt Text", store.msg);
        store.otherMsg = Hidden(Make("Warning", canvas));
        store.otherMsgText = Label("Warning Text", store.otherMsg);
    }

    // A row of store items, each a button with its border, the first one's shown; an item with a
    // price must be bought first, and carries a MoneyButton with its price and lock.
    static GameObject[] Items(GameObject menu, string[] names, params int[] prices) => names.Select((name, i) =>
    {
        // Item i sits at x = i * 100 inside its menu, so the third item of a row is at 200.
        var item = Make(name, menu, i * 100);
        var button = item.AddComponent<Button>();
        // Only item 0's Border starts active; the rest are made hidden.
        Make("Border", item).SetActive(i == 0);
        // prices is read at the same index as names, so it needs at least as many entries as
        // names, or this throws; a price of 0 leaves a plain button with no MoneyButton.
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

    /// <summary>
    /// Transform.Find looks only among direct children, which is where Items puts each Border.
    /// </summary>
    static GameObject Border(GameObject item) => item.transform.Find("Border").gameObject;

    // Both stages: the ground, walls just past the camera's borders, the two helicopters that
    // drop the enemies, the player with its weapons and gadgets, and the Canvas with the
    // EnemySpawner and its UI.
    static void BuildStage()
    {
        // The project's layer matrix: bullets pass their shooter's side, the ghost lets enemy
        // bullets through, the shield stops only enemy bullets, skeletons only meet the ground.
        foreach (var (a, b) in new[] { (PlayerLayer, BulletLayer), (GhostLayer, BulletLayer), (GhostLayer, EnemyBulletLayer),
            (EnemyLayer, EnemyBulletLayer), (ShieldLayer, BulletLayer), (ShieldLayer, PlayerLayer), (ShieldLayer, GhostLayer),
            (BulletLayer, BulletLayer), (BulletLayer, EnemyBulletLayer), (EnemyBulletLayer, EnemyBulletLayer) })
            Physics2D.IgnoreLayerCollision(a, b);
        // Layer 0 is left out of this loop, so a skeleton still collides with the ground and the
        // walls, which keep the default layer.
        for (var layer = 1; layer < 32; layer++) Physics2D.IgnoreLayerCollision(DeadLayer, layer);
        // The ground is centred at y -1 and is 2 high, so its top is at y 0; the walls at x -20
        // and 20 span y -1 to 13, outside the camera's borders of -10 and 10.
        Make<Collider2D>("Ground", null, 0, -1).size = new Vector2(60, 2);
        Make<Collider2D>("Left Wall", null, -20, 6).size = new Vector2(1, 14);
        Make<Collider2D>("Right Wall", null, 20, 6).size = new Vector2(1, 14);
        // The helicopters are bare objects with only their names and positions, 12 either side of
        // the centre at height 8.
        Make("Helicopter", null, -12, 8);
        Make("Helicopter 2", null, 12, 8);

        // The fire sound ends itself after 1 second; as a prefab it lives only in its clones.
        var sound = Engine.Prefab(Timed(Make("Fire Sound"), 1)).transform;
        // Skeletons sit on DeadLayer with gravity 1 and are timed for 2 seconds with a skelForce
        // of 20.
        var skeleton = Body("Skeleton", "Untagged", DeadLayer, 0.8f, 0.3f);
        skeleton.AddComponent<SpriteRenderer>();
        Timed(skeleton, 2, 20);
        Engine.Prefab(skeleton);
        // The explosion has no Rigidbody2D, only a 2 by 2 trigger tagged and layered as a Bullet,
        // with a dmg of 2, and it is gone after half a second.
        var explosion = Timed(Make("Explosion"), 0.5f);
        explosion.tag = "Bullet";
        explosion.layer = BulletLayer;
        var blast = explosion.AddComponent<Collider2D>();
        blast.isTrigger = true;
        blast.size = new Vector2(2, 2);
        explosion.AddComponent<BulletCollision>().dmg = 2;
        Engine.Prefab(explosion);

        // The stage camera starts at y 2; its borders of -10 and 10 lie inside the walls at -20
        // and 20.
        var follow = MainCamera(2).AddComponent<CameraFollow>();
        follow.range = new Vector2(2, 0);
        follow.minBorder = -10;
        follow.maxBorder = 10;

        var player = Body("Player", "Player", PlayerLayer, 1, 0.8f);
        // y 0.4 is half the player's height of 0.8, so its box rests on the ground's top at y 0.
        player.transform.position = new Vector3(0, 0.4f);
        var control = player.AddComponent<PlayerControl>();
        var sprite = Make("Sprite", player);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<Animator>();
        control.groundLayer = 1;
        control.weaponSprite = Make<SpriteRenderer>("Weapon", sprite);
        control.firePoint = Make("Fire Point", sprite).transform;
        control.fireCircle = Hidden(Make("Fire Circle", control.firePoint.gameObject));
        // weaponSprites, bulletPrefabs, firepointPos and fireTimes run parallel to WeaponNames by
        // index, with fireTimes 0.3 for the Pistol, 0.1 for the Machine Gun and 1 for the Rocket
        // Launcher; a new weapon needs an entry in each.
        control.weaponSprites = WeaponNames.Select(name => new Sprite(name)).ToArray();
        // Only the Rocket is given the explosion prefab.
        control.bulletPrefabs = new[] { Bullet("Pistol Bullet", sound), Bullet("Machine Gun Bullet", sound), Bullet("Rocket", sound, explosion.transform) };
        control.firepointPos = new[] { new Vector3(0.6f, 0.1f), new Vector3(0.8f, 0.1f), new Vector3(0.9f, 0.2f) };
        control.fireTimes = new[] { 0.3f, 0.1f, 1 };
        control.manuals = new[] { 0 };
        control.jetpackSprite = Make<SpriteRenderer>("Jetpack", sprite, -0.4f);
        control.jetpackParticles = Make<ParticleSystem>("Jetpack Flame", control.jetpackSprite.gameObject, 0, -0.3f);
        control.jetpackFirePoint = Make("Jetpack Fire Point", control.jetpackSprite.gameObject, 0, -0.5f).transform;
        control.jetpackFirecircle = Hidden(Make("Jetpack Fire Circle", control.jetpackFirePoint.gameObject));
        // The jetpack bullet has gravity 0 and keeps BulletCollision's default dmg.
        var jetpackBullet = Body("Jetpack Bullet", "Bullet", BulletLayer, 0.1f, 0.3f, 0);
        jetpackBullet.AddComponent<BulletCollision>();
        control.jetpackBulletPrefab = Engine.Prefab(jetpackBullet).transform;
        control.jetpackPos = 4;
        var shield = Make("Shield");
        shield.layer = ShieldLayer;
        shield.AddComponent<Collider2D>().size = new Vector2(1.6f, 1.6f);
        shield.AddComponent<ShieldControl>();
        control.shieldPrefab = Engine.Prefab(shield).transform;
        // These strings name Images made under the stage's Canvas further down, so they must match
        // those object names exactly.
        control.shieldBarObjs = new[] { "Shield Bar" };
        control.jetpackObjs = new[] { "Jetpack Bar" };
        control.ghostObjs = new[] { "Ghost Bar" };
        control.damagedObjects = new[] { control.weaponSprite, control.jetpackSprite };
        control.skeleton = skeleton.transform;
        control.myMasks = new[] { PlayerLayer, GhostLayer };
        Make<ButtonControl>("Controls");

        var canvas = Make("Canvas");
        // The EnemySpawner shares the Canvas object, and every label and button it drives is made
        // as the Canvas's child.
        var spawner = canvas.AddComponent<EnemySpawner>();
        spawner.scoreObj = Label("Score", canvas, 0, 200);
        spawner.coinsObj = Label("Coins", canvas, 300, 200);
        spawner.newHighScoreObj = Hidden(Make("New Record", canvas, 0, 150));
        spawner.hPNumberText = Label("Health Packs", canvas, 0, -200);
        spawner.shNumberText = Label("Shields", canvas, 100, -200);
        spawner.jPNumberText = Label("Jetpacks", canvas, 200, -200);
        spawner.gHNumberText = Label("Ghosts", canvas, 300, -200);
        spawner.pauseButton = Make<Button>("Pause Button", canvas, 400, 200).gameObject;
        spawner.pauseMenuObj = new[] { Hidden(Make("Pause Menu", canvas)) };
        spawner.gadgetsButton = Make<Button>("Gadgets Button", canvas, 400, -200);
        spawner.gadgetsMenuObj = new[] { Hidden(Make("Gadgets Menu", canvas, 0, -100)) };
        spawner.weaponsButton = Make<Button>("Weapons Button", canvas, 400, -150);
        spawner.weaponsMenuObj = new[] { Hidden(Make("Weapons Menu", canvas, 0, -100)) };
        spawner.weaponNames = WeaponNames;
        // One Weapons Menu button per weapon, named and ordered as WeaponNames, 100 apart.
        spawner.weaponButtons = WeaponNames.Select((name, i) => Make<Button>(name, spawner.weaponsMenuObj[0], i * 100)).ToArray();
        spawner.jumpButton = Make<Button>("Jump Button", canvas, 400, -100);
        spawner.healthPlayer = Make<Image>("Health Image", canvas, -400, 200);
        // Parallel to SuitNames, so sprite i goes with suit i.
        spawner.playerSprites = SuitNames.Select(name => new Sprite(name)).ToArray();
        spawner.normalColor = Color.white;
        spawner.highScoreColor = new Color(1, 0.8f, 0);
        // Seven Images, all at (-300, 200) under the Canvas, reachable only by these names.
        foreach (var name in new[] { "Health Fill", "Shield Fill", "Shield Bar", "Jetpack Image", "Jetpack Bar", "Ghost Image", "Ghost Bar" })
            Make<Image>(name, canvas, -300, 200);

        // The enemy and its bands: the band that the score falls in gives its sprite, score,
        // health and speed.
        var enemy = Body("Enemy", "Enemy", EnemyLayer, 1, 0.8f, 3);
        var enemySprite = Make("Sprite", enemy);
        enemySprite.AddComponent<SpriteRenderer>();
        enemySprite.AddComponent<Animator>();
        var enemyControl = enemy.AddComponent<EnemyControl>();
        // The fire point and fire circle lie inside the enemy's tree, so Engine.Clone points each
        // clone's fields at its own copies; the fire sound, skeleton and bullet prefab lie outside
        // that tree and stay shared.
        enemyControl.firePoint = Make("Fire Point", enemySprite, 0.6f, 0.1f).transform;
        enemyControl.fireCircle = Hidden(Make("Fire Circle", enemyControl.firePoint.gameObject));
        enemyControl.fireSound = sound;
        enemyControl.skeleton = skeleton.transform;
        enemyControl.groundLayer = 1;
        var enemyBullet = Body("Enemy Bullet", "Enemy Bullet", EnemyBulletLayer, 0.3f, 0.1f, 0);
        // An enemy bullet carries a dmg of 10 and has no gravity.
        enemyBullet.AddComponent<BulletCollision>().dmg = 10;
        enemyControl.bulletPrefab = Engine.Prefab(enemyBullet).transform;
        // One enemy prefab serves every band; enemyProb, enemySprites, enemyScore, enemyHealth and
        // enemySpeed are parallel, three entries each, so a new band needs an entry in all five.
        spawner.enemyPrefabs = new[] { Engine.Prefab(enemy).transform };
        spawner.enemyProb = new float[] { 0, 100, 300 };
        spawner.enemySprites = new[] { new Sprite("Soldier"), new Sprite("Officer"), new Sprite("Commando") };
        spawner.enemyScore = new float[] { 10, 20, 30 };
        spawner.enemyHealth = new float[] { 2, 4, 6 };
        spawner.enemySpeed = new float[] { 3, 4, 5 };
    }

    // An object with a body and a box collider around it.
    static GameObject Body(string name, string tag, int layer, float width, float height, float gravityScale = 1)
    {
        // Every Body is made as a root object that callers place themselves; a gravityScale of 0
        // keeps bullets flying level.
        var body = Make(name);
        body.tag = tag;
        body.layer = layer;
        body.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
        body.AddComponent<Collider2D>().size = new Vector2(width, height);
        return body;
    }

    // Ends the object after time; skelForce is 0 where it is no skeleton.
    static GameObject Timed(GameObject timed, float time, float skelForce = 0)
    {
        // Returns the same object, so the call can wrap a Make or a Body.
        var timer = timed.AddComponent<DesroyTimer>();
        timer.time = time;
        timer.skelForce = skelForce;
        return timed;
    }

    // A player's bullet, pushed the way it faces; one with an explosion keeps flying with its
    // trail until its timer ends it.
    static Transform Bullet(string name, Transform sound, Transform explosion = null)
    {
        // A player's bullet has gravity 0 and canSpeed set, and carries the shared fire sound.
        var bullet = Body(name, "Bullet", BulletLayer, 0.3f, 0.1f, 0);
        var collision = bullet.AddComponent<BulletCollision>();
        collision.canSpeed = true;
        collision.fireSound = sound;
        // explosion defaults to null, which the Object bool conversion reads as false, so only the
        // Rocket takes this branch.
        if (explosion)
        {
            collision.exp = true;
            collision.explosionPrefab = explosion;
            // The trail lives inside the bullet's tree, so Engine.Clone sets each clone's
            // particles to that clone's own trail, while the sound and explosion lie outside and
            // stay shared. Trail and rocket both end after 2 seconds.
            collision.particles = Timed(Make("Trail", bullet, -0.3f), 2).AddComponent<ParticleSystem>();
            Timed(bullet, 2);
        }
        // Prefab runs last, once the Trail child exists, because it takes the tree out of the
        // scene as it stands; a child made afterwards would stay live.
        return Engine.Prefab(bullet).transform;
    }
}
