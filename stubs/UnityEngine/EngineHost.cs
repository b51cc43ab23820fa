// Stand-in for the Unity engine's player loop: the host and the tests drive it. Not part of the
// engine's API: Frame runs one frame, Reset empties the scene, PointerEnter and PointerExit play the
// event system's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string name, float time)> _invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One frame: Start where it has not run, Update, coroutines, due invokes, LateUpdate.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            List<Behaviour> behaviours = RunningBehaviours();
            foreach (Behaviour behaviour in behaviours)
            {
                if (behaviour.isRunning && !behaviour._started)
                {
                    behaviour._started = true;
                    Call(behaviour, "Start");
                }
            }

            foreach (Behaviour behaviour in behaviours)
            {
                if (behaviour.isRunning && behaviour._started)
                    Call(behaviour, "Update");
            }

            // The yielded value is never read, so every yield resumes on the next Frame; Unity
            // instead waits out a WaitForSeconds or a yielded coroutine.
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (!coroutine.owner.isRunning)
                    coroutine.stopped = true;
                else if (!coroutine.stopped && !coroutine.routine.MoveNext())
                    coroutine.stopped = true;
            }

            _coroutines.RemoveAll(coroutine => coroutine.stopped);

            foreach (var invoke in _invokes.ToArray())
            {
                if (invoke.time > Time.time + 1e-4f)
                    continue;
                _invokes.Remove(invoke);
                if (invoke.owner)
                    Call(invoke.owner, invoke.name);
            }

            foreach (Behaviour behaviour in behaviours)
            {
                if (behaviour.isRunning && behaviour._started)
                    Call(behaviour, "LateUpdate");
            }
        }

        /// <summary>
        /// Runs frames until the given time has passed.
        /// </summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float passed = 0; passed < seconds - 1e-4f; passed += deltaTime)
                Frame(deltaTime);
        }

        /// <summary>
        /// Destroys the whole scene (again while OnDestroy makes new objects) and resets time,
        /// screen and mouse.
        /// </summary>
        public static void Reset()
        {
            while (SceneObjects.Count > 0)
            {
                foreach (GameObject root in SceneObjects.FindAll(go => go.transform.parent == null))
                    Object.Destroy(root);
            }

            _coroutines.Clear();
            _invokes.Clear();
            Time.time = 0;
            Screen.width = 1920;
            Screen.height = 1080;
            Input.mousePosition = Vector3.zero;
        }

        /// <summary>
        /// This and PointerExit reach only the target's own components, with a blank
        /// PointerEventData; Unity's event system fills the event data and also sends enter and
        /// exit to the parents the pointer crosses.
        /// </summary>
        public static void PointerEnter(GameObject target)
        {
            foreach (IPointerEnterHandler handler in target.Components.FindAll(c => c is IPointerEnterHandler))
                handler.OnPointerEnter(new PointerEventData());
        }

        public static void PointerExit(GameObject target)
        {
            foreach (IPointerExitHandler handler in target.Components.FindAll(c => c is IPointerExitHandler))
                handler.OnPointerExit(new PointerEventData());
        }

        internal static void AwakeTree(GameObject root)
        {
            if (root._isAsset || !root.activeSelf)
                return;
            foreach (Component component in root.Components.ToArray())
            {
                if (component is Behaviour behaviour && !behaviour._awoken)
                {
                    behaviour._awoken = true;
                    Call(behaviour, "Awake");
                }
            }

            for (int i = 0; i < root.transform.childCount; i++)
                AwakeTree(root.transform.GetChild(i).gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, name = name, routine = routine };
            if (routine.MoveNext())
                _coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine coroutine in _coroutines)
            {
                if (coroutine.owner == owner && coroutine.name == name)
                    coroutine.stopped = true;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay)
        {
            _invokes.Add((owner, name, Time.time + delay));
        }

        /// <summary>
        /// Calls a message method by name, private ones included, as the engine does.
        /// </summary>
        internal static void Call(Component component, string name)
        {
            Type type = component.GetType();
            if (!_methodCache.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _methodCache[(type, name)] = method;
            }

            try
            {
                method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, a failing message is logged and the frame goes on.
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static List<Behaviour> RunningBehaviours()
        {
            var behaviours = new List<Behaviour>();
            foreach (GameObject go in SceneObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component component in go.Components)
                {
                    if (component is Behaviour behaviour)
                        behaviours.Add(behaviour);
                }
            }

            return behaviours;
        }
    }
}
