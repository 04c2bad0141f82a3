// Stand-in for the Unity engine's UI and TextMeshPro components: they hold what the scripts set;
// nothing is drawn. Not the engine.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private static readonly Material _defaultMaterial = new();
        private Material _material;

        public Sprite sprite { get; set; }
        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>
        /// The shared default material until one is set.
        /// </summary>
        public Material material
        {
            get => _material ?? _defaultMaterial;
            set => _material = value;
        }
    }

    public class Toggle : Behaviour
    {
        private bool _isOn = true;

        public UnityEvent<bool> onValueChanged = new();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Behaviour
    {
        private int _value;

        public UnityEvent<int> onValueChanged = new();

        public int value
        {
            get => _value;
            // Unlike TMP_Dropdown, which first clamps the value to its option range, this stub has
            // no options and keeps any int; the event still fires only on a change.
            set
            {
                if (_value == value)
                    return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetValueWithoutNotify(int input) => _value = input;
    }
}
