// Stand-in for the Unity engine's plain components and assets: Camera, AudioSource, AudioClip,
// Animation, TrailRenderer, Renderer, MeshRenderer, Material and Texture. They keep their state;
// nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float fieldOfView = 60f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.Active<Camera>().Find(c => c.gameObject.tag == "MainCamera");
            }
        }

        /// <summary>A plain perspective projection: pixels from the bottom left, z the depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height / 2f / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(Screen.width / 2f + p.x / p.z * focal, Screen.height / 2f + p.y / p.z * focal, p.z);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying;
        public AudioClip lastOneShot;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot, float volumeScale) => lastOneShot = oneShot;
    }

    public class Animation : Component
    {
        public void Play() { }
    }

    public class TrailRenderer : Component
    {
        public void Clear() { }
    }

    public class Texture : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { }

        public Material(Material source)
        {
            color = source.color;
            foreach (var t in source.textures) textures[t.Key] = t.Value;
        }

        public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        bool ownMaterial;

        /// <summary>Reading it gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }
}
