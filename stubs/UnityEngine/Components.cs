// Part of the plain stand-in for the Unity engine (assets and plain components: Sprite, textures, audio, camera, canvas, collider).
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool m_IsPlaying;
        private float m_EndTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool playOnAwake { get; set; } = true;

        // No sound is made; a clip plays for its length on the unscaled clock (a looping one until Stop),
        // and so does a one-shot clip.
        public bool isPlaying
        {
            get { return m_IsPlaying && isActiveAndEnabled && (loop || Time.s_UnscaledTime < m_EndTime); }
        }

        public void Play()
        {
            m_IsPlaying = clip != null;
            m_EndTime = Time.s_UnscaledTime + (clip != null ? clip.length : 0f);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                float end = isPlaying ? m_EndTime : 0f;
                m_IsPlaying = true;
                m_EndTime = Math.Max(end, Time.s_UnscaledTime + clip.length);
            }
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        /// <summary>
        /// The same as Stop here; Unity keeps the play position so that UnPause can resume.
        /// </summary>
        public void Pause()
        {
            m_IsPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.AllGameObjects())
                {
                    Camera c = go.activeInHierarchy && go.tag == "MainCamera" ? go.GetComponent<Camera>() : null;
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        // Viewport of the stand-in: the camera looks at its own position; one unit of orthographic size is half the height.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            // A perspective camera uses a fixed half height of 5 and ignores fieldOfView and
            // rotation, and z is the plain z difference; Unity projects through the real camera.
            float halfHeight = orthographic ? orthographicSize : 5f;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + d.x / (2f * halfWidth), 0.5f + d.y / (2f * halfHeight), d.z);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        private float m_Alpha = 1f;

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }

        public float GetAlpha()
        {
            return m_Alpha;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
