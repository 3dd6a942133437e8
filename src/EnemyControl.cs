/*
 * Runs one ground enemy: every physics step it re-finds the player, picks a walk direction, eases
 * horizontal velocity toward it, faces the sprite, and fires when close enough. While a player
 * exists, an airborne enemy that is already moving keeps its heading. Bullet hits lower health; at
 * zero the enemy adds its score to the EnemySpawner on Canvas, saves it, requests a new spawn,
 * leaves a skeleton and destroys itself. Firing is a coroutine gated by canFire, which Start first
 * sets after a short delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyControl : MonoBehaviour 
{
	public float walkSpeed;
	public float walkDamp;
	public Transform firePoint;
	public Transform bulletPrefab;
	public float bulletSpeed;
	public float fireTime;
	public float score;
	public float maxHealth;
	public float minRange;
	public float maxRange;
	public float fireRange;
	public float groundDist;
	public LayerMask groundLayer;
	public GameObject fireCircle;
	public float fireCircleTime;
	public Transform fireSound;
	public Transform skeleton;
	/// <summary>
	/// Starts at 1 in Awake and becomes maxHealth only 0.05 seconds into Start.
	/// </summary>
	float health;
	int dir;
	Transform sprite;
	Transform player;
	bool canFire;
	/// <summary>
	/// Distance inside which the enemy stops walking, rolled once between minRange and maxRange.
	/// </summary>
	float range;
	Animator animator;
	public bool isGrounded;
	bool canIFire;
	int hitStateHash;
	
	public EnemyControl()
	{
		walkSpeed=5.0F;
		walkDamp=0.1F;
		bulletSpeed=500;
		fireTime=0.5F;
		score=10;
		maxHealth=2.0F;
		minRange=1.5F;
		maxRange=4.0F;
		fireRange=5.0F;
		groundDist=0.5F;
		fireCircleTime=0.1F;
		dir=-1;
		// Compared with the animator's full path hash so that a Hit trigger is not set again while
		// the Hit state is playing.
		hitStateHash=Animator.StringToHash("Base Layer.Hit");
	}
	
	public virtual void Awake()
	{
		health=1.0F;
		sprite=transform.Find("Sprite");
		animator=sprite.gameObject.GetComponent<Animator>();
	}
	
	public virtual IEnumerator Start()
	{
		range=Random.Range(minRange,maxRange);
		
		if(GameObject.FindWithTag("Player")!=null)
		{
			player=GameObject.FindGameObjectsWithTag("Player")[0].transform;
			
			if(player!=null)
			{
				if(player.position.x>transform.position.x)
				{
					dir=1;
				}
				else
				{
					if(player.position.x<transform.position.x)
					{
						dir=-1;
					}
				}
			}
		}
		
		yield return new WaitForSeconds(0.05F);
		health=maxHealth;
		// Each enemy gets a speed between 75% and 100% of the inspector value, for example 3.75 to
		// 5 for a value of 5.
		walkSpeed=Random.Range(walkSpeed*0.75F,walkSpeed);
		yield return new WaitForSeconds(fireTime);
		canFire=true;
	}
	
	public virtual void FixedUpdate()
	{
		if(GameObject.FindWithTag("Player")!=null)
		{
			player=GameObject.FindGameObjectsWithTag("Player")[0].transform;
			
			if(player!=null)
			{
				if(Mathf.Abs(player.position.x-transform.position.x)>range)
				{
					if(dir==0)
					{
						if(player.position.x>transform.position.x)
						{
							dir=1;
						}
						else
						{
							if(player.position.x<transform.position.x)
							{
								dir=-1;
							}
						}
					}
					else
					{
						if(isGrounded)
						{
							if(player.position.x>transform.position.x)
							{
								dir=1;
							}
							else
							{
								if(player.position.x<transform.position.x)
								{
									dir=-1;
								}
							}
						}
					}
				}
				else
				{
					// Inside range a grounded enemy halts, while an airborne one keeps drifting
					// unless it is already stopped.
					if(isGrounded)
					{
						dir=0;
					}
					else
					{
						if(dir==0)
						{
							if(player==null)
							{
								dir=-1;
							}
							else
							{
								if(player.position.x>transform.position.x)
								{
									dir=1;
								}
								else
								{
									if(player.position.x<transform.position.x)
									{
										dir=-1;
									}
								}
							}
						}
					}
				}
			}
			else
			{
				dir=-1;
			}
		}
		else
		{
			dir=0;
		}
		
		// The Lerp by walkDamp closes part of the gap each step: with walkDamp 0.1, velocity 0 and
		// target 5, x becomes 0.5, and vertical velocity is kept.
		float velocityX = Mathf.Lerp(GetComponent<Rigidbody2D>().velocity.x, walkSpeed*dir, walkDamp);
		GetComponent<Rigidbody2D>().velocity=new Vector2(velocityX, GetComponent<Rigidbody2D>().velocity.y);
		
		if(Physics2D.Raycast(transform.position, -transform.up, groundDist, groundLayer))
		{
			isGrounded=true;
		}
		else
		{
			isGrounded=false;
		}
		
		if(dir!=0)
		{
			float facingX = dir*Mathf.Abs(sprite.localScale.x);
			sprite.localScale=new Vector3( facingX, sprite.localScale.y, sprite.localScale.z);
			
			if(isGrounded)
			{
				animator.SetBool("Run",true);
			}
			else
			{
				animator.SetBool("Run",false);
			}
		}
		else
		{
			animator.SetBool("Run",false);
			
			if(player!=null)
			{
				if(player.position.x>transform.position.x)
				{
					float rightScaleX = Mathf.Abs(sprite.localScale.x);
					sprite.localScale=new Vector3( rightScaleX, sprite.localScale.y, sprite.localScale.z);
				}
				
				if(player.position.x<transform.position.x)
				{
					float leftScaleX = -Mathf.Abs(sprite.localScale.x);
					sprite.localScale=new Vector3( leftScaleX, sprite.localScale.y, sprite.localScale.z);
				}
			}
		}
		
		if(health<=0)
		{
			// The score is added as a float and then truncated to int; adding 10 to 35 stores 45
			// in both EnemySpawner and PlayerPrefs.
			GameObject.Find("Canvas").GetComponent<EnemySpawner>().score=(int)(GameObject.Find("Canvas").GetComponent<EnemySpawner>().score+score);
			PlayerPrefs.SetInt("Score",GameObject.Find("Canvas").GetComponent<EnemySpawner>().score);
			GameObject.Find("Canvas").GetComponent<EnemySpawner>().Spawn();
			Transform newSkeleton=(Transform)Instantiate(skeleton,transform.position,Quaternion.identity);
			// The skeleton faces opposite to the sprite's sign: a sprite with scale.x 2 gives -1.
			float skeletonScaleX = -sprite.localScale.x/Mathf.Abs(sprite.localScale.x);
			newSkeleton.localScale=new Vector3( skeletonScaleX, newSkeleton.localScale.y, newSkeleton.localScale.z);
			Destroy(gameObject);
			// Destroy waits for the end of the frame: a second physics step in it must not count the kill again.
			enabled=false;
		}
		
		if(player!=null)
		{
			if(Mathf.Abs(transform.position.x-player.position.x)<=fireRange)
			{
				canIFire=true;
			}
			else
			{
				canIFire=false;
			}
		}
		else
		{
			canIFire=false;
		}
		
		if(canIFire)
		{
			// A coroutine starts on each step in range, but Fire does nothing unless canFire is
			// set, so at most one shot runs per cooldown.
			StartCoroutine(Fire());
		}
	}
	
	public virtual void OnCollisionEnter2D(Collision2D coll)
	{
		AnimatorStateInfo state=animator.GetCurrentAnimatorStateInfo(0);
		
		if(coll.gameObject.tag=="Bullet")
		{
			// Health drops by the bullet's dmg, for example 2 - 1 = 1 with the defaults.
			health-=coll.gameObject.GetComponent<BulletCollision>().dmg;
			if(state.fullPathHash!=hitStateHash)
			{
				animator.SetTrigger("Hit");
			}
		}
	}
	
	public virtual void OnTriggerEnter2D(Collider2D coll)
	{
		AnimatorStateInfo state=animator.GetCurrentAnimatorStateInfo(0);
		
		if(coll.gameObject.tag=="Bullet")
		{
			health-=coll.gameObject.GetComponent<BulletCollision>().dmg;
			if(state.fullPathHash!=hitStateHash)
			{
				animator.SetTrigger("Hit");
			}
		}
	}
	
	public virtual IEnumerator Fire()
	{
		if(canFire)
		{
			canFire=false;
			Transform bullet=(Transform)Instantiate(bulletPrefab,firePoint.position,Quaternion.identity);
			float bulletScale=bullet.localScale.x;
			// sprite.localScale.x carries both facing and size into the force, so a scale of -2
			// pushes left at twice bulletSpeed.
			bullet.GetComponent<Rigidbody2D>().AddForce(transform.right*sprite.localScale.x*bulletSpeed);
			// The bullet keeps its prefab size but takes the sprite's sign: a prefab of 0.5 and a
			// sprite of -2 give -0.5.
			float scale=sprite.localScale.x/Mathf.Abs(sprite.localScale.x)*bulletScale;
			bullet.localScale=new Vector3( scale, bullet.localScale.y, bullet.localScale.z);
			fireCircle.SetActive(true);
			Instantiate(fireSound,transform.position,Quaternion.identity);
			yield return new WaitForSeconds(fireCircleTime);
			fireCircle.SetActive(false);
			// The total cooldown is fireTime: fireCircleTime of flash and then the rest, for
			// example 0.1 + 0.4 for 0.5.
			yield return new WaitForSeconds(fireTime-fireCircleTime);
			canFire=true;
		}
	}
}
