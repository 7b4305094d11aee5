/*
 * Lays out the scenery of one road segment. SetBiome turns on the objects for the chosen left and
 * right biomes, and on disable DeactivateBiomes turns the same ones off, leaving the segment as
 * plain road. On that side, a CROSSING biome also swaps the plain road for its crossing version,
 * and deactivation swaps it back. Update disables the segment once it falls more than
 * game.segmentLength behind the camera in z, which triggers that cleanup.
 */
using UnityEngine;

public class Segment : MonoBehaviour {
    [HideInInspector]
    public Game game;
    
    /// <summary>
    /// These are kept so that OnDisable knows which objects SetBiome turned on.
    /// </summary>
    private Biome leftBiome;
    private Biome rightBiome;

    public GameObject objRoadLeft;
    public GameObject objRoadRight;
    public GameObject objRoadCrossingLeft;
    public GameObject objRoadCrossingRight;
    public GameObject objHillLeft;
    public GameObject objHillRight;
    public GameObject objMeadowLeft;
    public GameObject objMeadowRight;
    public GameObject objMeadowToHillLeft;
    public GameObject objMeadowToHillRight;
    public GameObject objHillToMeadowLeft;
    public GameObject objHillToMeadowRight;
    public GameObject objHouseLeft;
    public GameObject objHouseRight;
    public GameObject objCrossingLeft;
    public GameObject objCrossingRight;
    public GameObject objRiverLeft;
    public GameObject objRiverRight;

    void Awake()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        DeactivateBiomes();
    }

    void Update()
    {
        // game must be set before the first Update. With the camera at z 100 and segmentLength 20,
        // any segment below z 80 is disabled.
        if (transform.position.z < game.cameraTransform.position.z - game.segmentLength)
        {
            gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// This only turns objects on. DeactivateBiomes clears just the pair from the latest call, so
    /// each call is meant to follow a disable.
    /// </summary>
    public void SetBiome(Biome left,Biome right)
    {
        leftBiome = left;
        rightBiome = right;

        switch (leftBiome)
        {
            case Biome.MEADOW:
                objMeadowLeft.SetActive(true);
                break;
            case Biome.HILL:
                objHillLeft.SetActive(true);
                break;
            case Biome.HILL_TO_MEADOW:
                objHillToMeadowLeft.SetActive(true);
                break;
            case Biome.MEADOW_TO_HILL:
                objMeadowToHillLeft.SetActive(true);
                break;
            case Biome.HOUSE:
                objHouseLeft.SetActive(true);
                break;
            case Biome.CROSSING:
                objCrossingLeft.SetActive(true);
                // The plain road on this side is swapped for objRoadCrossingLeft; DeactivateBiomes
                // swaps it back.
                objRoadLeft.SetActive(false);
                objRoadCrossingLeft.SetActive(true);
                break;
            case Biome.RIVER:
                objRiverLeft.SetActive(true);
                break;
        }

        switch (rightBiome)
        {
            case Biome.MEADOW:
                objMeadowRight.SetActive(true);
                break;
            case Biome.HILL:
                objHillRight.SetActive(true);
                break;
            case Biome.MEADOW_TO_HILL:
                objMeadowToHillRight.SetActive(true);
                break;
            case Biome.HILL_TO_MEADOW:
                objHillToMeadowRight.SetActive(true);
                break;
            case Biome.HOUSE:
                objHouseRight.SetActive(true);
                break;
            case Biome.CROSSING:
                objCrossingRight.SetActive(true);
                objRoadRight.SetActive(false);
                objRoadCrossingRight.SetActive(true);
                break;
            case Biome.RIVER:
                objRiverRight.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Mirrors SetBiome case by case. If SetBiome was never called, both fields hold the enum's
    /// default value, and that case's objects are turned off.
    /// </summary>
    private void DeactivateBiomes() {
        switch (leftBiome)
        {
            case Biome.MEADOW:
                objMeadowLeft.SetActive(false);
                break;
            case Biome.HILL:
                objHillLeft.SetActive(false);
                break;
            case Biome.HILL_TO_MEADOW:
                objHillToMeadowLeft.SetActive(false);
                break;
            case Biome.MEADOW_TO_HILL:
                objMeadowToHillLeft.SetActive(false);
                break;
            case Biome.HOUSE:
                objHouseLeft.SetActive(false);
                break;
            case Biome.CROSSING:
                objCrossingLeft.SetActive(false);
                objRoadLeft.SetActive(true);
                objRoadCrossingLeft.SetActive(false);                
                break;
            case Biome.RIVER:
                objRiverLeft.SetActive(false);
                break;
        }

        switch (rightBiome)
        {
            case Biome.MEADOW:
                objMeadowRight.SetActive(false);
                break;
            case Biome.HILL:
                objHillRight.SetActive(false);
                break;
            case Biome.HILL_TO_MEADOW:
                objHillToMeadowRight.SetActive(false);
                break;
            case Biome.MEADOW_TO_HILL:
                objMeadowToHillRight.SetActive(false);
                break;
            case Biome.HOUSE:
                objHouseRight.SetActive(false);
                break;
            case Biome.CROSSING:
                objCrossingRight.SetActive(false);
                objRoadRight.SetActive(true);
                objRoadCrossingRight.SetActive(false);
                break;
            case Biome.RIVER:
                objRiverRight.SetActive(false);
                break;
        }
    }
}
