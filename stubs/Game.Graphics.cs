// Stand-in for the game's graphics and sound classes: graphics modules, lizard graphics and cosmetics, the camera
// and its sprite leaser, the palette, the lizard's voice and sounds (not the game; just enough for the mod's hooks to run).
using System;
using System.Collections.Generic;
using RWCustom;
using UnityEngine;

/// <summary>
/// Imitates the game's lizard rendering pipeline so that mod hooks have something to run against.
/// LizardGraphics seeds Unity's global random generator from the creature's ID while it builds
/// per-lizard variations, tail segments, limbs and cosmetics, then restores the previous seed.
/// Cosmetics claim consecutive sprite index ranges after the fixed body sprites. A
/// RoomCamera.SpriteLeaser calls InitiateSprites when it is constructed; that fills one sprite
/// array and layers it into a container by each cosmetic's SpritesOverlap. Update copies current
/// chunk positions over the previous ones, so DrawSprites can interpolate between the two with
/// timeStacker. Most public methods call an On.*.run_* entry point, and internal orig_* methods
/// beside them hold the plain behaviour.
/// </summary>
public enum SoundID
{
    None,
    Lizard_Body_Dragging_Ground_LOOP, Lizard_Body_Dragging_Ground_Short_LOOP,
    Lizard_Green_Foot_Grab, Lizard_Green_Foot_Release, Lizard_BlueWhite_Foot_Grab, Lizard_BlueWhite_Foot_Release,
    Lizard_PinkYellowRed_Foot_Grab, Lizard_PinkYellowRed_Foot_Release,
    Lizard_Voice_Pink_A, Lizard_Voice_Pink_B, Lizard_Voice_Pink_C, Lizard_Voice_Pink_D, Lizard_Voice_Pink_E,
    Lizard_Voice_Green_A, Lizard_Voice_Green_B, Lizard_Voice_Green_C, Lizard_Voice_Green_D, Lizard_Voice_Green_E,
    Lizard_Voice_Blue_A, Lizard_Voice_Blue_B, Lizard_Voice_Blue_C, Lizard_Voice_Blue_D, Lizard_Voice_Blue_E
}

// Which sound triggers have their files loaded; the stand-in has them all except None.
public class SoundLoader
{
    public bool[] workingTriggers = new bool[Enum.GetValues(typeof(SoundID)).Length];

    public SoundLoader()
    {
        for (int i = 1; i < workingTriggers.Length; i++)
        {
            workingTriggers[i] = true;
        }
    }
}

public class ChunkDynamicSoundLoop
{
    public SoundID sound;
    public float Pitch = 1f, Volume = 1f;

    public ChunkDynamicSoundLoop(BodyChunk chunk)
    {
    }

    /// <summary>
    /// Empty in this stub, so no looping sound plays or follows the chunk, and Pitch and Volume
    /// have no effect; the game's loop updates its sound at the chunk each tick.
    /// </summary>
    public void Update()
    {
    }
}

public class LightSource : UpdatableAndDeletable
{
    public Vector2 pos;
    public Color color;
    public UpdatableAndDeletable tiedToObject;
    public bool stayAlive, requireUpKeep;
    public Vector2? setPos;
    public float? setRad, setAlpha;

    /// <summary>
    /// environmentalLight is ignored here and stayAlive, requireUpKeep and the set* values are
    /// never read; the game's light source keeps that flag and uses these fields when it updates.
    /// </summary>
    public LightSource(Vector2 initPos, bool environmentalLight, Color color, UpdatableAndDeletable tiedToObject)
    {
        pos = initPos;
        this.color = color;
        this.tiedToObject = tiedToObject;
    }
}

public class LizardBubble : UpdatableAndDeletable
{
    public LizardGraphics lizardGraphics;
    public Vector2 vel;
    public int lifeTime;

    public LizardBubble(LizardGraphics lizardGraphics, float intensity, float stickiness, float extraSpeed)
    {
        this.lizardGraphics = lizardGraphics;
    }
}

public class WaterDrip : UpdatableAndDeletable
{
    public Vector2 pos, vel;

    public WaterDrip(Vector2 pos, Vector2 vel, bool waterColor)
    {
        this.pos = pos;
        this.vel = vel;
    }
}

public class LizardVoice
{
    public enum Emotion
    {
        Boredom, BloodLust, PainIdle, Frustration
    }

    public Lizard lizard;
    // What the head and body show of the voice; a host may set them.
    public bool MakingASound;
    public float VisualizedIntensity;

