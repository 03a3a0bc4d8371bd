/// <summary>
/// One collection of Collections.json; completing it grants its totem.
/// </summary>
[System.Serializable]
public class CollectibleCollectionDefinition
{
    public string id;
    public string totem;
}
