/*
 * Forwards press, drag and scroll input from its object to a UIScrollView, and raises a string
 * event when a drag carries the view past its edge by more than swipeMargin. The scroll view comes
 * from the inspector, an older serialized field or the nearest parent; the grid is the nearest
 * parent UIGrid, and without one no limit is ever reported. The event carries a
 * XIUIDragScrollViewParamater holding this component and a direction such as "LeftLimit". Release
 * ends the press and marks the next drag message to detach the touch from further dragging.
 */
using UnityEngine;

namespace NGUIComponents
{
    /// <summary>
    /// Payload passed to EventTarget; Start creates one instance that is reused, with direction
    /// rewritten on every limit check.
    /// </summary>
    public class XIUIDragScrollViewParamater
    {
        public string direction;
        public Object UIObject;
    }

    public class XIUIDragScrollView : XIUIEventStringComponent
    {
        /// <summary>
        /// Older serialized reference; OnEnable moves it into scrollView when scrollView is unset
        /// and then clears it.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        UIScrollView draggablePanel;

        public UIScrollView scrollView;

        /// <summary>
        /// 引数変更のため
        /// </summary>
        XIUIDragScrollViewParamater Paramater;

        Transform mTrans;
        UIScrollView mScroll;
        /// <summary>
        /// True when scrollView came from, or equals, the parent search, so OnPress searches again
        /// on release.
        /// </summary>
        bool mAutoFind = false;
        bool mStarted = false;
        UIGrid mGrid;
        UIPanel mPanel;

        public float swipeMargin;

        /// <summary>
        /// Release メソッドが呼ばれたときに "true" にして、次のドラッグを止める
        /// </summary>
        private bool stopDrag;

        void OnEnable()
        {
            mTrans = transform;

            if (scrollView == null && draggablePanel != null)
            {
                scrollView = draggablePanel;
                draggablePanel = null;
            }

            // Before Start only mTrans is set; afterwards each enable searches again when the view
            // was auto-found or never resolved.
            if (mStarted && (mAutoFind || mScroll == null))
                FindScrollView();
        }

        void Start()
        {
            mStarted = true;
            FindScrollView();
            FindGrid();

            // 設定を使いまわすため、渡し先でインスタンス化します
            if (Paramater == null)
            {
                Paramater = new XIUIDragScrollViewParamater();
                Paramater.UIObject = this;
            }

            if (mPanel == null)
            {
                mPanel = scrollView.panel;
            }
            // -1 になるのは表示する前のタイミングで見られるそうなので確認します。
            if (swipeMargin == -1f)
            {
                swipeMargin = 0;
            }

            // EventTarget が nullの場合は、
            // 親に Transform を辿っていきながら、
            // UIClassBase が見つかるなら、接続する
            if (EventTarget == null)
            {
                var target = gameObject.transform;

                do
                {
                    EventTarget = target.gameObject.GetComponent<UIClassBase>();
                    if (EventTarget != null)
                        break;

                    target = target.parent;
                } while (target != null);

                if (EventTarget == null)
                {
                    Debug.LogError("EventStringMonoBehaviour was not found! Please attach into the EventTarget manually!");
                }
            }
        }

        /// <summary>
        /// Find the scroll view to work with.
        /// </summary>
        void FindScrollView()
        {
            // Try to find the scroll view
            UIScrollView sv = NGUITools.FindInParents<UIScrollView>(mTrans);

            // An inspector-set view that differs from the parent result is kept and not marked
            // auto-found.
            if (scrollView == null)
            {
                scrollView = sv;
                mAutoFind = true;
            }
            else if (scrollView == sv)
            {
                mAutoFind = true;
            }
            mScroll = scrollView;
        }

        void FindGrid()
        {
            UIGrid grid = NGUITools.FindInParents<UIGrid>(mTrans);

            if (mGrid == null)
            {
                mGrid = grid;
            }
        }

