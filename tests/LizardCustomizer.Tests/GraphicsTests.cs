/*
 * Checks that a lizard's graphics module and drawn sprites follow its config: tail shape,
 * cosmetics, head, body, face and tail colours, head sprite names, sprite visibility, white
 * camouflage and voice. Most tests spawn a lizard, get its sprite leaser from Spawn.Drawn, and
 * read either LizardGraphics fields or the colours and element names of sprites by index. A
 * setting is changed for one block of checks through Spawn.WithConfig.
 */
using System.Linq;
using LizardCustomizer;
using UnityEngine;
using Xunit;
using Type = CreatureTemplate.Type;

namespace LizardCustomizerTests
{
    [Collection("game")]
    public class GraphicsTests
    {
        /// <summary>
        /// Live config entry for a type, the same one the spawned lizard reads.
        /// </summary>
        private static DataManager.LizardConfig Configged(Type type) => DataManager.configged[DataManager.IndexOfType(type)];

        /// <summary>
        /// Spawns a lizard of the type, takes its sprite leaser from Spawn.Drawn, and returns the
        /// graphics module cast to LizardGraphics.
        /// </summary>
        private static LizardGraphics Graphics(Type type, out RoomCamera.SpriteLeaser leaser)
        {
            Lizard lizard = Spawn.Lizard(type);
            leaser = Spawn.Drawn(lizard);
            return (LizardGraphics)lizard.graphicsModule;
        }

        private static LizardGraphics Graphics(Type type) => Graphics(type, out _);

        /// <summary>
        /// Returns the atlas element name of one sprite. The direct cast throws
        /// InvalidCastException when that sprite is not an FFacetElementNode, for example a
        /// TriangleMesh.
        /// </summary>
        private static string Element(RoomCamera.SpriteLeaser leaser, int sprite) => ((FFacetElementNode)leaser.sprites[sprite]).element.name;

        [Fact]
        public void TheBodyTailAndCosmeticsFollowTheConfig()
        {
            // The tail has as many segments as the config's tailSegments. tailLength must equal
            // the sum of their connectionRad to 3 decimals.
            LizardGraphics cyan = Graphics(Type.CyanLizard);
            Assert.Equal(Configged(Type.CyanLizard).tailSegments, cyan.tail.Length);
            Assert.Equal(cyan.tail.Sum(segment => segment.connectionRad), cyan.tailLength, 3);
            Assert.Contains(cyan.cosmetics, cosmetic => cosmetic is LizardCosmetics.JumpRings);
            Assert.Equal(Type.CyanLizard, cyan.lizard.Template.type);
            Assert.Contains(Graphics(Type.YellowLizard).cosmetics, cosmetic => cosmetic is LizardCosmetics.Antennae);
            LizardGraphics pink = Graphics(Type.PinkLizard);
            Assert.DoesNotContain(pink.cosmetics, cosmetic => cosmetic is LizardCosmetics.JumpRings || cosmetic is LizardCosmetics.Antennae);

            // Mid-tail radius with the gecko tail on; switching geckoTail off must give a thinner
            // middle. Reusing cyan's length as the index holds because both lizards take
            // tailSegments from the same config.
            float middle = cyan.tail[cyan.tail.Length / 2].rad;
            Spawn.WithConfig(Type.CyanLizard, config => config.geckoTail = false, () =>
                Assert.True(Graphics(Type.CyanLizard).tail[cyan.tail.Length / 2].rad < middle));
        }

        [Fact]
        public void TheSpeciesCosmeticsAreDroppedAndTheConfiguredOnesRolled()
        {
            // With every cosmeticMulti count at zero, any cosmetic left on a Salamander must be
            // AxolotlGills. Assert.All also passes on an empty list.
            Spawn.WithConfig(Type.Salamander, config => config.cosmeticMulti = new int[11], () =>
                Assert.All(Graphics(Type.Salamander).cosmetics, cosmetic => Assert.IsType<LizardCosmetics.AxolotlGills>(cosmetic)));
            // Slot 4 gives ShortBodyScales. A count of 5 with chance 0 adds none, and with chance
            // 1 adds exactly 5. So the count is the number of rolls and the chance is the odds of
            // each roll.
            Spawn.WithConfig(Type.PinkLizard, config => { config.cosmeticMulti[4] = 5; config.cosmeticChance[4] = 0f; }, () =>
                Assert.DoesNotContain(Graphics(Type.PinkLizard).cosmetics, cosmetic => cosmetic is LizardCosmetics.ShortBodyScales));
            Spawn.WithConfig(Type.PinkLizard, config => { config.cosmeticMulti[4] = 5; config.cosmeticChance[4] = 1f; }, () =>
                Assert.Equal(5, Graphics(Type.PinkLizard).cosmetics.Count(cosmetic => cosmetic is LizardCosmetics.ShortBodyScales)));
        }

