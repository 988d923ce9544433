/*
 * Checks the state the shared fixture leaves after loading the mod and starting the game. This
 * covers the option lists, the pack list, the written default and edited .liz files, and how the
 * saved settings were applied to the creature templates. Applied values are read back from
 * StaticWorld templates and DataManager configs, so these tests only read the game state.
 */
using System.IO;
using System.Linq;
using LizardCustomizer;
using UnityEngine;
using Xunit;
using Type = CreatureTemplate.Type;
using Rel = CreatureTemplate.Relationship.Type;

namespace LizardCustomizerTests
{
    [Collection("game")]
    public class StartTests
    {
        /// <summary>
        /// The nine stock lizard types that must each get a default file and an edited file at game
        /// start.
        /// </summary>
        private static readonly Type[] Breeds =
        {
            Type.PinkLizard, Type.GreenLizard, Type.BlueLizard, Type.YellowLizard, Type.WhiteLizard,
            Type.RedLizard, Type.BlackLizard, Type.Salamander, Type.CyanLizard
        };

        private static CreatureTemplate Template(Type type) => StaticWorld.GetCreatureTemplate(type);

        /// <summary>
        /// Reads the in-memory config through DataManager's type index.
        /// </summary>
        private static DataManager.LizardConfig Configged(Type type) => DataManager.configged[DataManager.IndexOfType(type)];

        [Fact]
        public void LoadingTheModFillsTheOptionListsAndFindsThePacks()
        {
            // Expected entry counts for tongue, skin, movement, cosmetic, voice and relationship
            // types, compared in this order.
            Assert.Equal(new[] { 5, 6, 5, 11, 4, 12 }, new[]
            {
                DataManager.tongueTypeList.Count, DataManager.skinTypeList.Count, DataManager.movementTypeList.Count,
                DataManager.cosmeticsList.Count, DataManager.voiceList.Count, DataManager.relationshipTypeList.Count
            });
            Assert.True(Directory.Exists(GameFixture.Root + "/LizardPacks"));
            // Rebuilding the pack list always puts Default first, followed by the packs found
            // under LizardPacks.
            DataManager.GetAllPacks();
            Assert.Equal("Default", DataManager.lizardPacksList[0].name);
            Assert.Contains(DataManager.lizardPacksList, item => item.name == "Alpha");
            Assert.Contains(DataManager.lizardPacksList, item => item.name == "Beta");
        }

        [Fact]
        public void GameStartWritesTheConfigsAndAppliesTheSavedEdits()
        {
            foreach (Type breed in Breeds)
            {
                Assert.True(File.Exists(GameFixture.Root + "/ModConfigs/LizardCustomizer/DefaultLizards/" + breed + ".liz"));
                Assert.True(File.Exists(GameFixture.Root + "/ModConfigs/LizardCustomizer/Lizards/" + breed + ".liz"));
            }
            CreatureTemplate red = Template(Type.RedLizard);
            // The saved RedLizard edit gives toughness 4, which comes out as damage resistance 8
            // and stun resistance 4. Its relationship to Slugcat is Afraid at 0.9, while Slugcat's
            // relationship to RedLizard is PlaysWith.
            Assert.Equal(4f, ((LizardBreedParams)red.breedParameters).toughness);
            Assert.Equal(8f, red.baseDamageResistance);
            Assert.Equal(4f, red.baseStunResistance);
            Assert.Equal(Rel.Afraid, red.relationships[(int)Type.Slugcat].type);
            Assert.Equal(0.9f, red.relationships[(int)Type.Slugcat].intensity);
            Assert.Equal(Rel.PlaysWith, Template(Type.Slugcat).relationships[(int)Type.RedLizard].type);
            Assert.Equal(Rel.Eats, Template(Type.PinkLizard).relationships[(int)Type.Slugcat].type);
            // The stock Salamander config has a chance of 1 in cosmetic slot 6.
            Assert.Equal(1f, DataManager.defaultConfig[DataManager.IndexOfType(Type.Salamander)].cosmeticChance[6]);
        }

