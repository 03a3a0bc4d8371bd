using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A store entry's buy button; its click calls StoreItem.HandlePurchaseButtonClicked. For real money
/// (RM) the cost is in the player's currency's smallest unit, shown divided by the currency offset.
/// </summary>
public class CurrencySpendButton : MonoBehaviour
{
    [SerializeField] private Text label = null;

    public string m_currency;
    public int m_cost;
    public int m_currencyOffset = 1;
    public string m_userCurrency;
    public string m_realMoneyCost;
    public string m_reason;
    public string m_id;

    public int Cost { get { return m_cost; } }

    public void Setup()
    {
        if (m_currency == "RM")
            label.text = (m_cost / (float)m_currencyOffset).ToString("0.00", CultureInfo.InvariantCulture) + " " + m_userCurrency;
        else
            label.text = m_cost.ToString(CultureInfo.InvariantCulture);
    }
}
