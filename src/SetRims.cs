/*
 * Rim choice button. setColor applies rim set id through the Garage when
 * GameController.i.rimsOwned marks it as owned, and otherwise starts a purchase through the garage
 * script. Select shows the chosen button at full alpha and scale and the others at half alpha and
 * 90% scale.
 */
using UnityEngine;

public class SetRims : MonoBehaviour {
    public int id;

    private Garage garage;
    private tk2dSprite sprite;
    private tk2dSprite spriteLock;

    void Awake()
    {
        sprite = transform.GetChild(0).gameObject.GetComponent<tk2dSprite>();
        spriteLock = transform.GetChild(1).gameObject.GetComponent<tk2dSprite>();
        // The lock icon (child 1) is offset by 0.25 in x, -0.25 in y and -0.1 in z from where it
        // was placed.
        spriteLock.transform.Translate(0.25f, -0.25f, -0.1f);
    }

	void Start () {
        garage = GameObject.Find("Garage(Clone)").GetComponent<Garage>();
	}
	
    public void setColor()
    {
        // rimsOwned is zero-based while id starts at 1, so id 1 reads index 0.
        if(GameController.i.rimsOwned[id-1])
        {
            garage.setRims(id);
        }
        else
        {
            GameController.i.garageScript.BuyRims(id);
        }
        
    }

    public void Select(bool select)
    {
        Color color = sprite.color;
        if(select)
        {
            color.a = 1;
            sprite.scale = Vector3.one*1f;
        }
        else
        {
            color.a = 0.5f;
            sprite.scale = Vector3.one*0.9f;
        }
        sprite.color = color;

        // The lock shows for any rim set not owned, whether it is selected or not.
        if(GameController.i.rimsOwned[id-1])
        {
            spriteLock.gameObject.SetActive(false);
        }
        else
        {
            spriteLock.gameObject.SetActive(true);
        }
    }
}
