/// <summary>
/// Serializable sale entry: an id, an original price string, and its terms.
/// </summary>
[System.Serializable]
public class SaleDefinition
{
    public string id;
    public string originalPrice;
    public SaleData saleData;
}
