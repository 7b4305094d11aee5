/*
 * Each time it is enabled, the object starts fully opaque. Over one second it fades out along a
 * smoothstep curve while rising 2 units per second, and it deactivates itself once more than a
 * second has passed.
 */
using UnityEngine;

public class ScoreFade : MonoBehaviour
{
    private tk2dAlphaControl alpha;
    private float duration;
    private float targetDuration = 1f;
    private float speed = 2;

    void Awake()
    {
        alpha = GetComponent<tk2dAlphaControl>();
        alpha.initLists();
    }

    void OnEnable()
    {
        alpha.setAlpha(1);
        duration = 0;
    }

    void Update()
    {
        if(duration >targetDuration)
        {
            gameObject.SetActive(false);
        }
        alpha.setAlpha(Mathf.SmoothStep(1, 0, duration / targetDuration));
        transform.Translate(0, speed * Time.deltaTime, 0);

        duration+= Time.deltaTime;
    }
}
