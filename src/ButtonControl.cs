/*
 * Routes button presses to the player found at Awake by writing direction, jump and fire fields on
 * its PlayerControl component.
 */
using UnityEngine;

[System.Serializable]
public class ButtonControl : MonoBehaviour 
{
	GameObject player;
	
	public virtual void Awake()
	{
		if(GameObject.FindWithTag("Player")!=null)
		{
			// The lookup runs only here, so a player spawned after Awake is never picked up.
			player=GameObject.FindGameObjectsWithTag("Player")[0];
		}
	}
	
	public virtual void Move(float direction)
	{
		if(player!=null&&GameObject.FindWithTag("Player"))
		{
			player.GetComponent<PlayerControl>().dir=direction;
		}
	}
	
	public virtual void Stop(float currentDirection)
	{
		// Movement is cleared only if the released button's direction still matches, so releasing
		// left after pressing right keeps the player moving right.
		if(player!=null&&GameObject.FindWithTag("Player")&&player.GetComponent<PlayerControl>().dir==currentDirection)
		{
			player.GetComponent<PlayerControl>().dir=0;
		}
	}
	
	public virtual void Jump()
	{
		if(player!=null)
		{
			player.GetComponent<PlayerControl>().jump=true;
		}
	}
	
	public virtual void Fire()
	{
		if(player!=null&&GameObject.FindWithTag("Player"))
		{
			player.GetComponent<PlayerControl>().fire=true;
		}
	}
	
	public virtual void StopFire()
	{
		if(player!=null&&GameObject.FindWithTag("Player"))
		{
			player.GetComponent<PlayerControl>().fire=false;
		}
	}
}
