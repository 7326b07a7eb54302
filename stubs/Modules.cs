// Stand-in for the Unity engine's modules that the game's scripts call: UnityEngine.Events,
// .UI, .AI (no navmesh: straight lines over the ground plane y = 0), .SceneManagement (the scenes
// the host registers), .EventSystems and .Audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public void Select() => EventSystems.EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    /// <summary>The text screen: prints its text whenever that changes.</summary>
    public class Text : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        public string text
        {
            get => m_Text;
            set { if (value != m_Text) Console.WriteLine(name + ": " + value); m_Text = value; }
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Mathf.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    /// <summary>Walks straight to its destination at speed and faces where it walks.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8, angularSpeed = 120, stoppingDistance;
        Vector3 target;
        bool hasPath;

        public Vector3 destination => hasPath ? target : transform.position;
        public Vector3 nextPosition => transform.position;

        public bool SetDestination(Vector3 position)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            target = position;
            hasPath = true;
            return true;
        }

        public bool Warp(Vector3 position)
        {
            transform.position = position;
            hasPath = false;
            return true;
        }

        public void ResetPath() => hasPath = false;

        internal void Walk(float dt)
        {
            if (!enabled || !hasPath) return;
            Vector3 way = target - transform.position;
            if (way.magnitude <= MathF.Max(stoppingDistance, 1e-3f)) return;
            float step = MathF.Min(speed * dt, way.magnitude);
            transform.position += way.normalized * step;
            way.y = 0;
            if (way.magnitude > 1e-4f) transform.rotation = Quaternion.LookRotation(way);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scene comes in at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.QueueLoad(sceneBuildIndex, mode == LoadSceneMode.Additive);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }
        void OnEnable() => current = this;
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
