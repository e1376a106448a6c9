using UnityEngine;
using System.Collections.Generic;

namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// Script that manages a list of UI e.g. for a scroll view
    /// </summary>
    public class ScreenList : ScreenElement {

        /// <summary>
        /// Used for setting the size of the scroll view content.
        /// This script handles automatic the sizing of the contents
        /// </summary>
        public RectTransform ScrollViewContents;

        /// <summary>
        /// Direction for this list
        /// </summary>
        public ListDirection Direction;

        /// <summary>
        /// If true automatically cleans the values in the list that are null or blank (blank items without a rect
        /// </summary>
        public bool AutoCleanup = true;

        /// <summary>
        /// List of item RectTransforms
        /// </summary>
        public List<RectTransform> items;

        /// <summary>
        /// Working position. Used when updating the list positions
        /// </summary>
        private float workingPos;

        /// <summary>
        /// Working vector2. Used when updating positions
        /// </summary>
        private Vector2 v2;

        /// <summary>
        /// Lays out any items assigned in the inspector before anything else uses the list.
        /// </summary>
        private void Awake() {
            UpdateListPositions();
        }

        /// <summary>
        /// Adds the item to the end of the list.
        /// </summary>
        public RectTransform AddListItem(RectTransform item, int index = -1) {

            // A null items list is allowed here, but a non-negative index with a null list throws
            // at the insert check below.
            if (items != null && items.Contains(item)) {
                return item;
            }

            item.SetParent(ScrollViewContents);

            float itemSize = GetItemSize(item);
            // By default the item goes at the end, where workingPos marks the total length of
            // items so far.
            float itemMarkerPos = workingPos;
            workingPos += itemSize;


            // An out-of-range index positions the item at the end while still inserting it at that
            // index, which throws when the index is past Count.
            if (index >= 0 && index < items.Count) {
                // Recomputes the insert offset and pushes later items along. For example, sizes 30
                // and 40 with index 1 give an offset of 30, and the item at index 1 moves by the
                // new item's size.
                itemMarkerPos = 0f;

                for (int i = 0; i < items.Count; i++) {
                    if (i < index) {
                        itemMarkerPos += GetItemSize(items[i]);
                    } else {
                        MoveItem(items[i], itemSize);
                    }
                }
            }

            PositionItem(item, itemMarkerPos);

            if (items == null) {
                items = new List<RectTransform>();
            }

            if (index < 0) {
                items.Add(item);
            } else {
                items.Insert(index, item);
            }
            UpdateContentSize();

            return item;
        }

        /// <summary>
        /// Removes an item from the list
        /// </summary>
        public void RemoveListItem(RectTransform item) {

            if (items == null) {
                return;
            }

            int index = items.IndexOf(item);

            if (index >= 0) {

                float size = GetItemSize(item);
                items.Remove(item);

                // Zero-size items leave the layout unchanged, so the shift and resize are skipped.
                if (size > 0f) {
                    workingPos -= size;
                    for (int i = index; i < items.Count; i++) {
                        MoveItem(items[i], -size);
                    }

                    UpdateContentSize();
                }
            }
        }

        /// <summary>
        /// Destroys all items in the list and removes them
        /// </summary>
        public void ClearList() {

            if (items == null || items.Count == 0) {
                return;
            }

            for (int i = 0; i < items.Count; i++) {
                // Destroy is deferred to the end of the frame, so the objects still exist briefly
                // after the list is reset.
                Destroy(items[i].gameObject);
            }
            items = new List<RectTransform>();
            workingPos = 0f;

            UpdateContentSize();
        }

        /// <summary>
        /// Updates the position of all elements in the list
        /// </summary>
        public void UpdateListPositions() {

            if (items == null || items.Count == 0) {
                return;
            }

            // A full rebuild from zero that also drops destroyed entries. With heights 20 and 50,
            // the items sit at 0 and -20 when the direction is down, and the content height
            // becomes 70.
            workingPos = 0f;

            for (int i = 0; i < items.Count; i++) {

                if (items[i] == null) {
                    items.RemoveAt(i);
                    i--;
                    continue;
                }

                PositionItem(items[i], workingPos);

                workingPos += GetItemSize(items[i]);
            }

            UpdateContentSize();
        }

        /// <summary>
        /// Relaying out every frame makes the list follow items that are destroyed or resized
        /// elsewhere, at the cost of a full pass per frame.
        /// </summary>
        private void LateUpdate() {
            if (AutoCleanup) {
                UpdateListPositions();
            }
        }

        private float GetItemSize(RectTransform item) {

            float size;

            switch (Direction) {
                // Unknown directions are measured vertically.
                default:
                case ListDirection.down:
                case ListDirection.up:
                    size = item.rect.height;
                    break;
                case ListDirection.left:
                case ListDirection.right:
                    size = item.rect.width;
                    break;
            }

            return size;
        }

        private void PositionItem(RectTransform item, float position) {

            v2 = item.anchoredPosition;

            switch (Direction) {
                case ListDirection.down:
                    v2.x = 0f;
                    v2.y = -position;
                    break;
                case ListDirection.up:
                    v2.x = 0f;
                    v2.y = position;
                    break;
                case ListDirection.left:
                    v2.x = -position;
                    v2.y = 0f;
                    break;
                case ListDirection.right:
                    v2.x = position;
                    v2.y = 0f;
                    break;
            }

            item.anchoredPosition = v2;
        }

        private void MoveItem(RectTransform item, float move) {

            v2 = item.anchoredPosition;

            switch (Direction) {
                case ListDirection.down:
                    v2.y -= move;
                    break;
                case ListDirection.up:
                    v2.y += move;
                    break;
                case ListDirection.left:
                    v2.x -= move;
                    break;
                case ListDirection.right:
                    v2.x += move;
                    break;
            }

            item.anchoredPosition = v2;
        }

        private void UpdateContentSize() {
            // Only the axis of the list is changed, and the cross axis keeps its inspector value.
            v2 = ScrollViewContents.sizeDelta;

            switch (Direction) {
                default:
                case ListDirection.down:
                case ListDirection.up:
                    v2.y = workingPos;
                    break;
                case ListDirection.left:
                case ListDirection.right:
                    v2.x = workingPos;
                    break;
            }

            ScrollViewContents.sizeDelta = v2;
        }

        public enum ListDirection {
            down,
            up,
            left,
            right
        }
    }

}
