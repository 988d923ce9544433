// Stand-in for the game's start-up data: creature templates and lizard breeds, path costs, the game
// object and its menus, sandbox unlocks and icons. Not the game: each member does the least that lets
// the mod run, and the breed values are plain stand-in numbers that differ per breed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BreedParameters
{
}

public class LizardBreedParams : BreedParameters
{
    public struct SpeedMultiplier
    {
        public float speed;
        public float horizontal;
        public float up;
        public float down;

        public SpeedMultiplier(float speed, float horizontal, float up, float down)
        {
            this.speed = speed;
            this.horizontal = horizontal;
            this.up = up;
            this.down = down;
        }
    }

    public CreatureTemplate.Type template;
    public float tamingDifficulty, toughness, stunToughness, aggressionCurveExponent, baseSpeed, biteDamage, biteDamageChance;
    public float biteInFront, biteRadBonus, biteHomingSpeed, biteChance, attemptBiteRadius, getFreeBiteChance, biteDominance;
    public float bodyMass, bodySizeFac, floorLeverage, maxMusclePower, wiggleSpeed, bodyStiffnes, swimSpeed;
    public float findLoungeDirection, loungeDistance, preLoungeCrouchMovement, loungeSpeed, loungeJumpyness, riskOfDoubleLoungeDelay, loungeTendensy;
    public float danger, perfectVisionAngle, periferalVisionAngle, limbSize, stepLength, liftFeet, feetDown, noGripSpeed;
    public float limbSpeed, limbQuickness, legPairDisplacement, walkBob, tailLengthFactor, tailStiffness, tailStiffnessDecline;
    public float tailColorationStart, tailColorationExponent, headSize, headShieldAngle, neckStiffness, jawOpenAngle, jawOpenLowerJawFac;
    public float jawOpenMoveJawsApart, tongueAttackRange, tongueChance;
    public int biteDelay, shakePrey, idleCounterSubtractWhenCloseToIdlePos, preLoungeCrouch, loungePropulsionFrames, loungeMaximumFrames;
    public int loungeDelay, postLoungeStun, framesBetweenLookFocusChange, limbGripDelay, regainFootingCounter, tailSegments, wiggleDelay;
    public int tongueWarmUp, tongueSegments;
    public bool canExitLounge, canExitLoungeWarmUp, smoothenLegMovement, tongue;
    public int[] headGraphics = new int[5];
    public Color standardColor;
    public SpeedMultiplier[] terrainSpeeds = new SpeedMultiplier[Enum.GetValues(typeof(AItile.Accessibility)).Length];

    public LizardBreedParams(CreatureTemplate.Type template)
    {
        this.template = template;
    }
}

public class CreatureTemplate
{
    public enum Type
    {
        StandardGroundCreature, Slugcat, LizardTemplate, PinkLizard, GreenLizard, BlueLizard, YellowLizard, WhiteLizard,
        RedLizard, BlackLizard, Salamander, CyanLizard, Fly, Leech, SeaLeech, Snail, Vulture, GarbageWorm, LanternMouse,
        CicadaA, CicadaB, Spider, JetFish, BigEel, Deer, TubeWorm, DaddyLongLegs, BrotherLongLegs, TentaclePlant,
        PoleMimic, MirosBird, TempleGuard, Centipede, RedCentipede, Centiwing, SmallCentipede, Scavenger, Overseer,
        VultureGrub, EggBug, BigSpider, SpitterSpider, SmallNeedleWorm, BigNeedleWorm, DropBug, KingVulture
    }

    public enum WaterRelationship
    {
        Amphibious, AirOnly, WaterOnly, SwimOrSurface
    }

    public struct Relationship
    {
        public enum Type
        {
            DoesntTrack, Ignores, Eats, Afraid, StayOutOfWay, AgressiveRival, Attacks, Uncomfortable, Antagonizes,
            PlaysWith, SocialDependent, Pack
        }

        public Type type;
        public float intensity;

        public Relationship(Type type, float intensity)
        {
            this.type = type;
            this.intensity = intensity;
        }

