/*
 * Keeps per-breed lizard settings as flat, serializable LizardConfig records and converts them to
 * and from the game's LizardBreedParams and CreatureTemplate values. ConfigFromParams captures a
 * breed and fills the remaining fields through SetOtherDefaults. Configs held in configged are
 * written to and read from .liz files with BinaryFormatter, one at a time or as a whole pack
 * folder. ParamsFromConfig turns a config back into breed params and also writes vision, danger
 * and pathing costs into the template. The static arrays templates and configged share one index
 * order and must be filled before the lookup or pack methods run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using OptionalUI;
using RWCustom;

namespace LizardCustomizer
{
    /// <summary>
    /// All state here is static, so every caller reads and writes the same templates, configs and
    /// UI lists.
    /// </summary>
    public static class DataManager
    {
        /// <summary>
        /// Holds one breed's settings as plain fields, and BinaryFormatter writes all of them to a
        /// .liz file. The class mirrors LizardBreedParams, adds some CreatureTemplate values and
        /// keeps extra options the params lack. Because every field, public or not, is part of the
        /// stored format, renaming or retyping a field changes which .liz files can be read into
        /// it.
        /// </summary>
        [Serializable]
        public class LizardConfig
        {
            /// <summary>
            /// Holds the creature type name as produced by CreatureTemplate.Type.ToString().
            /// ParamsFromConfig, SetOtherDefaults and LoadPack all match on this string, and
            /// LoadLizardConfig overwrites it with the file name.
            /// </summary>
            public string templateName;
            /// <summary>
            /// ConfigFromParams sets this to the template type name, the same value as
            /// templateName.
            /// </summary>
            public string frillPattern = "";

            /// <summary>
            /// Field initializers only apply to configs built with new. BinaryFormatter does not
            /// run them when it deserializes, so a loaded config holds only what the file stored.
            /// </summary>
            public float tamingDifficulty = 1f;
            public float toughness;
            public float stunToughness;
            public float aggressionCurveExponent = 0.925f;
            public float baseSpeed;
            public float waterFriction = 0.92f;
            public float biteDamage;
            public float biteDamageChance;
            public int biteDelay;
            public float biteInFront;
            public float biteRadBonus;
            public float biteHomingSpeed;
            public float biteChance;
            public float attemptBiteRadius;
            public float getFreeBiteChance;
            /// <summary>
            /// The colour is kept as three separate floats. ParamsFromConfig rebuilds standardColor
            /// with new Color(r, g, b), so alpha always comes back as 1.
            /// </summary>
            public float standardColorR;
            public float standardColorG;
            public float standardColorB;
            /// <summary>
            /// These are per-slot terrain flags, sized by ConfigFromParams to the params'
            /// terrainSpeeds length. ParamsFromConfig maps slots 1 to 5 to Floor, Corridor, Climb,
            /// Wall and Ceiling. SetOtherDefaults writes up to index 5, so both arrays need at
            /// least six entries.
            /// </summary>
            public bool[] allowTerrainSpeeds;
            public bool[] canDropFromTiles;
            /// <summary>
            /// These four parallel arrays hold the fields of each SpeedMultiplier. ParamsFromConfig
            /// sizes the rebuilt terrainSpeeds from terrainSpeedsDown and reads the other three at
            /// the same indices, so all four must be the same length.
            /// </summary>
            public float[] terrainSpeedsSpeed;
            public float[] terrainSpeedsHorizontal;
            public float[] terrainSpeedsUp;
            public float[] terrainSpeedsDown;
            public float bodyMass;
            public float bodySizeFac;
            public float floorLeverage;
            public float maxMusclePower;
            public float wiggleSpeed;
            public int wiggleDelay;
            public float bodyStiffnes;
            public float swimSpeed;
            public int shakePrey = 100;
            public int idleCounterSubtractWhenCloseToIdlePos;
            public bool canExitLounge;
            public bool canExitLoungeWarmUp;
            public float findLoungeDirection;
            public float loungeDistance;
            public int preLoungeCrouch;
            public float preLoungeCrouchMovement;
            public float loungeSpeed;
            public int loungePropulsionFrames;
            public int loungeMaximumFrames;
            public float loungeJumpyness;
            public int loungeDelay;
            public float riskOfDoubleLoungeDelay;
            public int postLoungeStun;
            public float loungeTendensy;
            public float danger;
            public float waterPathingResistance;
            public float biteDominance;
            public float perfectVisionAngle;
            public float periferalVisionAngle;
            public float visualRadius;
            public float waterVision;
            public float throughSurfaceVision;
            public float movementBasedVision;
            public int framesBetweenLookFocusChange;
            public float limbSize;
            public float stepLength;
            public float liftFeet;
            public float feetDown;
            public float noGripSpeed;
            public float limbSpeed;
            public float limbQuickness;
            public int limbGripDelay;
            public bool smoothenLegMovement;
            public float legPairDisplacement;
            public int regainFootingCounter;
            public float walkBob;
            public int tailSegments;
            public float tailLengthFactor;
            public float tailStiffness;
            public float tailStiffnessDecline;
            public float tailColorationStart;
            public float tailColorationExponent;
            public float headSize;
            /// <summary>
            /// The five-element default only survives on configs made with new. ConfigFromParams
            /// stores the params' own array reference and ParamsFromConfig hands it back, so a
            /// config and its params end up sharing one array.
            /// </summary>
            public int[] headGraphics = new int[5];
            public float headShieldAngle;
            public float neckStiffness;
            public float jawOpenAngle;
            public float jawOpenLowerJawFac;
            public float jawOpenMoveJawsApart;
            public float hueBaseValue;
            public float hueMaxDeviationValue;
            public float lightnessBaseValue;
            public float lightnessCurve;
            public bool antennas;
            public bool camo;
            public bool leap;
            public bool spit;
            public bool swim;
            public bool hearing;
            public float hearingMultiplier = 1f;
            public bool wormGrassImmune;
            public bool grabbable;
            public bool allowColorVariation = true;
            /// <summary>
            /// The default of 2 does not last, because SetOtherDefaults first resets skinType to 0
            /// and then sets it per template.
            /// </summary>
            public int skinType = 2;
            /// <summary>
            /// Values 1 to 4 select a tongue preset in ParamsFromConfig. Any other value matches no
            /// case and leaves the tongue fields as the LizardBreedParams constructor set them.
            /// </summary>
            public int tongueType;

            /// <summary>
            /// These are parallel per-slot arrays of spawn chance and count. SetOtherDefaults
            /// indexes slots up to 10, so eleven entries is the smallest length that works.
            /// </summary>
            public float[] cosmeticChance = new float[11];
            public int[] cosmeticMulti = new int[11];

            public string voice = "";
            /// <summary>
            /// Five parallel arrays hold one entry per StaticWorld creature template when
            /// ConfigFromParams fills them. LoadLizardConfig empties all five on a version
            /// mismatch, so a length of 0 must be treated as no stored relationships.
            /// </summary>
            public string[] relationshipWithType = new string[0];
            public int[] relationshipMeToItType = new int[0];
            public float[] relationshipMeToItIntensity = new float[0];
            public int[] relationshipItToMeType = new int[0];
            public float[] relationshipItToMeIntensity = new float[0];
            public bool geckoTail;
            public int meatPoints = 6;
            public bool allowBodyColor;
            public float bodyColorR;
            public float bodyColorG;
            public float bodyColorB;
            public bool allowFaceColor;
            public float faceColorR;
            public float faceColorG;
            public float faceColorB;
            

            /// <summary>
            /// These are key/value pairs kept at matching indices. IndexOfExtra is what grows both
            /// arrays, one entry at a time.
            /// </summary>
            public string[] extraDataName = new string[0];
            public int[] extraData = new int[0];

            /// <summary>
            /// SetOtherDefaults stamps this with LizardCustomizer.version. LoadLizardConfig
            /// compares it on load to decide whether the relationship arrays can be kept.
            /// </summary>
            public string version = "";

            public bool hasAtlas = false;

        }

        /// <summary>
        /// Limits what BinaryFormatter may build while reading a .liz file by resolving type names
        /// through this binder.
        /// </summary>
        private sealed class LizardConfigBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the exact full name of the nested class is accepted, and assemblyName is
                // ignored. The full name includes the enclosing class, so moving or renaming
                // LizardConfig makes every existing file fail to bind.
                if (typeName == typeof(LizardConfig).FullName)
                {
                    return typeof(LizardConfig);
                }
                // Any other type name in the stream throws here, which aborts the Deserialize call
                // in LoadLizardConfig.
                throw new SerializationException("Unexpected type " + typeName);
            }
        }

        /// <summary>
        /// GetAllPacks rebuilds this list. Item 0 is always "Default", and the pack folders follow
        /// from index 1.
        /// </summary>
        public static List<ListItem> lizardPacksList;

        public static List<ListItem> typeList;
        public static List<ListItem> tongueTypeList;
        public static List<ListItem> skinTypeList;
        public static List<ListItem> movementTypeList;
        public static List<ListItem> cosmeticsList;
        public static List<ListItem> voiceList;
        public static List<ListItem> relationshipTypeList;

        /// <summary>
        /// templates and configged are index-parallel: LoadPack stores configged[i] for
        /// templates[i], and both index lookups return positions in templates.
        /// </summary>
        public static CreatureTemplate[] templates;
        public static LizardConfig[] defaultConfig;
        public static LizardConfig[] configged;

        public static CreatureTemplate pinkTemplate;
        public static CreatureTemplate blueTemplate;
        public static CreatureTemplate greenTemplate;


        /// <summary>
        /// Scans templates linearly and returns the first position whose type matches. On a miss it
        /// logs and returns 100, which is not checked against templates.Length. For example, with
        /// nine templates and no match, indexing a nine-element array with the result throws.
        /// </summary>
        public static int IndexOfType(CreatureTemplate.Type type)
        {
            for (int i = 0; i < templates.Length; i++)
            {
                if (type == templates[i].type)
                {
                    return i;
                }
            }
            Debug.Log("Could not find " + type.ToString());
            return 100;
        }

        /// <summary>
        /// Works like IndexOfType but compares type name strings such as GreenLizard's ToString()
        /// value, so it fits names read from files or UI text. A miss returns 100 the same way.
        /// </summary>
        public static int IndexOfString(string str)
        {
            for (int i = 0; i < templates.Length; i++)
            {
                if (str == templates[i].type.ToString())
                {
                    return i;
                }
            }
            Debug.Log("Could not find " + str);
            return 100;
        }
        /// <summary>
        /// Builds a fresh config from a breed's params plus the template's vision, pathing
        /// resistance and relationships, then runs SetOtherDefaults. That call overwrites voice,
        /// colours, tongue, skin, meat points, cosmetics and terrain permission flags by template
        /// name. Nothing from the params' own tongue settings is read into tongueType.
        /// </summary>
        public static LizardConfig ConfigFromParams(LizardBreedParams parrams, CreatureTemplate template)
        {
            LizardConfig config = new LizardConfig();

            config.templateName = template.type.ToString();
            config.frillPattern = template.type.ToString();
            config.aggressionCurveExponent = parrams.aggressionCurveExponent;
            config.attemptBiteRadius = parrams.attemptBiteRadius;
            config.baseSpeed = parrams.baseSpeed;
            config.biteChance = parrams.biteChance;
            config.biteDamage = parrams.biteDamage;
            config.biteDamageChance = parrams.biteDamageChance;
            config.biteDelay = parrams.biteDelay;
            config.biteDominance = parrams.biteDominance;
            config.biteHomingSpeed = parrams.biteHomingSpeed;
            config.biteInFront = parrams.biteInFront;
            config.biteRadBonus = parrams.biteRadBonus;
            config.bodyMass = parrams.bodyMass;
            config.bodySizeFac = parrams.bodySizeFac;
            config.bodyStiffnes = parrams.bodyStiffnes;
            config.canExitLounge = parrams.canExitLounge;
            config.canExitLoungeWarmUp = parrams.canExitLoungeWarmUp;
            config.feetDown = parrams.feetDown;
            config.findLoungeDirection = parrams.findLoungeDirection;
            config.floorLeverage = parrams.floorLeverage;
            config.framesBetweenLookFocusChange = parrams.framesBetweenLookFocusChange;
            config.getFreeBiteChance = parrams.getFreeBiteChance;
            // Only the array reference is stored here, so later edits to config.headGraphics also
            // change the params' array.
            config.headGraphics = parrams.headGraphics;
            config.headShieldAngle = parrams.headShieldAngle;
            config.headSize = parrams.headSize;
            config.idleCounterSubtractWhenCloseToIdlePos = parrams.idleCounterSubtractWhenCloseToIdlePos;
            config.jawOpenAngle = parrams.jawOpenAngle;
            config.jawOpenLowerJawFac = parrams.jawOpenLowerJawFac;
            config.jawOpenMoveJawsApart = parrams.jawOpenMoveJawsApart;
            config.legPairDisplacement = parrams.legPairDisplacement;
            config.liftFeet = parrams.liftFeet;
            config.limbGripDelay = parrams.limbGripDelay;
            config.limbQuickness = parrams.limbQuickness;
            config.limbSize = parrams.limbSize;
            config.limbSpeed = parrams.limbSpeed;
            config.loungeDelay = parrams.loungeDelay;
            config.loungeDistance = parrams.loungeDistance;
            config.loungeJumpyness = parrams.loungeJumpyness;
            config.loungeMaximumFrames = parrams.loungeMaximumFrames;
            config.loungePropulsionFrames = parrams.loungePropulsionFrames;
            config.loungeSpeed = parrams.loungeSpeed;
            config.loungeTendensy = parrams.loungeTendensy;
            config.maxMusclePower = parrams.maxMusclePower;
            config.neckStiffness = parrams.neckStiffness;
            config.noGripSpeed = parrams.noGripSpeed;
            config.perfectVisionAngle = parrams.perfectVisionAngle;
            config.periferalVisionAngle = parrams.periferalVisionAngle;
            config.postLoungeStun = parrams.postLoungeStun;
            config.preLoungeCrouch = parrams.preLoungeCrouch;
            config.preLoungeCrouchMovement = parrams.preLoungeCrouchMovement;
            config.regainFootingCounter = parrams.regainFootingCounter;
            config.riskOfDoubleLoungeDelay = parrams.riskOfDoubleLoungeDelay;
            config.shakePrey = parrams.shakePrey;
            config.smoothenLegMovement = parrams.smoothenLegMovement;
            config.standardColorB = parrams.standardColor.b;
            config.standardColorG = parrams.standardColor.g;
            config.standardColorR = parrams.standardColor.r;
            config.stepLength = parrams.stepLength;
            config.stunToughness = parrams.stunToughness;
            config.swimSpeed = parrams.swimSpeed;
            config.tailColorationExponent = parrams.tailColorationExponent;
            config.tailColorationStart = parrams.tailColorationStart;
            config.tailLengthFactor = parrams.tailLengthFactor;
            config.tailSegments = parrams.tailSegments;
            config.tailStiffness = parrams.tailStiffness;
            config.tailStiffnessDecline = parrams.tailStiffnessDecline;
            config.tamingDifficulty = parrams.tamingDifficulty;


            // The two flag arrays start all false here, with the params' slot count.
            // SetOtherDefaults then switches on the slots that the template name allows.
            config.allowTerrainSpeeds = new bool[parrams.terrainSpeeds.Length];
            config.canDropFromTiles = new bool[parrams.terrainSpeeds.Length];
            config.terrainSpeedsDown = new float[parrams.terrainSpeeds.Length];
            config.terrainSpeedsHorizontal = new float[parrams.terrainSpeeds.Length];
            config.terrainSpeedsSpeed = new float[parrams.terrainSpeeds.Length];
            config.terrainSpeedsUp = new float[parrams.terrainSpeeds.Length];
            // Each SpeedMultiplier is split into its four floats so the config holds only
            // serializable primitives.
            for (int i = 0; i < parrams.terrainSpeeds.Length; i++)
            {
                
                config.terrainSpeedsDown[i] = parrams.terrainSpeeds[i].down;
                config.terrainSpeedsHorizontal[i] = parrams.terrainSpeeds[i].horizontal;
                config.terrainSpeedsSpeed[i] = parrams.terrainSpeeds[i].speed;
                config.terrainSpeedsUp[i] = parrams.terrainSpeeds[i].up;
            }

            config.toughness = parrams.toughness;
            config.walkBob = parrams.walkBob;
            config.wiggleDelay = parrams.wiggleDelay;
            config.wiggleSpeed = parrams.wiggleSpeed;

            //template setting
            config.visualRadius = template.visualRadius;
            config.waterVision = template.waterVision;
            config.throughSurfaceVision = template.throughSurfaceVision;
            config.movementBasedVision = template.movementBasedVision;
            config.waterPathingResistance = template.waterPathingResistance;
            // danger is taken from the params, while the four vision values and the water
            // resistance above come from the template.
            config.danger = parrams.danger;

            // All five arrays are sized to the global template count, so index j matches
            // StaticWorld.creatureTemplates[j].
            config.relationshipWithType = new string[StaticWorld.creatureTemplates.Length];
            config.relationshipMeToItType = new int[StaticWorld.creatureTemplates.Length];
            config.relationshipMeToItIntensity = new float[StaticWorld.creatureTemplates.Length];

            config.relationshipItToMeType = new int[StaticWorld.creatureTemplates.Length];
            config.relationshipItToMeIntensity = new float[StaticWorld.creatureTemplates.Length];
            // The outer loop looks for i, the position of this lizard's own template in
            // StaticWorld.creatureTemplates, and only that iteration fills anything. For each j it
            // records j's type name, this lizard's relationship toward j, and j's relationship
            // back, read at index i. Example: with the lizard at i = 5, entry j = 2 reads
            // template.relationships[2] and creatureTemplates[2].relationships[5].
            for (int i = 0; i < StaticWorld.creatureTemplates.Length; i++)
            {
                if (StaticWorld.creatureTemplates[i].type == template.type)
                {
                    for (int j = 0; j < template.relationships.Length; j++)
                    {
                        config.relationshipWithType[j] = StaticWorld.creatureTemplates[j].type.ToString();
                        config.relationshipMeToItType[j] = (int)template.relationships[j].type;
                        config.relationshipMeToItIntensity[j] = template.relationships[j].intensity;
                        config.relationshipItToMeType[j] = (int)StaticWorld.creatureTemplates[j].relationships[i].type;
                        config.relationshipItToMeIntensity[j] = StaticWorld.creatureTemplates[j].relationships[i].intensity;
                    }
                }
            }

            // This must run last and after templateName is set. It branches on that name and
            // replaces the per-template fields the copy above left at their defaults.
            SetOtherDefaults(config);
            return config;
        }

        /// <summary>
        /// Reverses ConfigFromParams and returns new breed params, but it also changes the template
        /// argument in place. It writes vision, danger, worm grass immunity, meat points, pathing
        /// costs and maxAccessibleTerrain into the template, so the template passed in is altered,
        /// not just read.
        /// </summary>
        public static LizardBreedParams ParamsFromConfig(LizardConfig config, CreatureTemplate template)
        {
            // Finds the template whose type name equals templateName. If none matches, index stays
            // 0 and the params are built for templates[0].type with no log message.
            int index = 0;
            for (int i = 0; i < templates.Length; i++)
            {
                if (templates[i].type.ToString() == config.templateName)
                {
                    index = i;
                    break;
                }
            }
            LizardBreedParams breedParams = new LizardBreedParams(templates[index].type);
            breedParams.aggressionCurveExponent = config.aggressionCurveExponent;
            breedParams.attemptBiteRadius = config.attemptBiteRadius;
            breedParams.baseSpeed = config.baseSpeed;
            breedParams.biteChance = config.biteChance;
            breedParams.biteDamage = config.biteDamage;
            breedParams.biteDamageChance = config.biteDamageChance;
            breedParams.biteDelay = config.biteDelay;
            breedParams.biteDominance = config.biteDominance;
            breedParams.biteHomingSpeed = config.biteHomingSpeed;
            breedParams.biteInFront = config.biteInFront;
            breedParams.biteRadBonus = config.biteRadBonus;
            breedParams.bodyMass = config.bodyMass;
            breedParams.bodySizeFac = config.bodySizeFac;
            breedParams.bodyStiffnes = config.bodyStiffnes;

            breedParams.canExitLounge = config.canExitLounge;
            breedParams.canExitLoungeWarmUp = config.canExitLoungeWarmUp;
            breedParams.danger = config.danger;
            breedParams.feetDown = config.feetDown;
            breedParams.findLoungeDirection = config.findLoungeDirection;
            breedParams.floorLeverage = config.floorLeverage;
            breedParams.framesBetweenLookFocusChange = config.framesBetweenLookFocusChange;
            breedParams.getFreeBiteChance = config.getFreeBiteChance;
            breedParams.headGraphics = config.headGraphics;
            breedParams.headShieldAngle = config.headShieldAngle;
            breedParams.headSize = config.headSize;
            breedParams.idleCounterSubtractWhenCloseToIdlePos = config.idleCounterSubtractWhenCloseToIdlePos;
            breedParams.jawOpenAngle = config.jawOpenAngle;
            breedParams.jawOpenLowerJawFac = config.jawOpenLowerJawFac;
            breedParams.jawOpenMoveJawsApart = config.jawOpenMoveJawsApart;
            breedParams.legPairDisplacement = config.legPairDisplacement;
            breedParams.liftFeet = config.liftFeet;
            breedParams.limbGripDelay = config.limbGripDelay;
            breedParams.limbQuickness = config.limbQuickness;
            breedParams.limbSize = config.limbSize;
            breedParams.limbSpeed = config.limbSpeed;
            breedParams.loungeDelay = config.loungeDelay;
            breedParams.loungeDistance = config.loungeDistance;
            breedParams.loungeJumpyness = config.loungeJumpyness;
            breedParams.loungeMaximumFrames = config.loungeMaximumFrames;
            breedParams.loungePropulsionFrames = config.loungePropulsionFrames;
            breedParams.loungeSpeed = config.loungeSpeed;
            breedParams.loungeTendensy = config.loungeTendensy;
            breedParams.maxMusclePower = config.maxMusclePower;
            breedParams.neckStiffness = config.neckStiffness;
            breedParams.noGripSpeed = config.noGripSpeed;
            breedParams.perfectVisionAngle = config.perfectVisionAngle;
            breedParams.periferalVisionAngle = config.periferalVisionAngle;
            breedParams.postLoungeStun = config.postLoungeStun;
            breedParams.preLoungeCrouch = config.preLoungeCrouch;
            breedParams.preLoungeCrouchMovement = config.preLoungeCrouchMovement;
            breedParams.regainFootingCounter = config.regainFootingCounter;
            breedParams.riskOfDoubleLoungeDelay = config.riskOfDoubleLoungeDelay;
            breedParams.shakePrey = config.shakePrey;
            breedParams.smoothenLegMovement = config.smoothenLegMovement;
            // Unity's three-argument Color constructor sets alpha to 1, because the config never
            // stores alpha.
            breedParams.standardColor = new Color(config.standardColorR, config.standardColorG, config.standardColorB);
            breedParams.stepLength = config.stepLength;
            breedParams.stunToughness = config.stunToughness;
            breedParams.swimSpeed = config.swimSpeed;
            breedParams.tailColorationExponent = config.tailColorationExponent;
            breedParams.tailColorationStart = config.tailColorationStart;
            breedParams.tailLengthFactor = config.tailLengthFactor;
            breedParams.tailSegments = config.tailSegments;
            breedParams.tailStiffness = config.tailStiffness;
            breedParams.tailStiffnessDecline = config.tailStiffnessDecline;
            breedParams.tamingDifficulty = config.tamingDifficulty;

            // The length comes from terrainSpeedsDown alone. The constructor argument order is
            // speed, horizontal, up, down, matching how ConfigFromParams split them.
            breedParams.terrainSpeeds = new LizardBreedParams.SpeedMultiplier[config.terrainSpeedsDown.Length];
            for (int i = 0; i < config.terrainSpeedsDown.Length; i++)
            {

                breedParams.terrainSpeeds[i] = 
                    new LizardBreedParams.SpeedMultiplier(config.terrainSpeedsSpeed[i],config.terrainSpeedsHorizontal[i],config.terrainSpeedsUp[i],config.terrainSpeedsDown[i]);
            }

            breedParams.toughness = config.toughness;
            breedParams.walkBob = config.walkBob;
            breedParams.wiggleDelay = config.wiggleDelay;
            breedParams.wiggleSpeed = config.wiggleSpeed;

            // Each case fully sets the five tongue fields. For example, 4 gives the longest range
            // (440) and slowest warm-up (80) but the lowest chance (0.1), while 1 and 2 differ
            // only in range (160 against 150).
            switch (config.tongueType)
            {
                case 1:
                    breedParams.tongue = true;
                    breedParams.tongueAttackRange = 160f;
                    breedParams.tongueWarmUp = 8;
                    breedParams.tongueSegments = 7;
                    breedParams.tongueChance = 0.33333334f;
                    break;
                case 2:
                    breedParams.tongue = true;
                    breedParams.tongueAttackRange = 150f;
                    breedParams.tongueWarmUp = 8;
                    breedParams.tongueSegments = 7;
                    breedParams.tongueChance = 0.33333334f;
                    break;
                case 3:
                    breedParams.tongue = true;
                    breedParams.tongueAttackRange = 140f;
                    breedParams.tongueWarmUp = 10;
                    breedParams.tongueSegments = 5;
                    breedParams.tongueChance = 0.25f;
                    break;
                case 4:
                    breedParams.tongue = true;
                    breedParams.tongueAttackRange = 440f;
                    breedParams.tongueWarmUp = 80;
                    breedParams.tongueSegments = 10;
                    breedParams.tongueChance = 0.1f;
                    break;
            }

            //template setting
            template.visualRadius = config.visualRadius;
            template.waterVision = config.waterVision;
            template.throughSurfaceVision = config.throughSurfaceVision;
            template.movementBasedVision = config.movementBasedVision;
            template.waterPathingResistance = config.waterPathingResistance;
            // The config's danger value becomes the template's dangerousToPlayer.
            template.dangerousToPlayer = config.danger;
            template.wormGrassImmune = config.wormGrassImmune;
            template.meatPoints = config.meatPoints;


            // Pathing costs are gathered into these two lists first and applied to the template by
            // the two loops after the terrain loop.
            List<TileTypeResistance> tileTypeResistanceList = new List<TileTypeResistance>();
            List<TileConnectionResistance> tileConnectionResistanceList = new List<TileConnectionResistance>();


            // For each slot j, the allow flag chooses Allowed or Unallowed legality at the same
            // cost. Slot 0 and any slot above 5 have no case and add nothing. Example:
            // allowTerrainSpeeds[3] and canDropFromTiles[3] both true add Climb at 2.5 and
            // DropToClimb at 40, both Allowed.
            for (int j = 0; j < config.allowTerrainSpeeds.Length; j++)
            {
                if(config.allowTerrainSpeeds[j])
                {
                    switch (j)
                    {
                        case 1:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Floor, 1f, PathCost.Legality.Allowed));
                            if (config.canDropFromTiles[j])
                            {
                                tileConnectionResistanceList.Add
                                    (new TileConnectionResistance(MovementConnection.MovementType.DropToFloor, 40f, PathCost.Legality.Allowed));
                            }
                            break;
                        // For this slot, the drop flag controls a LizardTurn connection at cost 60
                        // rather than a drop movement.
                        case 2:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Corridor, 1.2f, PathCost.Legality.Allowed));
                            if (config.canDropFromTiles[j])
                            {
                                tileConnectionResistanceList.Add
                                    (new TileConnectionResistance(MovementConnection.MovementType.LizardTurn, 60f, PathCost.Legality.Allowed));
                            }
                            break;
                        case 3:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Climb, 2.5f, PathCost.Legality.Allowed));
                            if (config.canDropFromTiles[j])
                            {
                                tileConnectionResistanceList.Add
                                    (new TileConnectionResistance(MovementConnection.MovementType.DropToClimb, 40f, PathCost.Legality.Allowed));
                            }
                            break;
                        // The Wall slot always brings the three Reach connections at 1.1, whatever
                        // canDropFromTiles says.
                        case 4:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Wall, 1f, PathCost.Legality.Allowed));

                            tileConnectionResistanceList.Add
                                (new TileConnectionResistance(MovementConnection.MovementType.ReachOverGap, 1.1f, PathCost.Legality.Allowed));
                            tileConnectionResistanceList.Add
                                (new TileConnectionResistance(MovementConnection.MovementType.ReachUp, 1.1f, PathCost.Legality.Allowed));
                            tileConnectionResistanceList.Add
                                (new TileConnectionResistance(MovementConnection.MovementType.ReachDown, 1.1f, PathCost.Legality.Allowed));

                            break;
                        case 5:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Ceiling, 1.2f, PathCost.Legality.Allowed));
                            tileConnectionResistanceList.Add
                                (new TileConnectionResistance(MovementConnection.MovementType.CeilingSlope, 2f, PathCost.Legality.Allowed));
                            break;
                    }
                }
                else
                {
                    // A disallowed slot still writes its tiles and connections, but as Unallowed.
                    // These entries overwrite the template's existing costs, so permissions the
                    // template had before are revoked.
                    switch (j)
                    {
                        case 1:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Floor, 1f, PathCost.Legality.Unallowed));
                            if (config.canDropFromTiles[j])
                            {
                                tileConnectionResistanceList.Add
                                    (new TileConnectionResistance(MovementConnection.MovementType.DropToFloor, 40f, PathCost.Legality.Unallowed));
                            }
                            break;
                        case 2:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Corridor, 1.2f, PathCost.Legality.Unallowed));

                            if (config.canDropFromTiles[j])
                            {
                                tileConnectionResistanceList.Add
                                    (new TileConnectionResistance(MovementConnection.MovementType.LizardTurn, 60f, PathCost.Legality.Unallowed));
                            }
                            break;
                        case 3:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Climb, 2.5f, PathCost.Legality.Unallowed));
                            tileConnectionResistanceList.Add
                                (new TileConnectionResistance(MovementConnection.MovementType.DropToClimb, 40f, PathCost.Legality.Unallowed));

                            if (config.canDropFromTiles[j])
                            {
                                tileConnectionResistanceList.Add
                                    (new TileConnectionResistance(MovementConnection.MovementType.DropToClimb, 40f, PathCost.Legality.Unallowed));
                            }
                            break;
                        case 4:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Wall, 1f, PathCost.Legality.Unallowed));

                            tileConnectionResistanceList.Add
                                (new TileConnectionResistance(MovementConnection.MovementType.ReachOverGap, 1.1f, PathCost.Legality.Unallowed));
                            tileConnectionResistanceList.Add
                                (new TileConnectionResistance(MovementConnection.MovementType.ReachUp, 1.1f, PathCost.Legality.Unallowed));
                            tileConnectionResistanceList.Add
                                (new TileConnectionResistance(MovementConnection.MovementType.ReachDown, 1.1f, PathCost.Legality.Unallowed));

                            break;
                        case 5:
                            tileTypeResistanceList.Add
                                (new TileTypeResistance(AItile.Accessibility.Ceiling, 1.2f, PathCost.Legality.Unallowed));
                            tileConnectionResistanceList.Add
                                (new TileConnectionResistance(MovementConnection.MovementType.CeilingSlope, 2f, PathCost.Legality.Unallowed));
                            break;
                    }
                    // A disallowed slot also gets its speed multiplier replaced with (0.1, 1, 1,
                    // 1). This includes slot 0, which adds no pathing entry. The replacement
                    // depends on the copy loop above having filled terrainSpeeds, so it must stay
                    // after it.
                    breedParams.terrainSpeeds[j] = new LizardBreedParams.SpeedMultiplier(0.1f, 1f, 1f, 1f);
                }
            }
            // Each cost goes into pathingPreferencesTiles at its accessibility's integer value,
            // and a later entry for the same accessibility overwrites an earlier one.
            // maxAccessibleTerrain is only ever raised to the highest Allowed accessibility. For
            // example, if it already sits at Climb's value, allowing only Floor and Corridor
            // leaves it at Climb.
            for (int i = 0; i < tileTypeResistanceList.Count; i++)
            {
                template.pathingPreferencesTiles[(int)tileTypeResistanceList[i].accessibility] = tileTypeResistanceList[i].cost;

                if (tileTypeResistanceList[i].cost.legality == PathCost.Legality.Allowed)
                {
                    if (template.maxAccessibleTerrain < (int)tileTypeResistanceList[i].accessibility)
                    {
                        template.maxAccessibleTerrain = (int)tileTypeResistanceList[i].accessibility;
                    }
                }
            }
            // Connection costs are stored at each movement type's integer value, with the same
            // last-write-wins rule as the tiles.
            for (int i = 0; i < tileConnectionResistanceList.Count; i++)
            {
                template.pathingPreferencesConnections[(int)tileConnectionResistanceList[i].movementType] = tileConnectionResistanceList[i].cost;
            }
            
            return breedParams;
        }

        /// <summary>
        /// Writes every config in configged to LizardPacks/&lt;folderName&gt;/, one file per
        /// templateName. The path ends with a slash because SaveLizardConfig appends the file name
        /// directly. A null entry in configged throws when its templateName is read.
        /// </summary>
        public static void SavePack(string folderName)
        {
            string path = Custom.RootFolderDirectory() + "/LizardPacks/" + folderName + "/";
            for ( int i = 0; i < configged.Length; i++)
            {
                SaveLizardConfig(configged[i].templateName, configged[i],path);
            }
        }

        /// <summary>
        /// If the pack folder is missing, this returns without touching configged. Otherwise only
        /// slots with a matching file are replaced, so a pack can override some breeds and leave
        /// the rest as they are.
        /// </summary>
        public static void LoadPack(string folderName)
        {
            string path = Custom.RootFolderDirectory() + "/LizardPacks/" + folderName;
            if (!Directory.Exists(path))
            {
                return;
            }

            DirectoryInfo dir = new DirectoryInfo(path);
            var files = dir.GetFiles("*.liz");
            foreach (var file in files)
            {
                // Drops the last four characters, the ".liz" extension: "RedLizard.liz" becomes
                // "RedLizard". Files whose remaining name matches no template type are skipped.
                string typeName = file.Name.Substring(0, file.Name.Length - 4);
                for (int i = 0; i < templates.Length; i++)
                {
                    if (typeName == templates[i].type.ToString())
                    {
                        // path has no trailing slash here, so one is added for LoadLizardConfig's
                        // plain string concatenation.
                        LizardConfig config = LoadLizardConfig(typeName, path + "/");
                        configged[i] = config;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the LizardPacks folder if needed, then rebuilds the list from scratch. Pack
        /// indices follow the order GetDirectories returns, starting at 1 after "Default".
        /// </summary>
        public static void GetAllPacks()
        {
            string path = Custom.RootFolderDirectory()+ "/LizardPacks";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            DirectoryInfo dir = new DirectoryInfo(path);
            var directories = dir.GetDirectories();

            lizardPacksList = new List<ListItem>();
            lizardPacksList.Add(new ListItem("Default",0));
            int index = 1;
            foreach (var pack in directories)
            {
                lizardPacksList.Add(new ListItem(pack.Name, index));
                index++;
            }
        }

        /// <summary>
        /// Finds or creates the extra-data slot named name for config liz and returns its index.
        /// There is no break, so if a name appears twice the last match wins.
        /// </summary>
        public static int IndexOfExtra(int liz,string name)
        {
            int index = -1;
            int len;
            // Any exception while reading the length, such as a null extraDataName, is treated as
            // an empty list with len 0.
            try
            {
                len = configged[liz].extraDataName.Length;
            }
            catch (Exception)
            {
                len = 0;
            }
            for (int i = 0; i < len; i++)
            {
                if (configged[liz].extraDataName[i] == name)
                {
                    index = i;
                }
            }
            // On a miss both arrays are rebuilt one longer, the old pairs are copied, and the name
            // is appended with value 0. extraData must be at least as long as extraDataName for
            // the copy to succeed.
            if (index == -1)
            {
                string[] newExtraDataName = new string[len + 1];
                int[] newExtraData = new int[len + 1];
                for (int i = 0; i < len; i++)
                {
                    newExtraDataName[i] = configged[liz].extraDataName[i];
                    newExtraData[i] = configged[liz].extraData[i];
                }
                newExtraDataName[len] = name;
                newExtraData[len] = 0;
                // Add-ons run in list order, each receiving the value the previous one returned,
                // so the last add-on's result is the one stored.
                for (int i = 0; i < LizardCustomizer.addOns.Count; i++)
                {
                    newExtraData[len] = LizardCustomizer.addOns[i].SetDefaults(liz, name, newExtraData[len]);
                }
                configged[liz].extraDataName = newExtraDataName;
                configged[liz].extraData = newExtraData;


                // Example: with names ["a","b"], asking for "c" yields arrays of length 3 with "c"
                // at index 2 and returns 2. Asking for "c" again finds index 2 without growing the
                // arrays.
                index = len;
            }
            return index;
        }

        /// <summary>
        /// Serializes the whole config to &lt;fileName&gt;.liz. The default folder is
        /// ModConfigs/LizardCustomizer/Lizards under the game root; a non-empty newPath replaces it
        /// and must end with a separator. The folder is created if needed, and File.Create
        /// truncates any existing file of that name.
        /// </summary>
        public static void SaveLizardConfig(string fileName, LizardConfig config,string newPath = "",bool saveEvenIfUnedited = false)
        {
            BinaryFormatter bf = new BinaryFormatter();


            string home = Custom.RootFolderDirectory() + "/ModConfigs/LizardCustomizer/Lizards/" + fileName + ".liz";
            string path = Custom.RootFolderDirectory() + "/ModConfigs/LizardCustomizer/Lizards";
            if (newPath != "")
            {
                home = newPath + fileName + ".liz";
                path = newPath;
            }

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            FileStream saveFile = File.Create(home);
            bf.Serialize(saveFile, config);
            saveFile.Close();


            Debug.Log("Saved " + fileName);
        }

        /// <summary>
        /// Uses the same path rule as SaveLizardConfig. It returns null and logs an error when the
        /// file is missing, so callers must check for null.
        /// </summary>
        public static LizardConfig LoadLizardConfig(string fileName,string newPath = "")
        {
            string home = Custom.RootFolderDirectory() + "/ModConfigs/LizardCustomizer/Lizards/" + fileName + ".liz";
            if (newPath != "")
            {
                home = newPath + fileName + ".liz";
            }
            if (File.Exists(home))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder must be set before Deserialize so that only LizardConfig can be built
                // from the file.
                bf.Binder = new LizardConfigBinder();

                using FileStream loadFile = File.Open(home, FileMode.Open);
                // The using declaration above closes the stream when the method returns, including
                // when Deserialize throws.
                Debug.Log("Load " + fileName);
                LizardConfig returnFile = bf.Deserialize(loadFile) as LizardConfig;
                // The file name replaces the stored templateName, so a file loads as whichever
                // template its name matches.
                returnFile.templateName = fileName;
                // Any version mismatch, including an empty stored version, empties only the
                // relationship arrays; every other field is kept as loaded.
                if (returnFile.version != LizardCustomizer.version)
                {
                    returnFile.relationshipWithType = new string[0];
                    returnFile.relationshipMeToItType = new int[0];
                    returnFile.relationshipMeToItIntensity = new float[0];
                    returnFile.relationshipItToMeType = new int[0];
                    returnFile.relationshipItToMeIntensity = new float[0];
                }
                
                return returnFile;
            }
            else
            {
                Debug.LogError("Save " + fileName + " file not found in " + home);
            }

            return null;
        }

        /// <summary>
        /// Applies the same path rule as LoadLizardConfig and only checks that the file exists,
        /// without reading it.
        /// </summary>
        public static bool SaveExists(string fileName, string newPath = "")
        {
            string home = Custom.RootFolderDirectory() + "/ModConfigs/LizardCustomizer/Lizards/" + fileName + ".liz";
            if (newPath != "")
            {
                home = newPath + fileName + ".liz";
            }
            return File.Exists(home);
        }

        /// <summary>
        /// Overwrites a fixed set of fields with defaults chosen by templateName. Terrain flags are
        /// only ever set true here, never false, so it relies on the all-false arrays from
        /// ConfigFromParams. A field that a branch does not name keeps its earlier value; for
        /// example, White and Black leave the hue and lightness values untouched.
        /// </summary>
        public static void SetOtherDefaults(LizardConfig config)
        {
            config.version = LizardCustomizer.version;

            config.hearingMultiplier = 1;
            config.voice = "None";
            config.geckoTail = false;

            config.allowBodyColor = false;
            config.bodyColorR = 1;
            config.bodyColorG = 1;
            config.bodyColorB = 1;

            config.allowFaceColor = false;
            config.faceColorR = 0.1f;
            config.faceColorG = 0.1f;
            config.faceColorB = 0.1f;

            config.tongueType = 0;
            config.skinType = 0;
            config.meatPoints = 6;

            // Every cosmetic slot is reset to count 0 and chance 0.5 first. The ++ steps below
            // count up from these values.
            for(int i = 0; i < config.cosmeticMulti.Length; i ++)
            {
                config.cosmeticMulti[i] = 0;
                config.cosmeticChance[i] = 0.5f;
            }
            //default cosmetic counts
            if (config.templateName != CreatureTemplate.Type.WhiteLizard.ToString())
            {
                // This shared block covers every template except White. Slot 3 is set to 1 at
                // 0.35, then raised to 2 with its chance replaced by 0.1, so it nets count 2 at
                // 0.1. Slot 4 ends at count 1 with chance 0.14 before any branch below adds to it.
                config.cosmeticMulti[2] = 1;
                config.cosmeticChance[2] = 0.4f;
                config.cosmeticMulti[8] = 1;
                config.cosmeticChance[8] = 0.3f;
                config.cosmeticMulti[3] = 1;
                config.cosmeticChance[3] = 0.35f;
                config.cosmeticMulti[4]++;
                config.cosmeticChance[4] = 0.14f;
                config.cosmeticMulti[3]++;
                config.cosmeticChance[3] = 0.1f;
                config.cosmeticMulti[1]++;
                config.cosmeticChance[1] = 0.07f;
                config.cosmeticMulti[5]++;
                config.cosmeticChance[5] = 0.14f;
            }


            // For Green, slot 4 goes from the shared 1 to 2 with chance 0.5, and meatPoints rises
            // from 6 to 8.
            if (config.templateName == CreatureTemplate.Type.GreenLizard.ToString())
            {
                config.voice = "Green";
                config.allowTerrainSpeeds[1] = true;
                config.allowTerrainSpeeds[2] = true;
                config.canDropFromTiles[1] = true;
                config.canDropFromTiles[2] = true;

                config.hueBaseValue = 0.32f;
                config.hueMaxDeviationValue = 0.1f;
                config.lightnessBaseValue = 0.5f;
                config.lightnessCurve = 0.1f;
                config.wormGrassImmune = true;

                config.cosmeticMulti[4]++;
                config.cosmeticChance[4] = 0.5f;

                config.meatPoints = 8;
            }
            else if (config.templateName == CreatureTemplate.Type.YellowLizard.ToString())
            {
                // Yellow gets no voice line, so voice stays "None". Slot 4 goes from 1 to 2 at
                // 0.34.
                config.allowTerrainSpeeds[1] = true;
                config.allowTerrainSpeeds[2] = true;
                config.allowTerrainSpeeds[3] = true;
                config.canDropFromTiles[1] = true;
                config.canDropFromTiles[3] = true;
                
                config.hueBaseValue = 0.1f;
                config.hueMaxDeviationValue = 0.05f;
                config.lightnessBaseValue = 0.5f;
                config.lightnessCurve = 0.1f;

                config.antennas = true;
                config.cosmeticMulti[4]++;
                config.cosmeticChance[4] = 0.34f;
            }
            else if (config.templateName == CreatureTemplate.Type.BlueLizard.ToString())
            {
                // Blue is the only branch here that allows all five terrain slots besides Cyan. It
                // uses tongue preset 3 and lowers meatPoints to 5.
                config.voice = "Blue";
                config.allowTerrainSpeeds[1] = true;
                config.allowTerrainSpeeds[2] = true;
                config.allowTerrainSpeeds[3] = true;
                config.allowTerrainSpeeds[4] = true;
                config.allowTerrainSpeeds[5] = true;
                config.canDropFromTiles[1] = true;
                config.canDropFromTiles[3] = true;
                
                config.hueBaseValue = 0.57f;
                config.hueMaxDeviationValue = 0.08f;
                config.lightnessBaseValue = 0.5f;
                config.lightnessCurve = 0.1f;
                config.tongueType = 3;

                config.meatPoints = 5;
            }
            else if (config.templateName == CreatureTemplate.Type.WhiteLizard.ToString())
            {
                // White skipped the shared block, so each ++ here starts from 0 and every listed
                // slot ends at count 1.
                config.allowTerrainSpeeds[1] = true;
                config.allowTerrainSpeeds[2] = true;
                config.allowTerrainSpeeds[3] = true;
                config.allowTerrainSpeeds[4] = true;
                config.canDropFromTiles[1] = true;
                config.canDropFromTiles[3] = true;

                config.camo = true;
                config.tongueType = 4;
                config.allowColorVariation = false;


                config.cosmeticMulti[1]++;
                config.cosmeticChance[1] = 0.2f;
                config.cosmeticMulti[4]++;
                config.cosmeticChance[4] = 0.2f;
                config.cosmeticMulti[3]++;
                config.cosmeticChance[3] = 0.1f;
                config.cosmeticMulti[2]++;
                config.cosmeticChance[2] = 0.1f;
                config.cosmeticMulti[8]++;
                config.cosmeticChance[8] = 0.5f;
            }
            else if (config.templateName == CreatureTemplate.Type.RedLizard.ToString())
            {
                
                // Red builds on the shared counts: slot 3 reaches 3 at 0.9, slot 5 reaches 2 at
                // 0.9, slot 8 reaches 2 at 0.34, and slot 6 reaches 1 at 0.34.
                config.allowTerrainSpeeds[1] = true;
                config.allowTerrainSpeeds[2] = true;
                config.allowTerrainSpeeds[3] = true;
                config.canDropFromTiles[3] = true;
                
                config.hueBaseValue = 0.0025f;
                config.hueMaxDeviationValue = 0.02f;
                config.lightnessBaseValue = 0.5f;
                config.lightnessCurve = 0.1f;

                config.spit = true;
                config.cosmeticMulti[3]++;
                config.cosmeticChance[3] = 0.9f;
                config.cosmeticMulti[5]++;
                config.cosmeticChance[5] = 0.9f;
                config.cosmeticMulti[8]++;
                config.cosmeticChance[8] = 0.34f;
                config.cosmeticMulti[6]++;
                config.cosmeticChance[6] = 0.34f;

                config.meatPoints = 9;
            }
            else if (config.templateName == CreatureTemplate.Type.CyanLizard.ToString())
            {
                // Cyan uses tongue preset 1 and skin 3. Slots 10 and 7 go from 0 to 1, and slot 8
                // goes from 1 to 2 at 0.5.
                config.geckoTail = true;
                config.allowTerrainSpeeds[1] = true;
                config.allowTerrainSpeeds[2] = true;
                config.allowTerrainSpeeds[3] = true;
                config.allowTerrainSpeeds[4] = true;
                config.allowTerrainSpeeds[5] = true;
                config.canDropFromTiles[1] = true;
                config.canDropFromTiles[3] = true;
                
                config.hueBaseValue = 0.49f;
                config.hueMaxDeviationValue = 0.04f;
                config.lightnessBaseValue = 0.5f;
                config.lightnessCurve = 0.1f;

                config.leap = true;
                config.tongueType = 1;
                config.skinType = 3;

                config.cosmeticMulti[10]++;
                config.cosmeticChance[10] = 0.75f;
                config.cosmeticMulti[8]++;
                config.cosmeticChance[8] = 0.5f;
                config.cosmeticMulti[7]++;
                config.cosmeticChance[7] = 0.5f;
            }
            else if (config.templateName == CreatureTemplate.Type.Salamander.ToString())
            {
                // Salamander sets skinType to 2 explicitly, which matches the field default that
                // the reset above cleared. Slot 6 gets count 1 with certain chance 1.
                config.allowTerrainSpeeds[1] = true;
                config.allowTerrainSpeeds[2] = true;
                config.allowTerrainSpeeds[3] = true;
                config.canDropFromTiles[3] = true;
                
                config.hueBaseValue = 0.9f;
                config.hueMaxDeviationValue = 0.15f;
                config.lightnessBaseValue = 0.4f;
                config.lightnessCurve = 0.2f;

                config.swim = true;
                config.tongueType = 2;
                config.skinType = 2;

                config.cosmeticMulti[6]++;
                config.cosmeticChance[6] = 1;
            }
            else if (config.templateName == CreatureTemplate.Type.BlackLizard.ToString())
            {
                // Black turns colour variation off and gives slot 9 a count of 1 at chance 1. Its
                // hue and lightness values are left as they were.
                config.allowTerrainSpeeds[1] = true;
                config.allowTerrainSpeeds[2] = true;
                config.allowTerrainSpeeds[3] = true;
                config.canDropFromTiles[3] = true;

                config.hearing = true;
                config.allowColorVariation = false;
                config.skinType = 4;


                config.cosmeticMulti[9]++;
                config.cosmeticChance[9] = 1f;
            }
            else
            {
                // This branch catches any name not matched above, including unknown strings, so
                // such configs receive the pink voice, terrain and hue values.
                config.voice = "Pink";
                config.allowTerrainSpeeds[1] = true;
                config.allowTerrainSpeeds[2] = true;
                config.allowTerrainSpeeds[3] = true;
                config.canDropFromTiles[3] = true;

                config.hueBaseValue = 0.87f;
                config.hueMaxDeviationValue = 0.1f;
                config.lightnessBaseValue = 0.5f;
                config.lightnessCurve = 0.1f;
            }
            // Add-ons run after all built-in defaults, so each can override any value set above.
            for (int i = 0; i < LizardCustomizer.addOns.Count; i++)
            {
                LizardCustomizer.addOns[i].SetOtherDefaults(config);
            }      

        }

        /// <summary>
        /// Writes the params and the template's vision values to the log as lines shaped like C#
        /// assignment statements, between Start and End markers carrying the type name. The
        /// template values are also labelled with the breedParams prefix, and nothing is modified.
        /// </summary>
        public static void PrintParams(LizardBreedParams parrams, CreatureTemplate template)
        {
            Debug.Log("Start " + template.type.ToString());
            Debug.Log("breedParams.aggressionCurveExponent = " + parrams.aggressionCurveExponent + "f;");
            Debug.Log("breedParams.attemptBiteRadius = " + parrams.attemptBiteRadius + "f;");
            Debug.Log("breedParams.baseSpeed = " + parrams.baseSpeed + "f;");
            Debug.Log("breedParams.biteChance = " + parrams.biteChance + "f;");
            Debug.Log("breedParams.biteDamage = " + parrams.biteDamage + "f;");
            Debug.Log("breedParams.biteDamageChance = " + parrams.biteDamageChance + "f;");
            Debug.Log("breedParams.biteDelay = " + parrams.biteDelay + "f;");
            Debug.Log("breedParams.biteDominance = " + parrams.biteDominance + "f;");
            Debug.Log("breedParams.biteHomingSpeed = " + parrams.biteHomingSpeed + "f;");
            Debug.Log("breedParams.biteInFront = " + parrams.biteInFront + "f;");
            Debug.Log("breedParams.biteRadBonus = " + parrams.biteRadBonus + "f;");
            Debug.Log("breedParams.bodyMass = " + parrams.bodyMass + "f;");
            Debug.Log("breedParams.bodySizeFac = " + parrams.bodySizeFac + "f;");
            Debug.Log("breedParams.bodyStiffnes = " + parrams.bodyStiffnes + "f;");
            Debug.Log("breedParams.canExitLounge = " + parrams.canExitLounge + "f;");
            Debug.Log("breedParams.canExitLoungeWarmUp = " + parrams.canExitLoungeWarmUp + "f;");
            Debug.Log("breedParams.feetDown = " + parrams.feetDown + "f;");
            Debug.Log("breedParams.findLoungeDirection = " + parrams.findLoungeDirection + "f;");
            Debug.Log("breedParams.floorLeverage = " + parrams.floorLeverage + "f;");
            Debug.Log("breedParams.framesBetweenLookFocusChange = " + parrams.framesBetweenLookFocusChange + ";");
            Debug.Log("breedParams.getFreeBiteChance = " + parrams.getFreeBiteChance + "f;");
            Debug.Log("breedParams.headGraphics = " + parrams.headGraphics + "f;");
            Debug.Log("breedParams.headShieldAngle = " + parrams.headShieldAngle + "f;");
            Debug.Log("breedParams.headSize = " + parrams.headSize + "f;");
            Debug.Log("breedParams.idleCounterSubtractWhenCloseToIdlePos = " + parrams.idleCounterSubtractWhenCloseToIdlePos + ";");
            Debug.Log("breedParams.jawOpenAngle = " + parrams.jawOpenAngle + "f;");
            Debug.Log("breedParams.jawOpenLowerJawFac = " + parrams.jawOpenLowerJawFac + "f;");
            Debug.Log("breedParams.jawOpenMoveJawsApart = " + parrams.jawOpenMoveJawsApart + "f;");
            Debug.Log("breedParams.legPairDisplacement = " + parrams.legPairDisplacement + "f;");
            Debug.Log("breedParams.liftFeet = " + parrams.liftFeet + "f;");
            Debug.Log("breedParams.limbGripDelay = " + parrams.limbGripDelay + "f;");
            Debug.Log("breedParams.limbQuickness = " + parrams.limbQuickness + "f;");
            Debug.Log("breedParams.limbSize = " + parrams.limbSize + "f;");
            Debug.Log("breedParams.limbSpeed = " + parrams.limbSpeed + "f;");
            Debug.Log("breedParams.loungeDelay = " + parrams.loungeDelay + "f;");
            Debug.Log("breedParams.loungeDistance = " + parrams.loungeDistance + "f;");
            Debug.Log("breedParams.loungeJumpyness = " + parrams.loungeJumpyness + "f;");
            Debug.Log("breedParams.loungeMaximumFrames = " + parrams.loungeMaximumFrames + ";");
            Debug.Log("breedParams.loungePropulsionFrames = " + parrams.loungePropulsionFrames + ";");
            Debug.Log("breedParams.loungeSpeed = " + parrams.loungeSpeed + "f;");
            Debug.Log("breedParams.loungeTendensy = " + parrams.loungeTendensy + "f;");
            Debug.Log("breedParams.maxMusclePower = " + parrams.maxMusclePower + "f;");
            Debug.Log("breedParams.neckStiffness = " + parrams.neckStiffness + "f;");
            Debug.Log("breedParams.noGripSpeed = " + parrams.noGripSpeed + "f;");
            Debug.Log("breedParams.perfectVisionAngle = " + parrams.perfectVisionAngle + "f;");
            Debug.Log("breedParams.periferalVisionAngle = " + parrams.periferalVisionAngle + "f;");
            Debug.Log("breedParams.postLoungeStun = " + parrams.postLoungeStun + "f;");
            Debug.Log("breedParams.preLoungeCrouch = " + parrams.preLoungeCrouch + "f;");
            Debug.Log("breedParams.preLoungeCrouchMovement = " + parrams.preLoungeCrouchMovement + "f;");
            Debug.Log("breedParams.regainFootingCounter = " + parrams.regainFootingCounter + "f;");
            Debug.Log("breedParams.riskOfDoubleLoungeDelay = " + parrams.riskOfDoubleLoungeDelay + "f;");
            Debug.Log("breedParams.shakePrey = " + parrams.shakePrey + "f;");
            Debug.Log("breedParams.smoothenLegMovement = " + parrams.smoothenLegMovement + "f;");
            Debug.Log("breedParams.standardColorB = " + parrams.standardColor.b + "f;");
            Debug.Log("breedParams.standardColorG = " + parrams.standardColor.g + "f;");
            Debug.Log("breedParams.standardColorR = " + parrams.standardColor.r + "f;");
            Debug.Log("breedParams.stepLength = " + parrams.stepLength + "f;");
            Debug.Log("breedParams.stunToughness = " + parrams.stunToughness + "f;");
            Debug.Log("breedParams.swimSpeed = " + parrams.swimSpeed + "f;");
            Debug.Log("breedParams.tailColorationExponent = " + parrams.tailColorationExponent + "f;");
            Debug.Log("breedParams.tailColorationStart = " + parrams.tailColorationStart + "f;");
            Debug.Log("breedParams.tailLengthFactor = " + parrams.tailLengthFactor + "f;");
            Debug.Log("breedParams.tailSegments = " + parrams.tailSegments + "f;");
            Debug.Log("breedParams.tailStiffness = " + parrams.tailStiffness + "f;");
            Debug.Log("breedParams.tailStiffnessDecline = " + parrams.tailStiffnessDecline + "f;");
            Debug.Log("breedParams.tamingDifficulty = " + parrams.tamingDifficulty + "f;");
            Debug.Log("breedParams.toughness = " + parrams.toughness + "f;");
            Debug.Log("breedParams.walkBob = " + parrams.walkBob + "f;");
            Debug.Log("breedParams.wiggleDelay = " + parrams.wiggleDelay + "f;");
            Debug.Log("breedParams.wiggleSpeed = " + parrams.wiggleSpeed + "f;");
            Debug.Log("//TemplateStuff");
            Debug.Log("breedParams.visualRadius = " + template.visualRadius + "f;");
            Debug.Log("breedParams.waterVision = " + template.waterVision + "f;");
            Debug.Log("breedParams.throughSurfaceVision = " + template.throughSurfaceVision + "f;");
            Debug.Log("breedParams.movementBasedVision = " + template.movementBasedVision + "f;");
            Debug.Log("breedParams.waterPathingResistance = " + template.waterPathingResistance + "f;");
            Debug.Log("breedParams.danger = " + parrams.danger + "f;");
            Debug.Log("End " + template.type.ToString());
        }
    }
}
