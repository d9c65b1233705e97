// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): texts, images, buttons with click events, layout and scroll, and the
// editor's persistent listeners. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        /// <summary>Listeners wired in the editor; RemoveAllListeners leaves them.</summary>
        [SerializeField] internal List<UnityAction> persistent = new List<UnityAction>();
        [NonSerialized] List<UnityAction> runtime = new List<UnityAction>();
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void RemoveAllListeners() { runtime.Clear(); }
        public void Invoke()
        {
            foreach (UnityAction a in persistent.ToArray()) a();
            foreach (UnityAction a in runtime.ToArray()) a();
        }
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call)
        {
            unityEvent.persistent.Add(call);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>
        /// Does nothing here; in Unity it marks the graphic's layout, vertices and material for
        /// rebuild.
        /// </summary>
        public void SetAllDirty() { }
    }

    public class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic { public string text = ""; }
    public class Image : MaskableGraphic { public Sprite sprite; public float fillAmount = 1f; }

    public class Selectable : UIBehaviour { public bool interactable = true; }
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; }
    /// <summary>Each child gets one spacing slot: child i at x = padding.left + spacing × (i + 0.5).</summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal void Layout()
        {
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                if (!(child is RectTransform)) child.MakeRect();
                RectTransform rect = (RectTransform)child.gameObject.transform;
                rect.anchoredPosition = new Vector2(padding.left + spacing * (i + 0.5f), 0);
                i++;
            }
        }
    }
    public class LayoutElement : UIBehaviour { }
    /// <summary>
    /// velocity is a plain field: nothing moves the content or slows it down, unlike Unity's
    /// ScrollRect, which applies inertia each frame.
    /// </summary>
    public class ScrollRect : UIBehaviour { public Vector2 velocity; }
}