        public Relationship Duplicate()
        {
            return new Relationship(type, intensity);
        }
    }

    public Type type;
    public CreatureTemplate ancestor;
    public string name;
    public BreedParameters breedParameters;
    public Relationship[] relationships;
    public PathCost[] pathingPreferencesTiles;
    public PathCost[] pathingPreferencesConnections;
    public int maxAccessibleTerrain;
    public float visualRadius = 800f, waterVision = 0.4f, throughSurfaceVision = 0.5f, movementBasedVision = 0.3f;
    public float waterPathingResistance = 1f, dangerousToPlayer, baseDamageResistance = 1f, baseStunResistance = 1f, bodySize = 1f;
    public bool wormGrassImmune, doPreBakedPathing = true, smallCreature;
    public int meatPoints;
    public CreatureTemplate preBakedPathingAncestor;
    public WaterRelationship waterRelationship = WaterRelationship.Amphibious;

    public CreatureTemplate(Type type, CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances, Relationship defaultRelationship)
    {
        On.CreatureTemplate.run_ctor(this, type, ancestor, tileResistances, connectionResistances, defaultRelationship);
    }

    internal void orig_ctor(Type type, CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances, Relationship defaultRelationship)
    {
        this.type = type;
        this.ancestor = ancestor;
        name = type.ToString();
        relationships = new Relationship[Enum.GetValues(typeof(Type)).Length];
        for (int i = 0; i < relationships.Length; i++)
        {
            relationships[i] = defaultRelationship;
        }
        pathingPreferencesTiles = new PathCost[Enum.GetValues(typeof(AItile.Accessibility)).Length];
        pathingPreferencesConnections = new PathCost[Enum.GetValues(typeof(MovementConnection.MovementType)).Length];
        for (int i = 0; i < pathingPreferencesTiles.Length; i++)
        {
            pathingPreferencesTiles[i] = new PathCost(0f, PathCost.Legality.Unallowed);
        }
        foreach (TileTypeResistance resistance in tileResistances)
        {
            pathingPreferencesTiles[(int)resistance.accessibility] = resistance.cost;
            if (resistance.cost.legality == PathCost.Legality.Allowed)
            {
                maxAccessibleTerrain = Math.Max(maxAccessibleTerrain, (int)resistance.accessibility);
            }
        }
        foreach (TileConnectionResistance resistance in connectionResistances)
        {
            pathingPreferencesConnections[(int)resistance.movementType] = resistance.cost;
        }
    }

    public Relationship CreatureRelationship(CreatureTemplate crit)
    {
        return relationships[(int)crit.type];
    }
}

public struct PathCost
{
    public enum Legality
    {
        Allowed, Unwanted, Unallowed
    }

    public float resistance;
    public Legality legality;

    public PathCost(float resistance, Legality legality)
    {
        this.resistance = resistance;
        this.legality = legality;
    }

    public static PathCost operator +(PathCost a, PathCost b)
    {
        return new PathCost(a.resistance + b.resistance, (Legality)Math.Max((int)a.legality, (int)b.legality));
    }
}

public class TileTypeResistance
{
    public AItile.Accessibility accessibility;
    public PathCost cost;

    public TileTypeResistance(AItile.Accessibility accessibility, float resistance, PathCost.Legality legality)
    {
        this.accessibility = accessibility;
        cost = new PathCost(resistance, legality);
    }
}

public class TileConnectionResistance
{
    public MovementConnection.MovementType movementType;
    public PathCost cost;

    public TileConnectionResistance(MovementConnection.MovementType movementType, float resistance, PathCost.Legality legality)
    {
        this.movementType = movementType;
        cost = new PathCost(resistance, legality);
    }
}

public static class StaticWorld
{
    public static CreatureTemplate[] creatureTemplates;

    public static CreatureTemplate GetCreatureTemplate(CreatureTemplate.Type type)
    {
        return creatureTemplates[(int)type];
    }

