/*
 * Scrolls the camera horizontally to keep its target within a dead zone of range.x on either side,
 * only while that zone stays inside minBorder and maxBorder.
 */
using UnityEngine;

[System.Serializable]
public class CameraFollow : MonoBehaviour 
{
	public Transform target;
	public Vector2 range;
	public float minBorder;
	public float maxBorder;
	public float offsetY;
	
	public virtual void Awake()
	{
		if(target==null&&GameObject.FindGameObjectsWithTag("Player").Length>0)
		{
			target=GameObject.FindGameObjectsWithTag("Player")[0].transform;
		}
	}
	
	public CameraFollow()
	{
		minBorder=-20.0F;
		maxBorder=20.0F;
		offsetY=2.0F;
	}
	
	public virtual void FixedUpdate()
	{
		if(target!=null)
		{
			// Example: with range.x 3 and maxBorder 20, a target at x 18 gives 21, which is past
			// the border, so the camera stops following.
			if(target.position.x-range.x>=minBorder)
			{
				if(target.position.x+range.x<=maxBorder)
				{
					if(target.position.x>transform.position.x+range.x)
					{
						transform.position=new Vector3(target.position.x-range.x, transform.position.y, transform.position.z);
					}
					else
					{
						if(target.position.x<transform.position.x-range.x)
						{
							transform.position=new Vector3(target.position.x+range.x, transform.position.y, transform.position.z);
						}
					}
				}
			}
		}
	}
}