    public LizardVoice(Lizard lizard)
    {
        this.lizard = lizard;
    }

    /// <summary>
    /// Emotion and intensity are ignored in this stub: any non-None trigger plays at the main chunk
    /// with default settings, and MakingASound and VisualizedIntensity are never set. The game's
    /// voice varies the sound with both arguments.
    /// </summary>
    public void MakeSound(Emotion emotion, float intensity = 1f)
    {
        SoundID sound = GetMyVoiceTrigger();
        if (sound != SoundID.None && lizard.room != null)
        {
            lizard.room.PlaySound(sound, lizard.mainBodyChunk.pos);
        }
    }

    public SoundID GetMyVoiceTrigger()
    {
        return On.LizardVoice.run_GetMyVoiceTrigger(this);
    }

    // The breed's own voice, e.g. "PinkLizard" -> Lizard_Voice_Pink_A.
    internal SoundID orig_GetMyVoiceTrigger()
    {
        string breed = lizard.Template.type.ToString().Replace("Lizard", "");
        return Enum.TryParse("Lizard_Voice_" + breed + "_A", out SoundID sound) ? sound : SoundID.None;
    }
}

public struct RoomPalette
{
    public Color blackColor;

    public RoomPalette(Color blackColor)
    {
        this.blackColor = blackColor;
    }
}

public class RoomCamera
{
    public class SpriteLeaser
    {
        public FSprite[] sprites;
        public FContainer[] containers;

        public SpriteLeaser(GraphicsModule obj, RoomCamera rCam)
        {
            obj.InitiateSprites(this, rCam);
        }

        public void CleanSpritesAndRemove()
        {
            foreach (FSprite sprite in sprites)
            {
                sprite.RemoveFromContainer();
            }
            if (containers != null)
            {
                foreach (FContainer c in containers)
                {
                    c.RemoveFromContainer();
                }
            }
        }
    }

    public Room room;
    public FContainer midground = new FContainer();
    // The colour the room shows behind any point; a host sets it.
    public Color pixelColor = new Color(0.5f, 0.5f, 0.5f);

    public RoomCamera(Room room)
    {
        this.room = room;
    }

    public Color PixelColorAtCoordinate(Vector2 coord)
    {
        return pixelColor;
    }
}

public class GraphicsModule
{
    public class DebugLabel
    {
        public FLabel label;
        public Vector2 pos;
        public bool relativePos;
    }

    public PhysicalObject owner;
    public bool culled, lastCulled;
    public DebugLabel[] DEBUGLABELS;

    public GraphicsModule(PhysicalObject owner)
    {
        this.owner = owner;
    }

    public bool ShouldBeCulled
    {
        get { return owner.room == null; }
    }

    public virtual void Update()
    {
    }

    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
    }

    public virtual void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
    }

    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
    }

    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
    }
}

public class GenericBodyPart : BodyPart
{
    /// <summary>
    /// surfaceFric and airFriction are dropped in this stub; the game's body parts use them in
    /// their movement.
    /// </summary>
    public GenericBodyPart(GraphicsModule owner, float rad, float surfaceFric, float airFriction, BodyChunk connection) : base(owner)
    {
        this.rad = rad;
        pos = lastPos = connection.pos;
    }
}

public class TailSegment : BodyPart
{
    public float connectionRad;
    public TailSegment connectedSegment;
    public Vector2? connectedPoint;

    /// <summary>
    /// surfaceFric, airFriction, affectPrevious and pullInPreviousPosition are dropped in this
    /// stub, so Update only keeps the segment within connectionRad of its anchor and damps its
    /// velocity. The game's tail segments use these values in their physics.
    /// </summary>
    public TailSegment(GraphicsModule owner, float rad, float connectionRad, TailSegment connectedSegment, float surfaceFric, float airFriction, float affectPrevious, bool pullInPreviousPosition) : base(owner)
    {
        this.rad = rad;
        this.connectionRad = connectionRad;
        this.connectedSegment = connectedSegment;
        pos = lastPos = owner.owner.bodyChunks[owner.owner.bodyChunks.Length - 1].pos;
    }

    // Thinner when pulled longer than its rest length.
    public float StretchedRad
    {
        get
        {
            float dist = Vector2.Distance(pos, Anchor);
            return dist > connectionRad ? rad * Mathf.Clamp(Mathf.Pow(connectionRad / dist, 0.5f), 0.5f, 1f) : rad;
        }
    }

    private Vector2 Anchor
    {
        get { return connectedSegment != null ? connectedSegment.pos : (connectedPoint ?? pos); }
    }

