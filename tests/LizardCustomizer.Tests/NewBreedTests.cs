/*
 * Checks that breeds defined by .liz files in switched-on packs become new creature types with
 * templates, menu entries, sandbox unlocks and icons. It also checks that loading again from a new
 * main menu does not duplicate any of them. All checks read the static game state built by the
 * shared fixture.
 */
using System;
using System.Linq;
using LizardCustomizer;
using UnityEngine;
using Xunit;

namespace LizardCustomizerTests
{
    [Collection("game")]
    public class NewBreedTests
    {
        private readonly GameFixture game;

        public NewBreedTests(GameFixture game)
        {
            this.game = game;
        }

        private static NewLizards.NewLizardInfo Breed(string name) => NewLizards.newLizards.First(l => l.name == name);

        private static IconSymbol.IconSymbolData Icon(NewLizards.NewLizardInfo breed) => MultiplayerUnlocks.SymbolDataForSandboxUnlock(breed.unlockID);

        [Fact]
        public void BreedsFromLizFilesJoinTheGameTheMenuAndTheSandbox()
        {
            NewLizards.NewLizardInfo frost = Breed("Frost");
            // Frost must be a real enum member with its own template, descended from
            // LizardTemplate, and carry its file's toughness of 2.5.
            CreatureTemplate template = StaticWorld.GetCreatureTemplate(frost.type);
            Assert.Equal("Frost", frost.type.ToString());
            Assert.Equal(frost.type, template.type);
            Assert.Equal("Frost", template.name);
            Assert.Equal(CreatureTemplate.Type.LizardTemplate, template.ancestor.type);
            Assert.Equal(2.5f, ((LizardBreedParams)template.breedParameters).toughness);
            // Adding types must widen every template's relationship table to the new template
            // count.
            Assert.All(StaticWorld.creatureTemplates, t => Assert.Equal(StaticWorld.creatureTemplates.Length, t.relationships.Length));
            Assert.Contains(DataManager.typeList, item => item.name == "Frost");
            Assert.Contains(DataManager.typeList, item => item.name == "Ember");

            Assert.Equal("Frost", frost.unlockID.ToString());
            Assert.Contains(frost.unlockID, SandboxUnlockCore.Main.creatures);
            // The new unlock is listed in the sandbox with a kill score of 1 and maps to and from
            // its icon data.
            Assert.Equal(1, SandboxUnlockCore.Main.killScores[frost.unlockID]);
            Assert.Equal(frost.type, Icon(frost).critType);
            Assert.Equal(frost.unlockID, MultiplayerUnlocks.SandboxUnlockForSymbolData(Icon(frost)));
            // Frost gets its own colour and LCFrostIcon sprite, which must exist in the atlas.
            // Ember falls back to the standard lizard kill sprite.
            Assert.Equal(new Color(1f, 0f, 0.8f), CreatureSymbol.ColorOfCreature(Icon(frost)));
            Assert.Equal("LCFrostIcon", CreatureSymbol.SpriteNameOfCreature(Icon(frost)));
            Assert.Equal("Kill_Standard_Lizard", CreatureSymbol.SpriteNameOfCreature(Icon(Breed("Ember"))));
            Assert.True(Futile.atlasManager.DoesContainElementWithName("LCFrostIcon"));
        }

        [Fact]
        public void ANewBreedIsBredFromThePinkLizardInMagenta()
        {
            NewLizards.NewLizardInfo ember = Breed("Ember");
            // Breeding Ember from LizardTemplate with null arguments gives a PinkLizard-based
            // breed coloured magenta.
            CreatureTemplate bred = LizardBreeds.BreedTemplate(ember.type, StaticWorld.GetCreatureTemplate(CreatureTemplate.Type.LizardTemplate), null, null, null);
            Assert.Equal(ember.type, bred.type);
            Assert.Equal(CreatureTemplate.Type.PinkLizard, ((LizardBreedParams)bred.breedParameters).template);
            Assert.Equal(Color.magenta, ((LizardBreedParams)bred.breedParameters).standardColor);
        }

        [Fact]
        public void ASwitchedOffPackAddsNothing()
        {
            // Only Frost and Ember load; the Ghost breed from the switched-off pack never reaches
            // the enum.
            Assert.Equal(2, NewLizards.newLizards.Count);
            Assert.DoesNotContain("Ghost", Enum.GetNames(typeof(CreatureTemplate.Type)));
        }

        [Fact]
        public void AnUnlockFileUnlocksTheBreedInTheSandbox()
        {
            MultiplayerUnlocks unlocks = new MultiplayerUnlocks();
            // A fresh MultiplayerUnlocks treats Frost as unlocked through its unlock file. Ember
            // has no such file and stays locked.
            Assert.True(unlocks.SandboxItemUnlocked(Breed("Frost").unlockID));
            Assert.False(unlocks.SandboxItemUnlocked(Breed("Ember").unlockID));
        }

        [Fact]
        public void TheNextMainMenuFindsTheBreedsAgainAndKeepsItsArenaSetup()
        {
            // A main menu must keep an existing arena setup and must not add the breeds,
            // templates, enum names or unlocks a second time.
            Assert.Null(game.Game.processManager.arenaSetup);
            int templates = StaticWorld.creatureTemplates.Length;
            game.Game.processManager.arenaSetup = new ArenaSetup();
            new Menu.MainMenu(game.Game.processManager, false);
            Assert.NotNull(game.Game.processManager.arenaSetup);
            Assert.Equal(2, NewLizards.newLizards.Count);
            Assert.Equal(templates, StaticWorld.creatureTemplates.Length);
            Assert.Single(Enum.GetNames(typeof(CreatureTemplate.Type)), name => name == "Frost");
            Assert.Single(Enum.GetNames(typeof(MultiplayerUnlocks.SandboxUnlockID)), name => name == "Frost");
            Assert.Single(SandboxUnlockCore.Main.creatures, id => id == Breed("Frost").unlockID);
        }
    }
}
