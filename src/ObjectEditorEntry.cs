using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the object editor's list, bound to one interactive object's save. Its buttons select it
/// and delete it.
/// </summary>
public class ObjectEditorEntry : MonoBehaviour
{
    [SerializeField] private Text label = null;

    private InteractiveObjectSave m_save;
    private ObjectEditor m_editor;

    public string ID { get { return m_save.ID; } }
    public InteractiveObjectSave BaseSave { get { return m_save; } }

    /// <summary>True for a save not yet in GameSave, and after any change to its fields.</summary>
    public bool Updated { get; set; }

    public void Setup(InteractiveObjectSave save, ObjectEditor editor)
    {
        m_save = save;
        m_editor = editor;
        Updated = !GameSave.InteractiveObjects.GetObjectKeys().Contains(save.ID);
        label.text = save.ID + " (" + save.objectType + ")";
    }

    public void Save()
    {
        GameSave.InteractiveObjects.StoreObject(m_save);
        Updated = false;
    }

    public void Select()
    {
        m_editor.SetCurrent(this);
    }

    public void Delete()
    {
        m_editor.HandleDelete(this);
    }
}
