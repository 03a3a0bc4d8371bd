/*
 * Defines plain serializable classes, one per kind of island object, each setting objectType in
 * its constructor so the kind is saved with its fields. Several hut kinds derive from BuildingSave
 * and add their own fields to its progress. Fields are public so serializers read and write them
 * directly; when absent from the JSON, DateTime fields stay DateTime.MinValue and numbers stay
 * zero.
 */
using System;

/// <summary>
/// The save of one interactive object of the island. objectType names its kind; the editor and the
/// game switch on it.
/// </summary>
[Serializable]
public class InteractiveObjectSave
{
    /// <summary>
    /// Empty rather than null by default, so an object saved without an id still writes a string.
    /// </summary>
    public string id = string.Empty;
    /// <summary>
    /// Each subclass sets this in its constructor; Newtonsoft.Json runs the constructor first, so a
    /// value present in the JSON then overwrites it.
    /// </summary>
    public string objectType = string.Empty;

    /// <summary>
    /// A read-only view of id, kept out of JSON so the value is written once, as id.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string ID { get { return id; } }
}

/// <summary>
/// A building; it is repaired at progress 100.
/// </summary>
[Serializable]
public class BuildingSave : InteractiveObjectSave
{
    /// <summary>
    /// BuildingSave sets no objectType itself, so a plain BuildingSave keeps the empty kind; each
    /// building subclass supplies its own.
    /// </summary>
    public int progress;
}

[Serializable]
public class CoconutTreeSave : InteractiveObjectSave
{
    public int coconutCount;

    /// <summary>
    /// The kind strings mix casings, "coconuttree" here and "farm" below against "CraftHut", so
    /// each must be matched as written.
    /// </summary>
    public CoconutTreeSave() { objectType = "coconuttree"; }
}

[Serializable]
public class CraftHutSave : BuildingSave
{
    /// <summary>
    /// Adds only its kind to BuildingSave, so a craft hut saves just id, kind and progress.
    /// </summary>
    public CraftHutSave() { objectType = "CraftHut"; }
}

[Serializable]
public class BreedingHutSave : BuildingSave
{
    /// <summary>
    /// The same fire pair appears in ResidenceHutSave and ClothingHutSave, declared on each class
    /// rather than in BuildingSave, so HealingHutSave and SchoolSave do not carry it.
    /// </summary>
    public bool onFire;
    public bool chapter2Fire;

    public BreedingHutSave() { objectType = "BreedingHut"; }
}

[Serializable]
public class ResidenceHutSave : BuildingSave
{
    public bool onFire;
    public bool chapter2Fire;
    public bool baseBuilt;

    public ResidenceHutSave() { objectType = "ResidenceHut"; }
}

[Serializable]
public class ObjectStateChangeSave : InteractiveObjectSave
{
    public bool complete;

    public ObjectStateChangeSave() { objectType = "ObjectStateChange"; }
}

[Serializable]
public class FirePitSave : InteractiveObjectSave
{
    public bool hasHusk;
    public bool hasWood;
    public bool started;
    public DateTime lastCollect;
    public float nextCollectTime;
    public DateTime startedTime;
    public bool hasDiamond;

    public FirePitSave() { objectType = "FirePit"; }
}

[Serializable]
public class PickupObjectSave : InteractiveObjectSave
{
    public bool used;

    public PickupObjectSave() { objectType = "PickupObject"; }
}

[Serializable]
public class PondCoverSave : InteractiveObjectSave
{
    public int state;

    public PondCoverSave() { objectType = "PondCover"; }
}

[Serializable]
public class PedestalSave : InteractiveObjectSave
{
    public bool repaired;

    public PedestalSave() { objectType = "Pedestal"; }
}

[Serializable]
public class KrakenStatueSave : InteractiveObjectSave
{
    public bool eye1Delivered;
    /// <summary>
    /// Delivered and placed are separate flags per eye, so an eye can be saved as delivered but not
    /// yet placed.
    /// </summary>
    public bool eye2Delivered;
    public bool eye1Placed;
    public bool eye2Placed;
    public bool hasOil;
    public bool oilFire;

