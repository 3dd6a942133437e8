/*
 * Moves a projectile and handles its hits: on start it may spawn a fire sound and push its 2D body
 * along local right, and each physics step it adds more force while canSpeed is set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BulletCollision : MonoBehaviour 
{
	public float dmg;
	public float speed;
	public float acceleration;
	public bool canSpeed;
	public Transform fireSound;
	public Transform explosionPrefab;
	public ParticleSystem particles;
	public bool exp;
	public float destroyTime;
	
	public BulletCollision()
	{
		dmg=1.0F;
		speed=500;
		acceleration=10.0F;
		destroyTime=0.7F;
	}
	
	public virtual IEnumerator Start()
	{
		if(fireSound)
		{
			Instantiate(fireSound,transform.position,Quaternion.identity);
		}
		if(canSpeed)
		{
			// The sign of localScale.x sets the direction, so a bullet mirrored to -1 is pushed
			// left.
			GetComponent<Rigidbody2D>().AddForce(transform.right*transform.localScale.x*speed);
		}
		
		if(exp)
		{
			// With exp set, collisions never destroy the bullet; instead its collider turns off
			// after destroyTime seconds, 0.7 by default.
			yield return new WaitForSeconds(destroyTime);
			GetComponent<Collider2D>().enabled=false;
		}
	}
	
	public virtual void FixedUpdate()
	{
		if(canSpeed&&acceleration!=0)
		{
			GetComponent<Rigidbody2D>().AddForce(transform.right*transform.localScale.x*acceleration);
		}
	}
	
	public virtual void OnCollisionEnter2D(Collision2D coll)
	{
		if(explosionPrefab)
		{
			Instantiate(explosionPrefab,transform.position,Quaternion.identity);
		}
		if(particles)
		{
			// Unparenting keeps the particles alive after Destroy removes the bullet, and turning
			// off emission and looping lets them finish.
			particles.transform.parent=null;
			particles.enableEmission=false;
			particles.loop=false;
		}
		if(!exp)
		{
			Destroy(gameObject);
		}
	}
}
