// Stand-in for the game's world, rooms, creatures, lizard body parts and AI (not the game; just enough for the mod's hooks to run).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using RWCustom;
using UnityEngine;

public class RainWorldGame
{
    public bool IsStorySession;
    public List<AbstractCreature> Players = new List<AbstractCreature>();
    public SoundLoader soundLoader = new SoundLoader();
}

public class World
{
    public RainWorldGame game = new RainWorldGame();
    public List<AbstractRoom> abstractRooms = new List<AbstractRoom>();

    public AbstractRoom GetAbstractRoom(int room)
    {
        return room >= 0 && room < abstractRooms.Count ? abstractRooms[room] : null;
    }

    public AbstractRoom GetAbstractRoom(WorldCoordinate coord)
    {
        return GetAbstractRoom(coord.room);
    }
}

public class AbstractRoom
{
    public string name;
    public int index;
    public List<AbstractCreature> creatures = new List<AbstractCreature>();

    public AbstractRoom(string name, int index)
    {
        this.name = name;
        this.index = index;
    }
}

// Tiles are 20 units square. Rows up to defaultWaterLevel hold water; that row is the surface.
public class Room
{
    public class Tile
    {
        public enum TerrainType
        {
            Air, Solid, Slope, Floor, ShortcutEntrance
        }

        public Room room;
        public int Y;
        public TerrainType Terrain;

        public Tile(Room room, int y, TerrainType terrain)
        {
            this.room = room;
            Y = y;
            Terrain = terrain;
        }

        public bool Solid => Terrain == TerrainType.Solid;
        public bool AnyWater => Y <= room.defaultWaterLevel;
        public bool WaterSurface => Y == room.defaultWaterLevel;
        public bool DeepWater => Y < room.defaultWaterLevel;
    }

    public RainWorldGame game;
    public AbstractRoom abstractRoom;
    public AImap aimap;
    public int defaultWaterLevel;
    public Tile[,] Tiles;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();

    // The outer ring of tiles is solid; everything else is air until the host changes Tiles.
    public Room(World world, int width, int height, int defaultWaterLevel)
    {
        game = world.game;
        this.defaultWaterLevel = defaultWaterLevel;
        abstractRoom = new AbstractRoom("ROOM_" + world.abstractRooms.Count, world.abstractRooms.Count);
        world.abstractRooms.Add(abstractRoom);
        Tiles = new Tile[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                bool edge = x == 0 || y == 0 || x == width - 1 || y == height - 1;
                Tiles[x, y] = new Tile(this, y, edge ? Tile.TerrainType.Solid : Tile.TerrainType.Air);
            }
        }
        aimap = new AImap(this);
    }

    public int TileWidth => Tiles.GetLength(0);
    public int TileHeight => Tiles.GetLength(1);

    public Tile GetTile(int x, int y)
    {
        return Tiles[Custom.IntClamp(x, 0, TileWidth - 1), Custom.IntClamp(y, 0, TileHeight - 1)];
    }

    public Tile GetTile(IntVector2 pos)
    {
        return GetTile(pos.x, pos.y);
    }

    public Tile GetTile(WorldCoordinate pos)
    {
        return GetTile(pos.x, pos.y);
    }

    public Tile GetTile(Vector2 pos)
    {
        return GetTile(GetTilePosition(pos));
    }

    public IntVector2 GetTilePosition(Vector2 pos)
    {
        return new IntVector2((int)Mathf.Floor(pos.x / 20f), (int)Mathf.Floor(pos.y / 20f));
    }

    public WorldCoordinate GetWorldCoordinate(IntVector2 pos)
    {
        return new WorldCoordinate(abstractRoom.index, pos.x, pos.y, -1);
    }

    public WorldCoordinate GetWorldCoordinate(Vector2 pos)
    {
        return GetWorldCoordinate(GetTilePosition(pos));
    }

    public Vector2 MiddleOfTile(int x, int y)
    {
        return new Vector2(10f + x * 20f, 10f + y * 20f);
    }

    public Vector2 MiddleOfTile(IntVector2 pos)
    {
        return MiddleOfTile(pos.x, pos.y);
    }

    public Vector2 MiddleOfTile(WorldCoordinate pos)
    {
        return MiddleOfTile(pos.x, pos.y);
    }

    public float FloatWaterLevel(float horizontalPos)
    {
        return (defaultWaterLevel + 1) * 20f;
    }

    // Line of sight: no solid tile on the straight line, sampled every 10 units.
    public bool VisualContact(Vector2 a, Vector2 b)
    {
        int steps = (int)(Vector2.Distance(a, b) / 10f) + 1;
        for (int i = 0; i <= steps; i++)
        {
            if (GetTile(Vector2.Lerp(a, b, (float)i / steps)).Solid)
            {
                return false;
            }
        }
        return true;
    }

    public bool VisualContact(IntVector2 a, IntVector2 b)
    {
        return VisualContact(MiddleOfTile(a), MiddleOfTile(b));
    }

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        updateList.Add(obj);
    }

    /// <summary>
    /// This stub plays nothing. The game plays the sound at pos.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos)
    {
    }

    /// <summary>
    /// This stub always returns 0. The game works darkness out from the room's lighting.
    /// </summary>
    public float Darkness(Vector2 pos)
    {
        return 0f;
    }
}

public class CreatureSpecificAImap
{
}

// Per-tile AI data, computed from the room's current terrain when asked for. Outside the room counts as solid.
public class AImap
{
    public Room room;

    public AImap(Room room)
    {
        this.room = room;
    }

    private bool SolidAt(int x, int y)
    {
        return x < 0 || y < 0 || x >= room.TileWidth || y >= room.TileHeight || room.Tiles[x, y].Solid;
    }

    public AItile getAItile(int x, int y)
    {
        x = Custom.IntClamp(x, 0, room.TileWidth - 1);
        y = Custom.IntClamp(y, 0, room.TileHeight - 1);
        AItile tile = new AItile();
        bool left = SolidAt(x - 1, y), right = SolidAt(x + 1, y), up = SolidAt(x, y + 1), down = SolidAt(x, y - 1);
        tile.narrowSpace = (left && right) || (up && down);
        if (SolidAt(x, y))
        {
            tile.acc = AItile.Accessibility.Solid;
        }
        else if (down)
        {
            tile.acc = AItile.Accessibility.Floor;
        }
        else if (left && right)
        {
            tile.acc = AItile.Accessibility.Corridor;
        }
        else if (left || right)
        {
            tile.acc = AItile.Accessibility.Wall;
        }
        else
        {
            tile.acc = up ? AItile.Accessibility.Ceiling : AItile.Accessibility.Air;
        }
        while (!SolidAt(x, y - tile.floorAltitude - 1))
        {
            tile.floorAltitude++;
        }
        tile.terrainProximity = 1;
        while (!SolidInRing(x, y, tile.terrainProximity))
        {
            tile.terrainProximity++;
        }
        foreach (IntVector2 dir in Custom.eightDirections)
        {
            for (int i = 1; i <= 20 && !SolidAt(x + dir.x * i, y + dir.y * i); i++)
            {
                tile.visibility++;
            }
        }
        return tile;
    }