    // Every type gets a template indexed by its value; the lizards come from the (hookable) breeder.
    // Relationships: every creature ignores the others, lizards eat slugcats and other small prey
    // with a strength that differs per breed, slugcats fear lizards and can hurt another player.
    public static void InitStaticWorld()
    {
        CreatureTemplate.Relationship ignores = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Ignores, 0f);
        creatureTemplates = new CreatureTemplate[Enum.GetValues(typeof(CreatureTemplate.Type)).Length];
        List<TileTypeResistance> ground = new List<TileTypeResistance> { new TileTypeResistance(AItile.Accessibility.Floor, 1f, PathCost.Legality.Allowed) };
        foreach (CreatureTemplate.Type type in Enum.GetValues(typeof(CreatureTemplate.Type)))
        {
            if (type < CreatureTemplate.Type.PinkLizard || type > CreatureTemplate.Type.CyanLizard)
            {
                creatureTemplates[(int)type] = new CreatureTemplate(type, null, ground, new List<TileConnectionResistance>(), ignores);
            }
        }
        CreatureTemplate ancestor = GetCreatureTemplate(CreatureTemplate.Type.LizardTemplate);
        CreatureTemplate pink = LizardBreeds.BreedTemplate(CreatureTemplate.Type.PinkLizard, ancestor, null, null, null);
        CreatureTemplate blue = LizardBreeds.BreedTemplate(CreatureTemplate.Type.BlueLizard, ancestor, pink, null, null);
        CreatureTemplate green = LizardBreeds.BreedTemplate(CreatureTemplate.Type.GreenLizard, ancestor, pink, null, null);
        creatureTemplates[(int)pink.type] = pink;
        creatureTemplates[(int)blue.type] = blue;
        creatureTemplates[(int)green.type] = green;
        for (CreatureTemplate.Type type = CreatureTemplate.Type.YellowLizard; type <= CreatureTemplate.Type.CyanLizard; type++)
        {
            creatureTemplates[(int)type] = LizardBreeds.BreedTemplate(type, ancestor, pink, blue, green);
        }
        for (CreatureTemplate.Type type = CreatureTemplate.Type.PinkLizard; type <= CreatureTemplate.Type.CyanLizard; type++)
        {
            float hunger = 0.3f + 0.05f * (type - CreatureTemplate.Type.PinkLizard);
            CreatureTemplate lizard = GetCreatureTemplate(type);
            lizard.relationships[(int)CreatureTemplate.Type.Slugcat] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, hunger);
            lizard.relationships[(int)CreatureTemplate.Type.Fly] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, hunger / 2f);
            GetCreatureTemplate(CreatureTemplate.Type.Slugcat).relationships[(int)type] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 1f - hunger);
        }
        GetCreatureTemplate(CreatureTemplate.Type.Slugcat).dangerousToPlayer = 0.64f;
    }
}

public static class LizardBreeds
{
    public static CreatureTemplate BreedTemplate(CreatureTemplate.Type type, CreatureTemplate lizardAncestor, CreatureTemplate pinkTemplate, CreatureTemplate blueTemplate, CreatureTemplate greenTemplate)
    {
        return On.LizardBreeds.run_BreedTemplate(type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate);
    }

