/// <summary>
/// Serializable inventory item that holds only its ItemId string.
/// </summary>
[System.Serializable]
public class ServerInventoryItem
{
    public string ItemId;
}
