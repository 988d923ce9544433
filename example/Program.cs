// Plays the host for the mod: the mod loader, the game's start and frames, the main menu, the options
// menu, and one spawned lizard of each breed, in the game root folder given as the argument.
using System;
using System.IO;
using LizardCustomizer;
using OptionalUI;
using Partiality;
using Partiality.Modloader;
using RWCustom;
using UnityEngine;
using LC = LizardCustomizer.LizardCustomizer;

public static class Program
{
    public static int Main(string[] args)
    {
        // Exactly one argument, the game root folder, is accepted. Any other count prints the
        // usage line and exits with 2; a full run returns 0.
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- <game root folder>");
            return 2;
        }
        // The folder is created if it is absent and then made the working directory, so every
        // relative path used from here on resolves inside it.
        Directory.CreateDirectory(args[0]);
        Directory.SetCurrentDirectory(args[0]);

        // The mod and two bare entries that carry only a ModID go into the loader's list before
        // LC.mod.OnEnable runs.
        PartialityManager.Instance.modManager.loadedMods.Add(new LC());
        PartialityManager.Instance.modManager.loadedMods.Add(new PartialityMod { ModID = "Enum Extender" });
        PartialityManager.Instance.modManager.loadedMods.Add(new PartialityMod { ModID = "Custom Sandbox Core" });
        LC.mod.OnEnable();

        RainWorld game = new RainWorld();
        game.Start();
        // Game frames repeat until LC.holdTime is 0. If it never reaches 0, this loop does not
        // end.
        while (LC.holdTime != 0)
        {
            game.Update();
        }
        new Menu.MainMenu(game.processManager, false);

        // The options interface from LC.LoadOI is initialised and then given two updates of 0.025
        // seconds each.
        OptionInterface menu = LC.LoadOI();
        menu.Initialize();
        menu.Update(0.025f);
        menu.Update(0.025f);

        World world = new World();
        // The room is 60 by 40 tiles with water up to row 5. Tile (20, 10) has its middle at (410,
        // 210), well above the water surface at 120, so the lizard spawns dry.
        Room room = new Room(world, 60, 40, 5);
        RoomCamera camera = new RoomCamera(room);
        // Each entry's name is parsed as a creature type. Its breed parameters are cast to
        // LizardBreedParams and the spawned creature is cast to Lizard, so every entry must name a
        // lizard breed.
        foreach (ListItem item in DataManager.typeList)
        {
            CreatureTemplate template = StaticWorld.GetCreatureTemplate(Custom.ParseEnum<CreatureTemplate.Type>(item.name));
            LizardBreedParams breed = (LizardBreedParams)template.breedParameters;
            // The EntityID is the same for every breed, so each run draws the same personality.
            AbstractCreature creature = new AbstractCreature(world, template, null, room.GetWorldCoordinate(new IntVector2(20, 10)), new EntityID(-1, 42));
            creature.RealizeInRoom(room);
            Lizard lizard = (Lizard)creature.realizedCreature;
            // Five body updates run before the graphics module is built, so the chunks start from
            // settled positions.
            for (int i = 0; i < 5; i++)
            {
                lizard.Update(false);
            }
            lizard.InitiateGraphicsModule();
            LizardGraphics graphics = (LizardGraphics)lizard.graphicsModule;
            RoomCamera.SpriteLeaser leaser = new RoomCamera.SpriteLeaser(graphics, camera);
            // The palette is applied before Update and DrawSprites, so the colours read back below
            // come from drawn sprites.
            graphics.ApplyPalette(leaser, camera, new RoomPalette());
            graphics.Update();
            graphics.DrawSprites(leaser, camera, 1f, Vector2.zero);

            // Each line prints the breed and template values, then what the spawned lizard and its
            // graphics actually show.
            Console.WriteLine(item.name + ": colour " + OpColorPicker.ColorToHex(breed.standardColor)
                + ", toughness " + breed.toughness + ", damage resistance " + template.baseDamageResistance
                + ", stun resistance " + template.baseStunResistance + ", tongue " + breed.tongue
                + ", leap " + (lizard.jumpModule != null) + ", swim " + (template.waterRelationship == CreatureTemplate.WaterRelationship.SwimOrSurface)
                + " | spawned: colour " + OpColorPicker.ColorToHex(lizard.effectColor) + ", buoyancy " + lizard.buoyancy
                + ", cosmetics " + graphics.cosmetics.Count + ", head " + OpColorPicker.ColorToHex(graphics.HeadColor(1f))
                + ", body " + OpColorPicker.ColorToHex(graphics.BodyColor(0.5f)));
        }
        return 0;
    }
}
