// Scene building shared by the UI tests: a screen that records the events its buttons fire, and
// objects made as a scene load makes them (wired while inactive, activated afterwards).
using System.Collections.Generic;
using NGUIComponents;
using UnityEngine;

namespace Tests.UI
{
    public class TestScreen : UIClassBase
    {
        public readonly List<string> Got = new List<string>();

        void Record(EventInfo e)
        {
            object p = e.Paramater;
            Got.Add(e.EventName + ":" + (p is string[] s ? string.Join(",", s) : p is XIUIDragScrollViewParamater d ? d.direction : p.ToString()));
        }

        void OnTap(EventInfo e) { Record(e); }

        void OnLong(EventInfo e) { Record(e); }

        void OnA(EventInfo e) { Record(e); }

        void OnB(EventInfo e) { Record(e); }

        void OnC(EventInfo e) { Record(e); }

        void OnLimit(EventInfo e) { Record(e); }

        void OnItem(EventInfo e) { Record(e); }
    }

    static class Scene
    {
        public static GameObject Inactive(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        public static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        public static TestScreen NewScreen()
        {
            return Inactive("Screen").AddComponent<TestScreen>();
        }
    }
}
