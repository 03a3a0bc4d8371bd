// Stand-in for Unity's UI package (UnityEngine.UI): the widgets' state and change events, with no
// rendering.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            // No renderer: there is no size to set.
        }
    }

    public class InputField : MonoBehaviour
    {
        [SerializeField] private string m_text = string.Empty;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get { return m_text; }
            set { if (m_text != value) { m_text = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] private bool m_isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_isOn; }
            set { if (m_isOn != value) { m_isOn = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        [SerializeField] private int m_value;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get { return m_value; }
            set { if (m_value != value) { m_value = value; onValueChanged.Invoke(value); } }
        }

        public void ClearOptions() { options.Clear(); }

        public void AddOptions(List<string> labels)
        {
            foreach (string label in labels) options.Add(new OptionData(label));
        }
    }
}
