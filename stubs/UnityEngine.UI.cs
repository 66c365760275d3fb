// Stand-in for Unity's UI package (UnityEngine.UI): the widgets the game's scripts read and set.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RawImage : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }

    public class Slider : Behaviour
    {
        public class SliderEvent
        {
            private readonly List<Action<float>> listeners = new List<Action<float>>();

            public void AddListener(Action<float> call)
            {
                listeners.Add(call);
            }

            internal void Invoke(float value)
            {
                listeners.ForEach(call => call(value));
            }
        }

        private float currentValue;
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        public readonly SliderEvent onValueChanged = new SliderEvent();

        // A change of value, clamped to the range, calls the change event.
        public float value
        {
            get { return currentValue; }
            set
            {
                float newValue = Math.Clamp(wholeNumbers ? (float)Math.Round(value) : value, minValue, maxValue);
                if (newValue != currentValue)
                {
                    currentValue = newValue;
                    onValueChanged.Invoke(newValue);
                }
            }
        }
    }
}