    private bool SolidInRing(int x, int y, int r)
    {
        for (int i = -r; i <= r; i++)
        {
            if (SolidAt(x + i, y - r) || SolidAt(x + i, y + r) || SolidAt(x - r, y + i) || SolidAt(x + r, y + i))
            {
                return true;
            }
        }
        return false;
    }

    public AItile getAItile(IntVector2 pos)
    {
        return getAItile(pos.x, pos.y);
    }

    public AItile getAItile(WorldCoordinate pos)
    {
        return getAItile(pos.x, pos.y);
    }

    // A tile the template may stand on, or any water tile for a creature that is not air-only.
    public bool TileAccessibleToCreature(IntVector2 pos, CreatureTemplate crit)
    {
        if (SolidAt(pos.x, pos.y))
        {
            return false;
        }
        AItile tile = getAItile(pos);
        if (crit.pathingPreferencesTiles[(int)tile.acc].legality == PathCost.Legality.Allowed)
        {
            return true;
        }
        return room.GetTile(pos).AnyWater && crit.waterRelationship != CreatureTemplate.WaterRelationship.AirOnly;
    }

    public bool WorldCoordinateAccessibleToCreature(WorldCoordinate pos, CreatureTemplate crit)
    {
        return pos.room == room.abstractRoom.index && TileAccessibleToCreature(pos.Tile, crit);
    }

    public CreatureSpecificAImap CreatureSpecificAImap(CreatureTemplate crit)
    {
        return new CreatureSpecificAImap();
    }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;
}

public class BodyChunk
{
    public PhysicalObject owner;
    public int index;
    public Vector2 pos, lastPos, vel;
    public float rad, terrainSqueeze = 1f;
    public IntVector2 ContactPoint;
    public BodyChunk rotationChunk;

    public BodyChunk(PhysicalObject owner, int index, Vector2 pos, float rad)
    {
        this.owner = owner;
        this.index = index;
        this.pos = pos;
        lastPos = pos;
        this.rad = rad;
    }

    // 0 above the water, 1 when the whole chunk is under the surface.
    public float submersion
    {
        get
        {
            if (owner.room == null)
            {
                return 0f;
            }
            return Mathf.InverseLerp(pos.y - rad, pos.y + rad, owner.room.FloatWaterLevel(pos.x));
        }
    }
}

public class PhysicalObject : UpdatableAndDeletable
{
    public BodyChunk[] bodyChunks;
    public GraphicsModule graphicsModule;
    public float buoyancy = 0.95f, waterFriction = 0.9f;

    public bool IsTileSolid(int bChunk, int relativeX, int relativeY)
    {
        return room.GetTile(room.GetTilePosition(bodyChunks[bChunk].pos) + new IntVector2(relativeX, relativeY)).Solid;
    }
}

public class Creature : PhysicalObject
{
    public class Grasp
    {
        public PhysicalObject grabbed;
        public int chunkGrabbed;
    }

    public AbstractCreature abstractCreature;
    public Grasp[] grasps = new Grasp[1];
    public bool dead;
    public int stun;

    public Creature(AbstractCreature abstractCreature, World world)
    {
        this.abstractCreature = abstractCreature;
        bodyChunks = new BodyChunk[] { new BodyChunk(this, 0, Vector2.zero, 8f) };
    }

    public CreatureTemplate Template => abstractCreature.creatureTemplate;
    public CreatureState State => abstractCreature.state;
    public BodyChunk mainBodyChunk => bodyChunks[0];
    public bool Consious => !dead && stun < 1;
    public bool Stunned => stun > 0;

    public void ReleaseGrasp(int grasp)
    {
        grasps[grasp] = null;
    }
}

public class Player : Creature
{
    public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
    {
    }
}

public class CreatureState
{
    public bool alive = true;
    public SocialMemory socialMemory = new SocialMemory();
}

public class LizardState : CreatureState
{
    public float health = 1f;
}

public class SocialMemory
{
    public void EvenOutAllTemps(float speed)
    {
    }
}

public class AbstractCreature : AbstractPhysicalObject
{
    public struct Personality
    {
        public float energy;

        // Drawn from the creature's ID, so one ID always gives one personality.
        public Personality(EntityID ID)
        {
            int seed = UnityEngine.Random.seed;
            UnityEngine.Random.seed = ID.RandomSeed;
            energy = UnityEngine.Random.value;
            UnityEngine.Random.seed = seed;
        }
    }

    public CreatureTemplate creatureTemplate;
    public CreatureState state;
    public AbstractCreatureAI abstractAI;
    public Personality personality;
    public bool InDen;

    public AbstractCreature(World world, CreatureTemplate creatureTemplate, Creature realizedCreature, WorldCoordinate pos, EntityID ID) : base(world, AbstractObjectType.Creature, realizedCreature, pos, ID)
    {
        this.creatureTemplate = creatureTemplate;
        personality = new Personality(ID);
        bool lizard = creatureTemplate.breedParameters is LizardBreedParams;
        state = lizard ? new LizardState() : new CreatureState();
        if (lizard)
        {
            abstractAI = new AbstractCreatureAI(world, this);
        }
    }

    public Creature realizedCreature
    {
        get { return realizedObject as Creature; }
        set { realizedObject = value; }
    }

    public AbstractRoom Room => world.GetAbstractRoom(pos);

    // Host entry point: builds the creature (a lizard through its hooked constructors, with its AI),
    // lays its body chunks out leftwards from the middle of its tile and puts it in the room.
    public void RealizeInRoom(Room room)
    {
        if (creatureTemplate.breedParameters is LizardBreedParams)
        {
            realizedCreature = new Lizard(this, world);
        }
        else if (creatureTemplate.type == CreatureTemplate.Type.Slugcat)
        {
            realizedCreature = new Player(this, world);
        }
        else
        {
            realizedCreature = new Creature(this, world);
        }
        Vector2 start = room.MiddleOfTile(pos);
        foreach (BodyChunk chunk in realizedCreature.bodyChunks)
        {
            chunk.pos = start - new Vector2(chunk.index * chunk.rad * 2f, 0f);
            chunk.lastPos = chunk.pos;
        }
        room.AddObject(realizedCreature);
        if (!room.abstractRoom.creatures.Contains(this))
        {
            room.abstractRoom.creatures.Add(this);
        }
        if (realizedCreature is Lizard)
        {
            new LizardAI(this, world);
        }
    }
}