    public KrakenStatueSave() { objectType = "KrakenStatue"; }
}

[Serializable]
public class AppleTreeCraftSave : InteractiveObjectSave
{
    public bool hasRoot;
    public DateTime deathTime;
    public bool started;

    public AppleTreeCraftSave() { objectType = "AppleTreeCraft"; }
}

[Serializable]
public class AppleTreeGardenSave : InteractiveObjectSave
{
    public DateTime treePlanted;
    public DateTime lastCollect;
    /// <summary>
    /// The lastCollect and nextCollectTime pair also appears in FirePitSave, GatheringSourceSave
    /// and SnakeNestSave, each declared on its own class.
    /// </summary>
    public float nextCollectTime;

    public AppleTreeGardenSave() { objectType = "AppleTreeGarden"; }
}

[Serializable]
public class ConstructionTableSave : InteractiveObjectSave
{
    public bool hasRib;
    public bool hasAxe;
    public bool hasScythe;
    public bool hasSaw;
    public bool hasHoneycomb;
    /// <summary>
    /// Six independent part flags; nothing here ties them to an order, so any subset can be saved.
    /// </summary>
    public bool hasWaterFilter;

    public ConstructionTableSave() { objectType = "ConstructionTable"; }
}

[Serializable]
public class GatheringSourceSave : InteractiveObjectSave
{
    public DateTime lastCollect;
    public float nextCollectTime;

    /// <summary>
    /// The saved kind is the string "GatherSource", and CrackObjectSave below uses "CrackSource";
    /// saved data carries these strings, not the class names.
    /// </summary>
    public GatheringSourceSave() { objectType = "GatherSource"; }
}

[Serializable]
public class CrackObjectSave : InteractiveObjectSave
{
    public DateTime lastChecked;
    public DateTime lastShown;

    public CrackObjectSave() { objectType = "CrackSource"; }
}

[Serializable]
public class ScienceBoardSave : InteractiveObjectSave
{
    public bool hasCraftPlans;
    public bool hasMiniStatuePlans;
    public bool hasWaterWheelPlans;
    public bool hasYellowStatuePlans;
    public bool hasMuralPlans;
    public bool hasObservatoryPlans;
    public bool hasHealingHutPlans;
    public bool hasSchoolPlans;
    public bool hasWaterOilPlans;

    public ScienceBoardSave() { objectType = "ScienceBoard"; }
}

[Serializable]
public class GardenSave : InteractiveObjectSave
{
    public bool cleaned;
    public bool pzRhubarb;
    public bool pzStrawberry;
    public bool pzBlueberry;
    /// <summary>
    /// The JSON member names keep the leading underscore, since Newtonsoft.Json uses field names as
    /// written.
    /// </summary>
    public int _rhubarbState;
    public int _strawberryState;
    public int _blueberryState;
    public DateTime rhubarbPlanted;
    public DateTime strawberryPlanted;
    public DateTime blueberryPlanted;

    public GardenSave() { objectType = "Garden"; }
}

[Serializable]
public class OvenSave : InteractiveObjectSave
{
    public DateTime started;
    public string item;
    public string result;
    public float time;
    /// <summary>
    /// item and result are strings that start as null, unlike id and objectType, which start empty.
    /// </summary>
    public bool hot;

    public OvenSave() { objectType = "Oven"; }
}

[Serializable]
public class ClayHutSave : InteractiveObjectSave
{
    public int clayBricks;

    public ClayHutSave() { objectType = "ClayHut"; }
}

[Serializable]
public class SnakeNestSave : InteractiveObjectSave
{
    public bool moved;
    public DateTime eggsPlaced;
    public bool hasPoisoned;
    public bool hasAntidote;
    public DateTime lastCollect;
    public float nextCollectTime;

    public SnakeNestSave() { objectType = "SnakeNest"; }
}

[Serializable]
public class CookingPotSave : InteractiveObjectSave
{
    public bool hasSoapy;
    public bool hasSpicy;
    public bool hasSweet;
    public bool hasWater;
    public bool hasMixed;
    public bool hasHeat;
    public DateTime heatedAt;

