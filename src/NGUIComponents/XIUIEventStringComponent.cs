/*
 * Base for components that fire a named string event at a UIClassBase target.
 */
using UnityEngine;

namespace NGUIComponents
{
    public abstract class XIUIEventStringComponent : XIUIData
    {
        public UIClassBase EventTarget;
        public string EventName;

        // 発火する処理。
        public abstract void FireEvent();
    }
}