public class AbstractCreatureAI
{
    public ArtificialIntelligence RealAI;
    public WorldCoordinate destination;

    public AbstractCreatureAI(World world, AbstractCreature parent)
    {
        destination = parent.pos;
    }

    public WorldCoordinate MigrationDestination => destination;

    public void SetDestination(WorldCoordinate destination)
    {
        this.destination = destination;
    }

    /// <summary>
    /// This stub's body is empty. In the game, this moves a creature that is not realized through
    /// the world over time.
    /// </summary>
    public void AbstractBehavior(int time)
    {
    }
}

public class LizardJumpModule
{
    public Lizard lizard;

    public LizardJumpModule(Lizard lizard)
    {
        this.lizard = lizard;
    }
}

public class Lizard : Creature
{
    public enum Animation
    {
        Standard, ThreatSpotted, ThreatReSpotted, PreySpotted, PreyReSpotted, FightingStance, Spit, ShootTongue,
        PrepareToLounge, Lounge
    }

    public class MovementAnimation
    {
        public MovementConnection connection;

        public MovementAnimation(Lizard lizard, MovementConnection connection, int totalTime, float bodyForce, float speed)
        {
            this.connection = connection;
        }
    }

    public LizardBreedParams lizardParams;
    public LizardAI AI;
    public LizardVoice voice;
    public LizardTongue tongue;
    public LizardJumpModule jumpModule;
    public Color effectColor;
    public float lungs = 1f, swim, desperationSmoother, JawOpen, lastJawOpen;
    public bool salamanderLurk;
    public MovementConnection followingConnection;
    public List<MovementConnection> upcomingConnections = new List<MovementConnection>();
    public MovementAnimation movementAnimation;
    public Animation animation;
    public int timeInAnimation, timeToRemainInAnimation, timeSpentTryingThisMove, inAllowedTerrainCounter, bodyWiggleCounter, bubble, postLoungeStun;
    public Vector2 limbsAimFor;

    public Lizard(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
    {
        On.Lizard.run_ctor(this, abstractCreature, world);
    }

    internal void orig_ctor(AbstractCreature abstractCreature, World world)
    {
        lizardParams = Template.breedParameters as LizardBreedParams;
        float rad = 8f * lizardParams.bodySizeFac;
        bodyChunks = new BodyChunk[3];
        for (int i = 0; i < 3; i++)
        {
            bodyChunks[i] = new BodyChunk(this, i, Vector2.zero, rad);
        }
        bodyChunks[0].rotationChunk = bodyChunks[1];
        bodyChunks[1].rotationChunk = bodyChunks[0];
        bodyChunks[2].rotationChunk = bodyChunks[1];
        effectColor = lizardParams.standardColor;
        if (Template.type == CreatureTemplate.Type.CyanLizard)
        {
            jumpModule = new LizardJumpModule(this);
        }
        if (lizardParams.tongue)
        {
            tongue = new LizardTongue(this);
        }
        voice = new LizardVoice(this);
    }

    public LizardState LizardState => abstractCreature.state as LizardState;
    public float BodyForce => Consious ? 1f : 0f;
    public bool JawReadyForBite => JawOpen > 0.5f;

    public void Update(bool eu)
    {
        On.Lizard.run_Update(this, eu);
    }

    // Chunks move by their velocity (slowed by water friction); lungs drain while the head is under water.
    internal void orig_Update(bool eu)
    {
        foreach (BodyChunk chunk in bodyChunks)
        {
            chunk.lastPos = chunk.pos;
            chunk.vel *= Mathf.Lerp(1f, waterFriction, chunk.submersion);
            chunk.pos += chunk.vel;
        }
        JawOpen = Mathf.Clamp(JawOpen, 0f, 1f);
        lastJawOpen = JawOpen;
        timeInAnimation++;
        if (tongue != null && !tongue.Out)
        {
            tongue.lastPos = tongue.pos;
            tongue.pos = mainBodyChunk.pos;
        }
        if (room != null)
        {
            abstractCreature.pos = room.GetWorldCoordinate(mainBodyChunk.pos);
            lungs = mainBodyChunk.submersion >= 1f ? Mathf.Max(0f, lungs - 1f / 200f) : 1f;
            if (Consious && mainBodyChunk.submersion > 0f)
            {
                SwimBehavior();
            }
        }
    }

    public void SwimBehavior()
    {
        On.Lizard.run_SwimBehavior(this);
    }

    /// <summary>
    /// This stub's body is empty, so only hooks on SwimBehavior act here. In the game, this method
    /// drives the lizard's movement through water.
    /// </summary>
    internal void orig_SwimBehavior()
    {
    }

    public void InitiateGraphicsModule()
    {
        if (graphicsModule == null)
        {
            graphicsModule = new LizardGraphics(this);
        }
    }

    public void EnterAnimation(Animation anim, bool forceAnimationChange)
    {
        animation = anim;
        timeInAnimation = 0;
    }

    public void AttemptBite(Creature creature)
    {
        if (Consious && creature != null)
        {
            JawOpen = 1f;
        }
    }
}

public class LizardTongue
{
    public enum State
    {
        Hidden, LashingOut, Retracting
    }

    public Lizard lizard;
    public State state;
    public Vector2 pos, lastPos;
    public Vector2[] graphPos = new Vector2[2];
    public float range;

    public LizardTongue(Lizard lizard)
    {
        On.LizardTongue.run_ctor(this, lizard);
    }

    // The tongue takes its reach from the breed named by the lizard's template type at this moment.
    internal void orig_ctor(Lizard lizard)
    {
        this.lizard = lizard;
        range = (StaticWorld.GetCreatureTemplate(lizard.Template.type).breedParameters as LizardBreedParams).tongueAttackRange;
        pos = lastPos = lizard.mainBodyChunk.pos;
        graphPos[0] = graphPos[1] = pos;
    }

