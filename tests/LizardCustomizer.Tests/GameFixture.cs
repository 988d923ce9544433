using System;
using System.IO;
using LizardCustomizer;
using Partiality;
using RWCustom;
using UnityEngine;
using Partiality.Modloader;
using Xunit;
using LC = LizardCustomizer.LizardCustomizer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LizardCustomizerTests
{
    // The mod keeps static state, so it is booted once per run, through the host's calls, in a
    // temporary game root that already holds what earlier runs and other players left there.
    public class GameFixture
    {
        public static string Root;
        public RainWorld Game;
        internal static readonly MenuTests.RecordingAddOn AddOn = new MenuTests.RecordingAddOn();

        public GameFixture()
        {
            Root = Directory.CreateTempSubdirectory("lizard-customizer-").FullName;
            Directory.SetCurrentDirectory(Root);
            Directory.CreateDirectory("LizardPacks/Alpha");
            Directory.CreateDirectory("LizardPacks/Beta");
            WriteEarlierFiles();

            PartialityManager.Instance.modManager.loadedMods.Add(new LC());
            PartialityManager.Instance.modManager.loadedMods.Add(new PartialityMod { ModID = "Enum Extender" });
            PartialityManager.Instance.modManager.loadedMods.Add(new PartialityMod { ModID = "Custom Sandbox Core" });
            LC.mod.OnEnable();
            // An add-on registers itself in its own mod's OnEnable, before the game starts.
            LC.addOns.Add(AddOn);
            Game = new RainWorld();
            Game.Start();
            while (LC.holdTime != 0)
            {
                Game.Update();
            }
            new Menu.MainMenu(Game.processManager, false);
            OptionalUI.UIelement.menu = new Menu.Menu(Game.processManager);
        }

        // An edited red lizard saved by an earlier run, and new breeds: two in an active pack
        // (one with an atlas and an unlock file) and one in a switched-off pack.
        private static void WriteEarlierFiles()
        {
            StaticWorld.InitStaticWorld();
            DataManager.LizardConfig red = Config(CreatureTemplate.Type.RedLizard);
            red.toughness = 4f;
            red.relationshipMeToItType[(int)CreatureTemplate.Type.Slugcat] = (int)CreatureTemplate.Relationship.Type.Afraid;
            red.relationshipMeToItIntensity[(int)CreatureTemplate.Type.Slugcat] = 0.9f;
            red.relationshipItToMeType[(int)CreatureTemplate.Type.Slugcat] = (int)CreatureTemplate.Relationship.Type.PlaysWith;
            DataManager.SaveLizardConfig("RedLizard", red);

            string pack = Root + "/Mods/CustomResources/PackOne/CustomLizards/";
            DataManager.LizardConfig frost = Config(CreatureTemplate.Type.PinkLizard);
            frost.toughness = 2.5f;
            frost.standardColorB = 0.8f;
            DataManager.SaveLizardConfig("Frost", frost, pack);
            File.WriteAllBytes(pack + "Frost.png", new byte[] { 137, 80, 78, 71 });
            File.WriteAllText(pack + "Frost.txt", "{ \"frames\": { \"LCFrostIcon.png\": {}, \"LCFrostHead0.png\": {}, \"LCFrostHead1.png\": {}, \"LCFrostHead2.png\": {}, \"LCFrostHead3.png\": {} } }");
            File.WriteAllText(pack + "UnlockFrost.txt", "");
            DataManager.SaveLizardConfig("Ember", Config(CreatureTemplate.Type.RedLizard), pack);

            string off = Root + "/Mods/CustomResources/PackOff/";
            DataManager.SaveLizardConfig("Ghost", Config(CreatureTemplate.Type.PinkLizard), off + "CustomLizards/");
            File.WriteAllText(off + "packInfo.json", "{\n  \"activated\": false,\n  \"name\": \"PackOff\"\n}\n");
        }

        private static DataManager.LizardConfig Config(CreatureTemplate.Type type)
        {
            CreatureTemplate template = StaticWorld.GetCreatureTemplate(type);
            return DataManager.ConfigFromParams(template.breedParameters as LizardBreedParams, template);
        }
    }

    // Spawns a lizard in a room of its own, as the game does when a creature is realized.
    public static class Spawn
    {
        public static Lizard Lizard(CreatureTemplate.Type type, int id = 42, int tileY = 10, int waterLevel = 5)
        {
            World world = new World();
            return (Lizard)Creature(world, new Room(world, 60, 40, waterLevel), type, id, new IntVector2(20, tileY));
        }

        public static Creature Creature(World world, Room room, CreatureTemplate.Type type, int id, IntVector2 tile)
        {
            AbstractCreature creature = new AbstractCreature(world, StaticWorld.GetCreatureTemplate(type), null, room.GetWorldCoordinate(tile), new EntityID(-1, id));
            creature.RealizeInRoom(room);
            return creature.realizedCreature;
        }

        // Changes a breed's config for one test and rebreeds, then puts it back.
        public static void WithConfig(CreatureTemplate.Type type, Action<DataManager.LizardConfig> change, Action test)
        {
            int index = DataManager.IndexOfType(type);
            DataManager.LizardConfig saved = DataManager.configged[index];
            DataManager.configged[index] = DataManager.LoadLizardConfig(type.ToString());
            change(DataManager.configged[index]);
            LC.RebreedLizards();
            try
            {
                test();
            }
            finally
            {
                DataManager.configged[index] = saved;
                LC.RebreedLizards();
            }
        }

        public static readonly RoomPalette Palette = new RoomPalette(new Color(0.1f, 0.1f, 0.1f));

        // Draws the lizard once, the way the room camera does.
        public static RoomCamera.SpriteLeaser Drawn(Lizard lizard, RoomCamera camera = null)
        {
            lizard.InitiateGraphicsModule();
            camera ??= new RoomCamera(lizard.room);
            RoomCamera.SpriteLeaser leaser = new RoomCamera.SpriteLeaser(lizard.graphicsModule, camera);
            lizard.graphicsModule.ApplyPalette(leaser, camera, Palette);
            lizard.graphicsModule.Update();
            lizard.graphicsModule.DrawSprites(leaser, camera, 1f, Vector2.zero);
            return leaser;
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
