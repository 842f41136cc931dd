// Stand-in for Unity UI, UnityEvents, EventSystems, UI Extensions and TextMeshPro (Unity UI packages): UI components as plain data plus events, fades and radial layout.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData() { }
        public PointerEventData(object eventSystem) { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        static readonly Dictionary<Graphic, int> fades = new Dictionary<Graphic, int>();
        public Color color = new Color(1f, 1f, 1f, 1f);

        public CanvasRenderer canvasRenderer
        {
            get
            {
                var c = GetComponent<CanvasRenderer>();
                return c != null ? c : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fades.Remove(this, out var id)) LeanTween.cancel(id);
            var cr = canvasRenderer;
            if (duration <= 0 || !gameObject.activeInHierarchy) { cr.SetAlpha(alpha); return; }
            fades[this] = LeanTween.value(gameObject, cr.GetAlpha(), alpha, duration).setOnUpdate(a => cr.SetAlpha(a)).setOnComplete(() => fades.Remove(this)).id;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => m_Value;
            set
            {
                // This stub stores any value as given and fires onValueChanged only when the value
                // changes. Unity instead clamps to minValue/maxValue and rounds when wholeNumbers
                // is set.
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        [SerializeField] int m_Value;

        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions() { options.Clear(); m_Value = 0; }
        public void AddOptions(List<string> texts) { foreach (var t in texts) options.Add(new OptionData(t)); }
    }

    /// <summary>
    /// In this stub, it only holds sizes and arranges nothing, whereas Unity's GridLayoutGroup
    /// positions its children in a grid.
    /// </summary>
    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Here only enabled RadialLayout components under the root are repositioned, whereas Unity
        /// rebuilds every layout group and fitter in that hierarchy.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) => Rebuild(layoutRoot);

        static void Rebuild(Transform t)
        {
            var radial = t.GetComponent<Extensions.RadialLayout>();
            if (radial != null && radial.enabled) radial.Layout();
            for (int i = 0; i < t.childCount; i++) Rebuild(t.GetChild(i));
        }
    }
}

namespace UnityEngine.UI.Extensions
{
    public class RadialLayout : Behaviour
    {
        public float fDistance, MinAngle, MaxAngle, StartAngle;

        internal void Layout()
        {
            var children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.activeSelf) children.Add(transform.GetChild(i));
            if (children.Count == 0) return;
            float step = (MaxAngle - MinAngle) / children.Count, angle = StartAngle;
            foreach (var c in children)
            {
                float rad = angle * MathF.PI / 180f;
                c.localPosition = new Vector3(MathF.Cos(rad), MathF.Sin(rad), 0) * fDistance;
                angle += step;
            }
        }
    }

    /// <summary>
    /// Empty in this stub, so it lays out nothing, unlike the UI Extensions TableLayoutGroup, which
    /// arranges children into rows and columns.
    /// </summary>
    public class TableLayoutGroup : Behaviour
    {
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
