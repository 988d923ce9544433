/*
 * Checks that spawned lizards take their body, movement, limbs, tongue, AI modules and
 * relationships from the per-type entries in DataManager.configged. Each test spawns creatures
 * through the Spawn helpers, runs a few Update ticks where behaviour matters, then compares the
 * result with the config or with fixed expected numbers. A type's setting is changed through
 * Spawn.WithConfig, which takes the change and the block of checks to run under it.
 */
using System;
using System.Linq;
using LizardCustomizer;
using RWCustom;
using UnityEngine;
using Xunit;
using LC = LizardCustomizer.LizardCustomizer;
using Type = CreatureTemplate.Type;

namespace LizardCustomizerTests
{
    /// <summary>
    /// xUnit runs the tests in one collection one after another, never in parallel. These tests
    /// read and change the shared static config, so they sit in the "game" collection alongside the
    /// graphics tests.
    /// </summary>
    [Collection("game")]
    public class CreatureTests
    {
        /// <summary>
        /// Returns the live entry the mod reads for that type, found through its index in
        /// DataManager.configged. The asserts therefore compare against the same values the spawn
        /// used.
        /// </summary>
        private static DataManager.LizardConfig Configged(Type type) => DataManager.configged[DataManager.IndexOfType(type)];

        [Fact]
        public void ASpawnedLizardsBodyFollowsItsConfig()
        {
            // Spawning twice with seed 42 must give the same effect colour, and seed 7 a different
            // one. So the colour variation is drawn from the seed passed in.
            Lizard pink = Spawn.Lizard(Type.PinkLizard, 42);
            Assert.Equal(pink.effectColor, Spawn.Lizard(Type.PinkLizard, 42).effectColor);
            Assert.NotEqual(pink.effectColor, Spawn.Lizard(Type.PinkLizard, 7).effectColor);
            // Pink allows colour variation, so its effect colour moves off the standard colour.
            // White's config forbids it, so white keeps the standard colour exactly.
            Assert.NotEqual(pink.lizardParams.standardColor, pink.effectColor);
            Lizard white = Spawn.Lizard(Type.WhiteLizard);
            Assert.False(Configged(Type.WhiteLizard).allowColorVariation);
            Assert.Equal(white.lizardParams.standardColor, white.effectColor);

            // Exact float equality with no tolerance, so even rounding added to how buoyancy is
            // set would fail these checks.
            Assert.Equal(1.06f, pink.buoyancy);
            Assert.Equal(0.92f, Spawn.Lizard(Type.Salamander).buoyancy);
            // Cyan gets a jump module and Pink gets none.
            Assert.Null(pink.jumpModule);
            Assert.NotNull(Spawn.Lizard(Type.CyanLizard).jumpModule);
        }

        [Fact]
        public void UnderWaterSwimmersKeepTheirBreathAndSwimOthersDrown()
        {
            // Both lizards start at tile row 2, which these checks treat as under water. After 20
            // ticks the salamander's lungs must still be exactly full and Pink's must have
            // dropped.
            Lizard salamander = Spawn.Lizard(Type.Salamander, tileY: 2);
            Lizard pink = Spawn.Lizard(Type.PinkLizard, tileY: 2);
            // A destination at tile column 40 makes the salamander travel right. It must cover
            // more than 20 pixels of x in 20 ticks, with swim at exactly 1.
            salamander.abstractCreature.abstractAI.SetDestination(salamander.room.GetWorldCoordinate(new IntVector2(40, 2)));
            float start = salamander.mainBodyChunk.pos.x;
            for (int i = 0; i < 20; i++)
            {
                salamander.Update(false);
                pink.Update(false);
            }
            Assert.Equal(1f, salamander.lungs);
            Assert.True(pink.lungs < 1f);
            Assert.True(salamander.mainBodyChunk.pos.x > start + 20f);
            Assert.Equal(1f, salamander.swim);
        }

