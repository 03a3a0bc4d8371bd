using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The island's interactive objects by ID, kept in the save as JSON with each object's type name.
/// </summary>
public class InteractiveObjectsSaveData
{
    public const string SaveKey = "interactiveObjects";

    private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

    private Dictionary<string, InteractiveObjectSave> m_objects = new Dictionary<string, InteractiveObjectSave>();

    public InteractiveObjectsSaveData(string json)
    {
        if (!string.IsNullOrEmpty(json))
            m_objects = JsonConvert.DeserializeObject<Dictionary<string, InteractiveObjectSave>>(json, s_settings);
    }

    public List<InteractiveObjectSave> GetObjects()
    {
        return new List<InteractiveObjectSave>(m_objects.Values);
    }

    /// <summary>A copy, so callers may remove objects while walking it.</summary>
    public List<string> GetObjectKeys()
    {
        return new List<string>(m_objects.Keys);
    }

    public void RemoveObjectByKey(string key)
    {
        m_objects.Remove(key);
        Store();
    }

    public void StoreObject(InteractiveObjectSave save)
    {
        m_objects[save.ID] = save;
        Store();
    }

    private void Store()
    {
        GameSave.SetValue(SaveKey, JsonConvert.SerializeObject(m_objects, s_settings));
    }
}
