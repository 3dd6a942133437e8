/*
 * Absorbs enemy bullets for the player's shield, starting at 1 and losing the bullet's dmg divided
 * by 25 on each hit; PlayerControl eases the shield bar toward this value.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShieldControl : MonoBehaviour
{
    [HideInInspector]public float health = 1f;

    public void OnCollisionEnter2D(Collision2D hit)
    {
	   if(hit.gameObject.tag == "Enemy Bullet")
	   {
	       // A bullet with dmg 25 takes a full shield from 1 to 0.
	       health -= hit.gameObject.GetComponent<BulletCollision>().dmg/25;
	   }
    }
}
