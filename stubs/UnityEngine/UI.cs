// Stand-in for Unity's UI (UnityEngine.UI): Text, Image, Button, ScrollRect and the layout
// components, holding their state without drawing anything.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    /// <summary>The listeners a Button calls, as the inspector wires them in Unity.</summary>
    public class ButtonClickedEvent
    {
        List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (Action a in listeners) EngineLoop.Call(a); }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A player's press: nothing happens unless the button is live and interactable.</summary>
        public bool Press()
        {
            if (!interactable || !enabled || !gameObject.activeInHierarchy) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition = 1;
    }

    public class VerticalLayoutGroup : Behaviour
    {
        public void CalculateLayoutInputVertical() { }
    }

    public class ContentSizeFitter : Behaviour
    {
        public void SetLayoutVertical() { }
    }
}
