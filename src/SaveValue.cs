/// <summary>
/// One save entry as text. Changed marks a value that the next save must send; Saving marks one that
/// has been handed to the save request.
/// </summary>
public class SaveValue
{
    private string m_value;
    private bool m_changed;
    private bool m_saving;

    public SaveValue(string value, bool changed, bool saving)
    {
        m_value = value;
        m_changed = changed;
        m_saving = saving;
    }

    public string StringValue { get { return m_value; } }
    public bool Changed { get { return m_changed; } }

    public int GetInt()
    {
        int value;
        int.TryParse(m_value, out value);
        return value;
    }

    public void Set(string value)
    {
        m_value = value;
        m_changed = true;
    }

    public void Saving()
    {
        m_changed = false;
        m_saving = true;
    }
}
