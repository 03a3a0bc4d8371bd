using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One field row of the object editor: a label and an input, or a toggle for booleans. Any change
/// marks the entry updated and writes the rows back into its save.
/// </summary>
public class ObjectEditorVariable : MonoBehaviour
{
    [SerializeField] private Text label = null;
    [SerializeField] private InputField input = null;
    [SerializeField] private Toggle toggle = null;

    private string m_key;
    private ObjectEditor.VariableType m_type;
    private ObjectEditor m_editor;
    private ObjectEditorEntry m_entry;

    void Awake()
    {
        if (input != null) input.onValueChanged.AddListener(value => HandleChanged());
        if (toggle != null) toggle.onValueChanged.AddListener(value => HandleChanged());
    }

    public void Setup(string key, string keyName, string stringValue, ObjectEditor.VariableType type, ObjectEditor editor, ObjectEditorEntry entry)
    {
        m_key = key;
        m_type = type;
        label.text = keyName;
        SetValue(stringValue);
        // Bound after the value is shown, so that showing it does not count as a change.
        m_editor = editor;
        m_entry = entry;
    }

    protected virtual void SetValue(string value)
    {
        if (m_type == ObjectEditor.VariableType.Boolean) toggle.isOn = bool.Parse(value);
        else input.text = value;
    }

    protected void HandleChanged()
    {
        if (m_entry == null) return;
        m_entry.Updated = true;
        m_editor.UpdateSave();
    }

    public string GetKey() { return m_key; }

    public string GetString() { return input.text; }

    public virtual int GetInteger()
    {
        int value;
        int.TryParse(input.text, out value);
        return value;
    }

    public bool GetBool() { return toggle.isOn; }

    /// <summary>Dates are shown as their tick count.</summary>
    public DateTime GetDateTime()
    {
        long ticks;
        long.TryParse(input.text, out ticks);
        return new DateTime(ticks);
    }

    public float GetFloat()
    {
        float value;
        float.TryParse(input.text, out value);
        return value;
    }
}
