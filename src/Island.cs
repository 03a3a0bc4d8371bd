using System.Linq;
using UnityEngine;

public class Island : MonoBehaviour
{
    public static Island instance;

    void Awake() { instance = this; }

    void OnDestroy() { if (instance == this) instance = null; }

    /// <summary>True while a gathering source's next collect time has not come by server time.</summary>
    public bool AnyGatherableResourcesRegenerating()
    {
        return GameSave.InteractiveObjects.GetObjects().OfType<GatheringSourceSave>()
            .Any(s => s.lastCollect.AddSeconds(s.nextCollectTime) > GameSystem.GetRealServerDateTime());
    }
}
