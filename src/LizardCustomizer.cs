/*
 * A Partiality mod that reads each lizard creature template's settings into editable configs and
 * writes them back into the game's templates. OnEnable fills the option lists that DataManager
 * exposes to the config UI, installs hooks on game start, update, the main menu constructor and
 * creature icon colour, then applies the NewLizards, Sandbox and LizardHooks hooks. A short
 * countdown in the update hook, and every main menu build when Enum Extender is loaded, calls
 * SetUpLizardTemplates. That method rebuilds the DataManager arrays, which share one index per
 * lizard, from StaticWorld, then calls RebreedLizards to write each config back into its template.
 * configged must be filled before RebreedLizards reads it.
 */
using System;

using System.Collections.Generic;

using System.Security.Permissions;
using MonoMod.RuntimeDetour;
using UnityEngine;

using Menu;



#pragma warning disable CS0618 // Type or member is obsolete
[assembly: SecurityPermission(SecurityAction.RequestMinimum, SkipVerification = true)]

namespace LizardCustomizer
{
    /// <summary>
    /// Mod entry class. The constructor stores the instance in the static field mod and arms the
    /// holdTime countdown that later triggers the first template setup.
    /// </summary>
    public class LizardCustomizer : Partiality.Modloader.PartialityMod
    {

        /// <summary>
        /// Also passed to the mod's Version in the constructor.
        /// </summary>
        public static string version = "V2";

        /// <summary>
        /// Both flags are recomputed by TestForOtherMods. hasEnumExtender decides whether
        /// NewLizards hooks are applied and whether new lizards are created and set up from the
        /// main menu.
        /// </summary>
        public static bool hasEnumExtender;
        public static bool hasSandboxCore;

        /// <summary>
        /// Set in the constructor, so it holds the most recently constructed instance.
        /// </summary>
        public static LizardCustomizer mod;
        public static List<AddOnLC> addOns = new List<AddOnLC>();
        /// <summary>
        /// Countdown of update calls before the first template setup. It starts at 12, and each
        /// RainWorld_Update lowers it by one. On the eleventh update it reaches 1, is set to 0 and
        /// SetUpLizardTemplates runs once. After that, a value of 0 keeps the countdown idle.
        /// </summary>
        public static int holdTime;

        public LizardCustomizer()
        {
            this.ModID = "LizardCustomizer";
            this.Version = LizardCustomizer.version;
            this.author = "ModAuthorOne&ModAuthorTwo";

            mod=this;
            LizardCustomizer.holdTime = 12;
        }
        
        /// <summary>
        /// Builds the fixed choice lists used by the options UI before any hook is installed. Each
        /// ListItem pairs a display name with a number. The numbers are not always list positions:
        /// the skin list has no 1, and movement starts at 1.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();

            DataManager.tongueTypeList = new List<OptionalUI.ListItem>();
            DataManager.tongueTypeList.Add(new OptionalUI.ListItem("NoTongue", 0));
            DataManager.tongueTypeList.Add(new OptionalUI.ListItem("CyanTongue", 1));
            DataManager.tongueTypeList.Add(new OptionalUI.ListItem("AxolotlTongue", 2));
            DataManager.tongueTypeList.Add(new OptionalUI.ListItem("BlueTongue", 3));
            DataManager.tongueTypeList.Add(new OptionalUI.ListItem("WhiteTongue", 4));

            DataManager.skinTypeList = new List<OptionalUI.ListItem>();
            DataManager.skinTypeList.Add(new OptionalUI.ListItem("NormalSkin", 0));
            DataManager.skinTypeList.Add(new OptionalUI.ListItem("AxolotlSkin", 2));
            DataManager.skinTypeList.Add(new OptionalUI.ListItem("LeapSkin", 3));
            DataManager.skinTypeList.Add(new OptionalUI.ListItem("MoleSkin", 4));
            DataManager.skinTypeList.Add(new OptionalUI.ListItem("HeadSkin", 5));
            DataManager.skinTypeList.Add(new OptionalUI.ListItem("ColorSkin", 6));
            
