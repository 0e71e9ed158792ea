// Stand-in for the iGUI kit: elements, images with fades, containers and list boxes, only what
// src/ calls. No drawing: the start shows an element's state when asked.
using UnityEngine;

namespace iGUI
{
    public delegate void iGUIEventCallback(iGUIElement caller);

    public class iGUIElement : MonoBehaviour
    {
        public float opacity = 1;
        public bool passive;
        public GUIStyle style = new();
        public GUIContent label = new();
        public float dynamicFontSize;
        float fadeTarget, fadeSpeed;

        public void setEnabled(bool value) => gameObject.SetActive(value);

        public void setPositionAndSize(Rect rect) { }

        public void refreshRect() { }

        /// <summary>Moves opacity to the target at an even pace over the given seconds.</summary>
        public void fadeTo(float target, float seconds)
        {
            fadeTarget = target;
            fadeSpeed = System.Math.Abs(target - opacity) / seconds;
        }

        protected void Update()
        {
            if (fadeSpeed > 0) opacity = System.Math.Clamp(fadeTarget, opacity - fadeSpeed * Time.deltaTime, opacity + fadeSpeed * Time.deltaTime);
            if (opacity == fadeTarget) fadeSpeed = 0;
        }
    }

    public class iGUIImage : iGUIElement { }

    public class iGUIContainer : iGUIElement { }

    public class iGUIRoot : iGUIElement { }

    public class iGUIButton : iGUIElement
    {
        public iGUIEventCallback clickCallback;
    }

    public class iGUIListBox : iGUIElement
    {
        public void removeAll()
        {
            while (transform.children.Count > 0) Destroy(transform.GetChild(0).gameObject);
        }

        public T addElement<T>() where T : iGUIElement
        {
            var element = new GameObject(typeof(T).Name).AddComponent<T>();
            element.transform.parent = transform;
            return element;
        }
    }
}
