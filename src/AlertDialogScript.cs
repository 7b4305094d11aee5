/*
 * Shows a dialog that returns to full opacity and replays its animation on every enable.
 * CloseWindow fades it out over 0.2 seconds and then deactivates it.
 */
using UnityEngine;
using System.Collections;

public class AlertDialogScript : MonoBehaviour
{
    public tk2dTextMesh[] alertText;
    tk2dAlphaControl alphaControl;
    Animation anim;

    private void Awake()
    {
        alphaControl = gameObject.AddComponent<tk2dAlphaControl>();
        alphaControl.initLists();

        anim = GetComponent<Animation>();
    }

    void OnEnable()
    {
        alphaControl.setAlpha(1);
        anim.Play();
    }

	void Update () 
    {
	
	}

    public void CloseWindow()
    {
        StartCoroutine(Hide(0.2f));
    }

    IEnumerator Hide(float time)
    {
        StartCoroutine(alphaControl.Fade(1, 0, time));
        // Waits as long as the fade, so the object is deactivated only after it has turned fully
        // transparent.
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
