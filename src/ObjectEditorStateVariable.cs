using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A field row whose value is the index of one of its labelled states.
/// </summary>
public class ObjectEditorStateVariable : ObjectEditorVariable
{
    [SerializeField] private Dropdown dropdown = null;

    public void SetupStates(string[] states)
    {
        dropdown.ClearOptions();
        dropdown.AddOptions(new List<string>(states));
        dropdown.onValueChanged.AddListener(value => HandleChanged());
    }

    protected override void SetValue(string value)
    {
        dropdown.value = int.Parse(value);
    }

    public override int GetInteger()
    {
        return dropdown.value;
    }
}
