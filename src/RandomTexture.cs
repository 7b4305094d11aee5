/*
 * Each time the object is enabled, its renderer's own material gets a random entry from texture as
 * _MainTex. Awake uses this object's Renderer when none is assigned.
 */
using UnityEngine;

public class RandomTexture : MonoBehaviour {
    public Texture[] texture;
    public Renderer renderer;

    private Material material;

	void Awake () {
        if (renderer == null)
        {
            renderer = GetComponent<Renderer>();
        }

        material = renderer.material;
    }

    void OnEnable()
    {
        material.SetTexture("_MainTex", texture[UnityEngine.Random.Range(0, texture.Length)]);
        renderer.material = material;
    }
    void Update()
    {

    }
}
