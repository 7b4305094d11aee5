/*
 * Colour swatch button. Awake hides its selection marker, Start finds the Garage on the object
 * named exactly "Garage(Clone)", and setColor passes this swatch's id to it. Select hides the lock
 * and shows or hides the marker, while Lock only shows the lock and leaves the marker as it is.
 */
using UnityEngine;

public class SetPartColor : MonoBehaviour {
    public tk2dSprite sprite;
    [HideInInspector]
    public int id;

    private Garage garage;
    private Color spriteColor; //culoarea sprite-ului
    private GameObject colorLocked;
    private GameObject colorSelected;

    void Awake()
    {
        colorLocked = transform.FindChild("color_locked").gameObject;
        colorSelected = transform.FindChild("color_selector").gameObject;
        colorSelected.SetActive(false);
    }

    void Start ()
    {
        spriteColor = sprite.color;
        garage = GameObject.Find("Garage(Clone)").GetComponent<Garage>();
    }

    void Update () {
	
	}

    public void setColor()
    {
        garage.setColor(id);
    }

    public void Select(bool select)
    {
        colorLocked.SetActive(false);
        colorSelected.SetActive(select);
    }

    public void Lock()
    {
        colorLocked.SetActive(true);
    }
}
