/*
 * Shows a long list while creating only enough item instances to fill the visible height plus one
 * row, reusing slot i % instanceCount for logical index i. Init measures the prefab widget, sizes
 * Container for the whole list, builds the pool and subscribes Update to the panel's clip
 * movement; calling Init again destroys the pool and rebuilds it for the new count. Each clip move
 * recomputes the first visible row, and when it changes, slots whose stored index differs are
 * repositioned and handed to the caller's callback. An optional footer follows the last item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NGUIComponents
{
    public class XIListComponent<ListItem> where ListItem : MonoBehaviour
    {
        /// <summary>
        /// Binds a pooled item instance to the logical index it currently shows; UpdateItems
        /// compares this index with the one the slot should show and skips slots that already
        /// match.
        /// </summary>
        private class IndexItemPair<ListItem> where ListItem : MonoBehaviour
        {
            public int index;
            public ListItem item;

            public IndexItemPair(int _index, ListItem _item)
            {
                index = _index;
                item = _item;
            }
        }

        // scroll view of the ListItems.
        public UIScrollView Scroll;
        // UIWidget which contains the ListItems
        public UIWidget Container;
        /* prefab which is instantiated as ListItem
            additional ListItem such as header or footer are also instantiate from this prefab. */
        public ListItem ItemPrefab;
        // prefab for footer. this prefab is display after the last ListItem is displayed.
        public GameObject FooterPrefab;
        // ListItems column count
        public int ColumnCount = 1;
        // left and right margin of each column, if this instance has 2 columns, margin between left and right columns.
        public float ColumnMargin = 0;
        // top and bottom margin of each raw.
        public float RowMargin = 0;
        // top margin of each raw header(first raw).
        public float StartRowMargin = 0;
        // bottom margin of each raw footer(last raw).
        public float EndRowMargin = 0;

        /// <summary>
        /// Caller callback run with (index, item) each time a slot is assigned an index; it fills
        /// the item's content.
        /// </summary>
        private Action<int, ListItem> initFunc;

        // ボタンの通知先を自動で移動させたい
        public UIClassBase EventReceiver;

        /*
            initialize this property from outside to change list item count
            when the list is initialized
        */
        private int _listItemCount;
        public int listItemCount
        {
            get { return _listItemCount; }
            private set
            {
                _listItemCount = value;
            }
        }

        /// <summary>
        /// Number of pooled instances; every assignment caps it at requiredInstanceCount, and it is
        /// the modulus that maps a list index to a slot.
        /// </summary>
        private int instanceCount;
        private int requiredInstanceCount;
        /// <summary>
        /// Set by UnloadListItem so the next Init rebuilds the pool, and cleared by
        /// instantiateListItem.
        /// </summary>
        private bool listItemInstantiateRequired = true;
        /// <summary>
        /// Fractional rows scrolled past the top at the last accepted UpdateItems pass; compared
        /// with the new value to detect a change of first visible row.
        /// </summary>
        private float topOffset = 0;
        private List<IndexItemPair<ListItem>> list = new List<IndexItemPair<ListItem>>();

        private float itemHeight;
        private float itemWidth;
        /// <summary>
        /// Distance from the item's top edge down to its pivot, subtracted in setPosition so items
        /// line up for any prefab pivot.
        /// </summary>
        private float itemHeightTopPos;
        /// <summary>
        /// Offset of the prefab's left edge from the container's left edge, subtracted from every
        /// column position.
        /// </summary>
        private float itemXAdjustment;
        /// <summary>
        /// Container height at the first Init; updateContainerHeight never sets the container below
        /// it.
        /// </summary>
        private int minHeight;
        private GameObject footer;

        public bool IsInitCalled()
        {
            // True once initFunc or the pool is set; UnloadListItem empties the pool but leaves
            // initFunc, so this stays true afterward and Init takes the rebuild path.
            return (initFunc != null || list.Count > 0);
        }

        // call this function to create new list.
        public void Init(int list_item_count, Action<int, ListItem> initFunction)
        {
            //! すでに Instance が存在している場合は、
            //  ListItem をすべて消して Refresh を呼ぶ処理
            if (IsInitCalled() == true)
            {
                // 一度プール化された情報を削除して、初期化してから作る
                UnloadListItem();

                listItemCount = list_item_count;
                bool skip_instance = false;
                // ListItem が未生成の場合は、必要分の ListItem を生成する
                if (listItemInstantiateRequired == true)
                {
                    // The pool was just destroyed, so it is rebuilt at the size measured on the
                    // first Init, capped by the new count; skip_instance then stops updateCount
                    // from instantiating again.
                    instanceCount = Mathf.Min(requiredInstanceCount, list_item_count);
                    instantiateListItem(instanceCount);
                    skip_instance = true;
                }
                // 引き継ぎ
                initFunc = initFunction;

                // play_animation is true here, so every rebuilt item gets its tween parameters.
                updateCount(list_item_count, true, skip_instance);
                if (skip_instance == true)
                {
                    SortListItem();
                }
                Scroll.ResetPosition();
                return;
            }

            // setPosition divides and takes a remainder by ColumnCount, which would throw for
            // zero, so it falls back to one column.
            if (0 == ColumnCount)
            {
                ColumnCount = 1;
            }

            if (null == Container)
            {
                throw new UnityException("UIWidget Container property is not set");
            }

            UIWidget item_prefab_widget = ItemPrefab.GetComponent<UIWidget>();

            if (null == item_prefab_widget)
            {
                throw new UnityException("UIWidget is not found in the list item prefab");
            }

            listItemCount = list_item_count;
            initFunc = initFunction;
            minHeight = Container.height;
            // itemXAdjustment is a value for horizontal position adjustment.
            itemXAdjustment = item_prefab_widget.localCorners[0].x - Container.localCorners[0].x;
            itemHeight = item_prefab_widget.height;
            itemWidth = item_prefab_widget.width;

            // Prefab の Pivot に応じて、アイテム上端から基準位置までの距離を決める
            switch (item_prefab_widget.pivot)
            {
                case UIWidget.Pivot.BottomLeft:
                case UIWidget.Pivot.Bottom:
                case UIWidget.Pivot.BottomRight:
                    itemHeightTopPos = itemHeight;
                    break;
                case UIWidget.Pivot.TopLeft:
                case UIWidget.Pivot.Top:
                case UIWidget.Pivot.TopRight:
                    itemHeightTopPos = 0;
                    break;
                default:
                    // Centre-row pivots sit half the height below the top edge; a 100-pixel item
                    // gives 50.
                    itemHeightTopPos = itemHeight / 2;
                    break;
            }

            // the count of items which are displayed at 1 time.
            // if each items are 100 pixel height, the device's display height is 1136 pixel
            // and eachi item height(including margin) is 120 pixel,
            // calculated itemDisplayCount is 11.
            // adding 1 is necessary to cover each items margin.
            // if ColumnCount is 2, requiredInstanceCount is twice if itemDisplayCount.
            int itemDisplayCount = Mathf.CeilToInt(minHeight / (itemHeight + RowMargin)) + 1;
            if (itemDisplayCount <= 0)
            {
                itemDisplayCount = 1;
            }

            requiredInstanceCount = itemDisplayCount * ColumnCount;

            // Height comes from listItemCount, not from the pooled rows, so the container spans
            // every item.
            updateContainerHeight();
            instanceCount = Mathf.Min(requiredInstanceCount, listItemCount);

            instantiateListItem(instanceCount);

            // force makes every pooled slot initialise even though topOffset still matches.
            UpdateItems(true, true);
            setFooter();

            // Scrolling now drives slot recycling; the rebuild path of Init returns earlier and
            // does not subscribe again.
            Scroll.panel.onClipMove += Update;

            SortListItem();

            Scroll.ResetPosition();
        }

        public void SortListItem()
        {
        }

        /// <summary>
        /// Start and Update are ordinary methods here, since the class derives from no Unity type;
        /// Update is reached through the onClipMove subscription.
        /// </summary>
        public void Start()
        {
            Scroll.ResetPosition();
        }

        /*
            UIPanel のクリップ位置が動いたときに呼ばれています。
            http://www.tasharen.com/forum/index.php?topic=7791.msg38747#msg38747
        */
        public void Update(UIPanel panel)
        {
            UpdateItems(false);
        }

        public void UpdateItem(int i, bool play_animation = false)
        {
            // With 11 instances, index 25 reuses slot 3. Indexes at or past listItemCount are
            // skipped, leaving that slot as it was.
            int item_index = i % instanceCount;

            ListItem item = list[item_index].item;
            if (i < listItemCount)
            {
                list[item_index] = new IndexItemPair<ListItem>(i, item);
                initItem(i, item, play_animation);
            }
        }

        /// <summary>
        /// Ignores negative counts. Compares against the old count before storing the new one,
        /// grows the pool only when the list grew and the pool is below its required size, then
        /// resizes the container, forces every slot to reinitialise and repositions the footer.
        /// </summary>
        private void updateCount(int list_item_count, bool play_animation = false, bool skip_instantiate = false)
        {
            if (0 > list_item_count)
            {
                return;
            }

            Scroll.ResetPosition();

            if (skip_instantiate == false)
            {
                // listItemCount still holds the previous count here, which is why it is assigned
                // only after this check.
                if (list_item_count > listItemCount)
                {
                    if (instanceCount < requiredInstanceCount)
                    {
                        int next_instance_count = Mathf.Min(requiredInstanceCount, list_item_count);
                        instantiateListItem(next_instance_count - instanceCount);
                        instanceCount = next_instance_count;
                    }
                }
            }
            listItemCount = list_item_count;

            updateContainerHeight();

            UpdateItems(true, play_animation);
            setFooter();
        }

        /// <summary>
        /// Creates an item for each i below instance_count that has no slot yet, named item_000,
        /// item_001 and so on and parented to Container.
        /// </summary>
        private void instantiateListItem(int instance_count)
        {
            for (int i = 0; i < instance_count; ++i)
            {
                if (i >= list.Count)
                {
                    ListItem item = GameObject.Instantiate(ItemPrefab);
                    item.gameObject.transform.parent = Container.gameObject.transform;
                    item.gameObject.transform.localScale = new Vector3(1, 1, 1);
                    item.gameObject.name = string.Format("item_{0:000}", i);
                    list.Add(new IndexItemPair<ListItem>(i, item));
                }
            }
            // Deactivates every pooled item, including ones already placed; setPosition
            // reactivates each slot as UpdateItems places it.
            for (int i = 0; i < list.Count; ++i)
            {
                list[i].item.gameObject.SetActive(false);
            }

            listItemInstantiateRequired = false;
        }

        // calculate container height.
        // container height is adjusted after call this function.
        private void updateContainerHeight()
        {
            // With itemHeight 100, RowMargin 20, 25 items in 2 columns and both edge margins 10:
            // ceil(12.5) is 13 rows, 13 × 120 + 20 = 1580, then raised to minHeight if smaller.
            int containerHeight = Mathf.FloorToInt(((itemHeight + RowMargin) * Mathf.CeilToInt((float)listItemCount / ColumnCount)) + StartRowMargin + EndRowMargin);

            Container.height = Mathf.Max(containerHeight, minHeight);
        }

        public void UpdateItems(bool force = true, bool play_animation = false)
        {
            // 現在のスクロール位置から先頭に表示される行を求める
            float topOffsetNew = -Scroll.panel.clipOffset.y / (itemHeight + RowMargin);

            // clipOffset.y grows more negative as the list scrolls down, so negating it and
            // dividing by the row pitch gives rows scrolled; -250 with pitch 120 gives 2.08, row
            // 2, and with 2 columns the first index 4.
            int itemIndexNew = Mathf.FloorToInt(topOffsetNew) * ColumnCount;
            int itemIndexCur = Mathf.FloorToInt(topOffset) * ColumnCount;

            // 初回の場合は、「すべてに対して Init する」と言うのを行わせるために、force が true のときは入る。
            if (force || itemIndexNew != itemIndexCur)
            {
                // 先頭より上にスクロールしているときは、先頭から表示する
                if (0 >= itemIndexNew)
                {
                    itemIndexNew = 0;
                }

                /*
                    生成された ListItem を i % instanceCount で使いまわして、
                    位置や表示する情報の初期化を行う。
                */

                for (int i = itemIndexNew; i < itemIndexNew + instanceCount; ++i)
                {
                    int item_index = i % instanceCount;
                    // Without force, only slots whose stored index differs are reinitialised, so
                    // scrolling one row touches only the slots that wrapped around.
                    if (force || list[item_index].index != i)
                    {
                        UpdateItem(i, play_animation);
                    }
                }

                // Stored only when the first row changed or force was set, so small scrolls within
                // one row keep comparing against the last stored offset.
                topOffset = topOffsetNew;
            }
        }

        /// <summary>
        /// Creates the footer once and reuses it; clearing FooterPrefab drops the reference without
        /// destroying the existing object. The footer takes grid index listItemCount, so with 5
        /// items in 2 columns it sits in the right column of the third row.
        /// </summary>
        private void setFooter()
        {
            if (null != FooterPrefab && footer == null)
            {
                footer = GameObject.Instantiate(FooterPrefab);
                footer.gameObject.transform.parent = Container.gameObject.transform;
                footer.gameObject.transform.localScale = Vector3.one;
            }
            else if (null == FooterPrefab)
            {
                footer = null;
            }

            // setPosition also reactivates the footer, undoing SetFooterActive(false) from
            // UnloadListItem.
            if (footer != null)
            {
                setPosition(listItemCount, footer);
            }
        }

        /// <summary>
        /// Positions the item first, which activates it or hides it when out of range, then runs
        /// the caller's callback; button parameters are written after the callback, so they replace
        /// any first parameter it set; tweens come last.
        /// </summary>
        private void initItem(int i, ListItem item, bool play_animation = false)
        {
            setItemPosition(i, item.gameObject);

            if (initFunc != null)
            {
                initFunc(i, item);
            }

            setButtonTarget(i, item);

            if (play_animation)
            {
                setTweenAnimationParams(i, item);
            }
        }

        /*
            インデックスを用いて、アイテムのポジションをセットする
        */
        private void setItemPosition(int index, GameObject item)
        {
            // this is index over. (ex. Length == 12, index == 15)
            if (0 > index || listItemCount <= index)
            {
                item.gameObject.SetActive(false);
                return;
            }

            setPosition(index, item);
        }

        private void setPosition(int index, GameObject item)
        {
            Vector3 position = item.transform.localPosition;

            int ind = index % ColumnCount;
            // index / ColumnCount is integer division giving the row. Index 7 in 3 columns,
            // itemHeight 100, RowMargin 20, StartRowMargin 10 and a top pivot gives column 1, row
            // 2, y = -240 - 10 = -250 and x = itemWidth + ColumnMargin - itemXAdjustment.
            position.y = -Mathf.CeilToInt(index / ColumnCount) * (itemHeight + RowMargin) - StartRowMargin - itemHeightTopPos;
            position.x = ind * itemWidth + ColumnMargin * ind - itemXAdjustment;

            item.transform.localPosition = position;
            item.gameObject.SetActive(true);
        }

        public void SetFooterActive(bool active)
        {
            if (null != footer)
            {
                footer.SetActive(active);
            }
        }

        /// <summary>
        /// Points every XIUIButtonEventString under the item, inactive ones included, at
        /// EventReceiver and writes the list index as the first event parameter. An empty Paramater
        /// array becomes a one-element array; a longer one keeps its other entries.
        /// </summary>
        private void setButtonTarget(int index, ListItem item)
        {
            if (null == EventReceiver)
            {
                Debug.LogError("EventReceiver is not set.");
                return;
            }

            XIUIButtonEventString[] buttonList = item.GetComponentsInChildren<XIUIButtonEventString>(true);

            foreach (XIUIButtonEventString button in buttonList)
            {
                button.EventTarget = EventReceiver;
                // 引数の先頭にアイテムのインデックスを渡す
                if (button.Paramater.Length <= 0)
                {
                    button.Paramater = new string[1];
                }
                button.Paramater[0] = index.ToString();
            }
        }

        /// <summary>
        /// Passes the list index to every tween animator under the item, inactive ones included;
        /// initItem calls this only when play_animation is set.
        /// </summary>
        private void setTweenAnimationParams(int index, ListItem item)
        {
            var tweenAnimators = item.GetComponentsInChildren<XIUITweenAnimator>(true);

            if (tweenAnimators.Length <= 0)
                return;

            foreach (var animator in tweenAnimators)
            {
                animator.Init(index);
            }
        }

        // 生成済みの要素を破棄する
        public void UnloadListItem()
        {
            if(this.list != null)
            {
                foreach(IndexItemPair<ListItem> item in this.list)
                {
                    GameObject.Destroy(item.item.gameObject);
                }

                this.list.Clear();
            }

            this.SetFooterActive(false);

            // A zero instanceCount and the raised flag make the next Init rebuild the pool from
            // scratch.
            this.instanceCount = 0;
            this.listItemInstantiateRequired = true;
        }
    }
}
