/*
 * Hooks sandbox lookups so that the entries in NewLizards.newLizards get unlock IDs, icons,
 * colours and unlock status. Each hook scans that list, and the first entry matching the given
 * creature type or unlock ID decides the result. Any value matching no entry falls through to the
 * original game method.
 */
using UnityEngine;

namespace LizardCustomizer
{
    public class Sandbox
    {
        public static void Apply()
        {
            On.MultiplayerUnlocks.SandboxUnlockForSymbolData += SandboxUnlockForSymbolData;
            On.MultiplayerUnlocks.SymbolDataForSandboxUnlock += SandboxIcon;
            On.CreatureSymbol.ColorOfCreature += SpriteColor;
            On.CreatureSymbol.SpriteNameOfCreature += SpriteName;
            On.MultiplayerUnlocks.SandboxItemUnlocked += Unlock;
        }

        /// <summary>
        /// An entry forces the unlock only when its ID matches and alwaysUnlocked is set; the
        /// original check runs only when no entry forced it.
        /// </summary>
        static bool Unlock(On.MultiplayerUnlocks.orig_SandboxItemUnlocked orig, MultiplayerUnlocks self, MultiplayerUnlocks.SandboxUnlockID unlock)
        {
            bool unlocked = false;
            for (int i = 0; i < NewLizards.newLizards.Count; i++)
            {
                unlocked = unlocked || (unlock == NewLizards.newLizards[i].unlockID && NewLizards.newLizards[i].alwaysUnlocked);
            }
            return (unlocked || orig(self, unlock));
        }

        /// <summary>
        /// Maps a custom creature type to its unlock ID, the reverse of SandboxIcon below, so both
        /// lookup directions agree.
        /// </summary>
        static MultiplayerUnlocks.SandboxUnlockID SandboxUnlockForSymbolData(On.MultiplayerUnlocks.orig_SandboxUnlockForSymbolData orig, IconSymbol.IconSymbolData data)
        {
            for (int i = 0; i < NewLizards.newLizards.Count; i++)
            {
                if (data.critType == NewLizards.newLizards[i].type)
                {
                    return NewLizards.newLizards[i].unlockID;
                }
            }
            return orig(data);
        }

        static IconSymbol.IconSymbolData SandboxIcon(On.MultiplayerUnlocks.orig_SymbolDataForSandboxUnlock orig, MultiplayerUnlocks.SandboxUnlockID unlockID)
        {
            for (int i = 0; i < NewLizards.newLizards.Count; i++)
            {
                if (unlockID == NewLizards.newLizards[i].unlockID)
                {
                    // Builds creature icon data for the matched type, with its extra value set to
                    // 0.
                    return new IconSymbol.IconSymbolData(NewLizards.newLizards[i].type, global::AbstractPhysicalObject.AbstractObjectType.Creature, 0);
                }
            }
            return orig(unlockID);
        }

        static Color SpriteColor(On.CreatureSymbol.orig_ColorOfCreature orig, IconSymbol.IconSymbolData iconData)
        {
            for (int i = 0; i < NewLizards.newLizards.Count; i++)
            {
                if (iconData.critType == NewLizards.newLizards[i].type)
                {
                    // Takes the standard colour from the lizard breed parameters of the creature
                    // template, so the icon uses the lizard's configured colour.
                    return (StaticWorld.GetCreatureTemplate(iconData.critType).breedParameters as LizardBreedParams).standardColor;
                }
            }
            return orig(iconData);
        }

        static string SpriteName(On.CreatureSymbol.orig_SpriteNameOfCreature orig, IconSymbol.IconSymbolData iconData)
        {
            for (int i = 0; i < NewLizards.newLizards.Count; i++)
            {
                if (iconData.critType == NewLizards.newLizards[i].type)
                {
                    // Entries with their own atlas use a sprite named "LC" plus the entry name
                    // plus "Icon", so a name N gives LCNIcon; other entries reuse the standard
                    // lizard kill icon.
                    if (NewLizards.newLizards[i].hasAtlas)
                    {
                        return "LC" + NewLizards.newLizards[i].name + "Icon";
                    }
                    else
                    {
                        return "Kill_Standard_Lizard";
                    }
                }
            }
            return orig(iconData);
        }
    }
}
