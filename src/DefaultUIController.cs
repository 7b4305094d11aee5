using UnityEngine;

/// <summary>
/// Panel with only the base show/hide behaviour.
/// </summary>
public class DefaultUIController : UIItem {

    void Awake()
    {

        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
