/*
 * Slides an object in and fades it up while a watched text mesh keeps changing. Once the text has
 * stayed the same for hideTimeout seconds, it slides the object back and fades it out. After a
 * one-second start delay, Update resets the countdown on each text change and calls Show or Hide
 * every frame. Each of those uses its first call to record the starting position and mode, then
 * advances a SmoothStep tween on later frames. The showing and hiding flags make a switch in the
 * middle of a tween restart from the current position.
 */
using UnityEngine;

public class ShowHideObject : MonoBehaviour {

    public tk2dTextMesh stringValue;
    private string lastStringValue;
    private float lastChange;
    public float hideTimeout = 3f;
    /// <summary>
    /// For this first second, text changes are only recorded and never start the countdown.
    /// </summary>
    private float initDelay = 1f;

    public Vector3 targetPosition;

    private Vector3 startPosition;

    private bool showing;
    private bool hiding;

    private float stepDuration = 1f;
    private float showDuration = 0.3f;
    private float hideDuration = 1f;

    private tk2dAlphaControl alphaControl;
    private float animDuration;
    private Vector3 animStartPosition;
    private float animStartAlpha;

    void Awake () 
    {
	    startPosition = transform.localPosition;
        // The alpha control is added at runtime, and initLists runs before any setAlpha call.
        alphaControl = gameObject.AddComponent<tk2dAlphaControl>();
        alphaControl.initLists();
	}
	
	void Update () 
    {
        if (initDelay < 0)
        {
            if (!stringValue.text.Equals(lastStringValue))
            {
                lastChange = hideTimeout;
            }
            // Example: with hideTimeout 3, a change at time t keeps the object shown until t + 3
            // s, after which Hide runs each frame.
            lastChange -= Time.deltaTime;

            if (lastChange <= 0)
                Hide();
            else
                Show();

            lastStringValue = stringValue.text;
        }
        else
        {
            initDelay -= Time.deltaTime;

            lastStringValue = stringValue.text;
        }
    }

    void Hide()
    {
        // The tween ends only on an exact position match. SmoothStep clamps its fraction at 1, so
        // the last step lands exactly on startPosition.
        if (transform.localPosition != startPosition)
        {
            if (hiding)
            {
                animDuration += Time.deltaTime;
                transform.localPosition = new Vector3(Mathf.SmoothStep(animStartPosition.x, startPosition.x, animDuration / hideDuration), 
                                                      Mathf.SmoothStep(animStartPosition.y, startPosition.y, animDuration / hideDuration), 
                                                                       Mathf.SmoothStep(animStartPosition.z, startPosition.z, animDuration / hideDuration));
                alphaControl.setAlpha(1f - animDuration / hideDuration);
            }
            else
            {
                hiding = true;
                showing = false;
                animDuration = 0;
                animStartPosition = transform.localPosition;
            }
        }
    }

    void Show()
    {
        if (transform.localPosition != targetPosition)
        {
            if (showing)
            {
                animDuration += Time.deltaTime;
                transform.localPosition = new Vector3(Mathf.SmoothStep(animStartPosition.x, targetPosition.x, animDuration / showDuration),
                                                      Mathf.SmoothStep(animStartPosition.y, targetPosition.y, animDuration / showDuration),
                                                      Mathf.SmoothStep(animStartPosition.z, targetPosition.z, animDuration / showDuration));
                // Alpha rises to 1 over showDuration (0.3 s), faster than the 1 s hide, from 0 or from
                // where an interrupted hide left it.
                alphaControl.setAlpha(Mathf.Lerp(animStartAlpha, 1f, animDuration / showDuration));
            }
            else
            {
                showing = true;
                animStartAlpha = hiding ? alphaControl.GetAlpha() : 0f;
                hiding = false;
                animDuration = 0;
                animStartPosition = transform.localPosition;
            }
        }
    }
}
