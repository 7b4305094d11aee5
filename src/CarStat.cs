/*
 * Defines carStatController, a UIItem that only runs Init on Awake, and CarStat, a plain per-car
 * record of ownership, palette and rim choices, upgrade levels and colors.
 */
using UnityEngine;

public class carStatController : UIItem {
	
	void Awake()
	{
		Init();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

public class CarStat
{
    public int rimsSelected;
    public int palette1Selected;
    public int palette2Selected;
    public int palette3Selected;
    public int palette4Selected;
    public bool owned;
    public int upgradeSpeed;
    public int upgradeHandling;
    public int upgradeBraking;
    public Color colorBody;
    public Color colorBody2;
    public Color colorGlass;
    public Color colorRims;
}