    public override void Update()
    {
        base.Update();
        Vector2 anchor = Anchor;
        if (!Custom.DistLess(pos, anchor, connectionRad))
        {
            pos = anchor + Custom.DirVec(anchor, pos) * connectionRad;
        }
        vel = (pos - lastPos) * 0.9f;
    }
}

public class CreatureLooker
{
    public Tracker.CreatureRepresentation lookCreature;

    public CreatureLooker(GraphicsModule owner, Tracker tracker, Creature creature, float lookAroundChance, int timeBetweenLookFocusChange)
    {
    }

    /// <summary>
    /// Empty in this stub, so the look target changes only through ReevaluateLookObject; the game's
    /// looker shifts its focus over time on its own.
    /// </summary>
    public void Update()
    {
    }

    public void ReevaluateLookObject(Tracker.CreatureRepresentation focus, float bonus)
    {
        if (focus != null)
        {
            lookCreature = focus;
        }
    }
}

public class LizardScale : BodyPart
{
    public float length, width;

    public LizardScale(GraphicsModule owner, float length, float width) : base(owner)
    {
        this.length = length;
        this.width = width;
    }
}

public class LizardGraphics : GraphicsModule
{
    public struct LizardSpineData
    {
        public Vector2 pos, outerPos, dir, perp;
        public float depthRotation, rad;
    }

    public struct IndividualVariations
    {
        public float headSize, fatness, tailLength, tailFatness, tailColor;

        public IndividualVariations(float headSize, float fatness, float tailLength, float tailFatness, float tailColor)
        {
            this.headSize = headSize;
            this.fatness = fatness;
            this.tailLength = tailLength;
            this.tailFatness = tailFatness;
            this.tailColor = tailColor;
        }
    }

    public Lizard lizard;
    public IndividualVariations iVars;
    public TailSegment[] tail;
    public LizardLimb[] limbs;
    public GenericBodyPart head;
    public GenericBodyPart[] tongue;
    public Vector2[,] drawPositions, eyes;
    public List<LizardCosmetics.Template> cosmetics;
    public int startOfExtraSprites, extraSprites;
    public RoomPalette palette;
    public Color effectColor, whiteCamoColor, whitePickUpColor;
    public float bodyLength, tailLength, headConnectionRad;
    public ChunkDynamicSoundLoop soundLoop;
    public CreatureLooker creatureLooker;
    public LightSource lightSource;
    public Vector2 lookPos, tailDirection;
    public bool debugVisualization, visualizeVision, everySecondDraw, blackSalamander, rotateWhileStunned, stunnedLastUpdate;
    public int flicker, whiteFlicker, whiteGlitchFit, freeze, legsGrabbing, frontLegsGrabbing, hindLegsGrabbing, noGripCounter;
    public float blink, lastBlink, flickerColor, headColorSetter, lastHeadColorSetter, breath, lastBreath, scanning;
    public float voiceVisualization, lastVoiceVisualization, voiceVisualizationIntensity, lastVoiceVisualizationIntensity;
    public float depthRotation, lastDepthRotation, headDepthRotation, lastHeadDepthRotation, frontBob, hindBob;
    public float whiteCamoColorAmount = -1f, whiteCamoColorAmountDrag = 1f, whiteDominanceHue, showDominance;
    public float blackLizardLightUpHead, bellyDragVolume, eyeBeamsActive;

    public LizardGraphics(PhysicalObject ow) : base(ow)
    {
        On.LizardGraphics.run_ctor(this, ow);
    }

