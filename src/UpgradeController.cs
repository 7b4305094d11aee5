/*
 * Shows and buys upgrades for the selected car in three categories, each capped at 20 levels.
 * Every frame, each progress bar's x scale grows at 5 units per second until it reaches its share
 * of the background bar's width, as set by SetUpgradeValues. Showing or hiding this panel also
 * shows or hides the linked stats panel through the UIItem hooks. Each upgrade method asks the
 * garage to buy one level and counts it only on success. It then saves the level to PlayerPrefs
 * and the shared car list and refreshes prices.
 */
using UnityEngine;

public class UpgradeController : UIItem
{
    Garage garage;

    public UIItem statsController;

    int speed;
    int handling;
    int braking;

    int MAX_UPGRADE = 20;
    float animSpeed = 5f;

    public tk2dSprite upgradeBg;
    public tk2dSprite speedProgress;
    public tk2dSprite handlingProgress;
    public tk2dSprite brakingProgress;

    void Awake()
    {

        garage = GameObject.Find("Garage(Clone)").GetComponent<Garage>();
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateProgressScales();
    }

    public void SetUpgradeValues(int _speed, int _handling, int _braking)
    {
        speed = _speed;
        handling = _handling;
        braking = _braking;
    }

    void UpdateProgressScales()
    {
        // Example: with a background x scale of 10, a speed of 5 gives a target of 10 / 20 × 5 =
        // 2.5.
        float speedTargetScale = (upgradeBg.scale.x / MAX_UPGRADE) * speed;
        float handlingTargetScale = (upgradeBg.scale.x / MAX_UPGRADE) * handling;
        float brakingTargetScale = (upgradeBg.scale.x / MAX_UPGRADE) * braking;

        // Bars only grow. A bar above its target is pushed up a step and then clamped down to the
        // target, so a lower value snaps instantly.
        if (speedProgress.scale.x != speedTargetScale)
        {
            speedProgress.scale = new Vector2(speedProgress.scale.x + Time.deltaTime * animSpeed, speedProgress.scale.y);

            if (speedProgress.scale.x > speedTargetScale)
            {
                speedProgress.scale = new Vector2(speedTargetScale, speedProgress.scale.y);
            }
        }

        if (handlingProgress.scale.x != handlingTargetScale)
        {
            handlingProgress.scale = new Vector2(handlingProgress.scale.x + Time.deltaTime * animSpeed, handlingProgress.scale.y);

            if (handlingProgress.scale.x > handlingTargetScale)
            {
                handlingProgress.scale = new Vector2(handlingTargetScale, handlingProgress.scale.y);
            }
        }

        if (brakingProgress.scale.x != brakingTargetScale)
        {
            brakingProgress.scale = new Vector2(brakingProgress.scale.x + Time.deltaTime * animSpeed, brakingProgress.scale.y);

            if (brakingProgress.scale.x > brakingTargetScale)
            {
                brakingProgress.scale = new Vector2(brakingTargetScale, brakingProgress.scale.y);
            }
        }
    }

    public override void StartHiding()
    {
        StartCoroutine(statsController.Hide());
    }

    public override void StartShowing()
    {
        StartCoroutine(statsController.Show());
    }

    public void UpgradeSpeed()
    {
        if (speed < MAX_UPGRADE)
        {
            // Upgrade is called with 0 here, and with 1 and 2 for handling and braking. The level
            // is saved even when the purchase fails, which stores the unchanged value.
            if (GameController.i.garageScript.Upgrade(0))
                speed++;
            // The key embeds the selected car index, for example playerCars[2].upgradeSpeed.
            PlayerPrefs.SetInt("playerCars[" + GameController.i.garageScript.carSelected + "].upgradeSpeed", speed);
            GameController.i.playerCars[GameController.i.garageScript.carSelected].upgradeSpeed = speed;
            GameController.i.garageScript.UpdatePrices();
        }

        Debug.Log("UpgradeSpeed() " + speed);
    }

    public void UpgradeHandling()
    {
        if (handling < MAX_UPGRADE)
        {
            if (GameController.i.garageScript.Upgrade(1))
                handling++;
            PlayerPrefs.SetInt("playerCars[" + GameController.i.garageScript.carSelected + "].upgradeHandling", handling);
            GameController.i.playerCars[GameController.i.garageScript.carSelected].upgradeHandling = handling;
            GameController.i.garageScript.UpdatePrices();
        }
    }

    public void UpgradeBraking()
    {
        if (braking < MAX_UPGRADE)
        {
            if (GameController.i.garageScript.Upgrade(2))
                braking++;
            PlayerPrefs.SetInt("playerCars[" + GameController.i.garageScript.carSelected + "].upgradeBraking", braking);
            GameController.i.playerCars[GameController.i.garageScript.carSelected].upgradeBraking = braking;
            GameController.i.garageScript.UpdatePrices();
        }
    }
}
