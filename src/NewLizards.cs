/*
 * Finds custom lizard breeds on disk and registers them with the game. CreateNewLizards scans each
 * pack folder for .liz files and keeps one entry per name in the static newLizards list. It adds
 * each name once to two enums through EnumExtender, then matches the extended enum values back to
 * the entries by name. It builds a pink-based template for each entry and rebuilds
 * StaticWorld.creatureTemplates so each index matches its type. The BreedTemplate and
 * CreatureTemplate hooks set up by ApplyHooks supply those templates' look and names, so they must
 * be in place before CreateNewLizards runs.
 */
using MonoMod.RuntimeDetour;
using PastebinMachine.EnumExtender;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using Menu;
using PastebinMachine;
using RWCustom;

namespace LizardCustomizer;

public static class NewLizards
{
    /// <summary>
    /// One entry per .liz file name. The name is also the enum declaration, and type and unlockID
    /// are filled in only after the enums are extended.
    /// </summary>
    public class NewLizardInfo
    {
        public string name;
        public CreatureTemplate.Type type;
        public MultiplayerUnlocks.SandboxUnlockID unlockID;
        public string filePath;
        public bool alwaysUnlocked;
        /// <summary>
        /// Stops the same name being declared to EnumExtender again on a later scan.
        /// </summary>
        public bool enumsAdded;
        /// <summary>
        /// Goes false for an entry already in the list when its pack is later switched off. Entries
        /// first seen in a switched-off pack are never added.
        /// </summary>
        public bool active;
        public bool hasAtlas;
    }

    /// <summary>
    /// Set when a new accepted breed is found; nothing here clears it.
    /// </summary>
    public static bool arenaSetupReset;

    /// <summary>
    /// Persists across scans; entries are found by name and updated in place.
    /// </summary>
    public static List<NewLizardInfo> newLizards = new List<NewLizardInfo>();


    public static void ApplyHooks()
    {
        On.LizardBreeds.BreedTemplate += LizardBreeds_BreedTemplate;
        On.CreatureTemplate.ctor += CreatureTemplateCtorPatch;
        On.Menu.MultiplayerMenu.ctor += MultiplayerMenuCtorPatch;
    }


    /// <summary>
    /// Only forwards to the original constructor.
    /// </summary>
    public static void MultiplayerMenuCtorPatch(On.Menu.MultiplayerMenu.orig_ctor orig, MultiplayerMenu self, ProcessManager manager)
    {
        orig(self, manager);
    }

    /// <summary>
    /// For a registered type, builds the pink lizard template, sets its standard colour to magenta
    /// and stamps the requested type on it. All other types go to the original unchanged.
    /// </summary>
    public static CreatureTemplate LizardBreeds_BreedTemplate(On.LizardBreeds.orig_BreedTemplate orig,
        CreatureTemplate.Type type, CreatureTemplate lizardAncestor, CreatureTemplate pinkTemplate,
        CreatureTemplate blueTemplate, CreatureTemplate greenTemplate)
    {
        for (int i = 0; i < newLizards.Count; i++)
        {
            if (type == newLizards[i].type)
            {
                CreatureTemplate returnTemplate = orig(CreatureTemplate.Type.PinkLizard, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate);
                LizardBreedParams breedParams = returnTemplate.breedParameters as LizardBreedParams;
                breedParams.standardColor = Color.magenta;
                returnTemplate.type = type;

                return returnTemplate;
            }
        }

        return orig(type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate);
    }


    /// <summary>
    /// Runs the original constructor, then renames the template to the entry whose type matches. If
    /// several entries share a type, the last one wins.
    /// </summary>
    public static void CreatureTemplateCtorPatch(On.CreatureTemplate.orig_ctor orig, CreatureTemplate self, CreatureTemplate.Type type,
    CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances,
    CreatureTemplate.Relationship defaultRelationship)
    {
        orig(self, type, ancestor, tileResistances, connectionResistances, defaultRelationship);

        for (int i = 0; i < newLizards.Count; i++)
        {
            if (type == newLizards[i].type)
            {
                self.name = newLizards[i].name;
            }
        }
    }

