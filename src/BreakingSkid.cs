/*
 * Decides whether a skid trail should be live by watching the object's position. Once the object
 * has stayed still for more than 0.3 seconds, the trail is marked inactive. When the trail turns
 * active again, its old points are cleared, so the new mark starts fresh.
 */
using UnityEngine;

public class BreakingSkid : MonoBehaviour {

    private TrailRenderer trailRenderer;
    [HideInInspector]
    public bool activeTrail = false;
    bool lastActivity = false;
    Vector3 lastPosition;

    float inactiveDuration = 0;

    void Awake()
    {
        trailRenderer = GetComponent<TrailRenderer>();

    }

    void OnEnable()
    {
        lastPosition = transform.position;
    }

    void Update()
    {
        if (transform.position == lastPosition)
        {
            inactiveDuration += Time.deltaTime;
        }
        else
        {
            inactiveDuration = 0;
        }

        if (inactiveDuration > 0.3f)
        {
            activeTrail = false;
        }
        else
        {
            activeTrail = true;
        }

        if (lastActivity == false && activeTrail == true)
        {
            ResetTrail();
        }

        lastPosition = transform.position;
        lastActivity = activeTrail;
    }

    public void Activate()
    {
        // With the still time reset, the next Update reports the trail active even if the object
        // has not moved yet.
        inactiveDuration = 0;        
    }

    void ResetTrail()
    {
        trailRenderer.Clear();
    }
}