    public bool Out => state != State.Hidden;
    private float Reach => range > 0f ? Vector2.Distance(lizard.mainBodyChunk.pos, pos) / range : 0f;
    public float Stretched => Mathf.Clamp(Reach, 0f, 1f);
    public float SuperStretched => Mathf.Clamp(Reach - 1f, 0f, 1f);
    public float CombinedStretched => Mathf.Clamp(Reach / 2f, 0f, 1f);
}

public abstract class BodyPart
{
    public GraphicsModule owner;
    public Vector2 pos, lastPos, vel;
    public float rad, airFriction;
    public bool terrainContact, pushOutOfTerrain = true;

    public BodyPart(GraphicsModule owner)
    {
        this.owner = owner;
    }

    public virtual void Update()
    {
        lastPos = pos;
        pos += vel;
    }

    // Keeps the part within connectionRad of pnt (and at that distance when push is set), blending its velocity toward the host's.
    public void ConnectToPoint(Vector2 pnt, float connectionRad, bool push, float elasticMovement, Vector2 hostVel, float adaptVel, float exaggerateVel)
    {
        Vector2 d = pos - pnt;
        float dist = d.magnitude;
        if (dist > connectionRad || (push && dist < connectionRad))
        {
            pos = pnt + (dist > 0.0001f ? d / dist : new Vector2(0f, 1f)) * connectionRad;
            vel = Vector2.Lerp(vel, hostVel, adaptVel);
        }
    }

    // Moves the part back toward basePoint until it is out of solid terrain.
    public void PushOutOfTerrain(Room room, Vector2 basePoint)
    {
        Vector2 start = pos;
        terrainContact = false;
        for (int i = 1; i <= 10 && room.GetTile(pos).Solid; i++)
        {
            pos = Vector2.Lerp(start, basePoint, i / 10f);
            terrainContact = true;
        }
    }
}

public class Limb : BodyPart
{
    public enum Mode
    {
        HuntRelativePosition, HuntAbsolutePosition, Retracted, Dangle
    }

    public BodyChunk connection;
    public int limbNumber;
    public Mode mode;
    public Vector2 absoluteHuntPos, relativeHuntPos;
    public float huntSpeed, quickness;
    public bool retract, reachedSnapPosition;

    public Limb(GraphicsModule owner, BodyChunk connection, int num, float rad, float sfFric, float aFric, float huntSpeed, float quickness) : base(owner)
    {
        this.connection = connection;
        limbNumber = num;
        this.rad = rad;
        airFriction = aFric;
        this.huntSpeed = huntSpeed;
        this.quickness = quickness;
        pos = lastPos = connection.pos;
    }

    public bool OverLappingHuntPos => Custom.DistLess(pos, absoluteHuntPos, rad + 1f);

    // Picks the nearest face of solid terrain around the goal (clamped to reach of attachedPos): floors
    // always, walls and ceilings only when allowed. Without one the limb dangles.
    public void FindGrip(Room room, Vector2 attachedPos, Vector2 searchFromPos, float maximumRadiusFromAttachedPos, Vector2 goalPos, int forbiddenXDirs, int forbiddenYDirs, bool wallsAndCeilings)
    {
        Vector2 goal = attachedPos + Vector2.ClampMagnitude(goalPos - attachedPos, maximumRadiusFromAttachedPos);
        IntVector2 center = room.GetTilePosition(goal);
        float best = float.MaxValue;
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                IntVector2 tile = center + new IntVector2(x, y);
                if (room.GetTile(tile).Solid)
                {
                    continue;
                }
                foreach (IntVector2 dir in Custom.fourDirections)
                {
                    Vector2 face = room.MiddleOfTile(tile) + new Vector2(dir.x, dir.y) * 10f;
                    if (room.GetTile(tile + dir).Solid && (dir.y == -1 || wallsAndCeilings) && Custom.DistLess(face, attachedPos, maximumRadiusFromAttachedPos) && Vector2.Distance(face, goal) < best)
                    {
                        best = Vector2.Distance(face, goal);
                        absoluteHuntPos = face;
                    }
                }
            }
        }
        mode = best < float.MaxValue ? Mode.HuntAbsolutePosition : Mode.Dangle;
    }
}

public class LizardLimb : Limb
{
    public LizardLimb otherLimbInPair;
    public bool currentlyDisabled, reachingForTerrain, extraLongStep, soundBool;
    public float health = 1f, defaultHuntSpeed, defaultQuickness, jointDist, flip;
    public int gripCounter;
    public SoundID grabSound, releaseSeound;

    public LizardLimb(GraphicsModule owner, BodyChunk connectionChunk, int num, float rad, float sfFric, float aFric, float huntSpeed, float quickness, LizardLimb otherLimbInPair) : base(owner, connectionChunk, num, rad, sfFric, aFric, huntSpeed, quickness)
    {
        On.LizardLimb.run_ctor(this, owner, connectionChunk, num, rad, sfFric, aFric, huntSpeed, quickness, otherLimbInPair);
    }

    internal void orig_ctor(GraphicsModule owner, BodyChunk connectionChunk, int num, float rad, float sfFric, float aFric, float huntSpeed, float quickness, LizardLimb otherLimbInPair)
    {
        Lizard lizard = connectionChunk.owner as Lizard;
        this.otherLimbInPair = otherLimbInPair;
        defaultHuntSpeed = huntSpeed;
        defaultQuickness = quickness;
        flip = num % 2 == 0 ? -1f : 1f;
        jointDist = 20f * lizard.lizardParams.limbSize;
        mode = Mode.Dangle;
        switch (lizard.Template.type)
        {
            case CreatureTemplate.Type.GreenLizard:
                grabSound = SoundID.Lizard_Green_Foot_Grab;
                releaseSeound = SoundID.Lizard_Green_Foot_Release;
                break;
            case CreatureTemplate.Type.BlueLizard:
            case CreatureTemplate.Type.WhiteLizard:
                grabSound = SoundID.Lizard_BlueWhite_Foot_Grab;
                releaseSeound = SoundID.Lizard_BlueWhite_Foot_Release;
                break;
            default:
                grabSound = SoundID.Lizard_PinkYellowRed_Foot_Grab;
                releaseSeound = SoundID.Lizard_PinkYellowRed_Foot_Release;
                break;
        }
    }

    public float StepLength => (connection.owner as Lizard).lizardParams.stepLength;

    public override void Update()
    {
        On.LizardLimb.run_Update(this);
    }

    internal void orig_Update()
    {
        base.Update();
        ConnectToPoint(connection.pos, jointDist, false, 0f, connection.vel, 0f, 0f);
    }
}

public abstract class AIModule
{
    public ArtificialIntelligence AI;

    public AIModule(ArtificialIntelligence AI)
    {
        this.AI = AI;
    }