    internal void orig_ctor(PhysicalObject ow)
    {
        lizard = ow as Lizard;
        LizardBreedParams p = lizard.lizardParams;
        int seed = UnityEngine.Random.seed;
        UnityEngine.Random.seed = lizard.abstractCreature.ID.RandomSeed;
        iVars = new IndividualVariations(Variation(), Variation(), Variation(), Variation(), UnityEngine.Random.value < 0.5f ? UnityEngine.Random.value : 0f);
        blackSalamander = UnityEngine.Random.value < 0.3f;
        effectColor = lizard.effectColor;
        BodyChunk[] chunks = lizard.bodyChunks;
        drawPositions = new Vector2[chunks.Length, 2];
        for (int i = 0; i < chunks.Length; i++)
        {
            drawPositions[i, 0] = drawPositions[i, 1] = chunks[i].pos;
            bodyLength += i > 0 ? chunks[i - 1].rad + chunks[i].rad : 0f;
        }
        eyes = new Vector2[2, 3];
        head = new GenericBodyPart(this, 7f * p.headSize, 0.5f, 0.99f, chunks[0]);
        headConnectionRad = 11f * p.headSize;
        tail = new TailSegment[p.tailSegments];
        for (int i = 0; i < tail.Length; i++)
        {
            float rad = 8f * p.bodySizeFac * (tail.Length - i) / tail.Length;
            tail[i] = new TailSegment(this, rad, ((i == 0 ? 16f : 8f) + rad) / 2f * p.tailLengthFactor * iVars.tailLength, i == 0 ? null : tail[i - 1], 0.85f, 1f, 0.4f, false);
            tailLength += tail[i].connectionRad;
        }
        limbs = new LizardLimb[4];
        for (int i = 0; i < 4; i++)
        {
            limbs[i] = new LizardLimb(this, chunks[i < 2 ? 0 : 2], i, 2.5f, 0.7f, 0.99f, p.limbSpeed, p.limbQuickness, i % 2 == 1 ? limbs[i - 1] : null);
        }
        limbs[0].otherLimbInPair = limbs[1];
        limbs[2].otherLimbInPair = limbs[3];
        if (lizard.tongue != null)
        {
            tongue = new GenericBodyPart[Math.Max(2, p.tongueSegments)];
            for (int i = 0; i < tongue.Length; i++)
            {
                tongue[i] = new GenericBodyPart(this, 1f, 0.2f, 0.9f, chunks[0]);
            }
        }
        soundLoop = new ChunkDynamicSoundLoop(lizard.mainBodyChunk);
        cosmetics = new List<LizardCosmetics.Template>();
        startOfExtraSprites = lizard.tongue != null ? 22 : 20;
        int next = startOfExtraSprites;
        switch (lizard.Template.type)
        {
            case CreatureTemplate.Type.PinkLizard:
                next = AddCosmetic(next, new LizardCosmetics.TailTuft(this, next));
                break;
            case CreatureTemplate.Type.GreenLizard:
                next = AddCosmetic(next, new LizardCosmetics.SpineSpikes(this, next));
                break;
            case CreatureTemplate.Type.BlueLizard:
                next = AddCosmetic(next, new LizardCosmetics.TailTuft(this, next));
                next = AddCosmetic(next, new LizardCosmetics.ShortBodyScales(this, next));
                break;
            case CreatureTemplate.Type.YellowLizard:
                next = AddCosmetic(next, new LizardCosmetics.Antennae(this, next));
                break;
            case CreatureTemplate.Type.WhiteLizard:
                next = AddCosmetic(next, new LizardCosmetics.LongHeadScales(this, next));
                break;
            case CreatureTemplate.Type.RedLizard:
                next = AddCosmetic(next, new LizardCosmetics.LongShoulderScales(this, next));
                next = AddCosmetic(next, new LizardCosmetics.SpineSpikes(this, next));
                break;
            case CreatureTemplate.Type.BlackLizard:
                next = AddCosmetic(next, new LizardCosmetics.Whiskers(this, next));
                break;
            case CreatureTemplate.Type.Salamander:
                next = AddCosmetic(next, new LizardCosmetics.AxolotlGills(this, next));
                next = AddCosmetic(next, new LizardCosmetics.TailFin(this, next));
                break;
            case CreatureTemplate.Type.CyanLizard:
                next = AddCosmetic(next, new LizardCosmetics.JumpRings(this, next));
                next = AddCosmetic(next, new LizardCosmetics.WingScales(this, next));
                next = AddCosmetic(next, new LizardCosmetics.TailGeckoScales(this, next));
                break;
        }
        UnityEngine.Random.seed = seed;
    }

    private static float Variation()
    {
        return Mathf.Lerp(0.9f, 1.1f, UnityEngine.Random.value);
    }

    public float BodyAndTailLength
    {
        get { return bodyLength + tailLength; }
    }

    public Color SalamanderColor
    {
        get { return Color.Lerp(blackSalamander ? palette.blackColor : new Color(1f, 1f, 1f), effectColor, 0.1f); }
    }

    public float BubbleIntensity
    {
        get { return Mathf.Clamp(lizard.bubble / 10f, 0f, 1f); }
    }

    public int AddCosmetic(int spriteIndex, LizardCosmetics.Template cosmetic)
    {
        return On.LizardGraphics.run_AddCosmetic(this, spriteIndex, cosmetic);
    }