    // Plain stand-in values: a few per breed, the rest shared and shifted by the breed's place in the list.
    internal static CreatureTemplate orig_BreedTemplate(CreatureTemplate.Type type, CreatureTemplate lizardAncestor, CreatureTemplate pinkTemplate, CreatureTemplate blueTemplate, CreatureTemplate greenTemplate)
    {
        int n = Math.Max(0, type - CreatureTemplate.Type.PinkLizard);
        LizardBreedParams p = new LizardBreedParams(type);
        List<TileTypeResistance> tiles = new List<TileTypeResistance>
        {
            new TileTypeResistance(AItile.Accessibility.Floor, 1f, PathCost.Legality.Allowed),
            new TileTypeResistance(AItile.Accessibility.Corridor, 1f, PathCost.Legality.Allowed),
            new TileTypeResistance(AItile.Accessibility.Climb, 1f, PathCost.Legality.Allowed),
        };
        switch (type)
        {
            case CreatureTemplate.Type.GreenLizard: p.standardColor = new Color(0.2f, 1f, 0f); p.toughness = 5f; break;
            case CreatureTemplate.Type.BlueLizard: p.standardColor = new Color(0f, 0.5f, 1f); p.toughness = 0.7f; p.tongue = true; break;
            case CreatureTemplate.Type.YellowLizard: p.standardColor = new Color(1f, 0.6f, 0f); p.toughness = 1.3f; break;
            case CreatureTemplate.Type.WhiteLizard: p.standardColor = new Color(1f, 1f, 1f); p.toughness = 1.6f; p.tongue = true; break;
            case CreatureTemplate.Type.RedLizard: p.standardColor = new Color(0.9f, 0.05f, 0.05f); p.toughness = 3f; break;
            case CreatureTemplate.Type.BlackLizard: p.standardColor = new Color(0.1f, 0.1f, 0.1f); p.toughness = 1.4f; break;
            case CreatureTemplate.Type.Salamander: p.standardColor = new Color(1f, 0.8f, 0.9f); p.toughness = 0.8f; p.tongue = true; break;
            case CreatureTemplate.Type.CyanLizard: p.standardColor = new Color(0f, 0.9f, 0.9f); p.toughness = 1.2f; p.tongue = true; break;
            default: p.standardColor = new Color(1f, 0f, 1f); p.toughness = 1f; break;
        }
        if (type == CreatureTemplate.Type.BlueLizard || type == CreatureTemplate.Type.CyanLizard || type == CreatureTemplate.Type.WhiteLizard)
        {
            tiles.Add(new TileTypeResistance(AItile.Accessibility.Wall, 1f, PathCost.Legality.Allowed));
        }
        p.stunToughness = p.toughness;
        p.tamingDifficulty = 2f + n * 0.5f;
        p.aggressionCurveExponent = 0.9f;
        p.baseSpeed = 3.5f + n * 0.25f;
        p.biteDamage = 0.5f + n * 0.2f;
        p.biteDamageChance = 0.2f + n * 0.05f;
        p.biteDelay = 14 + n;
        p.biteInFront = 20f;
        p.biteRadBonus = 10f;
        p.biteHomingSpeed = 1.5f;
        p.biteChance = 0.4f;
        p.attemptBiteRadius = 90f;
        p.getFreeBiteChance = 0.5f;
        p.biteDominance = 0.1f * n;
        p.bodyMass = 1.5f + n * 0.2f;
        p.bodySizeFac = 1f + n * 0.05f;
        p.floorLeverage = 6f;
        p.maxMusclePower = 8f + n;
        p.wiggleSpeed = 1f;
        p.wiggleDelay = 15;
        p.bodyStiffnes = 0.2f;
        p.swimSpeed = 0.4f;
        p.shakePrey = 100;
        p.idleCounterSubtractWhenCloseToIdlePos = 10;
        p.danger = 0.4f + n * 0.05f;
        p.perfectVisionAngle = 0.9f;
        p.periferalVisionAngle = 0.1f;
        p.limbSize = 0.9f + n * 0.05f;
        p.stepLength = 0.4f;
        p.liftFeet = 0.1f;
        p.feetDown = 0.3f;
        p.noGripSpeed = 0.2f;
        p.limbSpeed = 6f + n * 0.5f;
        p.limbQuickness = 0.6f;
        p.limbGripDelay = 1;
        p.smoothenLegMovement = true;
        p.legPairDisplacement = 0.2f;
        p.regainFootingCounter = 4;
        p.walkBob = 0.4f;
        p.tailSegments = 7 + n % 3;
        p.tailLengthFactor = 1f + n * 0.1f;
        p.tailStiffness = 200f;
        p.tailStiffnessDecline = 0.2f;
        p.tailColorationStart = 0.1f * n;
        p.tailColorationExponent = 1f + n;
        p.headSize = 0.9f + n * 0.05f;
        p.headShieldAngle = 100f;
        p.neckStiffness = 0.1f;
        p.jawOpenAngle = 100f;
        p.jawOpenLowerJawFac = 0.6f;
        p.jawOpenMoveJawsApart = 20f;
        p.framesBetweenLookFocusChange = 20;
        p.loungeDistance = 80f;
        p.headGraphics = new int[] { n % 5, n % 4, n % 3, n % 2, 0 };
        for (int i = 1; i < p.terrainSpeeds.Length; i++)
        {
            p.terrainSpeeds[i] = new LizardBreedParams.SpeedMultiplier(1f - 0.1f * i, 1f, 0.8f, 1.1f);
        }
        CreatureTemplate template = new CreatureTemplate(type, lizardAncestor, tiles, new List<TileConnectionResistance>(), new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Ignores, 0f));
        template.breedParameters = p;
        template.visualRadius = 900f + 100f * n;
        template.dangerousToPlayer = p.danger;
        template.meatPoints = 5 + n % 3;
        template.baseDamageResistance = p.toughness * 2f;
        template.baseStunResistance = p.toughness;
        return template;
    }
}