        [Fact]
        public void EachSkinGivesItsHeadColour()
        {
            // headColorSetter 1 gives the effect colour and -1 gives the palette's black. A
            // whiteFlicker of 20 then overrides the setter and turns the head pure white.
            LizardGraphics pink = Graphics(Type.PinkLizard);
            pink.headColorSetter = 1f;
            Assert.Equal(pink.effectColor, pink.HeadColor(1f));
            pink.headColorSetter = -1f;
            Assert.Equal(Spawn.Palette.blackColor, pink.HeadColor(1f));
            pink.whiteFlicker = 20;
            Assert.Equal(new Color(1f, 1f, 1f), pink.HeadColor(1f));

            // skinType 2 gives the head SalamanderColor, and skinType 3 gives the palette black.
            // skinType 3 with camo on blends white toward whiteCamoColor by whiteCamoColorAmount.
            Spawn.WithConfig(Type.PinkLizard, config => config.skinType = 2, () =>
            {
                LizardGraphics salamander = Graphics(Type.PinkLizard);
                Assert.Equal(salamander.SalamanderColor, salamander.HeadColor(1f));
            });
            Spawn.WithConfig(Type.PinkLizard, config => config.skinType = 3, () =>
                Assert.Equal(Spawn.Palette.blackColor, Graphics(Type.PinkLizard).HeadColor(1f)));
            Spawn.WithConfig(Type.PinkLizard, config => { config.skinType = 3; config.camo = true; }, () =>
            {
                LizardGraphics camo = Graphics(Type.PinkLizard);
                Assert.Equal(Color.Lerp(new Color(1f, 1f, 1f), camo.whiteCamoColor, camo.whiteCamoColorAmount), camo.HeadColor(1f));
            });
        }

        [Fact]
        public void BodyFaceAndTailColoursFollowTheConfig()
        {
            // Switches on body colour (0.2, 1, 1) and face colour (0.1, 0.9, 0.1). Tail colouring
            // starts half-way along the tail and ramps with exponent 2.
            Spawn.WithConfig(Type.PinkLizard, config =>
            {
                config.allowBodyColor = true;
                config.bodyColorR = 0.2f;
                config.bodyColorG = 1f;
                config.bodyColorB = 1f;
                config.allowFaceColor = true;
                config.faceColorR = 0.1f;
                config.faceColorG = 0.9f;
                config.faceColorB = 0.1f;
                config.tailColorationStart = 0.5f;
                config.tailColorationExponent = 2f;
            }, () =>
            {
                LizardGraphics pink = Graphics(Type.PinkLizard, out RoomCamera.SpriteLeaser leaser);
                Color body = new Color(0.2f, 1f, 1f);
                // The body colour replaces the palette's black, and face sprites 12 and 15 take
                // the face colour.
                Assert.Equal(body, pink.palette.blackColor);
                Assert.Equal(new Color(0.1f, 0.9f, 0.1f), leaser.sprites[12].color);
                Assert.Equal(new Color(0.1f, 0.9f, 0.1f), leaser.sprites[15].color);
                // With tailColor 1, the tail runs from start (bodyLength over BodyAndTailLength)
                // to 1. A quarter of the way down is before the 0.5 start, so it is still pure
                // body colour. At 0.725 the expected blend is 0.25, which is 0.5 raised to the
                // exponent 2. Only r and g are compared, to 4 decimals, to allow for float
                // rounding. The tip is the full effect colour.
                pink.iVars.tailColor = 1f;
                float start = pink.bodyLength / pink.BodyAndTailLength;
                Assert.Equal(body, pink.BodyColor(0f));
                Assert.Equal(body, pink.BodyColor(Mathf.Lerp(start, 1f, 0.25f)));
                Color quarter = pink.BodyColor(Mathf.Lerp(start, 1f, 0.725f));
                Assert.Equal(Color.Lerp(body, pink.effectColor, 0.25f).r, quarter.r, 4);
                Assert.Equal(Color.Lerp(body, pink.effectColor, 0.25f).g, quarter.g, 4);
                Assert.Equal(pink.effectColor, pink.BodyColor(1f));
                Assert.Equal(body, pink.DynamicBodyColor(0.5f));
            });
            // A Salamander's body colour, static and dynamic, is SalamanderColor at mid-body.
            LizardGraphics salamander = Graphics(Type.Salamander);
            Assert.Equal(salamander.SalamanderColor, salamander.BodyColor(0.5f));
            Assert.Equal(salamander.SalamanderColor, salamander.DynamicBodyColor(0.5f));
            // skinType 6 makes the body start at the standardColor. skinType 5 makes the body
            // match the head at the same point.
            Spawn.WithConfig(Type.PinkLizard, config => config.skinType = 6, () =>
            {
                LizardGraphics white = Graphics(Type.PinkLizard);
                Assert.Equal(white.lizard.lizardParams.standardColor, white.BodyColor(0f));
            });
            Spawn.WithConfig(Type.PinkLizard, config => config.skinType = 5, () =>
            {
                LizardGraphics hammer = Graphics(Type.PinkLizard);
                Assert.Equal(hammer.HeadColor(0.3f), hammer.BodyColor(0.3f));
            });
        }

