/*
 * Controls a 2D player character. Update reads the weapon index saved under "Weapon" in
 * PlayerPrefs and swaps the weapon sprite, fire point, bullet prefab and fire interval to match.
 * FixedUpdate reads the public dir, jump and fire fields, then applies movement, jumping, facing,
 * the health bar, death, and the shield, jetpack and ghost powers. Each power starts when its flag
 * is set to true and runs until its meter empties, which clears the flag. Shooting runs in
 * coroutines gated by canFire and isJPFiring. Enemy bullets lower health in OnCollisionEnter2D
 * only while no shield is up; during that time a ShieldControl instance takes the hits and its
 * health drives the shield bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[System.Serializable]
public class PlayerControl : MonoBehaviour
{
    [HideInInspector] private bool isGrounded;
    [HideInInspector] private Transform sprite;
    [HideInInspector] private bool canFire = true;
    [HideInInspector] private Animator animator;
    /// <summary>
    /// Full path hash of the Hit state, compared in OnCollisionEnter2D so a hit does not restart an
    /// animation that is already playing.
    /// </summary>
    [HideInInspector] private int hitStateHash = Animator.StringToHash("Base Layer.Hit");
    [HideInInspector] private GameObject shieldObj;
    [HideInInspector] private Image healthBar;
    [HideInInspector] private Image shieldBar;
    [HideInInspector] private Image jetpackImage;
    [HideInInspector] private Image ghostImage;
    [HideInInspector] private float groundPos;
    [HideInInspector] private bool isJPFiring;
    [HideInInspector] private Transform bulletPrefab;
    /// <summary>
    /// Overwritten every frame from fireTimes in Update; this start value only covers the time
    /// before the first Update.
    /// </summary>
    [HideInInspector] private float fireTime = 0.25f;
    /// <summary>
    /// Index into the parallel weapon arrays below; it is read from PlayerPrefs in both Awake and
    /// Update.
    /// </summary>
    [HideInInspector] private int weapon;

    [Header("Main Settings")]
    public float walkSpeed = 5;
    public float jumpSpeed = 6; 
    public float walkDamp = 0.1f;
    public float groundDist = 0.5f;
    public LayerMask groundLayer;
    public float dir;
    public bool jump, fire;
    public Transform firePoint;

    [Header("Health Settings")]
    public float maxHealth = 100;
    public float health;
    public bool shield;
    public float shieldSpeed = 0.02f;
    public Transform shieldPrefab;
    public string[] shieldBarObjs;

    [Header("Jetpack Settings")]
    public bool jetpack;
    public float jetpackDamp = 0.02f;
    public float jetpackLoseSpeed = 0.01f;
    public SpriteRenderer jetpackSprite;
    public ParticleSystem jetpackParticles;
    public float jetpackPos;
    public Transform jetpackFirePoint;
    public float jetpackFireTime = 0.5f;
    public GameObject jetpackFirecircle;
    public Transform jetpackBulletPrefab;
    public float jetpackBulletSpeed = 750;

    [Header("Ghost Settings")]
    public bool ghost;
    public float ghostSpeed = 0.015f;
    public GameObject fireCircle;
    public float fireCircleTime = 0.1f;

    [Header("Assets Settings")]
    public SpriteRenderer weaponSprite;
    public Sprite[] weaponSprites;
    public Transform[] bulletPrefabs;
    /// <summary>
    /// weaponSprites, bulletPrefabs, firepointPos and fireTimes are indexed by the same weapon
    /// number, so each needs an entry for every weapon index that can be saved.
    /// </summary>
    public Vector3[] firepointPos;
    public float[] fireTimes;
    public SpriteRenderer[] damagedObjects;
    /// <summary>
    /// Weapon indices that fire once per press; FixedUpdate clears fire for these, while other
    /// weapons keep firing as long as fire stays true.
    /// </summary>
    public int[] manuals;

    [Header("Damage Settings")]
    public Transform skeleton;
    /// <summary>
    /// Physics layers: index 0 is the normal layer and index 1 the layer used while ghost is
    /// active.
    /// </summary>
    public int[] myMasks;
    public float extraLerp = 0.1f;
    public string[] jetpackObjs;
    public string[] ghostObjs;

    public void Awake()
    {
        // Every Find here, and the scene lookups below, expect those objects to exist by name; a
        // missing one leaves a null that later frames will dereference.
        sprite = this.transform.Find("Sprite");
        health = maxHealth;
        animator = sprite.gameObject.GetComponent<Animator>();
        groundPos = this.transform.position.y;
        weapon = PlayerPrefs.GetInt("Weapon");

        jetpackImage = GameObject.Find("Jetpack Image").GetComponent<Image>();
        ghostImage = GameObject.Find("Ghost Image").GetComponent<Image>();

        healthBar = GameObject.Find("Health Fill").GetComponent<Image>();
        shieldBar = GameObject.Find("Shield Fill").GetComponent<Image>();
    }

    public void Update()
    {
        // The weapon is read again every frame, so a choice saved elsewhere takes effect without
        // reloading the scene.
        weapon = PlayerPrefs.GetInt("Weapon");
        weaponSprite.sprite = weaponSprites[weapon];
        firePoint.localPosition = firepointPos[weapon];
        bulletPrefab = bulletPrefabs[weapon];
        fireTime = fireTimes[weapon];

        // Copies the body sprite's color to each damaged object, so the ghost transparency and any
        // tint also apply to them.
        for (var i = 0; i < damagedObjects.Length; i++)
            damagedObjects[i].color = sprite.GetComponent<SpriteRenderer>().color;
    }

    public void FixedUpdate()
    {
        if (fire)
        {
            // Starts a coroutine on every physics step while fire is set, but Fire returns at once
            // unless canFire is true, so only one shot cycle runs at a time.
            StartCoroutine(Fire());

            for (var i = 0; i < manuals.Length; i++)
                if (manuals[i] == weapon)
                    fire = false;
        }

        Transform newSkeleton;

        var velocity = this.GetComponent<Rigidbody2D>().velocity;
        // Eases horizontal speed toward walkSpeed * dir; with walkSpeed 5, dir 1 and walkDamp 0.1,
        // a standing player reaches 0.5, then 0.95, then about 1.36 on the next steps.
        velocity.x = Mathf.Lerp(velocity.x, walkSpeed * dir, walkDamp);
        this.GetComponent<Rigidbody2D>().velocity = velocity;

        // Grounded means a ray of length groundDist, cast straight down from the pivot, hits
        // something on groundLayer.
        if (Physics2D.Raycast(this.transform.position, -this.transform.up, groundDist, groundLayer)) isGrounded = true;
        else isGrounded = false;

        // The jump request is cleared on both branches, so a press made in mid-air is dropped and
        // not kept for landing.
        if (jump && isGrounded)
        {
            var jumpVelocity = this.GetComponent<Rigidbody2D>().velocity;
            jumpVelocity.y = jumpSpeed;
            this.GetComponent<Rigidbody2D>().velocity = jumpVelocity;
            jump = false;
        }
        else jump = false;

        if (dir != 0)
        {
            var spriteScale = sprite.localScale;
            // Sets the facing directly from dir, so dir -1 mirrors the sprite to the left; Fire
            // and the death skeleton take their direction from the sign of this scale.
            spriteScale.x = dir;
            sprite.localScale = spriteScale;

            if (isGrounded) animator.SetBool("Run", true);
            else animator.SetBool("Run", false);
        }
        else animator.SetBool("Run", false);

        // Eases the bar toward the health ratio; with health 50 of 100 and extraLerp 0.1, a full
        // bar drops to 0.95 on the next step.
        healthBar.fillAmount = Mathf.Lerp(healthBar.fillAmount, health/maxHealth, extraLerp);

        if (health <= 0)
        {
            health = 0;
            healthBar.fillAmount = 0;
            newSkeleton = (Transform)Instantiate(skeleton, this.transform.position, Quaternion.identity);
            var deathScale = newSkeleton.localScale;
            // Gives the skeleton a scale of -1 or 1, the opposite sign of the sprite's facing; a
            // sprite scale x of -2 gives 1.
            deathScale.x = -sprite.localScale.x / Mathf.Abs(sprite.localScale.x);
            newSkeleton.localScale = deathScale;
            Destroy(this.gameObject);
            // Destroy waits for the end of the frame: a second physics step in it must not die again.
            this.enabled = false;
        }

        if (shield)
        {
            // The first step with shield set creates the shield object and shows its UI elements;
            // later steps reuse it.
            if (shieldObj == null)
            {
                shieldObj = ((Transform)Instantiate(shieldPrefab, this.transform.position, Quaternion.identity)).gameObject;

                for (var i = 0; i < shieldBarObjs.Length; i++)
                {
                    var barImage = GameObject.Find(shieldBarObjs[i]).GetComponent<Image>();
                    var barColor = barImage.color;
                    barColor.a = 1;
                    barImage.color = barColor;
                }
            }

            // Eases the bar toward ShieldControl.health, which starts at 1, so the bar fills from
            // wherever it was toward full.
            shieldBar.fillAmount = Mathf.Lerp(shieldBar.fillAmount, shieldObj.GetComponent<ShieldControl>().health, extraLerp);

            // Once the eased bar reaches 0, the shield object is destroyed, its UI is hidden and
            // the flag is cleared, which lets damage through to health again.
            if (shieldBar.fillAmount <= 0)
            {
                Destroy(shieldObj);

                for (var i = 0; i < shieldBarObjs.Length; i++)
                {
                    var barImage = GameObject.Find(shieldBarObjs[i]).GetComponent<Image>();
                    var barColor = barImage.color;
                    barColor.a = 0;
                    barImage.color = barColor;
                }

                shield = false;
            }
        }
        else
        {
            // With no shield, the bar is held at 0 and the shield UI stays hidden on every step.
            shieldBar.fillAmount = 0;

            for (var i = 0; i < shieldBarObjs.Length; i++)
            {
                var barImage = GameObject.Find(shieldBarObjs[i]).GetComponent<Image>();
                var barColor = barImage.color;
                barColor.a = 0;
                barImage.color = barColor;
            }
        }

        if (shieldObj != null) shieldObj.transform.position = this.transform.position;

        if (jetpack)
        {
            jetpackSprite.enabled = true;

            for (var i = 0; i < jetpackObjs.Length; i++)
            {
                var jetpackUiImage = GameObject.Find(jetpackObjs[i]).GetComponent<Image>();
                var jetpackUiColor = jetpackUiImage.color;
                jetpackUiColor.a = 1;
                jetpackUiImage.color = jetpackUiColor;
            }

            var jetpackPosition = this.transform.position;
            // Eases height toward jetpackPos by jetpackDamp each step, while gravity is switched
            // off so the body does not fall.
            jetpackPosition.y = Mathf.Lerp(this.transform.position.y, jetpackPos, jetpackDamp);
            this.transform.position = jetpackPosition;

            this.GetComponent<Rigidbody2D>().gravityScale = 0;

            jetpackParticles.enableEmission = true;

            // fillAmount is clamped to 0..1, so repeated subtraction lands exactly on 0; at 0.01
            // per step a full meter lasts 100 physics steps.
            jetpackImage.fillAmount -= jetpackLoseSpeed;

            if (jetpackImage.fillAmount == 0) jetpack = false;

            // isJPFiring is set before the coroutine starts and cleared at its end, so the jetpack
            // fires one shot per cycle of jetpackFireTime plus fireCircleTime.
            if (!isJPFiring)
            {
                isJPFiring = true;
                StartCoroutine(FireUsingJetpack());
            }
        }
        else
        {
            jetpackSprite.enabled = false;
            jetpackParticles.enableEmission = false;

            // Restores the gravity scale of 3 that the jetpack removed.
            this.GetComponent<Rigidbody2D>().gravityScale = 3;

            for (var i = 0; i < jetpackObjs.Length; i++)
            {
                var jetpackUiImage = GameObject.Find(jetpackObjs[i]).GetComponent<Image>();
                var jetpackUiColor = jetpackUiImage.color;
                jetpackUiColor.a = 0;
                jetpackUiImage.color = jetpackUiColor;
            }

            // Refills the jetpack meter while it is off, so each new activation starts full.
            jetpackImage.fillAmount = 1;
        }

        if (ghost)
        {
            var spriteRenderer = sprite.GetComponent<SpriteRenderer>();
            var ghostColor = spriteRenderer.color;
            // Half transparency marks the ghost state, and the layer change to myMasks[1] alters
            // what the body collides with.
            ghostColor.a = 0.5f;
            spriteRenderer.color = ghostColor;
            this.gameObject.layer = myMasks[1];

            for (var i = 0; i < ghostObjs.Length; i++)
            {
                var ghostUiImage = GameObject.Find(ghostObjs[i]).GetComponent<Image>();
                var ghostUiColor = ghostUiImage.color;
                ghostUiColor.a = 1;
                ghostUiImage.color = ghostUiColor;
            }

            // At 0.015 per step, a full meter reaches the clamp at 0 after 67 steps, and then
            // alpha and the normal layer are restored.
            ghostImage.fillAmount -= ghostSpeed;

            if (ghostImage.fillAmount == 0)
            {
                var solidColor = spriteRenderer.color;
                solidColor.a = 1;
                spriteRenderer.color = solidColor;
                this.gameObject.layer = myMasks[0];
                ghost = false;
            }
        }
        else
        {
            // Refills the ghost meter while it is off, so each new activation starts full.
            ghostImage.fillAmount = 1;

            for (var i = 0; i < ghostObjs.Length; i++)
            {
                var ghostUiImage = GameObject.Find(ghostObjs[i]).GetComponent<Image>();
                var ghostUiColor = ghostUiImage.color;
                ghostUiColor.a = 0;
                ghostUiImage.color = ghostUiColor;
            }
        }

        // Moves the shield again after the jetpack has changed the player's height, so the shield
        // matches the final position of this step.
        if (shieldObj != null) shieldObj.transform.position = this.transform.position;

    }

    public IEnumerator Fire()
    {
        // A call made while a cycle is still running does nothing.
        if (canFire)
        {
            canFire = false;
            fireCircle.SetActive(true);

            // The muzzle flash shows for fireCircleTime before the bullet appears, then fireTime
            // must pass before the next shot; with 0.1 and 0.25 a cycle takes 0.35 seconds.
            yield return new WaitForSeconds(fireCircleTime);

            fireCircle.SetActive(false);

            var bullet = (Transform)Instantiate(bulletPrefab, firePoint.position, Quaternion.identity);
            var bulletScale = bullet.localScale.x;
            // Multiplies the prefab's x scale by the sign of the facing, so bullets point the same
            // way as the player.
            bullet.localScale = new Vector3((sprite.localScale.x / Mathf.Abs(sprite.localScale.x)) * bulletScale, bullet.localScale.y, bullet.localScale.z);

            yield return new WaitForSeconds(fireTime);

            canFire = true;
        }
    }

    public IEnumerator FireUsingJetpack()
    {
        yield return new WaitForSeconds(jetpackFireTime);

        // Spawned at jetpackFirePoint, rotated -90 degrees on z and pushed straight down with a
        // force of jetpackBulletSpeed.
        var bullet = (Transform)Instantiate(jetpackBulletPrefab, jetpackFirePoint.position, Quaternion.Euler(0, 0, -90));
        bullet.GetComponent<Rigidbody2D>().AddForce(-Vector3.up * jetpackBulletSpeed);

        jetpackFirecircle.SetActive(true);

        yield return new WaitForSeconds(fireCircleTime);

        jetpackFirecircle.SetActive(false);

        isJPFiring = false;
    }

    public void OnCollisionEnter2D(Collision2D coll)
    {
        // While the shield is up the player takes no damage from collisions; the hit is left to
        // the shield object.
        if (!shield)
        {
            var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		
		   if(coll.gameObject.tag == "Enemy Bullet")
		   {
			        health -= coll.gameObject.GetComponent<BulletCollision>().dmg;
			
			        // Triggers the Hit animation only if base layer 0 is not already in the Hit
			        // state.
			        if(stateInfo.fullPathHash != hitStateHash)
				         animator.SetTrigger("Hit");
		    }
	   }
    }
}