    public virtual void Update()
    {
    }

    public virtual float Utility()
    {
        return 0f;
    }
}

public static class FloatTweener
{
    public abstract class FloatTween
    {
        public abstract float Tween(float current, float target);
    }

    // Moves toward the target by at most speed per tick.
    public class FloatTweenBasic : FloatTween
    {
        public float speed;

        public FloatTweenBasic(float speed)
        {
            this.speed = speed;
        }

        public override float Tween(float current, float target)
        {
            return current + Mathf.Clamp(target - current, -speed, speed);
        }
    }

    public class FloatTweenUpAndDown : FloatTween
    {
        public FloatTween up, down;

        public FloatTweenUpAndDown(FloatTween up, FloatTween down)
        {
            this.up = up;
            this.down = down;
        }

        public override float Tween(float current, float target)
        {
            return target > current ? up.Tween(current, target) : down.Tween(current, target);
        }
    }
}

public class UtilityComparer : AIModule
{
    public class UtilityTracker
    {
        public AIModule module;
        public FloatTweener.FloatTween smoother;
        public float weight, exponent, smoothedUtility;

        public UtilityTracker(AIModule module, FloatTweener.FloatTween smoother, float weight, float exponent)
        {
            this.module = module;
            this.smoother = smoother;
            this.weight = weight;
            this.exponent = exponent;
        }
    }

    public List<UtilityTracker> uTrackers = new List<UtilityTracker>();

    public UtilityComparer(ArtificialIntelligence AI) : base(AI)
    {
    }

    public void AddComparedModule(AIModule module, FloatTweener.FloatTween smoother, float weight, float exponent)
    {
        uTrackers.Add(new UtilityTracker(module, smoother, weight, exponent));
    }

    public UtilityTracker GetUtilityTracker(AIModule module)
    {
        return uTrackers.Find(u => u.module == module);
    }

    public float GetSmoothedNonWeightedUtility(AIModule module)
    {
        UtilityTracker tracker = GetUtilityTracker(module);
        return tracker == null ? 0f : tracker.smoothedUtility;
    }

    public override void Update()
    {
        foreach (UtilityTracker u in uTrackers)
        {
            float utility = u.module.Utility();
            u.smoothedUtility = u.smoother == null ? utility : u.smoother.Tween(u.smoothedUtility, utility);
        }
    }

    public AIModule HighestUtilityModule()
    {
        UtilityTracker best = null;
        foreach (UtilityTracker u in uTrackers)
        {
            if (best == null || Mathf.Pow(u.smoothedUtility, u.exponent) * u.weight > Mathf.Pow(best.smoothedUtility, best.exponent) * best.weight)
            {
                best = u;
            }
        }
        return best?.module;
    }
}

// Keeps a representation of every other creature in the room the AI's creature can see.
public class Tracker : AIModule
{
    public class CreatureRepresentation
    {
        public AbstractCreature representedCreature;
        public bool VisualContact;
        public RelationshipTracker.DynamicRelationship dynamicRelationship;

        public CreatureRepresentation(Tracker parent, AbstractCreature representedCreature)
        {
            this.representedCreature = representedCreature;
            dynamicRelationship = new RelationshipTracker.DynamicRelationship(this, parent.AI.creature.creatureTemplate.CreatureRelationship(representedCreature.creatureTemplate));
        }

        public WorldCoordinate BestGuessForPosition()
        {
            return representedCreature.pos;
        }
    }

    public List<CreatureRepresentation> creatures = new List<CreatureRepresentation>();

    public Tracker(ArtificialIntelligence AI) : base(AI)
    {
    }

    public int CreaturesCount => creatures.Count;

    public CreatureRepresentation GetRep(int index)
    {
        return creatures[index];
    }

    public CreatureRepresentation RepresentationForCreature(AbstractCreature creature, bool addIfMissing)
    {
        CreatureRepresentation rep = creatures.Find(c => c.representedCreature == creature);
        if (rep == null && addIfMissing)
        {
            rep = new CreatureRepresentation(this, creature);
            creatures.Add(rep);
        }
        return rep;
    }

    public void SeeCreature(AbstractCreature creature)
    {
        RepresentationForCreature(creature, true).VisualContact = true;
    }

    public override void Update()
    {
        Creature self = AI.creature.realizedCreature;
        if (self == null || self.room == null)
        {
            return;
        }
        foreach (AbstractCreature other in self.room.abstractRoom.creatures)
        {
            if (other != AI.creature && other.realizedCreature != null && SeesCreature(self, other.realizedCreature) && AI.creature.creatureTemplate.CreatureRelationship(other.creatureTemplate).type != CreatureTemplate.Relationship.Type.DoesntTrack)
            {
                SeeCreature(other);
            }
        }
        foreach (CreatureRepresentation rep in creatures)
        {
            rep.VisualContact = rep.representedCreature.realizedCreature != null && SeesCreature(self, rep.representedCreature.realizedCreature);
        }
    }

    private static bool SeesCreature(Creature self, Creature other)
    {
        return other.room == self.room && Custom.DistLess(self.mainBodyChunk.pos, other.mainBodyChunk.pos, self.Template.visualRadius) && self.room.VisualContact(self.mainBodyChunk.pos, other.mainBodyChunk.pos);
    }

    // The tracked creature with the given relationship that scores highest: intensity, fading out over 40 tiles.
    internal CreatureRepresentation MostRelevant(CreatureTemplate.Relationship.Type type, out float score)
    {
        CreatureRepresentation best = null;
        score = 0f;
        foreach (CreatureRepresentation rep in creatures)
        {
            CreatureTemplate.Relationship rel = rep.dynamicRelationship.currentRelationship;
            float s = rel.type == type ? rel.intensity * Mathf.InverseLerp(40f, 0f, Custom.WorldCoordFloatDist(AI.creature.pos, rep.BestGuessForPosition())) : 0f;
            if (s > score)
            {
                best = rep;
                score = s;
            }
        }
        return best;
    }
}

public interface IUseARelationshipTracker
{
    CreatureTemplate.Relationship UpdateDynamicRelationship(RelationshipTracker.DynamicRelationship dRelation);
}

// Each tick asks the AI for the current relationship to every tracked creature.
public class RelationshipTracker : AIModule
{
    public class DynamicRelationship
    {
        public Tracker.CreatureRepresentation trackerRep;
        public CreatureTemplate.Relationship currentRelationship;

        public DynamicRelationship(Tracker.CreatureRepresentation trackerRep, CreatureTemplate.Relationship initialRelationship)
        {
            this.trackerRep = trackerRep;
            currentRelationship = initialRelationship;
        }
    }

