/*
 * Shows the splash scene for splashTime seconds, then loads the "Title Screen" scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[System.Serializable]
public class Splash : MonoBehaviour
{
    [Header("Miscellaneous")]
    public float splashTime = 5;

    /// <summary>
    /// Unity runs a Start that returns IEnumerator as a coroutine, so the wait does not block the
    /// frame.
    /// </summary>
    public IEnumerator Start()
    {
        yield return new WaitForSeconds(splashTime);
        Application.LoadLevel("Title Screen");
    }
}