        [Fact]
        public void LimbsAndTongueFollowTheLegsTerrainAndTongueSettings()
        {
            Lizard pink = Spawn.Lizard(Type.PinkLizard);
            pink.InitiateGraphicsModule();
            LizardGraphics graphics = (LizardGraphics)pink.graphicsModule;
            // Every Pink limb uses the Pink/Yellow/Red grab sound, and Blue's first limb the
            // Blue/White release sound.
            Assert.All(graphics.limbs, limb => Assert.Equal(SoundID.Lizard_PinkYellowRed_Foot_Grab, limb.grabSound));
            Spawn.Lizard(Type.GreenLizard).InitiateGraphicsModule();
            Lizard blue = Spawn.Lizard(Type.BlueLizard);
            blue.InitiateGraphicsModule();
            Assert.Equal(SoundID.Lizard_BlueWhite_Foot_Release, ((LizardGraphics)blue.graphicsModule).limbs[0].releaseSeound);
            // After one limb Update, huntSpeed must equal the params' limbSpeed.
            graphics.limbs[0].Update();
            Assert.Equal(pink.lizardParams.limbSpeed, graphics.limbs[0].huntSpeed);
            // Standing on a dry floor, every leg swings ahead and grips.
            Lizard standing = Spawn.Lizard(Type.PinkLizard, tileY: 1, waterLevel: -1);
            // Body and graphics module are both ticked 40 times, giving every leg time to reach
            // ahead. Any limb still at gripCounter 0 fails the check.
            standing.InitiateGraphicsModule();
            for (int i = 0; i < 40; i++)
            {
                standing.Update(false);
                standing.graphicsModule.Update();
            }
            Assert.All(((LizardGraphics)standing.graphicsModule).limbs, limb => Assert.True(limb.gripCounter > 0));

            // Pink has no tongue by default. With tongueType 2, Yellow gets a tongue of range 150
            // while its template type stays YellowLizard, so the tongue setting does not change
            // the creature's type.
            Assert.Null(pink.tongue);
            Spawn.WithConfig(Type.YellowLizard, config => config.tongueType = 2, () =>
            {
                Lizard yellow = Spawn.Lizard(Type.YellowLizard);
                Assert.Equal(150f, yellow.tongue.range);
                Assert.Equal(Type.YellowLizard, yellow.Template.type);
            });
        }

        [Fact]
        public void TheAIFollowsTheConfig()
        {
            // A hand-built room lets the test place tiles and other creatures. After a single AI
            // Update, the salamander's tracker must see the one slugcat and timeInRoom must have
            // advanced.
            World world = new World();
            Room room = new Room(world, 60, 40, 5);
            Lizard salamander = (Lizard)Spawn.Creature(world, room, Type.Salamander, 1, new IntVector2(20, 2));
            Spawn.Creature(world, room, Type.Slugcat, 2, new IntVector2(25, 10));
            LizardAI ai = salamander.AI;
            ai.Update();
            Assert.Equal(1, ai.tracker.CreaturesCount);
            Assert.True(ai.timeInRoom > 0);

            // The solid tile at (30,5) gives (30,6) a floor to stand on; the test treats that tile
            // as dry and (31,5) as wet. From the same zero base cost, the salamander's move to the
            // dry tile must cost exactly 5 more resistance than the move to the wet one.
            room.Tiles[30, 5].Terrain = Room.Tile.TerrainType.Solid;
            WorldCoordinate wet = room.GetWorldCoordinate(new IntVector2(31, 5));
            WorldCoordinate dry = room.GetWorldCoordinate(new IntVector2(30, 6));
            MovementConnection toWet = new MovementConnection(MovementConnection.MovementType.Standard, salamander.abstractCreature.pos, wet, 1);
            MovementConnection toDry = new MovementConnection(MovementConnection.MovementType.Standard, salamander.abstractCreature.pos, dry, 1);
            Assert.Equal(5f, ai.TravelPreference(toDry, new PathCost(0f, PathCost.Legality.Allowed)).resistance - ai.TravelPreference(toWet, new PathCost(0f, PathCost.Legality.Allowed)).resistance);
            // A coordinate in another room (index + 1) gets a fixed score of 50. Inside the room,
            // the dry spot must score higher than the wet one.
            Assert.Equal(50f, ai.IdleSpotScore(new WorldCoordinate(room.abstractRoom.index + 1, 5, 5, -1)));
            Assert.True(ai.IdleSpotScore(dry) > ai.IdleSpotScore(wet));
            // The salamander's spot counts as a comfortable idle place, while a Pink at row 2 does
            // not.
            Assert.True(ai.ComfortableIdlePosition());
            Assert.False(Spawn.Lizard(Type.PinkLizard, tileY: 2).AI.ComfortableIdlePosition());
            // Tile (0,0) gets the lurk score -100000. The salamander's lurk utility is 0 and
            // White's is 0.5.
            Assert.Equal(-100000f, ai.lurkTracker.LurkPosScore(room.GetWorldCoordinate(new IntVector2(0, 0))));
            Assert.Equal(0f, ai.lurkTracker.Utility());
            Assert.Equal(0.5f, Spawn.Lizard(Type.WhiteLizard).AI.lurkTracker.Utility());

            // Two Yellows share one room, and a single yellowAI Update must put the second into
            // the first one's pack.
            Lizard yellow = (Lizard)Spawn.Creature(world, room, Type.YellowLizard, 3, new IntVector2(10, 10));
            Lizard mate = (Lizard)Spawn.Creature(world, room, Type.YellowLizard, 4, new IntVector2(12, 10));
            yellow.AI.yellowAI.Update();
            Assert.Contains(yellow.AI.yellowAI.pack.members, member => member.lizard == mate.abstractCreature);
        }

