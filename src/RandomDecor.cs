/*
 * RandomSpawn rolls 0 to 100 inclusive and deactivates the object if the roll is above
 * spawnChance. With the default of 100 it always stays; with 0 it stays one time in 101.
 */
using UnityEngine;

public class RandomDecor : MonoBehaviour {
    public int randomRotation;
    public int spawnChance = 100;
    void Awake()
    {
    }
    void OnEnable()
    {
    }

    public void RandomSpawn()
    {
        int chance = UnityEngine.Random.Range(0, 101);
        if (chance > spawnChance)
        {
            this.gameObject.SetActive(false);
        }
    }
    void Update()
    {
    }
}