    public RelationshipTracker(ArtificialIntelligence AI) : base(AI)
    {
    }

    public override void Update()
    {
        if (AI is IUseARelationshipTracker user)
        {
            foreach (Tracker.CreatureRepresentation rep in AI.tracker.creatures)
            {
                rep.dynamicRelationship.currentRelationship = user.UpdateDynamicRelationship(rep.dynamicRelationship);
            }
        }
    }
}

public class ThreatTracker : AIModule
{
    public Tracker.CreatureRepresentation mostThreateningCreature;
    private float threat;

    public ThreatTracker(ArtificialIntelligence AI) : base(AI)
    {
    }

    public override void Update()
    {
        mostThreateningCreature = AI.tracker.MostRelevant(CreatureTemplate.Relationship.Type.Afraid, out threat);
    }

    public override float Utility()
    {
        return threat;
    }

    // Sum of the fear of every feared creature, fading out over 20 tiles from the tile.
    public float ThreatOfTile(WorldCoordinate coord, bool accountThreatCreatureAccessibility)
    {
        float sum = 0f;
        foreach (Tracker.CreatureRepresentation rep in AI.tracker.creatures)
        {
            if (rep.dynamicRelationship.currentRelationship.type == CreatureTemplate.Relationship.Type.Afraid)
            {
                sum += rep.dynamicRelationship.currentRelationship.intensity * Mathf.InverseLerp(20f, 0f, Custom.WorldCoordFloatDist(coord, rep.BestGuessForPosition()));
            }
        }
        return sum;
    }

    public float ThreatOfArea(WorldCoordinate coord, bool accountThreatCreatureAccessibility)
    {
        return ThreatOfTile(coord, accountThreatCreatureAccessibility);
    }

    /// <summary>
    /// This stub hands back occupyTile unchanged. The game searches for a destination away from the
    /// tracked threats.
    /// </summary>
    public WorldCoordinate FleeTo(WorldCoordinate occupyTile, int reevalutaionDistance, int maximumDistance, bool considerLeavingRoom)
    {
        return occupyTile;
    }
}

public class PreyTracker : AIModule
{
    private Tracker.CreatureRepresentation prey;
    private float attraction;

    public PreyTracker(ArtificialIntelligence AI) : base(AI)
    {
    }

    public Tracker.CreatureRepresentation MostAttractivePrey => prey;

    public override void Update()
    {
        prey = AI.tracker.MostRelevant(CreatureTemplate.Relationship.Type.Eats, out attraction);
    }

    public override float Utility()
    {
        return attraction;
    }
}

public class AgressionTracker : AIModule
{
    private Tracker.CreatureRepresentation target;
    private float aggression;

    public AgressionTracker(ArtificialIntelligence AI) : base(AI)
    {
    }

    public override void Update()
    {
        target = AI.tracker.MostRelevant(CreatureTemplate.Relationship.Type.AgressiveRival, out aggression);
    }

    public override float Utility()
    {
        return aggression;
    }

    public Tracker.CreatureRepresentation AgressionTarget()
    {
        return target;
    }
}

public class RainTracker : AIModule
{
    public RainTracker(ArtificialIntelligence AI) : base(AI)
    {
    }
}

public class StuckTracker : AIModule
{
    public StuckTracker(ArtificialIntelligence AI) : base(AI)
    {
    }
}

public class NoiseTracker : AIModule
{
    public float hearingSkill = 1f;

    public NoiseTracker(ArtificialIntelligence AI) : base(AI)
    {
    }

    public WorldCoordinate ExaminePos => AI.creature.pos;
}

public class DenFinder : AIModule
{
    public DenFinder(ArtificialIntelligence AI) : base(AI)
    {
    }

    /// <summary>
    /// This stub always returns null. The game gives the position of the creature's den when it
    /// knows one.
    /// </summary>
    public WorldCoordinate? GetDenPosition()
    {
        return null;
    }
}

public class MissionTracker : AIModule
{
    public MissionTracker(ArtificialIntelligence AI) : base(AI)
    {
    }

    public void ActOnMostImportantMission()
    {
    }
}

// friend and Urgency are set by the host (the game sets them when a lizard is tamed).
public class FriendTracker : AIModule
{
    public Creature friend;
    public float Urgency;
    public WorldCoordinate friendDest;

    public FriendTracker(ArtificialIntelligence AI) : base(AI)
    {
    }

    public float RunSpeed()
    {
        return Mathf.Lerp(0.5f, 1f, Urgency);
    }

    public bool CareAboutRain()
    {
        return friend == null;
    }
}

public class ObstacleTracker : AIModule
{
    public ObstacleTracker(ArtificialIntelligence AI) : base(AI)
    {
    }

    public int ObstacleWarning(MovementConnection connection)
    {
        return 0;
    }
}

public class SuperHearing : AIModule
{
    public Tracker tracker;
    public float superHearingSkill;

    public SuperHearing(ArtificialIntelligence AI, Tracker tracker, float superHearingSkill) : base(AI)
    {
        this.tracker = tracker;
        this.superHearingSkill = superHearingSkill;
    }
}

// No path finding: a coordinate counts as reachable when it is in the creature's room and its tile is accessible to it.
public class PathFinder : AIModule
{
    public AbstractCreature creature;
    public bool walkPastPointOfNoReturn;

    public PathFinder(ArtificialIntelligence AI, World world, AbstractCreature creature) : base(AI)
    {
        this.creature = creature;
    }

    public WorldCoordinate GetDestination => creature.abstractAI.destination;

    public bool CoordinateReachable(WorldCoordinate coord)
    {
        Room room = creature.realizedCreature?.room;
        return room != null && room.aimap.WorldCoordinateAccessibleToCreature(coord, creature.creatureTemplate);
    }

    public bool CoordinatePossibleToGetBackFrom(WorldCoordinate coord)
    {
        return CoordinateReachable(coord);
    }

    public bool CoordinateReachableAndGetbackable(WorldCoordinate coord)
    {
        return CoordinateReachable(coord) && CoordinatePossibleToGetBackFrom(coord);
    }
}

public class LizardPather : PathFinder
{
    public LizardPather(ArtificialIntelligence AI, World world, AbstractCreature creature) : base(AI, world, creature)
    {
    }

    /// <summary>
    /// This stub always returns null, so no movement connection is ever followed. The game returns
    /// the next connection along the creature's path.
    /// </summary>
    public MovementConnection FollowPath(WorldCoordinate originPos, int? bodyDirection, bool actuallyFollowingThisPath)
    {
        return null;
    }
}