public class AItile
{
    public enum Accessibility
    {
        OffScreen, Floor, Corridor, Climb, Wall, Ceiling, Air, Solid
    }

    public Accessibility acc;
    public int floorAltitude, terrainProximity, visibility;
    public bool narrowSpace;
}

public class MovementConnection
{
    public enum MovementType
    {
        Standard, ReachOverGap, ReachUp, ReachDown, DropToFloor, DropToClimb, LizardTurn, CeilingSlope
    }

    public MovementType type;
    public WorldCoordinate startCoord, destinationCoord;
    public int distance;

    public MovementConnection(MovementType type, WorldCoordinate startCoord, WorldCoordinate destinationCoord, int distance)
    {
        this.type = type;
        this.startCoord = startCoord;
        this.destinationCoord = destinationCoord;
        this.distance = distance;
    }

    public RWCustom.IntVector2 StartTile => startCoord.Tile;
    public RWCustom.IntVector2 DestTile => destinationCoord.Tile;
}

public struct EntityID
{
    public int spawner;
    public int number;

    public EntityID(int spawner, int number)
    {
        this.spawner = spawner;
        this.number = number;
    }

    public int RandomSeed
    {
        get { return number * 1000 + spawner; }
    }
}

public class AbstractPhysicalObject
{
    public enum AbstractObjectType
    {
        Creature, Rock, Spear
    }

    public World world;
    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public WorldCoordinate pos;
    public EntityID ID;

    public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID)
    {
        this.world = world;
        this.type = type;
        this.realizedObject = realizedObject;
        this.pos = pos;
        this.ID = ID;
    }
}

public class ArenaSetup
{
}

public class ProcessManager
{
    public RainWorld rainWorld;
    public ArenaSetup arenaSetup = new ArenaSetup();
    public bool menuesMouseMode = true;

    public ProcessManager(RainWorld rainWorld)
    {
        this.rainWorld = rainWorld;
    }
}

public class RainWorld
{
    public ProcessManager processManager;
    public int frames;

    public RainWorld()
    {
        processManager = new ProcessManager(this);
    }

    public void Start()
    {
        On.RainWorld.run_Start(this);
    }

    /// <summary>
    /// Start here only builds the creature templates through StaticWorld, while the game's start-up
    /// does far more, so hooks on Start see just that one step.
    /// </summary>
    internal void orig_Start()
    {
        StaticWorld.InitStaticWorld();
    }

    public void Update()
    {
        On.RainWorld.run_Update(this);
    }

    /// <summary>
    /// Update only counts frames in this stub, while the game's update also drives the process
    /// manager and whatever menu or game loop is running.
    /// </summary>
    internal void orig_Update()
    {
        frames++;
    }
}

namespace Menu
{
    public class Menu
    {
        public ProcessManager manager;

        public Menu(ProcessManager manager)
        {
            this.manager = manager;
        }
    }

