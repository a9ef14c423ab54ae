// A plain stand-in for the part of Unity's player that is not its API: it runs frames, hands input
// events to OnGUI and writes what the screen shows as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Stubs
{
    public static class Host
    {
        internal static List<Transform> roots = new List<Transform>();
        internal static List<(UnityEngine.Object target, float time)> destroys = new List<(UnityEngine.Object, float)>();
        static List<(MonoBehaviour owner, IEnumerator routine, float time)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();

        /// <summary>
        /// Empties the scene and sets the clock back, so that a new scene can be built.
        /// </summary>
        public static void Reset()
        {
            roots.Clear();
            destroys.Clear();
            coroutines.Clear();
            Time.time = 0f;
        }

        /// <summary>
        /// Awake and Start where they have not run, then Update, on the active objects in hierarchy
        /// order; then the coroutines and destroys that are due.
        /// </summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            var behaviours = Behaviours();
            foreach (var behaviour in behaviours.Where(b => !b.awoken && b.gameObject.activeInHierarchy))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (var behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
            {
                Call(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.Where(c => c.time <= Time.time).ToArray())
            {
                coroutines.Remove(coroutine);
                if (coroutine.owner)
                {
                    Resume(coroutine.owner, coroutine.routine);
                }
            }
            foreach (var destroy in destroys.Where(d => d.time <= Time.time).ToArray())
            {
                destroys.Remove(destroy);
                if (destroy.target)
                {
                    UnityEngine.Object.DestroyImmediate(destroy.target);
                }
            }
        }

        public static void Run(float seconds)
        {
            for (var end = Time.time + seconds; Time.time < end;)
            {
                Frame();
            }
        }

        /// <summary>
        /// Hands one input event to the OnGUI of every active object, in hierarchy order.
        /// </summary>
        public static void Send(Event e)
        {
            Event.current = e;
            foreach (var behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy))
            {
                Call(behaviour, "OnGUI");
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                var wait = routine.Current as WaitForSeconds;
                coroutines.Add((owner, routine, Time.time + (wait != null ? wait.seconds : 0f)));
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return roots.Where(r => r.gameObject.activeSelf).SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).ToList();
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(behaviour, null);
            }
        }

        /// <summary>
        /// A line for each active object, indented by depth, with its texts (and font), its images
        /// and their alpha below 1; an object no more than two levels deep puts all below it on its
        /// own line, each child that has children of its own in brackets.
        /// </summary>
        public static void Write(TextWriter writer)
        {
            foreach (var root in roots.Where(r => r.gameObject.activeSelf))
            {
                Write(writer, root, "");
            }
        }

        static void Write(TextWriter writer, Transform transform, string indent)
        {
            var whole = Height(transform) <= 2;
            writer.WriteLine("{0}{1}: {2}", indent, transform.gameObject.name, Describe(transform, whole));
            if (!whole)
            {
                foreach (var child in Children(transform))
                {
                    Write(writer, child, indent + "  ");
                }
            }
        }

        static string Describe(Transform transform, bool whole)
        {
            var parts = new List<string>();
            foreach (var graphic in transform.gameObject.components.OfType<Graphic>())
            {
                var text = graphic as TextMeshProUGUI;
                var part = text == null ? "image" : text.font ? string.Format("{0} {{{1}}}", text.text, text.font.name) : text.text;
                parts.Add(graphic.color.a < 1f ? string.Format("{0} (alpha {1:0.00})", part, graphic.color.a) : part);
            }
            if (whole)
            {
                foreach (var child in Children(transform))
                {
                    var part = Describe(child, true);
                    parts.Add(Children(child).Count > 0 ? "[" + part + "]" : part);
                }
            }
            return string.Join(" ", parts.Where(p => p != ""));
        }

        static List<Transform> Children(Transform transform)
        {
            return transform.children.Where(c => c.gameObject.activeSelf).ToList();
        }

        static int Height(Transform transform)
        {
            return Children(transform).Select(c => Height(c) + 1).DefaultIfEmpty(0).Max();
        }
    }
}
