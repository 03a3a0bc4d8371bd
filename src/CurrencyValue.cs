/// <summary>
/// One currency balance. Changed marks a balance that the next save must send.
/// </summary>
public class CurrencyValue
{
    private int m_value;
    private bool m_changed;

    public CurrencyValue(int value, bool changed)
    {
        m_value = value;
        m_changed = changed;
    }

    public int Value { get { return m_value; } }
    public bool Changed { get { return m_changed; } }

    public void Saving()
    {
        m_changed = false;
    }
}
