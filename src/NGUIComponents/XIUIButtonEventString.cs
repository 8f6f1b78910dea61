/*
 * Turns input messages sent to its object into a named string event: each handler checks that the
 * component is enabled and that its Trigger matches, then FireEvent sends EventName with Paramater
 * to EventTarget. Start finds EventTarget by walking up the parents when unset and collects the
 * sibling components whose trigger is OnClick. For OnLongPress, OnPress stores the pressed state,
 * Update accumulates time up to LongPressTime, fires once and disables those OnClick siblings so
 * the release does not also click; the next press enables them again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NGUIComponents
{
    public class XIUIButtonEventString : XIUIEventStringComponent
    {
        /// <summary>
        /// イベント発火のトリガー
        /// </summary>
        public enum Trigger
        {
            OnClick,        //!< クリック
            OnMouseOver,    //!< マウスオーバー
            OnMouseOut,     //!< マウスオフ
            OnPress,        //!< マウス押込
            OnRelease,      //!< マウスリリース
            OnDoubleClick,  //!< ダブルクリック
            OnLongPress,    //!< 長押し
            OnDragOver,     //!< ドラッグのかかった場合
            OnDragOut       //!< ドラッグが外された場合
        }

        /// <summary>
        /// イベント発火のトリガー
        /// </summary>
        public Trigger EventTrigger;

        /// <summary>
        /// キャンセルとして扱うボタンの場合は、このフラグを true にしてください。
        /// </summary>
        public bool SoundCancel;

        /// <summary>
        /// 長押しを判定するための押下時間(EventTrigger == OnLongPress の場合のみ設定可
        /// </summary>
        public float LongPressTime = 0.8f;

        /// <summary>
        /// 押下時間（長押し判定用
        /// </summary>
        private float PressTime;

        /// <summary>
        /// 押下している状態か（長押し判定用
        /// </summary>
        private bool InPress;

        /// <summary>
        /// 長押しイベントを発生済みかフラグ（最後に指を離した際にString発生しないように制御用
        /// </summary>
        private bool DoneLongPress;

        /// <summary>
        /// オブジェクトに付けられたButtonString情報(重複Click禁止用
        /// </summary>
        private XIUIButtonEventString[] ButtonList;

        /// <summary>
        /// OnClickのButtonListのInControll
        /// </summary>
        private List<XIUIButtonEventString> ClickList;

        /// <summary>
        /// キャンセルか否かを取得
        /// </summary>
        private bool isCancelSound
        {
            get { return (SoundCancel || EventName == "GoBackPressEvent" || EventName == "OnCancelPressed"); }
        }

        /// <summary>
        /// イベントの引数。複数の引数が必要なときはコレクションクラスへ。
        /// </summary>
        public string[] Paramater;

        /// <summary>
        /// OnEnable runs before Start on the first enable, so hover state is queried only once
        /// Start has run.
        /// </summary>
        private bool started;

        // NGUIでUIButton相当の処理を再現するための処理
        public void Start()
        {
            // EventTarget が nullの場合は、
            // 親に Transform を辿っていきながら、
            // UIClassBase が見つかるなら、接続する
            if (EventTarget == null)
            {
                // The search starts at this object itself and stops at the first UIClassBase; if
                // the root is reached without one, EventTarget stays null.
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

            // GetComponents also returns this component, so an OnClick button lists itself in
            // ClickList.
            ButtonList = GetComponents<XIUIButtonEventString>();
            ClickList = new List<XIUIButtonEventString>();
            foreach (XIUIButtonEventString button in ButtonList)
            {
                if (button.EventTrigger == Trigger.OnClick)
                    ClickList.Add(button);
            }

            started = true;
        }

        public void Update()
        {
            // Long-press timing only runs for OnLongPress. At 60 frames per second with
            // LongPressTime 0.8, the event fires about 48 frames after the press; clearing InPress
            // afterwards makes it fire once per press.
            if (EventTrigger == Trigger.OnLongPress)
            {
                if (InPress)
                {
                    if (!DoneLongPress)
                    {
                        PressTime += Time.deltaTime;
                    }

                    if (PressTime >= LongPressTime && !DoneLongPress)
                    {
                        FireEvent();

                        DoneLongPress = true;
                        InPress = false;
                        PressTime = 0;
                        if (ClickList.Capacity > 0)
                        {
                            foreach (XIUIButtonEventString button in ClickList)
                            {
                                button.enabled = false;
                            }
                        }
                    }
                }
                else
                {
                    DoneLongPress = false;
                    PressTime = 0;
                }
            }
        }

        // NGUIでUIButton相当の処理を再現するための処理
        public void OnEnable()
        {
            if (started)
                OnHover(UICamera.IsHighlighted(gameObject));
        }

        public void OnDrag()
        {
            // DoneLongPress stops the timer for the rest of this press; Update clears it once
            // InPress is false.
            DoneLongPress = true;
            PressTime = 0;
        }

        // NGUIでUIButton相当の処理を再現するための処理
        public void OnDragOver(GameObject draggedObject)
        {
            if (enabled)
            {
                if (EventTrigger == Trigger.OnDragOver)
                    FireEvent();
            }
        }

        // NGUIでUIButton相当の処理を再現するための処理
        public void OnDragOut(GameObject draggedObject)
        {
            if (enabled)
            {
                if (EventTrigger == Trigger.OnDragOut)
                    FireEvent();
            }
        }

        // NGUIでUIButton相当の処理を再現するための処理
        public void OnHover(bool isOver)
        {
            if (enabled)
            {
                if ((isOver && EventTrigger == Trigger.OnMouseOver)
                || (!isOver && EventTrigger == Trigger.OnMouseOut))
                    FireEvent();
            }
        }

        // NGUIでUIButton相当の処理を再現するための処理
        public void OnPress(bool isPressed)
        {
            // This runs before the enabled check, so a press re-enables OnClick siblings a long
            // press disabled even when this component is itself disabled.
            if (isPressed && (ClickList.Capacity > 0))
            {
                foreach (XIUIButtonEventString button in ClickList)
                {
                    button.enabled = true;
                }
            }
            if (enabled)
            {
                if ((isPressed && EventTrigger == Trigger.OnPress)
                || (!isPressed && EventTrigger == Trigger.OnRelease))
                    FireEvent();
                else
                {
                    // Any trigger that did not fire here, OnLongPress included, stores the pressed
                    // state for Update's timer.
                    InPress = isPressed;
                }
            }
        }

        // NGUIでUIButton相当の処理を再現するための処理
        public void OnSelect(bool isSelected)
        {
            if (enabled)
            {
                // 選択状態はホバーしているものとする
                // 限定で使われているような気がするので、controlaller のときのみ動くようにしました。
                if (!isSelected || (UICamera.currentScheme == UICamera.ControlScheme.Controller))
                {
                    OnHover(isSelected);
                }
            }
        }

        // NGUIでUIButton相当の処理を再現するための処理
        public void OnClick()
        {
            if (enabled)
            {
                if (EventTrigger == Trigger.OnClick)
                    FireEvent();
            }
        }

        // NGUIでUIButton相当の処理を再現するための処理
        public void OnDoubleClick()
        {
            if (enabled)
            {
                if (EventTrigger == Trigger.OnDoubleClick)
                    FireEvent();
            }
        }

        /// <summary>
        /// 設定されたトリガーでイベントを発火する
        /// </summary>
        public override void FireEvent()
        {
            // EventName が空白の場合は何もしない
            if (string.IsNullOrEmpty(EventName))
            {
                return;
            }
            // When the parent search in Start found no target, the event is dropped here.
            if (null == EventTarget)
            {
                return;
            }

            EventTarget.FireEvent(new EventInfo(EventName, Paramater));
        }
    }
}