        [Fact]
        public void EachFrameTheSpritesFollowTheConfig()
        {
            // Head sprite 14 must be a LizardHead element whose suffix is the config's
            // headGraphics[3]. Sprite 15 is visible under default settings.
            Graphics(Type.PinkLizard, out RoomCamera.SpriteLeaser pink);
            Assert.Matches(@"^LizardHead\d\." + Configged(Type.PinkLizard).headGraphics[3] + "$", Element(pink, 14));
            Assert.True(pink.sprites[15].isVisible);
            // The Frost breed, added through NewLizards, uses its own LCFrostHead elements for
            // sprite 14. Its jaw sprite 11 still takes the headGraphics[0] suffix.
            Type frostType = NewLizards.newLizards.First(breed => breed.name == "Frost").type;
            Graphics(frostType, out RoomCamera.SpriteLeaser frost);
            Assert.Matches(@"^LCFrostHead\d$", Element(frost, 14));
            Assert.Matches(@"^LizardJaw\d\." + Configged(frostType).headGraphics[0] + "$", Element(frost, 11));
            // A visualRadius of 10 hides sprite 15.
            Spawn.WithConfig(Type.PinkLizard, config => config.visualRadius = 10f, () =>
            {
                Graphics(Type.PinkLizard, out RoomCamera.SpriteLeaser blind);
                Assert.False(blind.sprites[15].isVisible);
            });
            // Blue's sprite 20 is a TriangleMesh, so Element cannot be used on it.
            Graphics(Type.BlueLizard, out RoomCamera.SpriteLeaser blue);
            Assert.IsType<TriangleMesh>(blue.sprites[20]);

            // After 60 ticks of Update and DrawSprites under a red camera pixel colour, White's
            // camo colour must be close to red. Body sprite 0 must be drawn in
            // DynamicBodyColor(0).
            Lizard white = Spawn.Lizard(Type.WhiteLizard);
            RoomCamera camera = new RoomCamera(white.room);
            camera.pixelColor = new Color(1f, 0f, 0f);
            RoomCamera.SpriteLeaser camo = Spawn.Drawn(white, camera);
            LizardGraphics tinted = (LizardGraphics)white.graphicsModule;
            for (int i = 0; i < 60; i++)
            {
                tinted.Update();
                tinted.DrawSprites(camo, camera, 1f, Vector2.zero);
            }
            Assert.True(tinted.whiteCamoColor.r > 0.9f && tinted.whiteCamoColor.g < 0.1f);
            Assert.Equal(tinted.DynamicBodyColor(0f), camo.sprites[0].color);

            // Slot 5 forced on gives SpineSpikes. Its first sprite must be coloured
            // BodyColor(0.05).
            Spawn.WithConfig(Type.PinkLizard, config => { config.cosmeticMulti[5] = 1; config.cosmeticChance[5] = 1f; }, () =>
            {
                LizardGraphics spiky = Graphics(Type.PinkLizard, out RoomCamera.SpriteLeaser leaser);
                LizardCosmetics.SpineSpikes spikes = spiky.cosmetics.OfType<LizardCosmetics.SpineSpikes>().First();
                Assert.Equal(spiky.BodyColor(0.05f), leaser.sprites[spikes.startSprite].color);
            });
        }

        [Fact]
        public void TheVoiceFollowsTheConfig()
        {
            // Each species' voice trigger name starts with its own species prefix, and White gets
            // SoundID.None.
            Assert.StartsWith("Lizard_Voice_Pink_", Spawn.Lizard(Type.PinkLizard).voice.GetMyVoiceTrigger().ToString());
            Assert.StartsWith("Lizard_Voice_Green_", Spawn.Lizard(Type.GreenLizard).voice.GetMyVoiceTrigger().ToString());
            Assert.StartsWith("Lizard_Voice_Blue_", Spawn.Lizard(Type.BlueLizard).voice.GetMyVoiceTrigger().ToString());
            Assert.Equal(SoundID.None, Spawn.Lizard(Type.WhiteLizard).voice.GetMyVoiceTrigger());
        }
    }
}