    public class MainMenu : Menu
    {
        public MainMenu(ProcessManager manager, bool showRegionSpecificBkg) : base(manager)
        {
            On.Menu.MainMenu.run_ctor(this, manager, showRegionSpecificBkg);
        }

        /// <summary>
        /// The game's main menu constructor builds its pages and buttons, but this stub's body is
        /// empty, so a hook running after orig here sees a menu with nothing in it.
        /// </summary>
        internal void orig_ctor(ProcessManager manager, bool showRegionSpecificBkg)
        {
        }
    }

    public class MultiplayerMenu : Menu
    {
        public MultiplayerMenu(ProcessManager manager) : base(manager)
        {
            On.Menu.MultiplayerMenu.run_ctor(this, manager);
        }

        /// <summary>
        /// The multiplayer menu constructor is left empty in this stub, unlike the game's, which
        /// builds the arena menu and its pages.
        /// </summary>
        internal void orig_ctor(ProcessManager manager)
        {
        }
    }
}

public class IconSymbol
{
    public struct IconSymbolData
    {
        public CreatureTemplate.Type critType;
        public AbstractPhysicalObject.AbstractObjectType itemType;
        public int intData;

        public IconSymbolData(CreatureTemplate.Type critType, AbstractPhysicalObject.AbstractObjectType itemType, int intData)
        {
            this.critType = critType;
            this.itemType = itemType;
            this.intData = intData;
        }
    }
}

public static class CreatureSymbol
{
    public static Color ColorOfCreature(IconSymbol.IconSymbolData iconData)
    {
        return On.CreatureSymbol.run_ColorOfCreature(iconData);
    }

    internal static Color orig_ColorOfCreature(IconSymbol.IconSymbolData iconData)
    {
        // Every creature and item gets the same grey in this stub, unlike the game, which picks a
        // colour per creature type (the lizards take theirs from their breed).
        return new Color(0.66f, 0.66f, 0.66f);
    }

    public static string SpriteNameOfCreature(IconSymbol.IconSymbolData iconData)
    {
        return On.CreatureSymbol.run_SpriteNameOfCreature(iconData);
    }

    internal static string orig_SpriteNameOfCreature(IconSymbol.IconSymbolData iconData)
    {
        return "Kill_" + iconData.critType;
    }
}

// The game's own unlocks are named after its creatures; an unlock is given when its name is in the list.
public class MultiplayerUnlocks
{
    public enum SandboxUnlockID
    {
        Slugcat, PinkLizard, GreenLizard, BlueLizard, YellowLizard, WhiteLizard, RedLizard, BlackLizard, Salamander,
        CyanLizard, Fly
    }

    public List<SandboxUnlockID> unlocked = new List<SandboxUnlockID>();

    public bool SandboxItemUnlocked(SandboxUnlockID unlockID)
    {
        return On.MultiplayerUnlocks.run_SandboxItemUnlocked(this, unlockID);
    }

    internal bool orig_SandboxItemUnlocked(SandboxUnlockID unlockID)
    {
        return unlocked.Contains(unlockID);
    }

    public static SandboxUnlockID SandboxUnlockForSymbolData(IconSymbol.IconSymbolData data)
    {
        return On.MultiplayerUnlocks.run_SandboxUnlockForSymbolData(data);
    }

    internal static SandboxUnlockID orig_SandboxUnlockForSymbolData(IconSymbol.IconSymbolData data)
    {
        return Enum.TryParse(data.critType.ToString(), out SandboxUnlockID id) ? id : SandboxUnlockID.Slugcat;
    }

    public static IconSymbol.IconSymbolData SymbolDataForSandboxUnlock(SandboxUnlockID unlockID)
    {
        return On.MultiplayerUnlocks.run_SymbolDataForSandboxUnlock(unlockID);
    }

    internal static IconSymbol.IconSymbolData orig_SymbolDataForSandboxUnlock(SandboxUnlockID unlockID)
    {
        return new IconSymbol.IconSymbolData(Enum.Parse<CreatureTemplate.Type>(unlockID.ToString()), AbstractPhysicalObject.AbstractObjectType.Creature, 0);
    }
}