        [Fact]
        public void LeapBorrowsTheBluePathingAndSwimSwimsOrSurfaces()
        {
            Assert.True(Configged(Type.CyanLizard).leap);
            // Leap drops Cyan's own pre-baked pathing and takes the Blue lizard's as its pathing
            // ancestor; Pink keeps its own. Only Salamander swims or surfaces.
            Assert.False(Template(Type.CyanLizard).doPreBakedPathing);
            Assert.Same(Template(Type.BlueLizard), Template(Type.CyanLizard).preBakedPathingAncestor);
            Assert.True(Template(Type.PinkLizard).doPreBakedPathing);
            Assert.Equal(CreatureTemplate.WaterRelationship.SwimOrSurface, Template(Type.Salamander).waterRelationship);
            Assert.NotEqual(CreatureTemplate.WaterRelationship.SwimOrSurface, Template(Type.PinkLizard).waterRelationship);
        }

        [Fact]
        public void TerrainSettingsBecomeTileAndConnectionCosts()
        {
            CreatureTemplate green = Template(Type.GreenLizard);
            // GreenLizard's terrain settings become climb tiles Unallowed and floor tiles Allowed.
            // Drop-to-floor is Allowed with resistance 40, while ReachUp is Unallowed for Green
            // but Allowed for Blue.
            Assert.Equal(PathCost.Legality.Unallowed, green.pathingPreferencesTiles[(int)AItile.Accessibility.Climb].legality);
            Assert.Equal(PathCost.Legality.Allowed, green.pathingPreferencesTiles[(int)AItile.Accessibility.Floor].legality);
            Assert.Equal(PathCost.Legality.Allowed, green.pathingPreferencesConnections[(int)MovementConnection.MovementType.DropToFloor].legality);
            Assert.Equal(40f, green.pathingPreferencesConnections[(int)MovementConnection.MovementType.DropToFloor].resistance);
            Assert.Equal(PathCost.Legality.Unallowed, green.pathingPreferencesConnections[(int)MovementConnection.MovementType.ReachUp].legality);
            Assert.Equal(PathCost.Legality.Allowed, Template(Type.BlueLizard).pathingPreferencesConnections[(int)MovementConnection.MovementType.ReachUp].legality);
        }

        [Fact]
        public void TheBlueLizardKeepsItsTongue()
        {
            // Tongue type 3 keeps BlueLizard's tongue with an attack range of 140. Pink, with a
            // different type, gets no tongue.
            Assert.Equal(3, Configged(Type.BlueLizard).tongueType);
            LizardBreedParams blue = (LizardBreedParams)Template(Type.BlueLizard).breedParameters;
            Assert.True(blue.tongue);
            Assert.Equal(140f, blue.tongueAttackRange);
            Assert.False(((LizardBreedParams)Template(Type.PinkLizard).breedParameters).tongue);
        }

        [Fact]
        public void IconsTakeTheConfiguredColourOnlyForLizards()
        {
            Color red = ((LizardBreedParams)Template(Type.RedLizard).breedParameters).standardColor;
            // A lizard icon takes its breed's standard colour. A non-lizard such as Fly keeps the
            // grey (0.66, 0.66, 0.66).
            Assert.Equal(red, CreatureSymbol.ColorOfCreature(new IconSymbol.IconSymbolData(Type.RedLizard, AbstractPhysicalObject.AbstractObjectType.Creature, 0)));
            Assert.Equal(new Color(0.66f, 0.66f, 0.66f), CreatureSymbol.ColorOfCreature(new IconSymbol.IconSymbolData(Type.Fly, AbstractPhysicalObject.AbstractObjectType.Creature, 0)));
        }

        [Fact]
        public void AShortSavedRelationshipListIsPaddedFromTheNewTemplates()
        {
            DataManager.LizardConfig red = Configged(Type.RedLizard);
            // A saved list shorter than the template count is padded to that count. Entries up to
            // KingVulture at 45 keep their place, and the two new breeds fill 46 onward in either
            // order. The padded row takes its type from the template's current relationship.
            Assert.Equal(StaticWorld.creatureTemplates.Length, red.relationshipWithType.Length);
            Assert.Equal("KingVulture", red.relationshipWithType[45]);
            Assert.Equal(new[] { "Ember", "Frost" }, red.relationshipWithType.Skip(46).OrderBy(name => name));
            int frost = (int)NewLizards.newLizards.First(l => l.name == "Frost").type;
            Assert.Equal((int)Template(Type.RedLizard).relationships[frost].type, red.relationshipMeToItType[46]);
        }
    }
}