    internal int orig_AddCosmetic(int spriteIndex, LizardCosmetics.Template cosmetic)
    {
        cosmetics.Add(cosmetic);
        extraSprites += cosmetic.numberOfSprites;
        return spriteIndex + cosmetic.numberOfSprites;
    }

    public Color HeadColor(float timeStacker)
    {
        return On.LizardGraphics.run_HeadColor(this, timeStacker);
    }

    internal Color orig_HeadColor(float timeStacker)
    {
        return Color.Lerp(palette.blackColor, effectColor, 0.5f + 0.5f * Mathf.Sin(Mathf.Lerp(lastBlink, blink, timeStacker) * 2f * Mathf.PI));
    }

    public Color BodyColor(float f)
    {
        return On.LizardGraphics.run_BodyColor(this, f);
    }

    internal Color orig_BodyColor(float f)
    {
        return palette.blackColor;
    }

    public Color DynamicBodyColor(float f)
    {
        return On.LizardGraphics.run_DynamicBodyColor(this, f);
    }

    internal Color orig_DynamicBodyColor(float f)
    {
        return palette.blackColor;
    }

    // Body sprites, limbs and both meshes take one colour.
    public void ColorBody(RoomCamera.SpriteLeaser sLeaser, Color col)
    {
        for (int i = 0; i < 11; i++)
        {
            sLeaser.sprites[i].color = col;
        }
        Color[] tailColors = (sLeaser.sprites[6] as TriangleMesh).verticeColors;
        for (int i = 0; i < tailColors.Length; i++)
        {
            tailColors[i] = col;
        }
    }

    // 0 and 2 lie between two body chunks, 1 and 3 on chunks 1 and 2.
    public Vector2 BodyPosition(int i, float timeStacker)
    {
        int chunk = i / 2 + 1;
        Vector2 pos = Vector2.Lerp(drawPositions[chunk, 1], drawPositions[chunk, 0], timeStacker);
        if (i % 2 == 0)
        {
            pos = Vector2.Lerp(pos, Vector2.Lerp(drawPositions[chunk - 1, 1], drawPositions[chunk - 1, 0], timeStacker), 0.5f);
        }
        return pos;
    }

    // s runs from the front body chunk (0) to the tail tip (1), in equal steps per chunk and segment.
    public LizardSpineData SpinePosition(float s, float timeStacker)
    {
        int chunks = drawPositions.GetLength(0);
        int points = chunks + tail.Length;
        float f = Mathf.Clamp(s, 0f, 1f) * (points - 1);
        int i = Math.Min((int)f, points - 2);
        Vector2 a = SpinePoint(i, timeStacker), b = SpinePoint(i + 1, timeStacker);
        LizardSpineData data = new LizardSpineData();
        data.pos = Vector2.Lerp(a, b, f - i);
        data.dir = Custom.DirVec(b, a);
        data.perp = Custom.PerpendicularVector(data.dir);
        data.rad = Mathf.Lerp(i < chunks ? lizard.bodyChunks[i].rad : tail[i - chunks].rad, i + 1 < chunks ? lizard.bodyChunks[i + 1].rad : tail[i + 1 - chunks].rad, f - i);
        data.depthRotation = Mathf.Lerp(lastDepthRotation, depthRotation, timeStacker);
        data.outerPos = data.pos + data.perp * data.depthRotation * data.rad;
        return data;
    }

    private Vector2 SpinePoint(int i, float timeStacker)
    {
        int chunks = drawPositions.GetLength(0);
        return i < chunks ? Vector2.Lerp(drawPositions[i, 1], drawPositions[i, 0], timeStacker) : Vector2.Lerp(tail[i - chunks].lastPos, tail[i - chunks].pos, timeStacker);
    }

    public void UpdateTailSegment(int i, float stiffness)
    {
        tail[i].Update();
        Vector2 behind = i == 0 ? drawPositions[1, 0] : (i == 1 ? drawPositions[2, 0] : tail[i - 2].pos);
        Vector2 front = i == 0 ? drawPositions[2, 0] : tail[i - 1].pos;
        tail[i].vel += Custom.DirVec(behind, front) * stiffness / 1000f;
    }

