/*
 * Re-randomizes child decorations each time the object is enabled. On the first enable it collects
 * the RandomDecor components of its children. On that enable and every later one, it reactivates
 * each collected decoration and calls its RandomSpawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecorHandler : MonoBehaviour
{
    bool init = false;
    List<RandomDecor> decorList = new List<RandomDecor>();
    
    void Awake()
    {

    }

    void InitComponents()
    {
        // Scans only direct children, so RandomDecor components deeper in the hierarchy are never
        // collected.
        foreach (Transform obj in transform)
        {
            if (obj.gameObject.GetComponent<RandomDecor>())
            {
                decorList.Add(obj.gameObject.GetComponent<RandomDecor>());
            }
        }
    }


    void OnEnable()
    {
        if (!init)
        {
            InitComponents();
            init = true;
        }

        if (decorList != null)
        {
            
            for (int i = 0; i < decorList.Count; i++)
            {
                decorList[i].gameObject.SetActive(true);
                decorList[i].RandomSpawn();
                
            }
        }
    }
}
