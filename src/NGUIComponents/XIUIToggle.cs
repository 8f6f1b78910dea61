/*
 * On/off switch that shows ToggleOnWidget when on and, unless ToggleOnOverlayed, ToggleOffWidget
 * when off. SetValue only changes state and widgets, while Toggle also fires the named event with
 * the new value. A toggle may join an XIUIToggleGroup, which calls SetGroup with its index.
 */
using UnityEngine;

namespace NGUIComponents
{
    public class XIUIToggle : XIUIEventStringComponent
    {
        public UIWidget ToggleOffWidget;
        public UIWidget ToggleOnWidget;
        public bool ToggleOnOverlayed = false;

        public bool StartValue = false;

        bool value = false;

        public bool Value
        {
            get { return value; }
        }

        public void Awake()
        {
            // Applies StartValue without firing an event; a group's Start may later override it.
            SetValue(StartValue);
        }

        public void SetGroup(XIUIToggleGroup toggleGroup, int index)
        {
            this.toggleGroup = toggleGroup;
            this.toggleGroupIndex = index;
        }

        public void SetValue(bool value)
        {
            this.value = value;

            setWidgets();
        }

        public void Toggle()
        {
            SetValue(!this.value);
            FireEvent();
        }

        void setWidgets()
        {
            ToggleOnWidget.gameObject.SetActive(value);
            if (!ToggleOnOverlayed) ToggleOffWidget.gameObject.SetActive(!value);
        }

        // -- Toggle group stuff below

        XIUIToggleGroup toggleGroup = null;
        int toggleGroupIndex = 0;

        public void OnClick()
        {
            // Inside a group, a toggle that is already on stays on
            if (toggleGroup != null)
            {
                if (value)
                {
                    return;
                }
                // The group turns the previously on toggle off first, then Toggle below turns this
                // one on, so listeners get the off event before the on event.
                toggleGroup.ChangeToggle(toggleGroupIndex);
            }

            Toggle();
        }

        public override void FireEvent()
        {
            if (string.IsNullOrEmpty(EventName))
                return;

            if (EventTarget == null)
                return;

            EventTarget.FireEvent(new EventInfo(EventName, value));
        }
    }
}