public class YellowAI : AIModule
{
    public class YellowPack
    {
        public class PackMember
        {
            public AbstractCreature lizard;

            public PackMember(AbstractCreature lizard)
            {
                this.lizard = lizard;
            }
        }

        public List<PackMember> members = new List<PackMember>();
    }

    public Lizard lizard;
    public YellowPack pack = new YellowPack();
    public int communicating;
    public float commFlicker;

    public YellowAI(ArtificialIntelligence AI) : base(AI)
    {
        lizard = AI.creature.realizedCreature as Lizard;
        pack.members.Add(new YellowPack.PackMember(AI.creature));
    }

    public override void Update()
    {
        On.YellowAI.run_Update(this);
    }

    internal void orig_Update()
    {
    }

    // Joins the other lizard's pack members into this one's pack.
    public void ConsiderOtherYellowLizard(AbstractCreature otherLizard)
    {
        YellowAI other = (otherLizard.realizedCreature as Lizard).AI.yellowAI;
        if (other.pack == pack)
        {
            return;
        }
        foreach (YellowPack.PackMember member in other.pack.members)
        {
            if (!pack.members.Exists(m => m.lizard == member.lizard))
            {
                pack.members.Add(member);
            }
            if (member.lizard.realizedCreature is Lizard l && l.AI != null && l.AI.yellowAI != null)
            {
                l.AI.yellowAI.pack = pack;
            }
        }
    }

    public void PackMemberIsSeeingCreature(Lizard packMember, Tracker.CreatureRepresentation rep)
    {
        if (packMember != lizard)
        {
            RecieveInfoOnCritter(packMember, rep);
        }
    }

    public void RecieveInfoOnCritter(Lizard packMember, Tracker.CreatureRepresentation rep)
    {
        On.YellowAI.run_RecieveInfoOnCritter(this, packMember, rep);
    }

    internal void orig_RecieveInfoOnCritter(Lizard packMember, Tracker.CreatureRepresentation rep)
    {
        AI.tracker.RepresentationForCreature(rep.representedCreature, true);
    }

    public PathCost TravelPreference(MovementConnection connection, PathCost cost)
    {
        return cost;
    }
}

public class ArtificialIntelligence
{
    public AbstractCreature creature;
    public List<AIModule> modules = new List<AIModule>();
    public UtilityComparer utilityComparer;
    public Tracker tracker;
    public PathFinder pathFinder;
    public ThreatTracker threatTracker;
    public PreyTracker preyTracker;
    public RainTracker rainTracker;
    public StuckTracker stuckTracker;
    public NoiseTracker noiseTracker;
    public DenFinder denFinder;
    public AgressionTracker agressionTracker;
    public MissionTracker missionTracker;
    public FriendTracker friendTracker;
    public ObstacleTracker obstacleTracker;

    public ArtificialIntelligence(AbstractCreature creature, World world)
    {
        this.creature = creature;
    }

    public void AddModule(AIModule module)
    {
        modules.Add(module);
    }

    public virtual void Update()
    {
        for (int i = 0; i < modules.Count; i++)
        {
            modules[i].Update();
        }
    }

    public bool VisualContact(Vector2 pos, float bonus)
    {
        Creature self = creature.realizedCreature;
        return self != null && self.room != null && self.room.VisualContact(self.mainBodyChunk.pos, pos);
    }

    public float CurrentPlayerAggression(AbstractCreature player)
    {
        return 1f;
    }
}

public class LizardAI : ArtificialIntelligence, IUseARelationshipTracker
{
    public enum Behavior
    {
        Idle, Travelling, Hunt, Flee, EscapeRain, ReturnPrey, Injured, Fighting, Frustrated, ActOnMission, Lurk,
        InvestigateSound, GoToSpitPos, FollowFriend
    }

    public enum LizardCommunication
    {
        SignalLeaveResource
    }

    public class LurkTracker : AIModule
    {
        public Lizard lizard;
        public WorldCoordinate lurkPosition, lookPosition;

        public LurkTracker(ArtificialIntelligence AI, Lizard lizard) : base(AI)
        {
            this.lizard = lizard;
            lurkPosition = lookPosition = lizard.abstractCreature.pos;
        }

        // Tries one random tile of the room per tick and keeps it when it scores better.
        public override void Update()
        {
            if (lizard.room == null)
            {
                return;
            }
            WorldCoordinate test = lizard.room.GetWorldCoordinate(new IntVector2(UnityEngine.Random.Range(0, lizard.room.TileWidth), UnityEngine.Random.Range(0, lizard.room.TileHeight)));
            if (LurkPosScore(test) > LurkPosScore(lurkPosition))
            {
                lurkPosition = test;
            }
        }

        public float LurkPosScore(WorldCoordinate testLurkPos)
        {
            return On.LizardAI.LurkTracker.run_LurkPosScore(this, testLurkPos);
        }

        internal float orig_LurkPosScore(WorldCoordinate testLurkPos)
        {
            return 0f;
        }

        public override float Utility()
        {
            return On.LizardAI.LurkTracker.run_Utility(this);
        }

        internal float orig_Utility()
        {
            return 0f;
        }
    }

    public class LizardSpitTracker : AIModule
    {
        public bool spitting;
        public WorldCoordinate spitFromPos;

        public LizardSpitTracker(ArtificialIntelligence AI) : base(AI)
        {
            spitFromPos = AI.creature.pos;
        }
    }

    public Lizard lizard;
    public LurkTracker lurkTracker;
    public YellowAI yellowAI;
    public LizardSpitTracker redSpitAI;
    public Behavior behavior;
    public Tracker.CreatureRepresentation focusCreature, casualAggressionTarget;
    public WorldCoordinate forbiddenIdleSpot;
    public float fear, hunger, rainFear, excitement, runSpeed;
    public int panic, timeInRoom, lastDistressLength, idleCounter, idleRestlessness, unableToFindComfortablePosition, idleSpotWinStreak;
    public bool stranded;

    public LizardAI(AbstractCreature creature, World world) : base(creature, world)
    {
        On.LizardAI.run_ctor(this, creature, world);
    }