        [Fact]
        public void EachAbilityAddsOrRemovesItsAIModule()
        {
            // With default configs, White has a lurk tracker, Yellow a yellowAI, Red a redSpitAI
            // and Black SuperHearing. Pink has none of these.
            Assert.NotNull(Spawn.Lizard(Type.WhiteLizard).AI.lurkTracker);
            Assert.NotNull(Spawn.Lizard(Type.YellowLizard).AI.yellowAI);
            Assert.NotNull(Spawn.Lizard(Type.RedLizard).AI.redSpitAI);
            Assert.Contains(Spawn.Lizard(Type.BlackLizard).AI.modules, module => module is SuperHearing);
            LizardAI pink = Spawn.Lizard(Type.PinkLizard).AI;
            Assert.Null(pink.lurkTracker);
            Assert.Null(pink.yellowAI);
            Assert.Null(pink.redSpitAI);
            Assert.DoesNotContain(pink.modules, module => module is SuperHearing);

            // Switching an ability off removes its module, and switching hearing on gives Pink
            // SuperHearing. So the modules follow the config rather than the species.
            Spawn.WithConfig(Type.WhiteLizard, config => config.camo = false, () =>
                Assert.DoesNotContain(Spawn.Lizard(Type.WhiteLizard).AI.modules, module => module is LizardAI.LurkTracker));
            Spawn.WithConfig(Type.YellowLizard, config => config.antennas = false, () =>
                Assert.DoesNotContain(Spawn.Lizard(Type.YellowLizard).AI.modules, module => module is YellowAI));
            Spawn.WithConfig(Type.RedLizard, config => config.spit = false, () =>
                Assert.DoesNotContain(Spawn.Lizard(Type.RedLizard).AI.modules, module => module is LizardAI.LizardSpitTracker));
            Spawn.WithConfig(Type.BlackLizard, config => config.hearing = false, () =>
                Assert.DoesNotContain(Spawn.Lizard(Type.BlackLizard).AI.modules, module => module is SuperHearing));
            Spawn.WithConfig(Type.PinkLizard, config => config.hearing = true, () =>
                Assert.Contains(Spawn.Lizard(Type.PinkLizard).AI.modules, module => module is SuperHearing));
        }

        [Fact]
        public void ALizardAttacksASlugcatThatThreatensItsFriend()
        {
            World world = new World();
            Room room = new Room(world, 60, 40, 5);
            Lizard lizard = (Lizard)Spawn.Creature(world, room, Type.PinkLizard, 1, new IntVector2(20, 10));
            Creature friend = Spawn.Creature(world, room, Type.Slugcat, 2, new IntVector2(30, 10));
            Creature threat = Spawn.Creature(world, room, Type.Slugcat, 3, new IntVector2(31, 10));
            // The threat slugcat gets an abstract AI and a real AI before the lizard's tracker
            // builds its representation of it.
            threat.abstractCreature.abstractAI = new AbstractCreatureAI(world, threat.abstractCreature);
            threat.abstractCreature.abstractAI.RealAI = new ArtificialIntelligence(threat.abstractCreature, world);
            RelationshipTracker.DynamicRelationship toThreat = lizard.AI.tracker.RepresentationForCreature(threat.abstractCreature, true).dynamicRelationship;
            IUseARelationshipTracker ai = lizard.AI;

            // With no friend set, the dynamic relationship must equal the static one in both type
            // and intensity.
            CreatureTemplate.Relationship calm = ai.UpdateDynamicRelationship(toThreat);
            Assert.Equal(lizard.AI.StaticRelationship(threat.abstractCreature).type, calm.type);
            Assert.Equal(lizard.AI.StaticRelationship(threat.abstractCreature).intensity, calm.intensity);

            // Once a friend is set and Urgency is 0.5, the same call must return Attacks with
            // intensity 0.4, checked to 4 decimal places.
            lizard.AI.friendTracker.friend = friend;
            lizard.AI.friendTracker.Urgency = 0.5f;
            CreatureTemplate.Relationship angry = ai.UpdateDynamicRelationship(toThreat);
            Assert.Equal(CreatureTemplate.Relationship.Type.Attacks, angry.type);
            Assert.Equal(0.4f, angry.intensity, 4);
        }
    }
}