    public void Reset()
    {
        Vector2 pos = lizard.mainBodyChunk.pos;
        for (int i = 0; i < drawPositions.GetLength(0); i++)
        {
            drawPositions[i, 0] = drawPositions[i, 1] = lizard.bodyChunks[i].pos;
        }
        List<BodyPart> parts = new List<BodyPart>(tail);
        parts.AddRange(limbs);
        parts.Add(head);
        if (tongue != null)
        {
            parts.AddRange(tongue);
        }
        foreach (BodyPart part in parts)
        {
            part.pos = part.lastPos = pos;
            part.vel = Vector2.zero;
        }
    }

    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        On.LizardGraphics.run_InitiateSprites(this, sLeaser, rCam);
    }

    // 0-3 body, 4 body circle, 5 body mesh, 6 tail mesh, 7-10 limbs, 11-15 head, 16-19 limb colour,
    // 20-21 tongue mesh and tip, then the cosmetics.
    internal void orig_InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[startOfExtraSprites + extraSprites];
        for (int i = 0; i < 5; i++)
        {
            sLeaser.sprites[i] = new FSprite("Circle20", true);
        }
        sLeaser.sprites[5] = new TriangleMesh("Futile_White", Strip(16), false, false);
        sLeaser.sprites[6] = new TriangleMesh("Futile_White", Strip(tail.Length * 4 - 1), true, false);
        string[] head = { "LizardJaw0.0", "LizardLowerTeeth0.0", "LizardUpperTeeth0.0", "LizardHead0.0", "LizardEyes0.0" };
        for (int i = 0; i < 5; i++)
        {
            sLeaser.sprites[11 + i] = new FSprite(head[i], true);
        }
        for (int i = 0; i < 4; i++)
        {
            sLeaser.sprites[7 + i] = new FSprite("LizardArm_28", true);
            sLeaser.sprites[16 + i] = new FSprite("LizardArmColor_28", true);
        }
        if (tongue != null)
        {
            sLeaser.sprites[20] = new TriangleMesh("Futile_White", Strip(tongue.Length * 4 - 1), false, false);
            sLeaser.sprites[21] = new FSprite("Circle20", true);
        }
        foreach (LizardCosmetics.Template cosmetic in cosmetics)
        {
            cosmetic.InitiateSprites(sLeaser, rCam);
        }
        AddToContainer(sLeaser, rCam, null);
    }

    private static TriangleMesh.Triangle[] Strip(int vertices)
    {
        TriangleMesh.Triangle[] tris = new TriangleMesh.Triangle[vertices - 2];
        for (int i = 0; i < tris.Length; i++)
        {
            tris[i] = new TriangleMesh.Triangle(i, i + 1, i + 2);
        }
        return tris;
    }

    public override void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        On.LizardGraphics.run_AddToContainer(this, sLeaser, rCam, newContatiner);
    }

    // Draw order: cosmetics behind everything, body and limbs, cosmetics behind the head, head and the rest,
    // cosmetics in front.
    internal void orig_AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        FContainer container = newContatiner ?? rCam.midground;
        AddCosmeticSprites(sLeaser, container, LizardCosmetics.Template.SpritesOverlap.Behind);
        for (int i = 0; i < startOfExtraSprites; i++)
        {
            if (i == 11)
            {
                AddCosmeticSprites(sLeaser, container, LizardCosmetics.Template.SpritesOverlap.BehindHead);
            }
            container.AddChild(sLeaser.sprites[i]);
        }
        AddCosmeticSprites(sLeaser, container, LizardCosmetics.Template.SpritesOverlap.InFront);
    }

    private void AddCosmeticSprites(RoomCamera.SpriteLeaser sLeaser, FContainer container, LizardCosmetics.Template.SpritesOverlap overlap)
    {
        foreach (LizardCosmetics.Template cosmetic in cosmetics)
        {
            if (cosmetic.spritesOverlap == overlap)
            {
                for (int i = cosmetic.startSprite; i < cosmetic.startSprite + cosmetic.numberOfSprites; i++)
                {
                    container.AddChild(sLeaser.sprites[i]);
                }
            }
        }
    }

    public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        On.LizardGraphics.run_ApplyPalette(this, sLeaser, rCam, palette);
    }

    internal void orig_ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        this.palette = palette;
        ColorBody(sLeaser, palette.blackColor);
        foreach (LizardCosmetics.Template cosmetic in cosmetics)
        {
            cosmetic.ApplyPalette(sLeaser, rCam, palette);
        }
    }

    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        On.LizardGraphics.run_DrawSprites(this, sLeaser, rCam, timeStacker, camPos);
    }

    /// <summary>
    /// Only sprites 0-3 and the cosmetics are positioned in this stub. The head, limbs, colour
    /// sprites, body, tail and tongue meshes keep wherever they were created; the game's lizard
    /// graphics place every sprite each frame.
    /// </summary>
    internal void orig_DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        for (int i = 0; i < 4; i++)
        {
            Vector2 pos = BodyPosition(i, timeStacker);
            sLeaser.sprites[i].x = pos.x - camPos.x;
            sLeaser.sprites[i].y = pos.y - camPos.y;
        }
        foreach (LizardCosmetics.Template cosmetic in cosmetics)
        {
            cosmetic.DrawSprites(sLeaser, rCam, timeStacker, camPos);
        }
    }

    public override void Update()
    {
        On.LizardGraphics.run_Update(this);
    }

    /// <summary>
    /// Only the draw positions and cosmetics advance in this stub. The tail, limbs, head, tongue,
    /// blinking and colour counters are never stepped here, as they are in the game.
    /// </summary>
    internal void orig_Update()
    {
        for (int i = 0; i < drawPositions.GetLength(0); i++)
        {
            drawPositions[i, 1] = drawPositions[i, 0];
            drawPositions[i, 0] = lizard.bodyChunks[i].pos;
        }
        foreach (LizardCosmetics.Template cosmetic in cosmetics)
        {
            cosmetic.Update();
        }
    }
}