        /// <summary>
        /// adjusted is half a cell minus half the panel width: cellWidth 600 and panel width 640
        /// give -20. With clipOffset.x 50 the diff is 70, beyond a swipeMargin of 30, so it reports
        /// "LeftLimit"; non-positive offsets use the mirrored test for "RightLimit". direction is
        /// cleared first, so a miss leaves it empty.
        /// </summary>
        bool isHorizontaLimit()
        {
            if (mGrid == null) return false;

            float scissoring = mGrid.cellWidth / 2;
            float panelHalfWidth = mPanel.width / 2;

            float adjusted = scissoring - panelHalfWidth;

            this.Paramater.direction = string.Empty;
            if (mPanel.clipOffset.x > 0)
            {
                float diff = mPanel.clipOffset.x - adjusted;

                if (diff > swipeMargin)
                {
                    this.Paramater.direction = "LeftLimit";
                    return true;
                }
            }
            else
            {
                float diff = mPanel.clipOffset.x + adjusted;

                if (diff < -swipeMargin)
                {
                    this.Paramater.direction = "RightLimit";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test on the y axis with cellHeight and panel height: positive clipOffset.y past the
        /// margin reports "BottomLimit", otherwise the mirrored test reports "TopLimit".
        /// </summary>
        private bool isVerticalLimit()
        {
            if (mGrid == null) return false;

            float scissoring = mGrid.cellHeight / 2;
            float panelHalfHeight = mPanel.height / 2;

            float adjusted = scissoring - panelHalfHeight;

            this.Paramater.direction = string.Empty;
            if (mPanel.clipOffset.y > 0)
            {
                float diff = mPanel.clipOffset.y - adjusted;

                if (diff > swipeMargin)
                {
                    this.Paramater.direction = "BottomLimit";
                    return true;
                }
            }
            else
            {
                float diff = mPanel.clipOffset.y + adjusted;

                if (diff < -swipeMargin)
                {
                    this.Paramater.direction = "TopLimit";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Notification sent by UICamera if it finds a scroll view above this object.
        /// </summary>
        void OnPress(bool pressed)
        {
            // A scroll view swapped in since auto-find is adopted and auto-find turned off. On
            // release an auto-found view is looked up again, so a reparented object follows its
            // new scroll view.
            if (mAutoFind && mScroll != scrollView)
            {
                mScroll = scrollView;
                mAutoFind = false;
            }

            if (scrollView && enabled && NGUITools.GetActive(gameObject))
            {
                scrollView.Press(pressed);
                if (!pressed && mAutoFind)
                {
                    scrollView = NGUITools.FindInParents<UIScrollView>(mTrans);
                    mScroll = scrollView;
                }
            }
        }

        void OnDrag(Vector2 delta)
        {
            // Release で止めるらしいので、ここでタッチのドラッグ情報を外して止める
            if (stopDrag)
            {
                // Clearing the touch's dragged and pressed objects ends the drag after this
                // message; the flag is reset so only one drag is cut.
                UICamera.currentTouch.dragged = null;
                UICamera.currentTouch.pressed = null;
                stopDrag = false;
            }

            if (scrollView && NGUITools.GetActive(this))
            {
                scrollView.Drag();

                // Each axis is checked on its own, so a view free in both directions can fire
                // twice in one drag message, each time with its own direction, and it keeps firing
                // on every drag message while past the limit.
                if (scrollView.isDragging && scrollView.canMoveHorizontally)
                {
                    if (isHorizontaLimit() == true)
                    {
                        FireEvent();
                    }
                }

                if (scrollView.isDragging && scrollView.canMoveVertically)
                {
                    if (isVerticalLimit() == true)
                    {
                        FireEvent();
                    }
                }
            }
        }

        void OnScroll(float delta)
        {
            if (scrollView && NGUITools.GetActive(this))
                scrollView.Scroll(delta);
        }

        public override void FireEvent()
        {
            // EventName が空白の場合は何もしない
            if (string.IsNullOrEmpty(EventName))
            {
                return;
            }

            // EventTarget が設定されていない場合は呼ぶことが出来ないので呼ばない
            if (null == EventTarget)
            {
                return;
            }

            EventTarget.FireEvent(new EventInfo(EventName, Paramater));
        }

        // SwipeManager で呼ばれる。 ReInit したタイミングで止めるようになる
        public void Release()
        {
            // The scroll view receives a release first, then stopDrag cuts the touch on the next
            // drag message.
            OnPress(false);
            stopDrag = true;
        }
    }
}
