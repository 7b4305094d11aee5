/*
 * Drives the car model shown in the garage. Awake collects every direct child whose name contains
 * "wheel_set", hides them all, and then shows only the set matching the rims id saved for the
 * selected car. SetPartColor tints the body, second body, glass or rims. It copies the colour into
 * GameController.i.playerCars for the selected car and saves the game, so each change is stored at
 * once. Rim colour goes to every wheel set, hidden ones included, so a set chosen later already
 * carries it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCar : MonoBehaviour {
    public int price;
    public int defaultSpeed;
    public int defaultHandling;
    public int defaultBraking;
    public int maxSpeed;
    public int maxHandling;
    public int maxBraking;
    public Renderer carBody;
    public Renderer carBody2;
    public Renderer carGlass;
    public Renderer[] carRims;    
    public List<Transform> wheelSet;
    private Color bodyColor;
    private Color body2Color;
    private Color glassColor;
    [HideInInspector]
    public Color rimsColor;
    private int rimSetId = -1;

	void Awake () {
        InitWheelSets();
    }
	void Start () {
        
	}
	
	void Update () {
	}

    private void InitWheelSets()
    {
        // The list is rebuilt here, replacing whatever the Inspector assigned.
        wheelSet = new List<Transform>();
        carRims = new Renderer[4];

        // Only direct children are scanned. Each matching set starts hidden so SetRims can turn
        // exactly one on.
        foreach (Transform wheel in transform)
        {
            if(wheel.name.Contains("wheel_set"))
            {
                wheelSet.Add(wheel);
                wheel.gameObject.SetActive(false);
            }
        }
        // GameController.i and its garageScript must already be set up when this Awake runs.
        SetRims(GameController.i.playerCars[GameController.i.garageScript.carSelected].rimsSelected);
    }

    public void SetRims(int id)
    {
        // All sets are hidden first, then the first one named exactly "wheel_set_" + id is shown.
        // With id 2 that is "wheel_set_2"; an id with no matching set leaves no wheels visible.
        rimSetId = id;
        for (int i = 0; i < wheelSet.Count; i++)
        {
            wheelSet[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < wheelSet.Count; i++)
        {
            if (wheelSet[i].name.Equals("wheel_set_" + id))
            {
                wheelSet[i].gameObject.SetActive(true);
                break;
            }
        }
    }

    public void SetPartColor(CarPart part,Color _color)
    {
        if (part == CarPart.BODY)
        {
            bodyColor = _color;

            // Renderer.material gives this renderer its own material instance, so the tint changes
            // only this car.
            Material mat = carBody.material;
            mat.color=_color;
            carBody.material = mat;

            GameController.i.playerCars[GameController.i.garageScript.carSelected].colorBody = _color;
        }
        else if (part == CarPart.BODY2)
        {
            body2Color = _color;

            Material mat = carBody2.material;
            mat.color = _color;
            carBody2.material = mat;

            GameController.i.playerCars[GameController.i.garageScript.carSelected].colorBody2 = _color;
        }
        else if (part == CarPart.GLASS)
        {
            glassColor = _color;

            Material mat = carGlass.material;
            mat.color = _color;
            carGlass.material = mat;

            GameController.i.playerCars[GameController.i.garageScript.carSelected].colorGlass = _color;
        }
        else if (part == CarPart.RIMS)
        {
            rimsColor = _color;
            UpdateRimsColor();

            GameController.i.playerCars[GameController.i.garageScript.carSelected].colorRims = _color;
        }

        // The save runs after every call, even when part matches none of the branches.
        GameController.i.SaveGame();
    }

    public void UpdateRimsColor()
    {
        for (int i = 0; i < wheelSet.Count; i++)
        {
            foreach (Transform rim in wheelSet[i])
            {
                // Each direct child of a wheel set must have a Renderer.
                Renderer rimRenderer = rim.gameObject.GetComponent<Renderer>();
                Material rimMat = rimRenderer.material;
                rimMat.color = rimsColor;
                rim.gameObject.GetComponent<Renderer>().material = rimMat;
            }
        }
    }
}
