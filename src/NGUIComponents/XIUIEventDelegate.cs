/*
 * Holds an inspector-editable list of event delegates; Event runs them through
 * EventDelegate.Execute.
 */
using System.Collections.Generic;

namespace NGUIComponents
{
    public class XIUIEventDelegate : XIUIData
    {
        /// <summary>
        /// クリックされた時のイベント
        /// </summary>
        public List<EventDelegate> onEvent = new List<EventDelegate>();

        public void Event()
        {
            EventDelegate.Execute(onEvent);
        }
    }
}
