// Replacement of the EnhancedScroller add-on (a recycling list view), written from the calls in src/:
// a vertical list over rows whose sizes come from the delegate; only the rows inside the viewport have
// active cell views (named after their data index), rows that leave it are hidden and reused.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public int dataIndex;
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType { immediate, linear, easeInOutQuad }

        public ScrollRect scrollRect;
        public RectTransform container;
        public float viewportHeight = 1600;

        public IEnhancedScrollerDelegate Delegate { get; set; }

        private readonly List<float> offsets = new List<float>(); // top of each row; last = total height
        private float position;                                    // scrolled distance from the top
        private readonly List<EnhancedScrollerCellView> shown = new List<EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> hidden = new List<EnhancedScrollerCellView>();
        private readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> prefabOf =
            new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();
        private bool ready;

        private void Awake() { init(); }

        private void init()
        {
            if (ready) return;
            ready = true;
            if (scrollRect == null) scrollRect = GetComponent<ScrollRect>();
            if (scrollRect == null) scrollRect = gameObject.AddComponent<ScrollRect>();
            if (container == null)
            {
                GameObject go = new GameObject("Container");
                container = go.AddComponent<RectTransform>();
                container.SetParent(transform, false);
            }
            scrollRect.content = container;
            scrollRect.normalizedPositionSet += v => scrollTo((1 - v) * maxPosition, false);
        }

        public ScrollRect GetScrollRect() { init(); return scrollRect; }

        private float maxPosition { get { return Math.Max(0, (offsets.Count == 0 ? 0 : offsets[offsets.Count - 1]) - viewportHeight); } }

        public float ScrollPosition { get { return position; } set { scrollTo(value, true); } }

        // Moves the list; the scroll rect follows (its listeners are told unless it asked).
        private void scrollTo(float value, bool notify)
        {
            init();
            float old = position, max = maxPosition;
            position = Math.Clamp(value, 0, max);
            layout();
            float normalized = max == 0 ? 1 : 1 - position / max;
            scrollRect.SetNormalizedPositionWithoutNotify(normalized);
            if (notify && position != old) scrollRect.onValueChanged.Invoke(new Vector2(0, normalized));
        }

        // The row at the top edge of the viewport.
        public int StartDataIndex
        {
            get
            {
                int i = 0;
                while (i + 2 < offsets.Count && offsets[i + 1] <= position) i++;
                return i;
            }
        }

        public void ReloadData() { reload(0); }

        public void ReloadDataWithoutChangeScrollPosition() { reload(position); }

        private void reload(float scrollPosition)
        {
            if (Delegate == null) return;
            init();
            foreach (EnhancedScrollerCellView view in shown) hide(view);
            shown.Clear();
            offsets.Clear();
            float y = 0;
            int count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                offsets.Add(y);
                y += Delegate.GetCellViewSize(this, i);
            }
            offsets.Add(y);
            ScrollPosition = scrollPosition;
        }

        // Jumps at once whatever the tween; scrollerOffset is a fraction of the viewport, cellOffset of the row.
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            if (offsets.Count > 1)
            {
                int i = Math.Clamp(dataIndex, 0, offsets.Count - 2);
                ScrollPosition = offsets[i] - scrollerOffset * viewportHeight + cellOffset * (offsets[i + 1] - offsets[i]);
            }
            jumpComplete?.Invoke();
        }

        // A hidden cell view made from the same prefab, else a new copy of the prefab in the container.
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            init();
            EnhancedScrollerCellView view = hidden.Find(v => v != null && prefabOf[v] == cellPrefab);
            if (view != null)
            {
                hidden.Remove(view);
                view.gameObject.SetActive(true);
                return view;
            }
            view = UnityEngine.Object.Instantiate(cellPrefab);
            view.transform.SetParent(container, false);
            prefabOf[view] = cellPrefab;
            return view;
        }

        // A project extension: puts the container at depth z.
        public void SetPositionZ(float z)
        {
            init();
            Vector3 p = container.localPosition;
            container.localPosition = new Vector3(p.x, p.y, z);
        }

        private void hide(EnhancedScrollerCellView view)
        {
            if (view == null) return;
            view.gameObject.SetActive(false);
            view.name = "recycled";
            hidden.Add(view);
        }

        // Hides the views of rows out of view and asks the delegate for the rows coming into view.
        private void layout()
        {
            Vector3 p = container.localPosition;
            container.localPosition = new Vector3(p.x, position, p.z);
            if (Delegate == null) return;
            int first = StartDataIndex;
            int last = first;
            while (last + 1 < offsets.Count - 1 && offsets[last + 1] < position + viewportHeight) last++;
            for (int k = shown.Count - 1; k >= 0; k--)
            {
                if (shown[k] == null || shown[k].dataIndex < first || shown[k].dataIndex > last)
                {
                    hide(shown[k]);
                    shown.RemoveAt(k);
                }
            }
            for (int i = first; i <= last && i < offsets.Count - 1; i++)
            {
                if (shown.Exists(v => v.dataIndex == i)) continue;
                EnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
                if (view == null) continue;
                view.dataIndex = i;
                view.name = i.ToString();
                view.transform.localPosition = new Vector3(0, -offsets[i], 0);
                shown.Add(view);
            }
        }
    }
}
