// Stand-in for the Unity engine's built-in components and services that the game's scripts call:
// no renderer, no audio output, no physics engine. Colliders are spheres, the ground is the plane
// y = 0, an AudioSource plays for its clip's length, an Animator keeps its parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void Quit() => Engine.quitRequested = true;
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }

    public class Material : Object { }
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float playingUntil = -1;

        public bool isPlaying => enabled && Time.time < playingUntil;
        public void Play() { if (clip) playingUntil = Time.time + clip.length; }
        public void Stop() => playingUntil = -1;
        public void PlayOneShot(AudioClip shot)
        {
            if (!shot) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            playingUntil = Math.Max(playingUntil, Time.time + shot.length);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        /// <summary>Nothing consumes a trigger here, so one that was set stays set.</summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public bool GetBool(string name) => triggers.Contains(name);
    }

    public class Renderer : Component { public Material material; }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual Vector3 Center => transform.position;
        internal virtual float Radius => 0;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center => transform.position + center;
        internal override float Radius => radius;
    }

    /// <summary>A sphere of radius on the feet at its position; rests on the ground at y = 0.</summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        readonly HashSet<Collider> inside = new HashSet<Collider>();
        public bool isGrounded { get; private set; }
        internal override float Radius => radius;

        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded) p.y = 0;
            transform.position = p;
            foreach (var trigger in Physics.Live(~0).Where(c => c.isTrigger && c.gameObject != gameObject).ToArray())
            {
                bool overlaps = Vector3.Distance(trigger.Center, Center) <= trigger.Radius + Radius;
                if (overlaps && inside.Add(trigger))
                    foreach (var mb in trigger.GetComponents<MonoBehaviour>()) Engine.Call(mb, "OnTriggerEnter", this);
                else if (!overlaps) inside.Remove(trigger);
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity => new Vector3(0, -9.81f, 0);

        internal static IEnumerable<Collider> Live(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>The nearest collider the moving sphere touches; ones it starts inside are skipped.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Live(layerMask).Where(c => !c.isTrigger))
            {
                Vector3 toCenter = c.Center - origin;
                float r = radius + c.Radius, along = Vector3.Dot(toCenter, direction);
                float square = r * r - (toCenter.magnitude * toCenter.magnitude - along * along);
                if (toCenter.magnitude <= r || square < 0) continue;
                float t = along - MathF.Sqrt(square);
                if (t < 0 || t > maxDistance || t >= best) continue;
                best = t;
                var normal = (origin + direction * t - c.Center).normalized;
                hitInfo = new RaycastHit { collider = c, normal = normal, point = c.Center + normal * c.Radius };
            }
            return hitInfo.collider;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Live(layerMask).Where(c => Vector3.Distance(c.Center, position) <= radius + c.Radius).ToArray();
    }
}
