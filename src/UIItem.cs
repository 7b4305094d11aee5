/*
 * Base for sliding UI panels. Init records the current local position as the hidden start and
 * gives showPosition the same z. The Show, Hide and ForceHide coroutines tween x and y toward
 * showPosition or startPosition, calling the StartShowing or StartHiding hook first. The animating
 * flag is shared: Show and Hide do nothing while it is set, and ForceHide clears it to cut a
 * running tween short. Init must run before any tween, because it fills in startPosition.
 */
using System.Collections;
using UnityEngine;

public abstract class UIItem : MonoBehaviour
{
    public Vector3 showPosition;

    [HideInInspector]
    public Vector3 startPosition;

    [HideInInspector]
    public Vector3 targetPosition;

    [HideInInspector]
    public bool animating = false;

    [HideInInspector]
    public bool isShowed;

    [HideInInspector]
    public float showDuration = 0.3f;

    [HideInInspector]
    public float hideDuration = 0.3f;

    public void Init()
    {
        startPosition = transform.localPosition;
        showPosition.z = transform.localPosition.z;
        showDuration = 0.3F;
        hideDuration = 0.3f;
    }

    public void Init(float showDur, float hideDur)
    {
        startPosition = transform.localPosition;
        showPosition.z = transform.localPosition.z;
        showDuration = showDur;
        hideDuration = hideDur;
    }

    public IEnumerator Show()
    {
        if (!animating)
        {
            StartShowing();
            animating = true;

            float duration = 0f;
            // Each step applies SmoothStep from the current position with a growing fraction, so
            // the panel eases in and arrives once the fraction reaches 1. With the default 0.3 s,
            // that takes about 18 steps of 0.017 s.
            while (animating && transform.localPosition != showPosition)
            {
                transform.localPosition = new Vector3(Mathf.SmoothStep(transform.localPosition.x, showPosition.x, duration / showDuration),
                    Mathf.SmoothStep(transform.localPosition.y, showPosition.y, duration / showDuration), transform.localPosition.z);

                yield return new WaitForSeconds(0.017f);
                duration += 0.017f;
            }

            animating = false;
            isShowed = true;
        }
    }

    public IEnumerator Hide()
    {
        if (!animating)
        {
            StartHiding();
            animating = true;

            float duration = 0f;
            while (animating && transform.localPosition != startPosition)
            {
                transform.localPosition = new Vector3(Mathf.SmoothStep(transform.localPosition.x, startPosition.x, duration / hideDuration),
                    Mathf.SmoothStep(transform.localPosition.y, startPosition.y, duration / hideDuration), transform.localPosition.z);

                yield return new WaitForSeconds(0.017f);
                duration += 0.017f;
            }

            animating = false;
            isShowed = false;
        }
    }

    /// <summary>
    /// Runs even while animating; clearing animating ends a running Show or Hide at its next step.
    /// </summary>
    public IEnumerator ForceHide()
    {
        animating = false;
        StartHiding();

        float duration = 0f;
        // Steps every 0.03 s instead of 0.017 s, so a 0.3 s hide takes about 10 steps.
        while (transform.localPosition != startPosition)
        {
            transform.localPosition = new Vector3(Mathf.SmoothStep(transform.localPosition.x, startPosition.x, duration / hideDuration),
                Mathf.SmoothStep(transform.localPosition.y, startPosition.y, duration / hideDuration), transform.localPosition.z);

            yield return new WaitForSeconds(0.03f);
            duration += 0.03f;
        }

        isShowed = false;
    }

    public virtual void StartHiding()
    {

    }

    public virtual void StartShowing()
    {

    }
}