    // Every lizard gets the base trackers; white lizards and salamanders a lurk tracker, yellow ones
    // pack AI, red ones a spit tracker and black ones super hearing.
    internal void orig_ctor(AbstractCreature creature, World world)
    {
        lizard = creature.realizedCreature as Lizard;
        lizard.AI = this;
        creature.abstractAI.RealAI = this;
        AddModule(tracker = new Tracker(this));
        AddModule(new RelationshipTracker(this));
        AddModule(pathFinder = new LizardPather(this, world, creature));
        AddModule(threatTracker = new ThreatTracker(this));
        AddModule(preyTracker = new PreyTracker(this));
        AddModule(rainTracker = new RainTracker(this));
        AddModule(stuckTracker = new StuckTracker(this));
        AddModule(noiseTracker = new NoiseTracker(this));
        AddModule(denFinder = new DenFinder(this));
        AddModule(agressionTracker = new AgressionTracker(this));
        AddModule(missionTracker = new MissionTracker(this));
        AddModule(friendTracker = new FriendTracker(this));
        CreatureTemplate.Type type = creature.creatureTemplate.type;
        if (type == CreatureTemplate.Type.WhiteLizard || type == CreatureTemplate.Type.Salamander)
        {
            AddModule(lurkTracker = new LurkTracker(this, lizard));
        }
        if (type == CreatureTemplate.Type.YellowLizard)
        {
            AddModule(yellowAI = new YellowAI(this));
        }
        if (type == CreatureTemplate.Type.RedLizard)
        {
            AddModule(redSpitAI = new LizardSpitTracker(this));
        }
        if (type == CreatureTemplate.Type.BlackLizard)
        {
            AddModule(new SuperHearing(this, tracker, 250f));
        }
        AddModule(utilityComparer = new UtilityComparer(this));
        utilityComparer.AddComparedModule(threatTracker, new FloatTweener.FloatTweenUpAndDown(new FloatTweener.FloatTweenBasic(0.2f), new FloatTweener.FloatTweenBasic(0.01f)), 1f, 1f);
        utilityComparer.AddComparedModule(preyTracker, null, 0.9f, 1f);
        utilityComparer.AddComparedModule(rainTracker, null, 1f, 1f);
        utilityComparer.AddComparedModule(agressionTracker, null, 0.25f, 1f);
        if (lurkTracker != null)
        {
            utilityComparer.AddComparedModule(lurkTracker, null, 0.4f, 1f);
        }
    }

    public override void Update()
    {
        On.LizardAI.run_Update(this);
    }

    internal void orig_Update()
    {
        behavior = DetermineBehavior();
        base.Update();
    }

    public float RoomLike => 1f - threatTracker.Utility();
    public float CombinedFear => Mathf.Max(fear, rainFear);
    public float TravelUtility => 0f;

    // The behaviour of the compared module with the highest weighted utility; idle when nothing is worth 0.05.
    public Behavior DetermineBehavior()
    {
        AIModule module = utilityComparer.HighestUtilityModule();
        if (module == null || utilityComparer.GetSmoothedNonWeightedUtility(module) < 0.05f)
        {
            return Behavior.Idle;
        }
        if (module is ThreatTracker)
        {
            return Behavior.Flee;
        }
        if (module is PreyTracker)
        {
            return Behavior.Hunt;
        }
        if (module is RainTracker)
        {
            return Behavior.EscapeRain;
        }
        if (module is AgressionTracker)
        {
            return Behavior.Fighting;
        }
        return module is LurkTracker ? Behavior.Lurk : Behavior.Idle;
    }

    public PathCost TravelPreference(MovementConnection connection, PathCost cost)
    {
        return On.LizardAI.run_TravelPreference(this, connection, cost);
    }

    internal PathCost orig_TravelPreference(MovementConnection connection, PathCost cost)
    {
        return cost;
    }

    public float IdleSpotScore(WorldCoordinate coord)
    {
        return On.LizardAI.run_IdleSpotScore(this, coord);
    }

    internal float orig_IdleSpotScore(WorldCoordinate coord)
    {
        return 0f;
    }

    public bool ComfortableIdlePosition()
    {
        return On.LizardAI.run_ComfortableIdlePosition(this);
    }

    internal bool orig_ComfortableIdlePosition()
    {
        return true;
    }

    public CreatureTemplate.Relationship StaticRelationship(AbstractCreature otherCreature)
    {
        return creature.creatureTemplate.CreatureRelationship(otherCreature.creatureTemplate);
    }

    public CreatureTemplate.Relationship DynamicRelationship(Tracker.CreatureRepresentation rep)
    {
        return rep.dynamicRelationship.currentRelationship;
    }

    public bool DoIWantToBiteThisCreature(Tracker.CreatureRepresentation rep)
    {
        CreatureTemplate.Relationship.Type type = DynamicRelationship(rep).type;
        return rep.representedCreature.realizedCreature != null && (type == CreatureTemplate.Relationship.Type.Eats || type == CreatureTemplate.Relationship.Type.Attacks);
    }

    public void AggressiveBehavior(Tracker.CreatureRepresentation target, float tongueChance)
    {
        focusCreature = target;
        creature.abstractAI.SetDestination(target.BestGuessForPosition());
    }

    public void SendCommunication(Lizard otherLizard, LizardCommunication communication)
    {
    }

    /// <summary>
    /// This stub always returns 0. The game reads this value from the lizard's social memory of
    /// that player.
    /// </summary>
    public float LikeOfPlayer(Tracker.CreatureRepresentation player)
    {
        return 0f;
    }

    // Runs the hooks recorded for this method (newest first); the innermost orig is the body: the static relationship.
    CreatureTemplate.Relationship IUseARelationshipTracker.UpdateDynamicRelationship(RelationshipTracker.DynamicRelationship dRelation)
    {
        List<MethodInfo> hooks = MonoMod.RuntimeDetour.Hook.HooksOn(MethodBase.GetCurrentMethod());
        return new RelationshipLink(hooks, hooks.Count - 1).Call(this, dRelation);
    }

    private class RelationshipLink
    {
        private readonly List<MethodInfo> hooks;
        private readonly int depth;

        public RelationshipLink(List<MethodInfo> hooks, int depth)
        {
            this.hooks = hooks;
            this.depth = depth;
        }

        public CreatureTemplate.Relationship Call(LizardAI self, RelationshipTracker.DynamicRelationship dRelation)
        {
            if (depth < 0)
            {
                return self.StaticRelationship(dRelation.trackerRep.representedCreature);
            }
            MethodInfo hook = hooks[depth];
            Delegate orig = Delegate.CreateDelegate(hook.GetParameters()[0].ParameterType, new RelationshipLink(hooks, depth - 1), typeof(RelationshipLink).GetMethod("Call"));
            try
            {
                return (CreatureTemplate.Relationship)hook.Invoke(null, new object[] { orig, self, dRelation });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
