// Stand-in for the game's generated hook assembly (the On.* events).
// Every hooked method follows one pattern: orig_M and hook_M delegates and an event M. Adding a hook
// wraps the chain, so the newest hook runs first and its orig reaches the previous one; the innermost
// link is the stand-in's own body (orig_M on the game class), and the game class calls run_M.

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_Start(global::RainWorld self);
        public delegate void hook_Start(orig_Start orig, global::RainWorld self);
        internal static orig_Start run_Start = (self) => self.orig_Start();
        public static event hook_Start Start
        {
            add { orig_Start inner = run_Start; run_Start = (self) => value(inner, self); }
            // Taking a hook off with -= throws in this stub, unlike MonoMod's generated On events,
            // where -= removes the hook again; every remove in this file does the same, so a hook
            // once added stays in the chain for the rest of the session.
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_Update(global::RainWorld self);
        public delegate void hook_Update(orig_Update orig, global::RainWorld self);
        internal static orig_Update run_Update = (self) => self.orig_Update();
        public static event hook_Update Update
        {
            add { orig_Update inner = run_Update; run_Update = (self) => value(inner, self); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On.Menu
{
    public static class MainMenu
    {
        public delegate void orig_ctor(global::Menu.MainMenu self, global::ProcessManager manager, bool showRegionSpecificBkg);
        public delegate void hook_ctor(orig_ctor orig, global::Menu.MainMenu self, global::ProcessManager manager, bool showRegionSpecificBkg);
        internal static orig_ctor run_ctor = (self, manager, showRegionSpecificBkg) => self.orig_ctor(manager, showRegionSpecificBkg);
        public static event hook_ctor ctor
        {
            add { orig_ctor inner = run_ctor; run_ctor = (self, manager, showRegionSpecificBkg) => value(inner, self, manager, showRegionSpecificBkg); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
    public static class MultiplayerMenu
    {
        public delegate void orig_ctor(global::Menu.MultiplayerMenu self, global::ProcessManager manager);
        public delegate void hook_ctor(orig_ctor orig, global::Menu.MultiplayerMenu self, global::ProcessManager manager);
        internal static orig_ctor run_ctor = (self, manager) => self.orig_ctor(manager);
        public static event hook_ctor ctor
        {
            add { orig_ctor inner = run_ctor; run_ctor = (self, manager) => value(inner, self, manager); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class CreatureSymbol
    {
        public delegate global::UnityEngine.Color orig_ColorOfCreature(global::IconSymbol.IconSymbolData iconData);
        public delegate global::UnityEngine.Color hook_ColorOfCreature(orig_ColorOfCreature orig, global::IconSymbol.IconSymbolData iconData);
        internal static orig_ColorOfCreature run_ColorOfCreature = (iconData) => global::CreatureSymbol.orig_ColorOfCreature(iconData);
        public static event hook_ColorOfCreature ColorOfCreature
        {
            add { orig_ColorOfCreature inner = run_ColorOfCreature; run_ColorOfCreature = (iconData) => value(inner, iconData); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate string orig_SpriteNameOfCreature(global::IconSymbol.IconSymbolData iconData);
        public delegate string hook_SpriteNameOfCreature(orig_SpriteNameOfCreature orig, global::IconSymbol.IconSymbolData iconData);
        internal static orig_SpriteNameOfCreature run_SpriteNameOfCreature = (iconData) => global::CreatureSymbol.orig_SpriteNameOfCreature(iconData);
        public static event hook_SpriteNameOfCreature SpriteNameOfCreature
        {
            add { orig_SpriteNameOfCreature inner = run_SpriteNameOfCreature; run_SpriteNameOfCreature = (iconData) => value(inner, iconData); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class LizardBreeds
    {
        public delegate global::CreatureTemplate orig_BreedTemplate(global::CreatureTemplate.Type type, global::CreatureTemplate lizardAncestor, global::CreatureTemplate pinkTemplate, global::CreatureTemplate blueTemplate, global::CreatureTemplate greenTemplate);
        public delegate global::CreatureTemplate hook_BreedTemplate(orig_BreedTemplate orig, global::CreatureTemplate.Type type, global::CreatureTemplate lizardAncestor, global::CreatureTemplate pinkTemplate, global::CreatureTemplate blueTemplate, global::CreatureTemplate greenTemplate);
        internal static orig_BreedTemplate run_BreedTemplate = (type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate) => global::LizardBreeds.orig_BreedTemplate(type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate);
        public static event hook_BreedTemplate BreedTemplate
        {
            add { orig_BreedTemplate inner = run_BreedTemplate; run_BreedTemplate = (type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate) => value(inner, type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class MultiplayerUnlocks
    {
        public delegate global::MultiplayerUnlocks.SandboxUnlockID orig_SandboxUnlockForSymbolData(global::IconSymbol.IconSymbolData data);
        public delegate global::MultiplayerUnlocks.SandboxUnlockID hook_SandboxUnlockForSymbolData(orig_SandboxUnlockForSymbolData orig, global::IconSymbol.IconSymbolData data);
        internal static orig_SandboxUnlockForSymbolData run_SandboxUnlockForSymbolData = (data) => global::MultiplayerUnlocks.orig_SandboxUnlockForSymbolData(data);
        public static event hook_SandboxUnlockForSymbolData SandboxUnlockForSymbolData
        {
            add { orig_SandboxUnlockForSymbolData inner = run_SandboxUnlockForSymbolData; run_SandboxUnlockForSymbolData = (data) => value(inner, data); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate global::IconSymbol.IconSymbolData orig_SymbolDataForSandboxUnlock(global::MultiplayerUnlocks.SandboxUnlockID unlockID);
        public delegate global::IconSymbol.IconSymbolData hook_SymbolDataForSandboxUnlock(orig_SymbolDataForSandboxUnlock orig, global::MultiplayerUnlocks.SandboxUnlockID unlockID);
        internal static orig_SymbolDataForSandboxUnlock run_SymbolDataForSandboxUnlock = (unlockID) => global::MultiplayerUnlocks.orig_SymbolDataForSandboxUnlock(unlockID);
        public static event hook_SymbolDataForSandboxUnlock SymbolDataForSandboxUnlock
        {
            add { orig_SymbolDataForSandboxUnlock inner = run_SymbolDataForSandboxUnlock; run_SymbolDataForSandboxUnlock = (unlockID) => value(inner, unlockID); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate bool orig_SandboxItemUnlocked(global::MultiplayerUnlocks self, global::MultiplayerUnlocks.SandboxUnlockID unlockID);
        public delegate bool hook_SandboxItemUnlocked(orig_SandboxItemUnlocked orig, global::MultiplayerUnlocks self, global::MultiplayerUnlocks.SandboxUnlockID unlockID);
        internal static orig_SandboxItemUnlocked run_SandboxItemUnlocked = (self, unlockID) => self.orig_SandboxItemUnlocked(unlockID);
        public static event hook_SandboxItemUnlocked SandboxItemUnlocked
        {
            add { orig_SandboxItemUnlocked inner = run_SandboxItemUnlocked; run_SandboxItemUnlocked = (self, unlockID) => value(inner, self, unlockID); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class CreatureTemplate
    {
        public delegate void orig_ctor(global::CreatureTemplate self, global::CreatureTemplate.Type type, global::CreatureTemplate ancestor, System.Collections.Generic.List<TileTypeResistance> tileResistances, System.Collections.Generic.List<TileConnectionResistance> connectionResistances, global::CreatureTemplate.Relationship defaultRelationship);
        public delegate void hook_ctor(orig_ctor orig, global::CreatureTemplate self, global::CreatureTemplate.Type type, global::CreatureTemplate ancestor, System.Collections.Generic.List<TileTypeResistance> tileResistances, System.Collections.Generic.List<TileConnectionResistance> connectionResistances, global::CreatureTemplate.Relationship defaultRelationship);
        internal static orig_ctor run_ctor = (self, type, ancestor, tileResistances, connectionResistances, defaultRelationship) => self.orig_ctor(type, ancestor, tileResistances, connectionResistances, defaultRelationship);
        public static event hook_ctor ctor
        {
            add { orig_ctor inner = run_ctor; run_ctor = (self, type, ancestor, tileResistances, connectionResistances, defaultRelationship) => value(inner, self, type, ancestor, tileResistances, connectionResistances, defaultRelationship); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class Lizard
    {
        public delegate void orig_ctor(global::Lizard self, global::AbstractCreature abstractCreature, global::World world);
        public delegate void hook_ctor(orig_ctor orig, global::Lizard self, global::AbstractCreature abstractCreature, global::World world);
        internal static orig_ctor run_ctor = (self, abstractCreature, world) => self.orig_ctor(abstractCreature, world);
        public static event hook_ctor ctor
        {
            add { orig_ctor inner = run_ctor; run_ctor = (self, abstractCreature, world) => value(inner, self, abstractCreature, world); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_Update(global::Lizard self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Lizard self, bool eu);
        internal static orig_Update run_Update = (self, eu) => self.orig_Update(eu);
        public static event hook_Update Update
        {
            add { orig_Update inner = run_Update; run_Update = (self, eu) => value(inner, self, eu); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_SwimBehavior(global::Lizard self);
        public delegate void hook_SwimBehavior(orig_SwimBehavior orig, global::Lizard self);
        internal static orig_SwimBehavior run_SwimBehavior = (self) => self.orig_SwimBehavior();
        public static event hook_SwimBehavior SwimBehavior
        {
            add { orig_SwimBehavior inner = run_SwimBehavior; run_SwimBehavior = (self) => value(inner, self); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class LizardLimb
    {
        public delegate void orig_ctor(global::LizardLimb self, global::GraphicsModule owner, global::BodyChunk connectionChunk, int num, float rad, float sfFric, float aFric, float huntSpeed, float quickness, global::LizardLimb otherLimbInPair);
        public delegate void hook_ctor(orig_ctor orig, global::LizardLimb self, global::GraphicsModule owner, global::BodyChunk connectionChunk, int num, float rad, float sfFric, float aFric, float huntSpeed, float quickness, global::LizardLimb otherLimbInPair);
        internal static orig_ctor run_ctor = (self, owner, connectionChunk, num, rad, sfFric, aFric, huntSpeed, quickness, otherLimbInPair) => self.orig_ctor(owner, connectionChunk, num, rad, sfFric, aFric, huntSpeed, quickness, otherLimbInPair);
        public static event hook_ctor ctor
        {
            add { orig_ctor inner = run_ctor; run_ctor = (self, owner, connectionChunk, num, rad, sfFric, aFric, huntSpeed, quickness, otherLimbInPair) => value(inner, self, owner, connectionChunk, num, rad, sfFric, aFric, huntSpeed, quickness, otherLimbInPair); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_Update(global::LizardLimb self);
        public delegate void hook_Update(orig_Update orig, global::LizardLimb self);
        internal static orig_Update run_Update = (self) => self.orig_Update();
        public static event hook_Update Update
        {
            add { orig_Update inner = run_Update; run_Update = (self) => value(inner, self); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class LizardTongue
    {
        public delegate void orig_ctor(global::LizardTongue self, global::Lizard lizard);
        public delegate void hook_ctor(orig_ctor orig, global::LizardTongue self, global::Lizard lizard);
        internal static orig_ctor run_ctor = (self, lizard) => self.orig_ctor(lizard);
        public static event hook_ctor ctor
        {
            add { orig_ctor inner = run_ctor; run_ctor = (self, lizard) => value(inner, self, lizard); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class LizardAI
    {
        public delegate void orig_ctor(global::LizardAI self, global::AbstractCreature creature, global::World world);
        public delegate void hook_ctor(orig_ctor orig, global::LizardAI self, global::AbstractCreature creature, global::World world);
        internal static orig_ctor run_ctor = (self, creature, world) => self.orig_ctor(creature, world);
        public static event hook_ctor ctor
        {
            add { orig_ctor inner = run_ctor; run_ctor = (self, creature, world) => value(inner, self, creature, world); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_Update(global::LizardAI self);
        public delegate void hook_Update(orig_Update orig, global::LizardAI self);
        internal static orig_Update run_Update = (self) => self.orig_Update();
        public static event hook_Update Update
        {
            add { orig_Update inner = run_Update; run_Update = (self) => value(inner, self); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate global::PathCost orig_TravelPreference(global::LizardAI self, global::MovementConnection connection, global::PathCost cost);
        public delegate global::PathCost hook_TravelPreference(orig_TravelPreference orig, global::LizardAI self, global::MovementConnection connection, global::PathCost cost);
        internal static orig_TravelPreference run_TravelPreference = (self, connection, cost) => self.orig_TravelPreference(connection, cost);
        public static event hook_TravelPreference TravelPreference
        {
            add { orig_TravelPreference inner = run_TravelPreference; run_TravelPreference = (self, connection, cost) => value(inner, self, connection, cost); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate float orig_IdleSpotScore(global::LizardAI self, global::WorldCoordinate coord);
        public delegate float hook_IdleSpotScore(orig_IdleSpotScore orig, global::LizardAI self, global::WorldCoordinate coord);
        internal static orig_IdleSpotScore run_IdleSpotScore = (self, coord) => self.orig_IdleSpotScore(coord);
        public static event hook_IdleSpotScore IdleSpotScore
        {
            add { orig_IdleSpotScore inner = run_IdleSpotScore; run_IdleSpotScore = (self, coord) => value(inner, self, coord); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate bool orig_ComfortableIdlePosition(global::LizardAI self);
        public delegate bool hook_ComfortableIdlePosition(orig_ComfortableIdlePosition orig, global::LizardAI self);
        internal static orig_ComfortableIdlePosition run_ComfortableIdlePosition = (self) => self.orig_ComfortableIdlePosition();
        public static event hook_ComfortableIdlePosition ComfortableIdlePosition
        {
            add { orig_ComfortableIdlePosition inner = run_ComfortableIdlePosition; run_ComfortableIdlePosition = (self) => value(inner, self); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public static class LurkTracker
        {
            public delegate float orig_LurkPosScore(global::LizardAI.LurkTracker self, global::WorldCoordinate testLurkPos);
            public delegate float hook_LurkPosScore(orig_LurkPosScore orig, global::LizardAI.LurkTracker self, global::WorldCoordinate testLurkPos);
            internal static orig_LurkPosScore run_LurkPosScore = (self, testLurkPos) => self.orig_LurkPosScore(testLurkPos);
            public static event hook_LurkPosScore LurkPosScore
            {
                add { orig_LurkPosScore inner = run_LurkPosScore; run_LurkPosScore = (self, testLurkPos) => value(inner, self, testLurkPos); }
                remove { throw new System.NotSupportedException("hooks stay for the session"); }
            }
            public delegate float orig_Utility(global::LizardAI.LurkTracker self);
            public delegate float hook_Utility(orig_Utility orig, global::LizardAI.LurkTracker self);
            internal static orig_Utility run_Utility = (self) => self.orig_Utility();
            public static event hook_Utility Utility
            {
                add { orig_Utility inner = run_Utility; run_Utility = (self) => value(inner, self); }
                remove { throw new System.NotSupportedException("hooks stay for the session"); }
            }
        }
    }
}

namespace On
{
    public static class YellowAI
    {
        public delegate void orig_Update(global::YellowAI self);
        public delegate void hook_Update(orig_Update orig, global::YellowAI self);
        internal static orig_Update run_Update = (self) => self.orig_Update();
        public static event hook_Update Update
        {
            add { orig_Update inner = run_Update; run_Update = (self) => value(inner, self); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_RecieveInfoOnCritter(global::YellowAI self, global::Lizard packMember, global::Tracker.CreatureRepresentation rep);
        public delegate void hook_RecieveInfoOnCritter(orig_RecieveInfoOnCritter orig, global::YellowAI self, global::Lizard packMember, global::Tracker.CreatureRepresentation rep);
        internal static orig_RecieveInfoOnCritter run_RecieveInfoOnCritter = (self, packMember, rep) => self.orig_RecieveInfoOnCritter(packMember, rep);
        public static event hook_RecieveInfoOnCritter RecieveInfoOnCritter
        {
            add { orig_RecieveInfoOnCritter inner = run_RecieveInfoOnCritter; run_RecieveInfoOnCritter = (self, packMember, rep) => value(inner, self, packMember, rep); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class LizardGraphics
    {
        public delegate void orig_ctor(global::LizardGraphics self, global::PhysicalObject ow);
        public delegate void hook_ctor(orig_ctor orig, global::LizardGraphics self, global::PhysicalObject ow);
        internal static orig_ctor run_ctor = (self, ow) => self.orig_ctor(ow);
        public static event hook_ctor ctor
        {
            add { orig_ctor inner = run_ctor; run_ctor = (self, ow) => value(inner, self, ow); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate int orig_AddCosmetic(global::LizardGraphics self, int spriteIndex, global::LizardCosmetics.Template cosmetic);
        public delegate int hook_AddCosmetic(orig_AddCosmetic orig, global::LizardGraphics self, int spriteIndex, global::LizardCosmetics.Template cosmetic);
        internal static orig_AddCosmetic run_AddCosmetic = (self, spriteIndex, cosmetic) => self.orig_AddCosmetic(spriteIndex, cosmetic);
        public static event hook_AddCosmetic AddCosmetic
        {
            add { orig_AddCosmetic inner = run_AddCosmetic; run_AddCosmetic = (self, spriteIndex, cosmetic) => value(inner, self, spriteIndex, cosmetic); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate global::UnityEngine.Color orig_HeadColor(global::LizardGraphics self, float timeStacker);
        public delegate global::UnityEngine.Color hook_HeadColor(orig_HeadColor orig, global::LizardGraphics self, float timeStacker);
        internal static orig_HeadColor run_HeadColor = (self, timeStacker) => self.orig_HeadColor(timeStacker);
        public static event hook_HeadColor HeadColor
        {
            add { orig_HeadColor inner = run_HeadColor; run_HeadColor = (self, timeStacker) => value(inner, self, timeStacker); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate global::UnityEngine.Color orig_BodyColor(global::LizardGraphics self, float f);
        public delegate global::UnityEngine.Color hook_BodyColor(orig_BodyColor orig, global::LizardGraphics self, float f);
        internal static orig_BodyColor run_BodyColor = (self, f) => self.orig_BodyColor(f);
        public static event hook_BodyColor BodyColor
        {
            add { orig_BodyColor inner = run_BodyColor; run_BodyColor = (self, f) => value(inner, self, f); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate global::UnityEngine.Color orig_DynamicBodyColor(global::LizardGraphics self, float f);
        public delegate global::UnityEngine.Color hook_DynamicBodyColor(orig_DynamicBodyColor orig, global::LizardGraphics self, float f);
        internal static orig_DynamicBodyColor run_DynamicBodyColor = (self, f) => self.orig_DynamicBodyColor(f);
        public static event hook_DynamicBodyColor DynamicBodyColor
        {
            add { orig_DynamicBodyColor inner = run_DynamicBodyColor; run_DynamicBodyColor = (self, f) => value(inner, self, f); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_ApplyPalette(global::LizardGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, global::RoomPalette palette);
        public delegate void hook_ApplyPalette(orig_ApplyPalette orig, global::LizardGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, global::RoomPalette palette);
        internal static orig_ApplyPalette run_ApplyPalette = (self, sLeaser, rCam, palette) => self.orig_ApplyPalette(sLeaser, rCam, palette);
        public static event hook_ApplyPalette ApplyPalette
        {
            add { orig_ApplyPalette inner = run_ApplyPalette; run_ApplyPalette = (self, sLeaser, rCam, palette) => value(inner, self, sLeaser, rCam, palette); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_InitiateSprites(global::LizardGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam);
        public delegate void hook_InitiateSprites(orig_InitiateSprites orig, global::LizardGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam);
        internal static orig_InitiateSprites run_InitiateSprites = (self, sLeaser, rCam) => self.orig_InitiateSprites(sLeaser, rCam);
        public static event hook_InitiateSprites InitiateSprites
        {
            add { orig_InitiateSprites inner = run_InitiateSprites; run_InitiateSprites = (self, sLeaser, rCam) => value(inner, self, sLeaser, rCam); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_AddToContainer(global::LizardGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, global::FContainer newContatiner);
        public delegate void hook_AddToContainer(orig_AddToContainer orig, global::LizardGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, global::FContainer newContatiner);
        internal static orig_AddToContainer run_AddToContainer = (self, sLeaser, rCam, newContatiner) => self.orig_AddToContainer(sLeaser, rCam, newContatiner);
        public static event hook_AddToContainer AddToContainer
        {
            add { orig_AddToContainer inner = run_AddToContainer; run_AddToContainer = (self, sLeaser, rCam, newContatiner) => value(inner, self, sLeaser, rCam, newContatiner); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_DrawSprites(global::LizardGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::LizardGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        internal static orig_DrawSprites run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => self.orig_DrawSprites(sLeaser, rCam, timeStacker, camPos);
        public static event hook_DrawSprites DrawSprites
        {
            add { orig_DrawSprites inner = run_DrawSprites; run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => value(inner, self, sLeaser, rCam, timeStacker, camPos); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
        public delegate void orig_Update(global::LizardGraphics self);
        public delegate void hook_Update(orig_Update orig, global::LizardGraphics self);
        internal static orig_Update run_Update = (self) => self.orig_Update();
        public static event hook_Update Update
        {
            add { orig_Update inner = run_Update; run_Update = (self) => value(inner, self); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On.LizardCosmetics
{
    public static class LongBodyScales
    {
        public delegate void orig_DrawSprites(global::LizardCosmetics.LongBodyScales self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::LizardCosmetics.LongBodyScales self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        internal static orig_DrawSprites run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => self.orig_DrawSprites(sLeaser, rCam, timeStacker, camPos);
        public static event hook_DrawSprites DrawSprites
        {
            add { orig_DrawSprites inner = run_DrawSprites; run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => value(inner, self, sLeaser, rCam, timeStacker, camPos); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
    public static class JumpRings
    {
        public delegate void orig_DrawSprites(global::LizardCosmetics.JumpRings self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::LizardCosmetics.JumpRings self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        internal static orig_DrawSprites run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => self.orig_DrawSprites(sLeaser, rCam, timeStacker, camPos);
        public static event hook_DrawSprites DrawSprites
        {
            add { orig_DrawSprites inner = run_DrawSprites; run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => value(inner, self, sLeaser, rCam, timeStacker, camPos); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
    public static class SpineSpikes
    {
        public delegate void orig_DrawSprites(global::LizardCosmetics.SpineSpikes self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::LizardCosmetics.SpineSpikes self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        internal static orig_DrawSprites run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => self.orig_DrawSprites(sLeaser, rCam, timeStacker, camPos);
        public static event hook_DrawSprites DrawSprites
        {
            add { orig_DrawSprites inner = run_DrawSprites; run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => value(inner, self, sLeaser, rCam, timeStacker, camPos); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
    public static class WingScales
    {
        public delegate void orig_DrawSprites(global::LizardCosmetics.WingScales self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::LizardCosmetics.WingScales self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        internal static orig_DrawSprites run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => self.orig_DrawSprites(sLeaser, rCam, timeStacker, camPos);
        public static event hook_DrawSprites DrawSprites
        {
            add { orig_DrawSprites inner = run_DrawSprites; run_DrawSprites = (self, sLeaser, rCam, timeStacker, camPos) => value(inner, self, sLeaser, rCam, timeStacker, camPos); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
    public static class Whiskers
    {
        public delegate void orig_ctor(global::LizardCosmetics.Whiskers self, global::LizardGraphics lGraphics, int startSprite);
        public delegate void hook_ctor(orig_ctor orig, global::LizardCosmetics.Whiskers self, global::LizardGraphics lGraphics, int startSprite);
        internal static orig_ctor run_ctor = (self, lGraphics, startSprite) => self.orig_ctor(lGraphics, startSprite);
        public static event hook_ctor ctor
        {
            add { orig_ctor inner = run_ctor; run_ctor = (self, lGraphics, startSprite) => value(inner, self, lGraphics, startSprite); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}

namespace On
{
    public static class LizardVoice
    {
        public delegate global::SoundID orig_GetMyVoiceTrigger(global::LizardVoice self);
        public delegate global::SoundID hook_GetMyVoiceTrigger(orig_GetMyVoiceTrigger orig, global::LizardVoice self);
        internal static orig_GetMyVoiceTrigger run_GetMyVoiceTrigger = (self) => self.orig_GetMyVoiceTrigger();
        public static event hook_GetMyVoiceTrigger GetMyVoiceTrigger
        {
            add { orig_GetMyVoiceTrigger inner = run_GetMyVoiceTrigger; run_GetMyVoiceTrigger = (self) => value(inner, self); }
            remove { throw new System.NotSupportedException("hooks stay for the session"); }
        }
    }
}