    public CookingPotSave() { objectType = "CookingPot"; }
}

[Serializable]
public class WallRubySave : InteractiveObjectSave
{
    public bool inWall;

    public WallRubySave() { objectType = "WallRuby"; }
}

[Serializable]
public class AnvilSave : InteractiveObjectSave
{
    public bool hasLavaDrop;
    public bool hasMetal;
    public bool hasGoldNuggets;
    public bool hasOre;

    public AnvilSave() { objectType = "Anvil"; }
}

[Serializable]
public class DinnerTableSave : InteractiveObjectSave
{
    public bool hasDough;
    public bool hasApple;
    public bool hasRhubarb;
    public bool pieMade;
    public int pieCooked;
    public bool pieCookedOnce;
    public int stewBowls;
    public bool stewAllEaten;
    public bool hasFish;
    public bool fishPie;
    public int fishPieCooked;

    public DinnerTableSave() { objectType = "DinnerTable"; }
}

[Serializable]
public class WaterWheelSave : InteractiveObjectSave
{
    public int _state;

    public WaterWheelSave() { objectType = "WaterWheel"; }
}

[Serializable]
public class FarmSave : InteractiveObjectSave
{
    public int cropCount;

    public FarmSave() { objectType = "farm"; }
}

[Serializable]
public class StatueBaseSave : InteractiveObjectSave
{
    public bool revealed;
    public bool partA;
    public bool partB;
    public bool partC;
    public DateTime partARevealed;
    public DateTime partBRevealed;
    public DateTime partCRevealed;
    /// <summary>
    /// Each statue part has a flag and its own DateTime, which stays DateTime.MinValue until set.
    /// </summary>
    public bool hasGlass;

    public StatueBaseSave() { objectType = "StatueBase"; }
}

[Serializable]
public class ClothingHutSave : BuildingSave
{
    /// <summary>
    /// Deriving from BuildingSave, a clothing hut's JSON carries progress along with _braid and the
    /// fire flags.
    /// </summary>
    public int _braid;
    public bool onFire;
    public bool chapter2Fire;

    public ClothingHutSave() { objectType = "ClothingHut"; }
}

[Serializable]
public class TreeOfLifeSave : InteractiveObjectSave
{
    public bool hasBraid;
    public bool mossCleared;

    public TreeOfLifeSave() { objectType = "TreeOfLife"; }
}

[Serializable]
public class GoldpanSave : InteractiveObjectSave
{
    public bool activated;
    public int nuggets;
    public bool used;

    public GoldpanSave() { objectType = "Goldpan"; }
}

[Serializable]
public class LabStorageSave : InteractiveObjectSave
{
    public bool necklacePart1;
    public bool necklacePart2;
    public bool necklacePart3;

    public LabStorageSave() { objectType = "LabStorage"; }
}

[Serializable]
public class ChristmasLightbulbSave : InteractiveObjectSave
{
    public int lightCount;
    public bool firstPrizeCollected;
    public bool secondPrizeCollected;
    public bool thirdPrizeCollected;

    public ChristmasLightbulbSave() { objectType = "ChristmasLightbulbs"; }
}

[Serializable]
public class DocksSave : InteractiveObjectSave
{
    public int woodGathered;
    public int woodFixed;
    public DateTime lastTradeVisit;
    public DateTime lastTradeBoat;

    public DocksSave() { objectType = "Docks"; }
}

[Serializable]
public class KrakenDesbrisSave : InteractiveObjectSave
{
    public int rocksUsed;

    /// <summary>
    /// The saved kind is "KrakenDebris", not the class name; data is matched by the string.
    /// </summary>
    public KrakenDesbrisSave() { objectType = "KrakenDebris"; }
}

[Serializable]
public class MuralSave : InteractiveObjectSave
{
    public int _state;
    public bool redPaint;
    public bool bluePaint;
    public bool greenPaint;

    public MuralSave() { objectType = "Mural"; }
}