    //fetch lizards, extend if not extended already, fetch again
    public static void CreateNewLizards()
    {
        // With no CustomResources folder or no EnumExtender, returns before any state changes.
        string newLizPath = Custom.RootFolderDirectory() + "/Mods/CustomResources";
        if (!Directory.Exists(newLizPath) || !LizardCustomizer.hasEnumExtender)
        {
            return;
        }
        DirectoryInfo dir = new(newLizPath);
        DirectoryInfo[] packDirs = dir.GetDirectories();
        foreach (DirectoryInfo packDir in packDirs)
        {
            string lizardDirectoryPath = newLizPath + "/" + packDir.Name + "/CustomLizards";
            if (Directory.Exists(lizardDirectoryPath))
            {
                DirectoryInfo lizardDir = new(lizardDirectoryPath);
                FileInfo[] lizFiles = lizardDir.GetFiles("*.liz");
                foreach (FileInfo lizFile in lizFiles)
                {
                    NewLizardInfo liz = new();
                    bool alreadyFound = false;
                    // Drops the four-character extension, so "Ice.liz" gives "Ice".
                    string filename = lizFile.Name.Substring(0, lizFile.Name.Length - 4);
                    bool accepted = true;

                    // The pack file is read again for every .liz file. It is matched as plain
                    // text: a pack counts as off only if some line contains exactly "activated":
                    // false, with the trailing comma.
                    if (File.Exists(newLizPath + "/" + packDir.Name + "/packInfo.json"))
                    {
                        StreamReader jsonReader = new(newLizPath + "/" + packDir.Name + "/packInfo.json");
                        while (!jsonReader.EndOfStream)
                        {
                            string line = jsonReader.ReadLine();
                            if (line.Contains("\"activated\": false,"))
                            {
                                accepted = false;
                                break;
                            }
                        }
                        jsonReader.Close();
                    }

                    // A known name reuses its existing entry, so the fields set below overwrite
                    // that entry's earlier values.
                    for (int i = 0; i < newLizards.Count; i++)
                    {
                        if (filename == newLizards[i].name)
                        {
                            liz = newLizards[i];
                            alreadyFound = true;
                            break;
                        }
                    }
                    if (!alreadyFound && accepted)
                    {
                        // A breed seen for the first time flags the arena setup for reset. A breed
                        // from a switched-off pack is never added, so it does not count as seen.
                        arenaSetupReset = true;
                    }
                    liz.name = filename;
                    liz.filePath = lizardDirectoryPath;
                    // A breed counts as always unlocked if its folder holds UnlockAll.txt or
                    // Unlock<name>.txt.
                    liz.alwaysUnlocked = File.Exists(lizardDirectoryPath + "/UnlockAll.txt") || File.Exists(lizardDirectoryPath + "/Unlock" + filename + ".txt");
                    liz.active = accepted;
                    // An atlas needs both <name>.png and <name>.txt in the lizard folder.
                    liz.hasAtlas = File.Exists(lizardDirectoryPath + "/" + filename + ".png") && File.Exists(lizardDirectoryPath + "/" + filename + ".txt");
                    if (liz.hasAtlas)
                    {
                        CustomAtlases.FetchAtlas(lizardDirectoryPath, filename);
                    }
                    // A known entry stays in the list even when its pack is now off; only its
                    // active flag changes.
                    if (accepted && !alreadyFound)
                    {
                        newLizards.Add(liz);
                    }
                }
            }
        }

        // The enumsAdded flag keeps each name declared once, even across repeated calls.
        for (int i = 0; i < newLizards.Count; i++)
        {
            if (!newLizards[i].enumsAdded)
            {
                EnumExtender.AddDeclaration(typeof(CreatureTemplate.Type), newLizards[i].name);
                EnumExtender.AddDeclaration(typeof(MultiplayerUnlocks.SandboxUnlockID), newLizards[i].name);
                newLizards[i].enumsAdded = true;
            }
        }

        // After the enums are extended again, the loops below can find the new names among
        // Enum.GetValues.
        EnumExtender.ExtendEnumsAgain();


        // Matching is by exact name text. An entry whose name finds no value keeps its previous or
        // default type.
        foreach (CreatureTemplate.Type value in Enum.GetValues(typeof(CreatureTemplate.Type)))
        {
            for (int i = 0; i < newLizards.Count; i++)
            {
                if (value.ToString() == newLizards[i].name)
                {
                    newLizards[i].type = value;
                }
            }
        }



        foreach (MultiplayerUnlocks.SandboxUnlockID value in Enum.GetValues(typeof(MultiplayerUnlocks.SandboxUnlockID)))
        {
            for (int i = 0; i < newLizards.Count; i++)
            {
                if (value.ToString() == newLizards[i].name)
                {
                    newLizards[i].unlockID = value;

                    // Sandbox registration needs the sandbox core and an active entry. The
                    // Contains check keeps each ID to one entry in creatures and one kill score of
                    // 1.
                    if (LizardCustomizer.hasSandboxCore)
                    {
                        if (newLizards[i].active)
                        {
                            if (!SandboxUnlockCore.Main.creatures.Contains(newLizards[i].unlockID))
                            {
                                SandboxUnlockCore.Main.creatures.Add(newLizards[i].unlockID);
                                SandboxUnlockCore.Main.killScores.Add(newLizards[i].unlockID, 1);
                            }
                        }
                    }
                }
            }
        }


        // Starts from a copy of the current templates, so existing creatures are carried into the
        // rebuilt array.
        var newLizTemplates = new List<CreatureTemplate>();
        newLizTemplates.AddRange(StaticWorld.creatureTemplates);

        // Takes the ancestor of the PinkLizard template; if none is found it stays null.
        CreatureTemplate pinkAncestor = null;
        foreach (CreatureTemplate template in newLizTemplates)
        {
            if (template.type == CreatureTemplate.Type.PinkLizard)
            {
                pinkAncestor = template.ancestor;
            }
        }


        for (int i = 0; i < newLizards.Count; i++)
        {
            // This call goes through the BreedTemplate hook, which builds the template from the
            // pink lizard. Null blue and green templates are passed in.
            newLizTemplates.Add(LizardBreeds.BreedTemplate(newLizards[i].type, pinkAncestor, null, null, null));
            newLizTemplates[newLizTemplates.Count - 1].name = newLizards[i].name;
        }

        // The array is sized to the extended enum's value count; the placement loop below can
        // still grow it.
        var arrayLength = Enum.GetValues(typeof(CreatureTemplate.Type)).Length;
        StaticWorld.creatureTemplates = new CreatureTemplate[arrayLength];

        #region CreatureTypesFromHell

        // Each template goes to the index equal to its type. Later templates overwrite earlier
        // ones at the same index, so the new lizards, added last, take precedence. Type -1 is
        // skipped.
        foreach (var modCreature in newLizTemplates)
        {
            var type = (int)modCreature.type;
            if (type == -1) continue;

            // Grows the array when a type index is past its end, e.g. index 40 in a 35-slot array
            // gives 41 slots.
            if (StaticWorld.creatureTemplates.Length <= type)
                Array.Resize(ref StaticWorld.creatureTemplates, type + 1);
            StaticWorld.creatureTemplates[type] = modCreature;
        }

        // Empty slots get a blank template that ignores everything, so every index holds a
        // template.
        for (int crit = 0; crit < StaticWorld.creatureTemplates.Length; crit++)
        {
            var creature = StaticWorld.creatureTemplates[crit];
            if (creature == null)
                creature = StaticWorld.creatureTemplates[crit] =
                    new CreatureTemplate((CreatureTemplate.Type)crit, null, new List<TileTypeResistance>(),
                    new List<TileConnectionResistance>(), new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Ignores, 0f));

            int len = creature.relationships.Length;
            // Shorter relationship arrays are padded with a copy of entry 0 to the templates
            // array's length. This keeps lookups with a new type index in range.
            if (len < StaticWorld.creatureTemplates.Length)
            {
                Array.Resize(ref creature.relationships, StaticWorld.creatureTemplates.Length);

                // For example, with 30 relationships and 35 templates, indices 30 to 34 all
                // receive entry 0.
                for (var i = len; i < StaticWorld.creatureTemplates.Length; i++)
                    creature.relationships[i] = creature.relationships[0];
            }
        }

        // Logs one line per slot, such as "5: PinkLizard, 35 relationships", or NULL when there is
        // no relationships array.
        for (int i = 0; i < StaticWorld.creatureTemplates.Length; i++)
        {
            var slotType = StaticWorld.creatureTemplates[i].type;
            Debug.Log($"{i}: {slotType}, {StaticWorld.creatureTemplates[i].relationships?.Length.ToString() ?? "NULL"} relationships");
        }
        #endregion
    }
}
