/*
 * Removes its object after time seconds; with a positive skelForce it first tilts the object 90
 * degrees toward its facing and throws it up, forward and spinning.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DesroyTimer : MonoBehaviour 
{
	public float time;
	public float skelForce;

	public DesroyTimer()
	{
		time=2.0F;
		skelForce=20;
	}
	
	public virtual IEnumerator Start()
	{
		if(skelForce>0)
		{
			Vector3 angles=transform.eulerAngles;
			// A localScale.x of -1 gives -90, which mirrors the tilt.
			angles.z=90*transform.localScale.x;
			transform.eulerAngles=angles;
		}
		
		if(skelForce>0&&GetComponent<Rigidbody2D>())
		{
			GetComponent<Rigidbody2D>().AddForce(skelForce*Vector2.up+skelForce*0.6F*Vector2.right*transform.localScale.x);
			GetComponent<Rigidbody2D>().AddTorque(skelForce*0.2F*-transform.localScale.x);
		}
		
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}
