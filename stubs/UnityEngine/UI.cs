// Stand-in for the game engine's UI (UnityEngine.UI, Events, EventSystems): what src/ calls.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// A copy starts with no listeners. Unity keeps the listeners set in the editor and drops
        /// only the ones added by AddListener.
        /// </summary>
        internal override Component Copy() { Button b = (Button)base.Copy(); b.onClick = new UnityEvent(); return b; }
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class InputField : Component
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public OnValidateInput onValidateInput;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        string m_Text = "";

        public string text
        {
            get => m_Text;
            set { if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); }
        }

        /// <summary>One keystroke, as the keyboard delivers it; '\0' from onValidateInput drops it.</summary>
        public void Append(char c)
        {
            if (onValidateInput != null) c = onValidateInput(m_Text, m_Text.Length, c);
            if (c != '\0') text = m_Text + c;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// This is always set here. In Unity it is null until an EventSystem is enabled in the
        /// scene.
        /// </summary>
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        /// <summary>No UI raycaster stands in here, so nothing is hit.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { }
}
