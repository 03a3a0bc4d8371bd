using System.Collections.Generic;

/// <summary>
/// One catalog entry of StoreItems.json. cost is in the currency's smallest unit; for real money (RM)
/// it is USD cents, converted for the player at the store's exchange rate.
/// </summary>
[System.Serializable]
public class StoreItemDefinition
{
    public string id;
    public string name;
    public string description;
    public string itemClass;
    public string currency;
    public int cost;
    public string realMoneyCost;
    public float realAmount;
    public string realCurrency;
    public float usdAmount;
    public Dictionary<string, int> rewards;
    public List<string> itemRewards = new List<string>();
    public bool saleActive;
    public SaleDefinition saleInfo;
    public string extraInfo1;
    public string extraInfo2;
}