[Serializable]
public class ScarecrowSave : InteractiveObjectSave
{
    public int deadBranches;
    public int straw;
    public int ropes;
    public bool pumpkinHead;

    public ScarecrowSave() { objectType = "Scarecrow"; }
}

[Serializable]
public class ScarecrowPumpkinSave : InteractiveObjectSave
{
    public bool planted;
    public DateTime fertilizedAt;
    public bool carved;

    public ScarecrowPumpkinSave() { objectType = "ScarecrowPumpkin"; }
}

[Serializable]
public class ScarecrowHaySave : InteractiveObjectSave
{
    /// <summary>
    /// The field name is the JSON member name, so renaming it would stop saved data written under
    /// cuttedAt from filling it.
    /// </summary>
    public DateTime cuttedAt;

    public ScarecrowHaySave() { objectType = "ScarecrowHay"; }
}

[Serializable]
public class DigsiteSave : InteractiveObjectSave
{
    public bool revealed;
    /// <summary>
    /// revealed and exploded are separate flags, so a save can record a site revealed but not yet
    /// exploded.
    /// </summary>
    public bool exploded;

    public DigsiteSave() { objectType = "Digsite"; }
}

[Serializable]
public class RiverbassSave : InteractiveObjectSave
{
    public DateTime lastShown;

    public RiverbassSave() { objectType = "Riverbass"; }
}

[Serializable]
public class BearSave : InteractiveObjectSave
{
    public bool eatenPie;

    public BearSave() { objectType = "Bear"; }
}

[Serializable]
public class ObservatorySave : InteractiveObjectSave
{
    public int framing;
    public int _treeTrunkState;
    public bool sunIdol;
    public bool moonIdol;
    public bool hasMirror;
    public int mirrorPolish;
    public bool mirrorPlaced;
    /// <summary>
    /// Mixes counters, framing and mirrorPolish, with flags; the counters start at zero.
    /// </summary>
    public bool finished;

    public ObservatorySave() { objectType = "Observatory"; }
}

[Serializable]
public class HealingHutSave : BuildingSave
{
    /// <summary>
    /// Only its kind sets a healing hut apart from a plain building save.
    /// </summary>
    public HealingHutSave() { objectType = "HealingHut"; }
}

[Serializable]
public class SchoolSave : BuildingSave
{
    /// <summary>
    /// Keeps progress from BuildingSave and adds the bookcase state number.
    /// </summary>
    public int _bookcaseState;

    public SchoolSave() { objectType = "School"; }
}

[Serializable]
public class KrakenGardenSave : InteractiveObjectSave
{
    public bool baseBuilt;
    public bool hasGrass;
    public bool hasFertilizer;
    public bool hasWater;
    public DateTime wateredAt;

    public KrakenGardenSave() { objectType = "KrakenGarden"; }
}

[Serializable]
public class KrakenGardenPotSave : InteractiveObjectSave
{
    public DateTime wateredAt;
    /// <summary>
    /// Saved apart from KrakenGardenSave, with its own wateredAt.
    /// </summary>
    public int _potState;

    public KrakenGardenPotSave() { objectType = "KrakenGardenPot"; }
}

[Serializable]
public class ReservoirSave : InteractiveObjectSave
{
    public int woodPiece;
    public bool damBuilt;
    public int topTrenchDug;
    public int bottomTrenchDug;
    public int baseProgress;
    public bool oreCollected;
    public bool oreUsed;
    public bool leadPipe;
    public bool waterFilter;
    public bool damRemoved;
    public int wheelBuilt;
    /// <summary>
    /// wheelBuilt and pinInstalled are ints, not flags, so they can hold counts above one.
    /// </summary>
    public int pinInstalled;

    public ReservoirSave() { objectType = "Reservoir"; }
}

[Serializable]
public class OilWaterSave : InteractiveObjectSave
{
    public int cemented;

    /// <summary>
    /// Like every class here, this has a parameterless constructor, which Newtonsoft.Json calls
    /// before filling the fields from JSON.
    /// </summary>
    public OilWaterSave() { objectType = "OilWater"; }
}