            DataManager.movementTypeList = new List<OptionalUI.ListItem>();
            DataManager.movementTypeList.Add(new OptionalUI.ListItem("Floor", 1));
            DataManager.movementTypeList.Add(new OptionalUI.ListItem("Corridor", 2));
            DataManager.movementTypeList.Add(new OptionalUI.ListItem("Climb", 3));
            DataManager.movementTypeList.Add(new OptionalUI.ListItem("Wall", 4));
            DataManager.movementTypeList.Add(new OptionalUI.ListItem("Ceiling", 5));

            DataManager.cosmeticsList = new List<OptionalUI.ListItem>();
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("AxolotlGills", 0));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("BumpHawk", 1));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("LongHeadScales", 2));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("LongShoulderScales", 3));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("ShortBodyScales", 4));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("SpineSpikes", 5));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("TailFin", 6));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("TailGeckoScales", 7));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("TailTuft", 8));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("Whiskers", 9));
            DataManager.cosmeticsList.Add(new OptionalUI.ListItem("WingScales", 10));

            DataManager.voiceList = new List<OptionalUI.ListItem>();
            DataManager.voiceList.Add(new OptionalUI.ListItem("None", 0));
            DataManager.voiceList.Add(new OptionalUI.ListItem("Pink", 1));
            DataManager.voiceList.Add(new OptionalUI.ListItem("Green", 2));
            DataManager.voiceList.Add(new OptionalUI.ListItem("Blue", 3));

            DataManager.relationshipTypeList = new List<OptionalUI.ListItem>();
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("DoesntTrack", 0));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("Ignores", 1));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("Eats", 2));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("Afraid", 3));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("StayOutOfWay", 4));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("AgressiveRival", 5));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("Attacks", 6));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("Uncomfortable", 7));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("Antagonizes", 8));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("PlaysWith", 9));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("SocialDependent", 10));
            DataManager.relationshipTypeList.Add(new OptionalUI.ListItem("Pack", 11));

            
            DataManager.GetAllPacks();

            // Each handler receives orig and calls it, so the game's own method still runs inside
            // every hook.
            On.RainWorld.Start += RainWorld_Start;
            On.RainWorld.Update += RainWorld_Update;
            On.CreatureSymbol.ColorOfCreature += DSSSpriteColor;
            On.Menu.MainMenu.ctor += MainMenuCtor;

            // The other mods are detected here already, so that the NewLizards hooks are applied
            // when Enum Extender is loaded. The Start hook detects them again at game start.
            TestForOtherMods();
            if (hasEnumExtender) { NewLizards.ApplyHooks(); }
            Sandbox.Apply();
            LizardHooks.Apply();

        }

        /// <summary>
        /// Clears both flags first, so a mod that is no longer loaded stops counting. It then sets
        /// each flag if any loaded mod's ModID equals the exact string. It runs in OnEnable and
        /// again in RainWorld_Start.
        /// </summary>
        public static void TestForOtherMods()
        {
            hasEnumExtender = false;
            hasSandboxCore = false;
            foreach (Partiality.Modloader.PartialityMod mod in Partiality.PartialityManager.Instance.modManager.loadedMods)
            {
                if (mod.ModID == "Enum Extender")
                {
                    hasEnumExtender = true;
                }
                if (mod.ModID == "Custom Sandbox Core")
                {
                    hasSandboxCore = true;
                }
            }
        }

        /// <summary>
        /// When NewLizards has raised arenaSetupReset, the manager's arena setup is dropped before
        /// the menu is built and the flag is lowered, so this happens once per request. After the
        /// menu is built, templates are set up and rebred again when Enum Extender is present, so
        /// each main menu build reapplies the configs.
        /// </summary>
        private void MainMenuCtor(On.Menu.MainMenu.orig_ctor orig, MainMenu self, ProcessManager manager, bool showRegionSpecificBkg)
        {
            if (NewLizards.arenaSetupReset)
            {
                manager.arenaSetup = null;
                NewLizards.arenaSetupReset = false;
            }
            orig.Invoke(self, manager,showRegionSpecificBkg);
            if (hasEnumExtender)
            {
                SetUpLizardTemplates();
            }
        }

        /// <summary>
        /// Gives icons of lizard-derived creatures the standardColor from their template's
        /// LizardBreedParams. Because RebreedLizards replaces breedParameters, an edited colour
        /// shows on icons. Types that match no template descending from LizardTemplate fall through
        /// to the game's own colour.
        /// </summary>
        private static UnityEngine.Color DSSSpriteColor(On.CreatureSymbol.orig_ColorOfCreature orig, IconSymbol.IconSymbolData iconData)
        {
            for (int i = 0; i < StaticWorld.creatureTemplates.Length; i++)
            {
                // The first template with this type that descends from LizardTemplate decides the
                // result. Its colour is then read through GetCreatureTemplate for the same type.
                if (StaticWorld.creatureTemplates[i].type == iconData.critType && StaticWorld.creatureTemplates[i].ancestor != null && StaticWorld.creatureTemplates[i].ancestor.type == CreatureTemplate.Type.LizardTemplate)
                {
                    return (StaticWorld.GetCreatureTemplate(iconData.critType).breedParameters as LizardBreedParams).standardColor;
                }
            }
            return orig.Invoke(iconData);
        }

        /// <summary>
        /// Repeats mod detection at game start and, before the game's Start runs, gives typeList a
        /// single PinkLizard entry. That entry stays until SetUpLizardTemplates rebuilds the list
        /// from the real templates.
        /// </summary>
        private void RainWorld_Start(On.RainWorld.orig_Start orig, RainWorld self)
        {
            TestForOtherMods();


            DataManager.typeList = new List<OptionalUI.ListItem>();
            DataManager.typeList.Add(new OptionalUI.ListItem("PinkLizard", 0));
            orig.Invoke(self);
        }

        /// <summary>
        /// The game's update runs first, and then the holdTime countdown is advanced.
        /// </summary>
        private void RainWorld_Update(On.RainWorld.orig_Update orig, RainWorld self)
        {
            orig.Invoke(self);
            if (holdTime != 0)
            {
                holdTime--;
                if(holdTime==1)
                {
                    holdTime = 0;
                    SetUpLizardTemplates();
                }
            }
  
        }

        /// <summary>
        /// Rebuilds the per-lizard DataManager arrays and then rebreeds every lizard template. One
        /// index, called place here, is shared by typeList values, templates, defaultConfig and
        /// configged for the same lizard. Defaults come from NewLizards files, an earlier setup, or
        /// the breed parameters. The working config comes from a saved file when one exists.
        /// </summary>
        public static void SetUpLizardTemplates()
        {
           
            // Runs before the count below, which reads StaticWorld.creatureTemplates afresh.
            if (hasEnumExtender) { NewLizards.CreateNewLizards(); }
            
            // This first pass only sizes the arrays. The second pass uses the same ancestor test,
            // so place never passes the length: with 10 lizard-derived templates, the arrays have
            // length 10 and place runs from 0 to 9.
            int numberOfLizards = 0;
            for (int i = 0; i < StaticWorld.creatureTemplates.Length; i++)
            {
                if (StaticWorld.creatureTemplates[i].ancestor != null && StaticWorld.creatureTemplates[i].ancestor.type == CreatureTemplate.Type.LizardTemplate)
                {
                    numberOfLizards++;
                }
            }

            DataManager.typeList = new List<OptionalUI.ListItem>();
            // The defaults of an earlier setup are kept, since the templates have been rebred
            // with the player's edits since then.
            DataManager.LizardConfig[] earlierDefaults = DataManager.defaultConfig ?? new DataManager.LizardConfig[0];
            // New arrays replace the old ones, so every entry is filled again below.
            DataManager.defaultConfig = new DataManager.LizardConfig[numberOfLizards];
            DataManager.templates = new CreatureTemplate[numberOfLizards];
            DataManager.configged = new DataManager.LizardConfig[numberOfLizards];

            int place = 0;
            for (int i = 0; i < StaticWorld.creatureTemplates.Length; i++)
            {
                if (StaticWorld.creatureTemplates[i].ancestor != null && StaticWorld.creatureTemplates[i].ancestor.type == CreatureTemplate.Type.LizardTemplate)
                {

                    // The pink, blue and green templates are kept apart. RebreedLizards uses
                    // blueTemplate as the pre-baked pathing source for lizards whose config has
                    // leap set.
                    if (StaticWorld.creatureTemplates[i].type == CreatureTemplate.Type.PinkLizard)
                    {
                        DataManager.pinkTemplate = StaticWorld.creatureTemplates[i];
                    }
                    else if (StaticWorld.creatureTemplates[i].type == CreatureTemplate.Type.BlueLizard)
                    {
                        DataManager.blueTemplate = StaticWorld.creatureTemplates[i];
                    }
                    else if (StaticWorld.creatureTemplates[i].type == CreatureTemplate.Type.GreenLizard)
                    {
                        DataManager.greenTemplate = StaticWorld.creatureTemplates[i];
                    }
                    // The item's number is place, so a value picked from typeList indexes
                    // templates, defaultConfig and configged directly.
                    DataManager.typeList.Add(new OptionalUI.ListItem(StaticWorld.creatureTemplates[i].type.ToString(), place));
                    DataManager.templates[place] = StaticWorld.creatureTemplates[i];
                    bool builtInLizard = true;

                    // Lizards added through NewLizards take their defaults from their own file
                    // path, and their atlas flag is carried over. Every other lizard keeps the
                    // defaults an earlier setup read, or takes them from the game's breed
                    // parameters at the setup that first finds it.
                    for (int j = 0; j < NewLizards.newLizards.Count; j++)
                    {
                        if(NewLizards.newLizards[j].name == StaticWorld.creatureTemplates[i].type.ToString())
                        {
                            DataManager.defaultConfig[place] = DataManager.LoadLizardConfig(NewLizards.newLizards[j].name, NewLizards.newLizards[j].filePath + "/");
                            DataManager.defaultConfig[place].hasAtlas = NewLizards.newLizards[j].hasAtlas;
                            builtInLizard = false;
                            break;
                        }
                    }
                    if (builtInLizard)
                    {
                        // Array.Find returns null when no earlier default has this template name.
                        // In that case, ConfigFromParams builds the default from the template's
                        // current breed parameters.
                        DataManager.defaultConfig[place] = Array.Find(earlierDefaults, c => c.templateName == StaticWorld.creatureTemplates[i].type.ToString())
                            ?? DataManager.ConfigFromParams(StaticWorld.creatureTemplates[i].breedParameters as LizardBreedParams,StaticWorld.creatureTemplates[i]);
                    }
                    place++;
                }
            }

            // Second pass: for each lizard, saves defaults where needed and chooses the working
            // config that RebreedLizards will apply.
            for (int i = 0; i < DataManager.templates.Length; i++)
            {
                string type = DataManager.templates[i].type.ToString();
                
                bool builtInLizard = true;

                for (int j = 0; j < NewLizards.newLizards.Count; j++)
                {
                    if(NewLizards.newLizards[j].name == DataManager.templates[i].type.ToString())
                    {
                        builtInLizard = false;
                        break;
                    }
                }
                // Defaults for lizards not added through NewLizards are written to the
                // DefaultLizards folder on every setup. They therefore always match the game's
                // parameters as the first setup that found the type read them.
                if(builtInLizard)
                {
                    DataManager.SaveLizardConfig(type, DataManager.defaultConfig[i], RWCustom.Custom.RootFolderDirectory() + "/ModConfigs/LizardCustomizer/DefaultLizards/",true);
                }
                // If SaveExists reports no saved config for this type, the default is saved with
                // the same arguments, and configged is built here. Otherwise the saved config is
                // loaded.
                if (!DataManager.SaveExists(type,""))
                {
                    
                    DataManager.SaveLizardConfig(type, DataManager.defaultConfig[i], "", true);
                    if(builtInLizard)
                    {
                        // Built-in lizards get a config built again from the template's current
                        // breed parameters, not the defaultConfig[i] object just saved.
                        DataManager.configged[i] = DataManager.ConfigFromParams(DataManager.templates[i].breedParameters as LizardBreedParams, DataManager.templates[i]);
                    }
                    else
                    {
                        for (int j = 0; j < NewLizards.newLizards.Count; j++)
                        {
                            if (NewLizards.newLizards[j].name == DataManager.templates[i].type.ToString())
                            {
                                // A lizard added through NewLizards reloads its config from its
                                // own file path. If no NewLizards entry matches, configged[i] is
                                // left unset.
                                DataManager.configged[i] = DataManager.LoadLizardConfig(NewLizards.newLizards[j].name, NewLizards.newLizards[j].filePath + "/");
                                break;
                            }
                        }

                    }
                }
                else
                {
                    DataManager.configged[i] = DataManager.LoadLizardConfig(type, "");
                }

            }
            // Applies the configs gathered above. It must come after configged is filled.
            RebreedLizards();
        }

        /// <summary>
        /// Writes each lizard's config back into its template: breed parameters, resistances,
        /// pathing, water behaviour and relationships in both directions. The config row is found
        /// through DataManager.IndexOfType for the template's type.
        /// </summary>
        public static void RebreedLizards()
        {
            for (int i = 0; i < StaticWorld.creatureTemplates.Length; i++)
            {
                if (StaticWorld.creatureTemplates[i].ancestor != null && StaticWorld.creatureTemplates[i].ancestor.type == CreatureTemplate.Type.LizardTemplate)
                {

                    int j = DataManager.IndexOfType(StaticWorld.creatureTemplates[i].type);
                    LizardBreedParams newParam =  DataManager.ParamsFromConfig(DataManager.configged[j],StaticWorld.creatureTemplates[i]);
                    

                    StaticWorld.creatureTemplates[i].breedParameters = newParam;
                    // Both resistances are derived from toughness. For example, a toughness of 1.5
                    // gives a damage resistance of 3 and a stun resistance of 1.5.
                    StaticWorld.creatureTemplates[i].baseDamageResistance = newParam.toughness * 2f;
                    StaticWorld.creatureTemplates[i].baseStunResistance = newParam.toughness;
                    // Only a true leap or swim flag changes the template. A false flag leaves the
                    // pathing and water settings as they already are.
                    if(DataManager.configged[j].leap)
                    {
                        StaticWorld.creatureTemplates[i].doPreBakedPathing = false;
                        StaticWorld.creatureTemplates[i].preBakedPathingAncestor = DataManager.blueTemplate;
                    }
                    if(DataManager.configged[j].swim)
                    {
                        StaticWorld.creatureTemplates[i].waterRelationship = CreatureTemplate.WaterRelationship.SwimOrSurface;
                    }

                    // A config with fewer relationship rows than the template has relationships is
                    // grown to StaticWorld.creatureTemplates.Length rows. Existing rows are copied
                    // into the new arrays. Each new slot then takes the first template, from index
                    // 45 on, whose type name is not yet listed, together with the current
                    // relationships in both directions. For example, with 50 rows and 52
                    // templates, slots 50 and 51 receive the first two unlisted types. A slot that
                    // finds no unlisted type stays null or zero.
                    if (DataManager.configged[j].relationshipWithType.Length < StaticWorld.creatureTemplates[i].relationships.Length)
                    {
                        string[] holderWithType = new string[StaticWorld.creatureTemplates.Length];
                        int[] holderMeToItType = new int[StaticWorld.creatureTemplates.Length];
                        float[] holderMeToItIntensity = new float[StaticWorld.creatureTemplates.Length];
                        int[] holderItToMeType = new int[StaticWorld.creatureTemplates.Length];
                        float[] holderItToMeIntensity = new float[StaticWorld.creatureTemplates.Length];

                        for (int k = 0; k < DataManager.configged[j].relationshipWithType.Length; k++)
                        {
                            holderWithType[k] = DataManager.configged[j].relationshipWithType[k];
                            holderMeToItType[k] = DataManager.configged[j].relationshipMeToItType[k];
                            holderMeToItIntensity[k] = DataManager.configged[j].relationshipMeToItIntensity[k];
                            holderItToMeType[k] = DataManager.configged[j].relationshipItToMeType[k];
                            holderItToMeIntensity[k] = DataManager.configged[j].relationshipItToMeIntensity[k];
                        }
                        for (int k = (DataManager.configged[j].relationshipWithType.Length); k < StaticWorld.creatureTemplates.Length; k++)
                        {
                            for (int nx = 45; nx < StaticWorld.creatureTemplates.Length; nx++)
                            {
                                bool alreadytyped = false;
                                // Scans every holder slot, including empty ones, so a type is
                                // never added twice.
                                for (int n = 0; n < holderWithType.Length; n++)
                                {
                                    if (holderWithType[n] == StaticWorld.creatureTemplates[nx].type.ToString())
                                    {
                                        alreadytyped = true;
                                        break;
                                    }
                                }
                                if (!alreadytyped)
                                {
                                    holderWithType[k] = StaticWorld.creatureTemplates[nx].type.ToString();
                                    // The four values read here are the game's current
                                    // relationships: this lizard toward nx, and nx toward this
                                    // lizard. Writing them back below leaves those creatures'
                                    // relationships unchanged.
                                    holderMeToItType[k] = (int)StaticWorld.creatureTemplates[i].relationships[nx].type;
                                    holderMeToItIntensity[k] = StaticWorld.creatureTemplates[i].relationships[nx].intensity;
                                    holderItToMeType[k] = (int)StaticWorld.creatureTemplates[nx].relationships[i].type;
                                    holderItToMeIntensity[k] = StaticWorld.creatureTemplates[nx].relationships[i].intensity;
                                    break;
                                }
                            }
                        }
                        // The grown arrays replace the config's own, so the write-back loop below
                        // and any later use of configged[j] see all rows.
                        DataManager.configged[j].relationshipWithType = holderWithType;
                        DataManager.configged[j].relationshipMeToItType = holderMeToItType;
                        DataManager.configged[j].relationshipMeToItIntensity = holderMeToItIntensity;
                        DataManager.configged[j].relationshipItToMeType = holderItToMeType;
                        DataManager.configged[j].relationshipItToMeIntensity = holderItToMeIntensity;
                    }

                    // Each named row is written back into the game on both sides: this lizard's view of
                    // the other creature, and the other creature's view of this lizard. Rows whose name
                    // matches no template are skipped.
                    for (int k = 0; k < DataManager.configged[j].relationshipWithType.Length; k++)
                    {
                        for (int nx = 0; nx < StaticWorld.creatureTemplates.Length; nx++)
                        {
                            if (StaticWorld.creatureTemplates[nx].type.ToString() == DataManager.configged[j].relationshipWithType[k])
                            {
                                // The stored integers are cast back to Relationship.Type. Only the
                                // first template whose name matches is written, because of the
                                // break below.
                                StaticWorld.creatureTemplates[i].relationships[nx] = new CreatureTemplate.Relationship((CreatureTemplate.Relationship.Type)DataManager.configged[j].relationshipMeToItType[k], DataManager.configged[j].relationshipMeToItIntensity[k]);
                                StaticWorld.creatureTemplates[nx].relationships[i] = new CreatureTemplate.Relationship((CreatureTemplate.Relationship.Type)DataManager.configged[j].relationshipItToMeType[k], DataManager.configged[j].relationshipItToMeIntensity[k]);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new LizardCustomizerOI each time it is called.
        /// </summary>
        public static OptionalUI.OptionInterface LoadOI()
        {
            return new LizardCustomizerOI();
        }

    }
}
