/*
 * Drives the LizardCustomizerOI options menu against the shared game fixture and checks that edits
 * to its draggers, checkboxes and combo boxes reach DataManager.configged, the saved .liz files
 * and the live creature templates. Open and Select follow the library's own call order: LoadOI,
 * Initialize, set a value, then run Update frames. Select pairs each combo box change with one
 * frame, which is the step these tests rely on for the change to take effect. All tests share
 * static DataManager, StaticWorld and Input state through the "game" collection, so tests that
 * change configs, rows or input put the old values back in finally blocks. RecordingAddOn logs
 * which add-on hooks the menu calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LizardCustomizer;
using OptionalUI;
using UnityEngine;
using Xunit;
using LC = LizardCustomizer.LizardCustomizer;

namespace LizardCustomizerTests
{
    // Each test opens the menu the way the library does: LoadOI, Initialize, then a frame at a time.
    [Collection("game")]
    public class MenuTests
    {
        /// <summary>
        /// Frame length in seconds passed to every Update. At 0.025 s a frame, the 126 frames in
        /// the head preview test come to 3.15 s.
        /// </summary>
        private const float Dt = 0.025f;
        private readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Builds a menu, selects the given lizard and runs two frames, so each test starts with
        /// that lizard's values already shown.
        /// </summary>
        private static LizardCustomizerOI Open(string lizard = "PinkLizard")
        {
            LizardCustomizerOI menu = (LizardCustomizerOI)LC.LoadOI();
            menu.Initialize();
            menu.selectedLizard.value = lizard;
            menu.Update(Dt);
            menu.Update(Dt);
            return menu;
        }

        /// <summary>
        /// Setting the combo box alone is not enough in these tests; the following frame is what
        /// saves the previous selection and loads the new one.
        /// </summary>
        private static void Select(LizardCustomizerOI menu, OpComboBox box, string value)
        {
            box.value = value;
            menu.Update(Dt);
        }

        /// <summary>
        /// Reads the in-memory config for a type name through DataManager's name index, without
        /// reloading any file.
        /// </summary>
        private static DataManager.LizardConfig Configged(string type) => DataManager.configged[DataManager.IndexOfString(type)];

        /// <summary>
        /// Enum.Parse throws for a name that is not a CreatureTemplate.Type member, so this only
        /// works for types already added to the enum.
        /// </summary>
        private static CreatureTemplate Template(string type) => StaticWorld.GetCreatureTemplate(Enum.Parse<CreatureTemplate.Type>(type));

        /// <summary>
        /// Finds a relationship row by its label text, returning -1 when no row carries that name.
        /// </summary>
        private static int Row(LizardCustomizerOI menu, string name) => Array.FindIndex(menu.relationships, row => row.withTypeLabel.text == name);

        [Fact]
        public void ChoosingALizardSavesTheShownOneAndLoadsTheNext()
        {
            LizardCustomizerOI menu = Open();
            // The toughness dragger shows tenths, so the config's toughness times 10, rounded, is
            // the expected value.
            Assert.Equal(Mathf.RoundToInt(Configged("PinkLizard").toughness * 10), menu.toughness.valueInt);
            Assert.True(menu.newLizardWarning.isHidden);
            // Leaving YellowLizard saves the shown 27 as 2.7. Loading Frost then shows its 2.5 as
            // 25 and reveals the new-breed warning, which stayed hidden for PinkLizard.
            Select(menu, menu.selectedLizard, "YellowLizard");
            menu.toughness.valueInt = 27;
            Select(menu, menu.selectedLizard, "Frost");
            Assert.Equal(2.7f, Configged("YellowLizard").toughness, 4);
            Assert.Equal(25, menu.toughness.valueInt);
            Assert.False(menu.newLizardWarning.isHidden);
        }

        [Fact]
        public void ApplyingWritesEveryConfigAndRebreeds()
        {
            LizardCustomizerOI menu = Open("BlackLizard");
            menu.toughness.valueInt = 31;
            menu.bodyMass.valueInt = 40;
            menu.biteDamage.valueInt = 30;
            menu.leap.valueBool = true;
            menu.visualRadius.valueInt = 60;
            menu.movementSpeeds[0].valueInt = 150;
            menu.cosmeticMulti.valueInt = 2;
            int slugcat = Row(menu, "Slugcat");
            menu.relationships[slugcat].meToItRel.value = "Ignores";
            menu.relationships[slugcat].meToItIntensity.valueInt = 40;
            // One ConfigOnChange saves the shown lizard, writes every lizard's file and rebreeds
            // the templates; all the checks below depend on it.
            menu.ConfigOnChange();

            DataManager.LizardConfig saved = DataManager.LoadLizardConfig("BlackLizard");
            // Traced conversions: toughness 31 becomes 3.1, visual radius 60 becomes 1200 (times
            // 20), and the first movement speed 150 becomes 1.5 in slot 1 of terrainSpeedsSpeed.
            // Body mass and bite damage are divided by their dragger's divBy.
            Assert.Equal(3.1f, saved.toughness, 4);
            Assert.Equal(40 / menu.bodyMass.divBy, saved.bodyMass, 4);
            Assert.Equal(30 / menu.biteDamage.divBy, saved.biteDamage, 4);
            Assert.True(saved.leap);
            Assert.Equal(1200f, saved.visualRadius, 2);
            Assert.Equal(1.5f, saved.terrainSpeedsSpeed[1], 4);
            Assert.Equal(2, saved.cosmeticMulti[0]);
            // Frost's file is written even though Frost was never opened, which shows that every
            // config is written and not only the edited one.
            Assert.True(File.Exists(GameFixture.Root + "/ModConfigs/LizardCustomizer/Lizards/Frost.liz"));

            CreatureTemplate black = Template("BlackLizard");
            LizardBreedParams breed = (LizardBreedParams)black.breedParameters;
            Assert.Equal(3.1f, breed.toughness, 4);
            // Base damage resistance comes out as twice the toughness: 3.1 gives 6.2.
            Assert.Equal(6.2f, black.baseDamageResistance, 4);
            Assert.Equal(1.5f, breed.terrainSpeeds[1].speed, 4);
            Assert.Equal(1200f, black.visualRadius, 2);
            // With leap switched on, BlackLizard no longer uses its own pre-baked pathing.
            Assert.False(black.doPreBakedPathing);
            Assert.Equal(CreatureTemplate.Relationship.Type.Ignores, black.relationships[(int)CreatureTemplate.Type.Slugcat].type);
            // The intensity dragger counts hundredths, so 40 gives 0.4.
            Assert.Equal(0.4f, black.relationships[(int)CreatureTemplate.Type.Slugcat].intensity, 4);
        }

        [Fact]
        public void TheTerrainSelectorKeepsEachTerrainsSettings()
        {
            LizardCustomizerOI menu = Open();
            // Switching to Wall must store the Floor values (123, not allowed, can drop) in
            // movementHolder slot 0 and show Wall's values from slot 3.
            menu.movementSpeeds[0].valueInt = 123;
            menu.allowMovement.valueBool = false;
            menu.canDrop.valueBool = true;
            Select(menu, menu.selectedMovement, "Wall");
            Assert.Equal(123, menu.movementHolder[0].speed);
            Assert.False(menu.movementHolder[0].allow);
            Assert.True(menu.movementHolder[0].canDrop);
            Assert.Equal(menu.movementHolder[3].speed, menu.movementSpeeds[0].valueInt);
            // Wall hides the can-drop checkbox. Corridor reuses it with the label "Turn", and
            // Floor restores "Can Drop" along with its own stored values.
            Assert.True(menu.canDrop.isHidden);
            Assert.True(menu.canDropLabel.isHidden);
            Select(menu, menu.selectedMovement, "Corridor");
            Assert.False(menu.canDrop.isHidden);
            Assert.Equal("Turn", menu.canDropLabel.text);
            Select(menu, menu.selectedMovement, "Floor");
            Assert.Equal("Can Drop", menu.canDropLabel.text);
            Assert.Equal(123, menu.movementSpeeds[0].valueInt);
            Assert.False(menu.allowMovement.valueBool);
        }

        [Fact]
        public void TheFrillSelectorKeepsEachKindsChanceAndCount()
        {
            LizardCustomizerOI menu = Open();
            // Switching to TailFin stores 80 as 80 / divBy in cosmeticChances[0] and 3 in
            // cosmeticMultis[0]. It then shows slot 6, converting the chance back by multiplying
            // by divBy and rounding.
            menu.cosmeticChance.valueInt = 80;
            menu.cosmeticMulti.valueInt = 3;
            Select(menu, menu.selectedCosmetic, "TailFin");
            Assert.Equal(80 / (float)menu.cosmeticChance.divBy, menu.cosmeticChances[0], 4);
            Assert.Equal(3, menu.cosmeticMultis[0]);
            Assert.Equal(Mathf.RoundToInt(menu.cosmeticChances[6] * menu.cosmeticChance.divBy), menu.cosmeticChance.valueInt);
            Assert.Equal(menu.cosmeticMultis[6], menu.cosmeticMulti.valueInt);
        }

        [Fact]
        public void ResetReloadsTheDefaultsOrTheNewBreedsOwnFile()
        {
            LizardCustomizerOI menu = Open("WhiteLizard");
            menu.toughness.valueInt = 99;
            // The saved 99 becomes a toughness of 9.9, which the reset below must undo.
            menu.ConfigOnChange();
            Assert.Equal(9.9f, Configged("WhiteLizard").toughness, 4);
            // With Enum Extender, each main menu sets the templates up again from the rebred ones.
            new Menu.MainMenu(game.Game.processManager, false);
            // A second main menu repeats the template setup, so the reset is tested after
            // templates have been rebuilt twice from the rebred ones.
            new Menu.MainMenu(game.Game.processManager, false);
            // Reset reloads the stock value 1.6, which the dragger shows as 16. The DefaultLizards
            // copy of RedLizard still holds 3, while the applied RedLizard from the start tests
            // has 4.
            menu.Signal(null, "resetLizard");
            Assert.Equal(1.6f, Configged("WhiteLizard").toughness, 4);
            Assert.Equal(16, menu.toughness.valueInt);
            Assert.Equal(3f, DataManager.LoadLizardConfig("RedLizard", GameFixture.Root + "/ModConfigs/LizardCustomizer/DefaultLizards/").toughness);

            // For a new breed, reset loads from the .liz file in the breed's own pack folder
            // instead of DefaultLizards, so the 99 edit must not survive.
            Select(menu, menu.selectedLizard, "Ember");
            menu.toughness.valueInt = 99;
            menu.ConfigOnChange();
            menu.Signal(null, "resetLizard");
            Assert.Equal(DataManager.LoadLizardConfig("Ember", NewLizards.newLizards.First(l => l.name == "Ember").filePath + "/").toughness, Configged("Ember").toughness);
            Assert.NotEqual(99, menu.toughness.valueInt);
        }

        [Fact]
        public void PacksAreChosenSavedAndLoaded()
        {
            DataManager.LizardConfig[] before = (DataManager.LizardConfig[])DataManager.configged.Clone();
            try
            {
                LizardCustomizerOI menu = Open();
                Select(menu, menu.selectedPacks, "Alpha");
                Assert.Equal("Alpha", menu.fileName.value);

                // The name "Default" greys out the save button, and signalling it anyway must not
                // create a Default pack folder.
                menu.fileName.value = "Default";
                menu.Update(Dt);
                Assert.True(menu.saveButton.greyedOut);
                menu.Signal(menu.saveButton, "saveButton");
                Assert.False(Directory.Exists(GameFixture.Root + "/LizardPacks/Default"));

                // A new name enables saving, which writes every lizard's file into
                // LizardPacks/Gamma and adds Gamma to the pack list.
                menu.fileName.value = "Gamma";
                menu.Update(Dt);
                Assert.False(menu.saveButton.greyedOut);
                menu.Signal(menu.saveButton, "saveButton");
                Assert.True(File.Exists(GameFixture.Root + "/LizardPacks/Gamma/RedLizard.liz"));
                Assert.Contains(menu.selectedPacks.GetItemList(), item => item.name == "Gamma");

                int red = DataManager.IndexOfString("RedLizard");
                // RedLizard gets a fresh copy set to 0.5; loading Gamma must bring back the 4 that
                // was saved into the pack.
                DataManager.configged[red] = DataManager.LoadLizardConfig("RedLizard");
                DataManager.configged[red].toughness = 0.5f;
                menu.Signal(menu.loadButton, "loadButton");
                Assert.Equal(4f, DataManager.configged[red].toughness);

                // Loading "Default" reads the stock configs, so RedLizard drops to 3.
                menu.fileName.value = "Default";
                menu.Signal(menu.loadButton, "loadButton");
                Assert.Equal(3f, DataManager.configged[red].toughness);
            }
            finally
            {
                Array.Copy(before, DataManager.configged, before.Length);
            }
        }

        [Fact]
        public void TheHeadPreviewFollowsTheSettings()
        {
            LizardCustomizerOI menu = Open("Frost");
            // Frost uses its own LCFrostHead sprites, and the jaw sprite name ends in the jaw
            // dragger's value.
            Assert.StartsWith("LCFrostHead", menu.headImage[3].element);
            Assert.Matches(@"^LizardJaw\d\." + menu.jaw.valueInt + "$", menu.headImage[0].element);

            Select(menu, menu.selectedLizard, "PinkLizard");
            // With colour variation off, standard colour FF0000 shows on headImage[3] as (1, 0,
            // 0). Face colour 00FF00 shows on headImage[4] as (0, 1, 0) with a non-zero scale.
            menu.head.valueInt = 2;
            menu.allowColorVariation.valueBool = false;
            menu.standardColor.value = "FF0000";
            menu.skinType.value = "NormalSkin";
            menu.allowFaceColor.valueBool = true;
            menu.faceColor.value = "00FF00";
            menu.Update(Dt);
            Assert.Matches(@"^LizardHead\d\.2$", menu.headImage[3].element);
            Assert.Equal(new Color(1f, 0f, 0f), menu.headImage[3].color);
            Assert.Equal(new Color(0f, 1f, 0f), menu.headImage[4].color);
            Assert.NotEqual(Vector2.zero, menu.headImage[4].scale);

            // With visual radius 0, headImageFlip must change exactly twice in 126 frames (3.15
            // s), and headImage[4] must end with zero scale.
            menu.visualRadius.valueInt = 0;
            int flips = 0;
            // Each pass reads the flag before the frame and counts one flip when the frame changed
            // it.
            for (int i = 0; i < 126; i++)
            {
                bool flipped = menu.headImageFlip;
                menu.Update(Dt);
                flips += flipped != menu.headImageFlip ? 1 : 0;
            }
            Assert.Equal(2, flips);
            Assert.Equal(Vector2.zero, menu.headImage[4].scale);
        }

        [Fact]
        public void KeysStepAHoveredDraggerAndPrintTheDebugTables()
        {
            LizardCustomizerOI menu = Open();
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            try
            {
                // These checks call the dragger's own Update with the mouse over it. Period steps
                // 1 to 2. With M also held, and Period still in the pressed set, the result is 3.
                // Comma with M held gives 0.
                menu.eyes.valueInt = 1;
                menu.eyes.MouseOver = true;
                Input.keysPressedThisFrame.Add(KeyCode.Period);
                menu.eyes.Update(Dt);
                Assert.Equal(2, menu.eyes.valueInt);
                Input.keysHeld.Add(KeyCode.M);
                menu.eyes.Update(Dt);
                Assert.Equal(3, menu.eyes.valueInt);
                Input.keysPressedThisFrame = new HashSet<KeyCode> { KeyCode.Comma };
                menu.eyes.Update(Dt);
                Assert.Equal(0, menu.eyes.valueInt);
                Input.keysHeld.Clear();
                menu.eyes.valueInt = 2;
                // Without the mouse over it, the same held keys leave the value unchanged.
                menu.eyes.MouseOver = false;
                menu.eyes.Update(Dt);
                Assert.Equal(2, menu.eyes.valueInt);

                Console.SetOut(output);
                Input.keysHeld.UnionWith(new[] { KeyCode.R, KeyCode.P });
                Input.keysPressedThisFrame = new HashSet<KeyCode> { KeyCode.I };
                menu.Update(Dt);
                Input.keysHeld.Clear();
                Input.keysPressedThisFrame = new HashSet<KeyCode> { KeyCode.H };
                menu.Update(Dt);
            }
            finally
            {
                // Input's key sets are static and shared by the collection, so they are emptied
                // here even when an assertion fails.
                Console.SetOut(console);
                Input.keysHeld.Clear();
                Input.keysPressedThisFrame.Clear();
            }
            Assert.Contains("Start PinkLizard", output.ToString());
            CreatureTemplate.Relationship slugcat = Template("PinkLizard").relationships[(int)CreatureTemplate.Type.Slugcat];
            Assert.Contains("Slugcat " + slugcat.type + " " + slugcat.intensity, output.ToString());
        }

        /// <summary>
        /// Adds each hook's name to a set, so repeated calls count once. SetDefaults records
        /// nothing and returns its input plus 7, which the add-on test looks for.
        /// </summary>
        internal class RecordingAddOn : AddOnLC
        {
            public HashSet<string> stages = new HashSet<string>();
            public override void Initialize() => stages.Add("Initialize");
            public override void InitializeAfterTabs() => stages.Add("InitializeAfterTabs");
            public override void InitializeAfterOthers() => stages.Add("InitializeAfterOthers");
            public override void ConfigOnChange() => stages.Add("ConfigOnChange");
            public override void Update(float dt) => stages.Add("Update");
            public override void Signal(UItrigger trigger, string signal) => stages.Add("Signal");
            public override void SaveToConfigged(string type) => stages.Add("SaveToConfigged");
            public override void LoadToConfig() => stages.Add("LoadToConfig");
            public override void SetOtherDefaults(DataManager.LizardConfig config) => stages.Add("SetOtherDefaults");
            public override int SetDefaults(int liz, string name, int value) => value + 7;
        }

        [Fact]
        public void AddOnsAreCalledAtEveryStage()
        {
            RecordingAddOn addOn = GameFixture.AddOn;
            // The fixture's add-on already recorded SetOtherDefaults while the mod loaded. After
            // clearing, eight distinct names means every other recording hook ran at least once.
            Assert.Contains("SetOtherDefaults", addOn.stages);
            addOn.stages.Clear();
            LizardCustomizerOI menu = Open("GreenLizard");
            menu.Signal(null, "none");
            menu.ConfigOnChange();
            Assert.Equal(8, addOn.stages.Count);
            int green = DataManager.IndexOfString("GreenLizard");
            // The glow slot holds 7, which is consistent with SetDefaults adding 7 to a starting
            // 0. Asking for the same name again returns the same slot.
            int slot = DataManager.IndexOfExtra(green, "glow");
            Assert.Equal(7, DataManager.configged[green].extraData[slot]);
            Assert.Equal(slot, DataManager.IndexOfExtra(green, "glow"));
        }

        [Fact]
        public void ASkippedSavedRowMovesTheLaterRowsUp()
        {
            DataManager.LizardConfig cyan = Configged("CyanLizard");
            string first = cyan.relationshipWithType[0];
            // An unknown creature name in saved row 0 is skipped, so menu row 0 shows saved row 1
            // and menu row 1 takes its values from saved row 2.
            cyan.relationshipWithType[0] = "NoSuchCreature";
            try
            {
                LizardCustomizerOI menu = Open("CyanLizard");
                Assert.Equal(cyan.relationshipWithType[1], menu.relationships[0].withTypeLabel.text);
                // Intensities are shown as hundredths, and type ints are shown by their
                // Relationship.Type names.
                Assert.Equal(Mathf.RoundToInt(cyan.relationshipMeToItIntensity[1] * 100), menu.relationships[0].meToItIntensity.valueInt);
                Assert.Equal(((CreatureTemplate.Relationship.Type)cyan.relationshipMeToItType[1]).ToString(), menu.relationships[0].meToItRel.value);
                Assert.Equal(((CreatureTemplate.Relationship.Type)cyan.relationshipItToMeType[2]).ToString(), menu.relationships[1].itToMeRel.value);
            }
            finally
            {
                cyan.relationshipWithType[0] = first;
            }
        }

        [Fact]
        public void SavingARelationshipRowMirrorsItIntoTheOtherLizard()
        {
            LizardCustomizerOI menu = Open("YellowLizard");
            int black = Row(menu, "BlackLizard");
            menu.relationships[black].meToItRel.value = "Attacks";
            menu.relationships[black].meToItIntensity.valueInt = 70;
            menu.relationships[black].itToMeRel.value = "Afraid";
            menu.relationships[black].itToMeIntensity.valueInt = 20;
            // Changing the lizard saves the rows. BlackLizard's row for YellowLizard receives the
            // reverse: its me-to-it becomes Afraid 0.2 and its it-to-me becomes Attacks 0.7.
            Select(menu, menu.selectedLizard, "PinkLizard");
            DataManager.LizardConfig other = Configged("BlackLizard");
            int row = Array.IndexOf(other.relationshipWithType, "YellowLizard");
            Assert.Equal((int)CreatureTemplate.Relationship.Type.Afraid, other.relationshipMeToItType[row]);
            Assert.Equal(0.2f, other.relationshipMeToItIntensity[row], 4);
            Assert.Equal((int)CreatureTemplate.Relationship.Type.Attacks, other.relationshipItToMeType[row]);
            Assert.Equal(0.7f, other.relationshipItToMeIntensity[row], 4);
        }
    }
}
