/*
 * A UIItem that looks up the Garage and overrides StartHiding to do nothing.
 */
using UnityEngine;

public class RimsController : UIItem
{
    Garage garage;

    void Awake()
    {
        garage = GameObject.Find("Garage(Clone)").GetComponent<Garage>();

        Init();
    }

    void Update()
    {

    }

    public override void StartHiding()
    {
    }
}