namespace LizardCosmetics
{
    public class Template
    {
        public enum SpritesOverlap
        {
            Behind, BehindHead, InFront
        }

        public LizardGraphics lGraphics;
        public int startSprite, numberOfSprites;
        public RoomPalette palette;
        public SpritesOverlap spritesOverlap = SpritesOverlap.Behind;

        public Template(LizardGraphics lGraphics, int startSprite)
        {
            this.lGraphics = lGraphics;
            this.startSprite = startSprite;
        }

        public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            for (int i = startSprite; i < startSprite + numberOfSprites; i++)
            {
                sLeaser.sprites[i] = new FSprite("LizardScaleA0", true);
            }
        }

        public virtual void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
            this.palette = palette;
            for (int i = startSprite; i < startSprite + numberOfSprites; i++)
            {
                sLeaser.sprites[i].color = palette.blackColor;
            }
        }

        // Spreads the sprites evenly along the back.
        public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            for (int i = 0; i < numberOfSprites; i++)
            {
                LizardGraphics.LizardSpineData back = lGraphics.SpinePosition((i + 1f) / (numberOfSprites + 1f), timeStacker);
                sLeaser.sprites[startSprite + i].x = back.outerPos.x - camPos.x;
                sLeaser.sprites[startSprite + i].y = back.outerPos.y - camPos.y;
                sLeaser.sprites[startSprite + i].rotation = Custom.AimFromOneVectorToAnother(back.pos, back.pos + back.dir);
            }
        }

        public virtual void Update()
        {
        }
    }

    // Scales at (side, place along the spine) positions, with an optional coloured copy of each.
    public class LongBodyScales : Template
    {
        public Vector2[] scalesPositions;
        public LizardScale[] scaleObjects;
        public bool colored;

        public LongBodyScales(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
        }

        protected void SetScales(Vector2[] positions)
        {
            scalesPositions = positions;
            scaleObjects = new LizardScale[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                scaleObjects[i] = new LizardScale(lGraphics, Mathf.Lerp(10f, 20f, UnityEngine.Random.value), Mathf.Lerp(0.8f, 1.2f, UnityEngine.Random.value));
            }
            colored = UnityEngine.Random.value < 0.5f;
            numberOfSprites = positions.Length * (colored ? 2 : 1);
        }

        public LizardGraphics.LizardSpineData GetBackPos(int shoal, float timeStacker, bool changeDepthRotation)
        {
            LizardGraphics.LizardSpineData back = lGraphics.SpinePosition(scalesPositions[shoal].y, timeStacker);
            if (changeDepthRotation)
            {
                back.depthRotation = Mathf.Clamp(back.depthRotation + scalesPositions[shoal].x, -1f, 1f);
            }
            back.outerPos = back.pos + back.perp * back.depthRotation * back.rad;
            return back;
        }

        public override void Update()
        {
            for (int i = 0; i < scaleObjects.Length; i++)
            {
                LizardGraphics.LizardSpineData back = GetBackPos(i, 1f, true);
                scaleObjects[i].lastPos = scaleObjects[i].pos;
                scaleObjects[i].pos = back.outerPos - back.dir * scaleObjects[i].length;
            }
        }

        public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
            this.palette = palette;
            for (int i = 0; i < scalesPositions.Length; i++)
            {
                sLeaser.sprites[startSprite + i].color = lGraphics.BodyColor(scalesPositions[i].y);
                if (colored)
                {
                    sLeaser.sprites[startSprite + scalesPositions.Length + i].color = lGraphics.effectColor;
                }
            }
        }

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            On.LizardCosmetics.LongBodyScales.run_DrawSprites(this, sLeaser, rCam, timeStacker, camPos);
        }

        internal void orig_DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
        }
    }

    public class LongHeadScales : LongBodyScales
    {
        public LongHeadScales(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            SetScales(new Vector2[] { new Vector2(-1f, 0.05f), new Vector2(1f, 0.05f) });
        }
    }

    public class LongShoulderScales : LongBodyScales
    {
        public LongShoulderScales(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            Vector2[] positions = new Vector2[UnityEngine.Random.Range(2, 5) * 2];
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = new Vector2(i % 2 == 0 ? -1f : 1f, Mathf.Lerp(0.07f, 0.25f, (float)(i / 2) / (positions.Length / 2)));
            }
            SetScales(positions);
        }
    }

    public class ShortBodyScales : Template
    {
        public ShortBodyScales(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            numberOfSprites = UnityEngine.Random.Range(10, 25);
        }
    }

    public class SpineSpikes : Template
    {
        public int bumps;
        public float spineLength;

        public SpineSpikes(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            bumps = UnityEngine.Random.Range(6, 14);
            spineLength = Mathf.Lerp(0.3f, 0.7f, UnityEngine.Random.value) * lGraphics.BodyAndTailLength;
            numberOfSprites = bumps;
        }

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            On.LizardCosmetics.SpineSpikes.run_DrawSprites(this, sLeaser, rCam, timeStacker, camPos);
        }

        internal void orig_DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
        }
    }

    // Two rows (sides) of scale columns near the front of the body.
    public class WingScales : Template
    {
        public LizardScale[,] scales;
        public float posSqueeze;

        public WingScales(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            scales = new LizardScale[2, UnityEngine.Random.Range(2, 5)];
            for (int row = 0; row < 2; row++)
            {
                for (int col = 0; col < scales.GetLength(1); col++)
                {
                    scales[row, col] = new LizardScale(lGraphics, Mathf.Lerp(8f, 15f, UnityEngine.Random.value), 1f);
                }
            }
            posSqueeze = Mathf.Lerp(0.5f, 1f, UnityEngine.Random.value);
            numberOfSprites = scales.Length;
        }

        public int ScaleSprite(int row, int col)
        {
            return startSprite + row * scales.GetLength(1) + col;
        }

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            On.LizardCosmetics.WingScales.run_DrawSprites(this, sLeaser, rCam, timeStacker, camPos);
        }

        internal void orig_DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
        }
    }

    // Two sides, each an outer and an inner ring of two sprites (ring, colour).
    public class JumpRings : Template
    {
        public JumpRings(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            numberOfSprites = 8;
        }

        public int RingSprite(int side, int ring, int part)
        {
            return startSprite + side * 4 + ring * 2 + part;
        }

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            On.LizardCosmetics.JumpRings.run_DrawSprites(this, sLeaser, rCam, timeStacker, camPos);
        }

        internal void orig_DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
        }
    }

    public class Whiskers : Template
    {
        public Whiskers(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            On.LizardCosmetics.Whiskers.run_ctor(this, lGraphics, startSprite);
        }

        internal void orig_ctor(LizardGraphics lGraphics, int startSprite)
        {
            numberOfSprites = 6;
            spritesOverlap = SpritesOverlap.InFront;
        }
    }

    public class AxolotlGills : Template
    {
        public AxolotlGills(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            numberOfSprites = 6;
            spritesOverlap = SpritesOverlap.BehindHead;
        }
    }

    public class BumpHawk : Template
    {
        public BumpHawk(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            numberOfSprites = UnityEngine.Random.Range(4, 10);
        }
    }

    public class TailFin : Template
    {
        public TailFin(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            numberOfSprites = UnityEngine.Random.Range(4, 8);
        }
    }

    public class TailGeckoScales : Template
    {
        public TailGeckoScales(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            numberOfSprites = UnityEngine.Random.Range(2, 4) * UnityEngine.Random.Range(4, 8);
        }
    }

    public class TailTuft : Template
    {
        public TailTuft(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            numberOfSprites = UnityEngine.Random.Range(3, 7);
        }
    }

    public class Antennae : Template
    {
        public Antennae(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            numberOfSprites = 4;
            spritesOverlap = SpritesOverlap.BehindHead;
        }
    }
}
