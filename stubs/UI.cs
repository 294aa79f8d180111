// Stand-in of the engine (see README.md): the interface types that the scripts use. They keep the
// values that the scripts set and read; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent<T0> : UnityEventBase {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) {
            foreach (UnityAction<T0> listener in listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData { }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Slider : Behaviour {
        public class SliderEvent : UnityEvent<float> { }

        private float sliderValue, min, max = 1;
        // A copy gets a new event: listeners added at run time are not copied.
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => min; set { min = value; this.value = sliderValue; } }
        public float maxValue { get => max; set { max = value; this.value = sliderValue; } }

        // Kept between minValue and maxValue; the listeners hear of each change.
        public float value {
            get => sliderValue;
            set {
                float clamped = Mathf.Clamp(value, min, max);
                if (clamped == sliderValue) return;
                sliderValue = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}

namespace TMPro {
    public class TextMeshProUGUI : UnityEngine.Behaviour {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TMP_InputField : UnityEngine.Behaviour {
        public string text = "";
    }
}
