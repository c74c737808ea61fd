/*
 * Waits three seconds, fades the screen to cover, and only after the fade completes loads the
 * scene at build index 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class MoveToGameScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(go());
	}
	
    private IEnumerator go()
    {
        yield return new WaitForSeconds(3);
        ScreenFader Sf = FindObjectOfType<ScreenFader>();

        Sf.StartFadeIn();

        while (!Sf.FadingInDone)
        {
            yield return null;
        }
        SceneManager.LoadScene(1);
    }
}
