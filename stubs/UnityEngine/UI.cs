// Stand-in for the Unity engine's UI components (not the real engine): they hold state only and
// draw nothing; a host reads the state and calls the scripts' handlers directly.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.Networking
{
    // Only imported by the project; nothing in it is used.
    static class NamespacePlaceholder { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class UIEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) { listeners.Add(call); }
        public void RemoveListener(Action<T> call) { listeners.Remove(call); }
        public void Invoke(T value) { foreach (var l in listeners.ToArray()) l(value); }
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>
    /// This Button has no onClick event, unlike Unity's Button, which has one.
    /// </summary>
    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        bool on;
        public UIEvent<bool> onValueChanged = new UIEvent<bool>();
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Assigning text here is a plain field write with no event, unlike Unity's InputField,
        /// whose text setter raises onValueChanged.
        /// </summary>
        public string text = "";
        public TouchScreenKeyboardType keyboardType;
    }

    public class Dropdown : Selectable
    {
        int current;
        public List<string> options = new List<string>();
        public UIEvent<int> onValueChanged = new UIEvent<int>();
        public void AddOptions(List<string> newOptions) { options.AddRange(newOptions); }
        public void ClearOptions() { options.Clear(); current = 0; }
        public int value
        {
            get { return current; }
            set { value = Math.Max(0, Math.Min(value, options.Count - 1)); if (current == value) return; current = value; onValueChanged.Invoke(value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition = 1f;
    }
}
