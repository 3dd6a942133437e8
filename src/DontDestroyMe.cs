/*
 * Keeps its object alive across scene loads from Awake onward.
 */
using UnityEngine;

[System.Serializable]
public class DontDestroyMe : MonoBehaviour 
{
	public virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
