/*
 * Builds a seven-tab options screen for editing lizard parameters and moves values between its
 * widgets and the per-lizard records in DataManager.configged. Initialize lays out the widgets and
 * calls add-ons at three points. Update polls the combo boxes for selection changes, animates a
 * head preview and forwards to add-ons. Switching lizards saves the widgets into the old lizard's
 * record with SaveToConfigged and refills them with LoadToConfig; movement types and frill
 * cosmetics are buffered in movementHolder and two cosmetic arrays between switches. The timer
 * field holds back saving until the first Update has loaded the widgets, after which
 * ConfigOnChange writes a record for each template to disk.
 */
using RWCustom;
using System.IO;
using System;
using UnityEngine;
using OptionalUI;

namespace LizardCustomizer
{
    /// <summary>
    /// Options interface for the customizer. The widget fields below are shared by Initialize,
    /// Update, SaveToConfigged and LoadToConfig. A widget added in Initialize also needs a matching
    /// line in both transfer methods. Without the line in SaveToConfigged its value never reaches
    /// DataManager.configged, and without the line in LoadToConfig it is not refreshed when another
    /// lizard is selected.
    /// </summary>
    public class LizardCustomizerOI : OptionInterface
    {
        /// <summary>
        /// Within this file, Initialize is the only place that sets this field, so it stays null
        /// until Initialize has run.
        /// </summary>
        public static LizardCustomizerOI lizardCustomizerOI;

        /// <summary>
        /// Passes LizardCustomizer.mod to the base OptionInterface. All widget construction waits
        /// for Initialize.
        /// </summary>
        public LizardCustomizerOI() : base(LizardCustomizer.mod)
        {

        }

        /// <summary>
        /// Builds the whole screen in this order: add-on Initialize, tab creation, pack discovery,
        /// add-on InitializeAfterTabs, the built-in widgets, then add-on InitializeAfterOthers. In
        /// the second phase an add-on can rely on the tabs existing; in the third, every widget
        /// field of this class is assigned. Widgets are created with default values, and the real
        /// values arrive on the first Update through LoadToConfig.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Assigned before the add-on loop so that add-ons called from here can already reach
            // this instance through the static field.
            lizardCustomizerOI = this;

            // First add-on phase. It runs before this method creates the tabs below, so tab items
            // cannot be added from here.
            for(int i = 0; i < LizardCustomizer.addOns.Count; i++)
            {
                LizardCustomizer.addOns[i].Initialize();
            }

            // Tab slots come from the index properties, not from the order of these lines. Index 0
            // is Main, and 1 to 6 are Cosmetics, Abilities, Body, Attack, Movement and
            // Relationships, so Cosmetics sits second even though it is created sixth. The array
            // length of 7 must cover the largest index property, which is 6.
            Tabs = new OpTab[7];
            Tabs[0] = new OpTab("Main");
            Tabs[AbilitiesTab] = new OpTab("Abilities");
            Tabs[BodyTab] = new OpTab("Body");
            Tabs[AttackTab] = new OpTab("Attack");
            Tabs[MovementTab] = new OpTab("Movement");
            Tabs[CosmeticsTab] = new OpTab("Cosmetics");
            Tabs[RelationshipsTab] = new OpTab("Relationships");

            // Called before any widget is built. The pack combo box further down takes
            // DataManager.lizardPacksList as its item list when it is constructed.
            DataManager.GetAllPacks();

            // Resets the counter that Update and ConfigOnChange use as a load gate. Update fills
            // the widgets from DataManager.configged when timer reaches 1, and ConfigOnChange
            // saves only when timer is above 1. Without this reset, a second Initialize would skip
            // that reload, and a change event could copy the freshly built default widgets over
            // the stored record.
            timer = 0;

            // Second add-on phase: all seven tabs exist, but no built-in widget field has been
            // assigned yet.
            for (int i = 0; i < LizardCustomizer.addOns.Count; i++)
            {
                LizardCustomizer.addOns[i].InitializeAfterTabs();
            }
            Vector2 pos = new Vector2(0, 0);

            // Yellow note on the Main tab. LoadToConfig shows it when the selected lizard's
            // template name matches an entry in NewLizards.newLizards and hides it otherwise.
            newLizardWarning = new OpLabel(5, 505, "Edits will not effect new lizard file");
            newLizardWarning.color = Color.yellow;
            Tabs[0].AddItems(newLizardWarning);

            Tabs[0].AddItems(new OpLabel(0, 575, "Lizard Customizer", true));
            Tabs[0].AddItems(new OpLabel(175, 575, LizardCustomizer.version, false));
            Tabs[0].AddItems(new OpLabel(0, 560, "by Jane Roe & John Doe", false));


            // Starts equal to the default given to the combo box below. Update compares the two on
            // each pass, and a difference triggers SelectedLizard, which saves the widgets under
            // the name held here before loading the new selection.
            lastSelectedLizard = "PinkLizard";
            // Items come from DataManager.typeList. The chosen string is turned into a record
            // index with DataManager.IndexOfString wherever the lizard's data is needed.
            selectedLizard = new OpComboBox(new Vector2(0, 525), 200, "SelectedLizard", DataManager.typeList, "PinkLizard");
            Tabs[0].AddItems(selectedLizard);

            // The header's y of 575 - 406 = 169 puts it one unit under the top edge of the
            // 170-high pack rectangle drawn from the origin.
            Tabs[0].AddItems(new OpLabel(5, 575 - 406, "Pack Files", true));
            Tabs[0].AddItems(new OpRect(new Vector2(0, 0), new Vector2(440, 170),0.3f));

            Tabs[0].AddItems(new OpLabel(270, 142, "File Name", false));
            // The literal Default has special meaning here. Update greys out the Save button while
            // it is shown, Signal refuses to save under it, and the Load button treats it as a
            // reload of every lizard from the new-lizard folders or the DefaultLizards folder.
            fileName = new OpTextBox(new Vector2(325, 138), 110, "fileName", "Default", OpTextBox.Accept.StringASCII);
            Tabs[0].AddItems(fileName);

            // Update watches this box, and LoadPackSelect copies a newly chosen pack name into
            // fileName. The save handler in Signal appends names that are not yet listed.
            selectedPacks = new OpComboBox(new Vector2(325, 108), 110, "Default", DataManager.lizardPacksList, "lizardPacks");
            Tabs[0].AddItems(selectedPacks);


            // The string keys given to both hold buttons are the same strings that Signal switches
            // on, so renaming one here requires the same change there.
            loadButton = new OpHoldButton(new Vector2(25,30), "loadButton", "Load", 100);
            Tabs[0].AddItems(loadButton);
            saveButton = new OpHoldButton(new Vector2(175, 30), "saveButton", "Save", 100);
            Tabs[0].AddItems(saveButton);

            // Main-tab sliders start at x 240 and step down 30 units per row. SaveToConfigged
            // stores valueInt / divBy and LoadToConfig restores Mathf.RoundToInt(value * divBy),
            // so precision is limited to steps of 1/divBy. For example, if divBy is 10, a stored
            // 1.234 loads as 12 and saves back as 1.2.
            pos = new Vector2(240,570);
            toughness = new OpFloatSlider(pos, "toughness", new IntVector2(0, 250), 10);
            Tabs[0].AddItems(toughness, new OpLabel(pos.x + 260, pos.y + 5, "Toughness"));
            pos += new Vector2(0, -30);

            stunToughness = new OpFloatSlider(pos, "stunToughness", new IntVector2(0, 250), 10);
            Tabs[0].AddItems(stunToughness, new OpLabel(pos.x + 260, pos.y + 5, "Stun Toughness"));
            pos += new Vector2(0, -30);

            tamingDifficulty = new OpFloatSlider(pos, "tamingDifficulty", new IntVector2(0, 250), 10);
            Tabs[0].AddItems(tamingDifficulty, new OpLabel(pos.x + 260, pos.y + 5, "Taming Difficulty"));

            //Headimage
            Tabs[CosmeticsTab].AddItems(new OpRect(new Vector2(0, 424), new Vector2(110,180), 0.3f));
            // Five stacked images form the head preview. Update treats index 0 as the jaw, 1 as
            // lower teeth, 2 as upper teeth, 3 as head and 4 as eyes, and it replaces each image's
            // element, colour, scale and anchor on every pass after the first. The pixel element
            // and the 3.5 scale set here are only starting values.
            pos = new Vector2(55, 532);
            for (int j = 0; j < headImage.Length; j++)
            {
                headImage[j] = new OpImage(pos, "pixel");
                headImage[j].scale = new Vector2(3.5f, 3.5f);
                headImage[j].anchor = new Vector2(0.5f, 0.5f);
                Tabs[CosmeticsTab].AddItems(headImage[j]);
            }

            // Fixed main colour used by the preview when colour variation is off. Update also
            // tints the Main tab with it, and SaveToConfigged splits it into the standardColorR, G
            // and B fields.
            standardColor = new OpColorPicker(new Vector2(225, 430), "standardColor", "FFFFFF");
            Tabs[CosmeticsTab].AddItems(standardColor, new OpLabel(260, 580, "Standard Color"));

            pos = new Vector2(391, 557);
            allowColorVariation = new OpCheckBox(pos, "allowColorVariation", true);
            Tabs[CosmeticsTab].AddItems(allowColorVariation, new OpLabel(pos.x + 30, pos.y + 5, "Allow Color Variation"));
            pos += new Vector2(0, -30);

            // The four hue and lightness sliders span 0 to 100 and use a fixed divisor of 100
            // instead of divBy in both transfer methods, so 45 is stored as 0.45. Update feeds the
            // same divided values to WrappedVariation to animate the preview colour.
            hueBaseValue = new OpFloatSlider(pos, "hueBaseValue", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[CosmeticsTab].AddItems(hueBaseValue, new OpLabel(pos.x + 110, pos.y + 5, "Hue Base"));
            pos += new Vector2(0, -30);

            hueMaxDeviationValue = new OpFloatSlider(pos, "hueMaxDeviationValue", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[CosmeticsTab].AddItems(hueMaxDeviationValue, new OpLabel(pos.x + 110, pos.y + 5, "Hue Max Deviation"));
            pos += new Vector2(0, -30);

            lightnessBaseValue = new OpFloatSlider(pos, "lightnessBaseValue", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[CosmeticsTab].AddItems(lightnessBaseValue, new OpLabel(pos.x + 110, pos.y + 5, "Lightness Base"));
            pos += new Vector2(0, -30);

            lightnessCurve = new OpFloatSlider(pos, "lightnessCurve", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[CosmeticsTab].AddItems(lightnessCurve, new OpLabel(pos.x + 110, pos.y + 5, "Lightness Curve"));

            pos = new Vector2(115, 563);

            // Head part variant pickers. Each max is the highest variant number, and Update
            // appends valueInt to the vanilla element name, so eyes can reach 3 and the other
            // parts 2. Raising a max makes Update ask the atlas for correspondingly numbered
            // elements such as LizardEyes2.4. SaveToConfigged keeps these values in headGraphics
            // in the preview-layer order.
            eyes = new OpHackedDragger(pos, "eyes");
            eyes.max = 3;
            Tabs[CosmeticsTab].AddItems(eyes, new OpLabel(pos.x + 30, pos.y + 5, "Eyes"));
            pos += new Vector2(0, -30);

            head = new OpHackedDragger(pos, "head");
            head.max = 2;
            Tabs[CosmeticsTab].AddItems(head, new OpLabel(pos.x + 30, pos.y + 5, "Head"));
            pos += new Vector2(0, -30);

            upperTeeth = new OpHackedDragger(pos, "upperTeeth");
            upperTeeth.max = 2;
            Tabs[CosmeticsTab].AddItems(upperTeeth, new OpLabel(pos.x + 30, pos.y + 5, "Upper Teeth"));
            pos += new Vector2(0, -30);

            lowerTeeth = new OpHackedDragger(pos, "lowerTeeth");
            lowerTeeth.max = 2;
            Tabs[CosmeticsTab].AddItems(lowerTeeth, new OpLabel(pos.x + 30, pos.y + 5, "Lower Teeth"));
            pos += new Vector2(0, -30);

            jaw = new OpHackedDragger(pos, "jaw");
            jaw.max = 2;
            Tabs[CosmeticsTab].AddItems(jaw, new OpLabel(pos.x + 30, pos.y + 5, "Jaw"));

            //Tail
            Tabs[CosmeticsTab].AddItems(new OpLabel(5, 219, "Tail", true));
            Tabs[CosmeticsTab].AddItems(new OpRect(new Vector2(0, 0), new Vector2(190, 220), 0.3f));

            pos = new Vector2(10,185);
            // Tail group; rows step down 30 units from y 185 inside the 190 by 220 box.
            geckoTail = new OpCheckBox(pos, "geckoTail", true);
            Tabs[CosmeticsTab].AddItems(geckoTail, new OpLabel(pos.x + 30, pos.y + 5, "Gecko Tail"));
            pos += new Vector2(0, -30);

            tailSegments = new OpHackedDragger(pos, "tailSegments");
            // A minimum of 1 keeps the segment count at one or more.
            tailSegments.min = 1;
            Tabs[CosmeticsTab].AddItems(tailSegments, new OpLabel(pos.x + 30, pos.y + 5, "Segments"));
            // After the segments dragger, the cursor moves 5 units right, so the five tail sliders
            // below sit slightly inward of the two rows above.
            pos += new Vector2(5, 0);
            pos += new Vector2(0, -30);

            tailLengthFactor = new OpFloatSlider(pos, "tailLengthFactor", new IntVector2(0, 30), 10);
            Tabs[CosmeticsTab].AddItems(tailLengthFactor, new OpLabel(pos.x + 40, pos.y + 5, "Length Factor"));
            pos += new Vector2(0, -30);

            tailStiffness = new OpFloatSlider(pos, "tailStiffness", new IntVector2(0, 50), 0.05f);
            Tabs[CosmeticsTab].AddItems(tailStiffness, new OpLabel(pos.x + 60, pos.y + 5, "Stiffness"));
            pos += new Vector2(0, -30);

            tailStiffnessDecline = new OpFloatSlider(pos, "tailStiffnessDecline", new IntVector2(0, 20), 20);
            Tabs[CosmeticsTab].AddItems(tailStiffnessDecline, new OpLabel(pos.x + 30, pos.y + 5, "Stiffness Decline"));
            pos += new Vector2(0, -30);

            tailColorationStart = new OpFloatSlider(pos, "tailColorationStart", new IntVector2(0, 20), 20);
            Tabs[CosmeticsTab].AddItems(tailColorationStart, new OpLabel(pos.x + 30, pos.y + 5, "Coloration Start"));
            pos += new Vector2(0, -30);

            tailColorationExponent = new OpFloatSlider(pos, "tailColorationExponent", new IntVector2(0, 20), 4);
            Tabs[CosmeticsTab].AddItems(tailColorationExponent, new OpLabel(pos.x + 30, pos.y + 5, "Coloration Exponent"));

            //Jaw
            Tabs[CosmeticsTab].AddItems(new OpLabel(5, 219 + 125, "Jaw", true));
            Tabs[CosmeticsTab].AddItems(new OpRect(new Vector2(0, 245), new Vector2(210, 100), 0.3f));

            pos = new Vector2(15, 310);
            // Jaw group inside the 210 by 100 box starting at y 245; three sliders step down from
            // y 310.
            jawOpenAngle = new OpFloatSlider(pos, "jawOpenAngle", new IntVector2(0, 40), 0.2f);
            Tabs[CosmeticsTab].AddItems(jawOpenAngle, new OpLabel(pos.x + 50, pos.y + 5, "Open Angle"));
            pos += new Vector2(0, -30);

            jawOpenLowerJawFac = new OpFloatSlider(pos, "jawOpenLowerJawFac", new IntVector2(0, 40), 40);
            Tabs[CosmeticsTab].AddItems(jawOpenLowerJawFac, new OpLabel(pos.x + 50, pos.y + 5, "Open Lower Jaw Fac"));
            pos += new Vector2(0, -30);

            jawOpenMoveJawsApart = new OpFloatSlider(pos, "jawOpenMoveJawsApart", new IntVector2(0, 40), 1);
            Tabs[CosmeticsTab].AddItems(jawOpenMoveJawsApart, new OpLabel(pos.x + 50, pos.y + 5, "Open Move Jaws Apart"));

            // Skin names map to numbers through DataManager.skinTypeList when saved. Update checks
            // for the names LeapSkin and AxolotlSkin to decide how the preview layers are
            // coloured.
            skinType = new OpComboBox(new Vector2(0, 390), 110, "BlackSkin", DataManager.skinTypeList, "skinType");
            Tabs[CosmeticsTab].AddItems(skinType);

            //Frills
            pos = new Vector2(220, 305);
            Tabs[CosmeticsTab].AddItems(new OpLabel(pos.x + 5, pos.y + 39, "Frills", true));
            Tabs[CosmeticsTab].AddItems(new OpRect(pos, new Vector2(390, 40), 0.3f));

            lastSelectedCosmetic = "AxolotlGills";
            // Frill editor: this box picks which cosmetic entry the Multi dragger and Chance
            // slider beside it are editing. The values for all entries live in cosmeticChances and
            // cosmeticMultis, and Update swaps them in and out through SelectedCosmetic when the
            // choice changes.
            selectedCosmetic = new OpComboBox(pos + new Vector2(5, 7), 150, "AxolotlGills", DataManager.cosmeticsList, "selectedCosmetic");
            Tabs[CosmeticsTab].AddItems(selectedCosmetic);

            cosmeticMulti = new OpHackedDragger(pos + new Vector2(162, 8), "cosmeticMulti");
            // Multi is capped at 10 for each cosmetic entry.
            cosmeticMulti.max = 10;
            Tabs[CosmeticsTab].AddItems(cosmeticMulti, new OpLabel(pos.x + 162 + 30, pos.y + 11, "Multi"));

            // Chance is a 0 to 100 slider; SaveCosmetic divides it by divBy before buffering.
            cosmeticChance = new OpFloatSlider(pos + new Vector2(232, 4), "cosmeticChance", new IntVector2(0, 100), 100);
            Tabs[CosmeticsTab].AddItems(cosmeticChance, new OpLabel(pos.x + 232 + 110, pos.y + 9, "Chance"));

            // In the preview, this colour replaces the near-black dark tint when allowBodyColor is
            // checked. SaveToConfigged stores the picked colour in either case.
            bodyColor = new OpColorPicker(new Vector2(205, 0), "bodyColor", "FFFFFF");
            Tabs[CosmeticsTab].AddItems(bodyColor, new OpLabel(205 + 48, 150, "Dark Color"));
            pos = new Vector2(205, 165);

            allowBodyColor = new OpCheckBox(pos, "allowBodyColor", true);
            Tabs[CosmeticsTab].AddItems(allowBodyColor, new OpLabel(pos.x + 30, pos.y + 5, "Allow Dark Color"));

            // In the preview, this colour overrides the teeth and eyes tint when allowFaceColor is
            // checked.
            faceColor = new OpColorPicker(new Vector2(405, 0), "faceColor", "FFFFFF");
            Tabs[CosmeticsTab].AddItems(faceColor, new OpLabel(405 + 48, 150, "Face Color"));
            pos = new Vector2(405, 165);

            allowFaceColor = new OpCheckBox(pos, "allowFaceColor", true);
            Tabs[CosmeticsTab].AddItems(allowFaceColor, new OpLabel(pos.x + 30, pos.y + 5, "Allow Face Color"));

            Tabs[CosmeticsTab].AddItems(new OpLabel(370, 240, "Voice"));
            // Voice and frill pattern are saved as the raw selected strings, with no list lookup.
            // Frill pattern offers the same lizard type list as the main selector.
            voice = new OpComboBox(new Vector2(405, 235), 200, "voice", DataManager.voiceList, "Pink");
            Tabs[CosmeticsTab].AddItems(voice);

            Tabs[CosmeticsTab].AddItems(new OpLabel(335, 280, "Frill Pattern"));
            frillPattern = new OpComboBox(new Vector2(405, 275), 200, "FrillPattern", DataManager.typeList, "PinkLizard");
            Tabs[CosmeticsTab].AddItems(frillPattern);

            // Hold button whose signal, resetLizard, reloads the selected lizard's record from its
            // file; see Signal.
            Tabs[0].AddItems(new OpHoldButton(new Vector2(460, 20), "resetLizard", "Reset Lizard", 50));

            //Body
            pos = new Vector2(0, 265);
            // Body group: pos is the box's bottom-left corner, and pos2 walks upward 30 units per
            // row from 5 units above it. So Body Mass, created first, sits at the bottom, and the
            // header label lands at y 579, one unit under the top edge of the 315-high box at 580.
            Vector2 pos2 = pos;
            Tabs[BodyTab].AddItems(new OpLabel(pos.x + 5, pos.y + 315 - 1, "Body", true));
            Tabs[BodyTab].AddItems(new OpRect(pos, new Vector2(250, 315), 0.3f));

            pos2 += new Vector2(15, 5);
            // Sliders in the grouped boxes hide their own label with LabelSide.None, and a
            // separate OpLabel is placed 110 units to the right.
            bodyMass = new OpFloatSlider(pos2, "bodyMass", new IntVector2(0, 100), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(bodyMass, new OpLabel(pos2.x + 110, pos2.y + 5, "Body Mass"));
            pos2 += new Vector2(0, 30);

            bodySizeFac = new OpFloatSlider(pos2, "bodySizeFac", new IntVector2(0, 100), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(bodySizeFac, new OpLabel(pos2.x + 110, pos2.y + 5, "Body Size Fac"));
            pos2 += new Vector2(0, 30);

            floorLeverage = new OpFloatSlider(pos2, "floorLeverage", new IntVector2(0, 100), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(floorLeverage, new OpLabel(pos2.x + 110, pos2.y + 5, "Floor Leverage"));
            pos2 += new Vector2(0, 30);

            maxMusclePower = new OpFloatSlider(pos2, "maxMusclePower", new IntVector2(0, 100), 5, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(maxMusclePower, new OpLabel(pos2.x + 110, pos2.y + 5, "Max Muscle Power"));
            pos2 += new Vector2(0, 30);

            wiggleSpeed = new OpFloatSlider(pos2, "wiggleSpeed", new IntVector2(0, 100), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(wiggleSpeed, new OpLabel(pos2.x + 110, pos2.y + 5, "Wiggle Speed"));
            pos2 += new Vector2(0, 30);

            wiggleDelay = new OpFloatSlider(pos2, "wiggleDelay", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(wiggleDelay, new OpLabel(pos2.x + 110, pos2.y + 5, "Wiggle Delay"));
            pos2 += new Vector2(0, 30);

            bodyStiffnes = new OpFloatSlider(pos2, "bodyStiffnes", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(bodyStiffnes, new OpLabel(pos2.x + 110, pos2.y + 5, "Body Stiffnes"));
            pos2 += new Vector2(0, 30);

            swimSpeed = new OpFloatSlider(pos2, "swimSpeed", new IntVector2(0, 100), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(swimSpeed, new OpLabel(pos2.x + 110, pos2.y + 5, "Surface Swim Speed"));
            pos2 += new Vector2(0, 30);

            waterFriction = new OpFloatSlider(pos2, "waterFriction", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(waterFriction, new OpLabel(pos2.x + 110, pos2.y + 5, "Water Friction"));
            // The step before Meat Points is 35 rather than 30, giving the dragger 5 extra units
            // above the last slider.
            pos2 += new Vector2(0, 35);

            // Meat Points is a whole number with a minimum of 0. It is copied to and from the
            // record without any divBy conversion.
            meatPoints = new OpHackedDragger(pos2, "meatPoints");
            meatPoints.min = 0;
            Tabs[BodyTab].AddItems(meatPoints, new OpLabel(pos2.x + 30, pos2.y + 5, "Meat Points"));



            // Head group box at y 130, 105 high, using the same upward layout as the Body box for
            // three rows.
            pos = new Vector2(0, 130);
            pos2 = pos;
            Tabs[BodyTab].AddItems(new OpLabel(pos.x + 5, pos.y + 105 - 1, "Head", true));
            Tabs[BodyTab].AddItems(new OpRect(pos, new Vector2(250, 105), 0.3f));

            pos2 += new Vector2(15, 5);
            neckStiffness = new OpFloatSlider(pos2, "neckStiffness", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(neckStiffness, new OpLabel(pos2.x + 110, pos2.y + 5, "Neck Stiffness"));
            pos2 += new Vector2(0, 30);

            headShieldAngle = new OpFloatSlider(pos2, "headShieldAngle", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(headShieldAngle, new OpLabel(pos2.x + 110, pos2.y + 5, "Head Shield Angle"));
            pos2 += new Vector2(0, 30);

            headSize = new OpFloatSlider(pos2, "headSize", new IntVector2(0, 100), 25, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(headSize, new OpLabel(pos2.x + 110, pos2.y + 5, "Head Size"));


            // Legs group on the right side, 368 high. It holds eleven sliders and a checkbox in
            // the same upward layout.
            pos = new Vector2(340, 212);
            pos2 = pos;
            Tabs[BodyTab].AddItems(new OpLabel(pos.x + 5, pos.y + 368 - 1, "Legs", true));
            Tabs[BodyTab].AddItems(new OpRect(pos, new Vector2(260, 368), 0.3f));

            pos2 += new Vector2(15, 5);
            limbSize = new OpFloatSlider(pos2, "limbSize", new IntVector2(0, 100), 25, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(limbSize, new OpLabel(pos2.x + 110, pos2.y + 5, "Limb Size"));
            pos2 += new Vector2(0, 30);

            stepLength = new OpFloatSlider(pos2, "stepLength", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(stepLength, new OpLabel(pos2.x + 110, pos2.y + 5, "Step Length"));
            pos2 += new Vector2(0, 30);

            liftFeet = new OpFloatSlider(pos2, "liftFeet", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(liftFeet, new OpLabel(pos2.x + 110, pos2.y + 5, "Lift Feet"));
            pos2 += new Vector2(0, 30);

            feetDown = new OpFloatSlider(pos2, "feetDown", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(feetDown, new OpLabel(pos2.x + 110, pos2.y + 5, "Feet Down"));
            pos2 += new Vector2(0, 30);

            noGripSpeed = new OpFloatSlider(pos2, "noGripSpeed", new IntVector2(0, 100), 200, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(noGripSpeed, new OpLabel(pos2.x + 110, pos2.y + 5, "No Grip Speed"));
            pos2 += new Vector2(0, 30);

            limbSpeed = new OpFloatSlider(pos2, "limbSpeed", new IntVector2(0, 100), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(limbSpeed, new OpLabel(pos2.x + 110, pos2.y + 5, "Limb Speed"));
            pos2 += new Vector2(0, 30);

            limbQuickness = new OpFloatSlider(pos2, "limbQuickness", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(limbQuickness, new OpLabel(pos2.x + 110, pos2.y + 5, "Limb Quickness"));
            pos2 += new Vector2(0, 30);

            limbGripDelay = new OpFloatSlider(pos2, "limbGripDelay", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(limbGripDelay, new OpLabel(pos2.x + 110, pos2.y + 5, "Limb Grip Delay"));
            pos2 += new Vector2(0, 30);

            legPairDisplacement = new OpFloatSlider(pos2, "legPairDisplacement", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(legPairDisplacement, new OpLabel(pos2.x + 110, pos2.y + 5, "Leg Pair Displacement"));
            pos2 += new Vector2(0, 30);

            regainFootingCounter = new OpFloatSlider(pos2, "regainFootingCounter", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(regainFootingCounter, new OpLabel(pos2.x + 110, pos2.y + 5, "Regain Footing Counter"));
            pos2 += new Vector2(0, 30);

            walkBob = new OpFloatSlider(pos2, "walkBob", new IntVector2(0, 100), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[BodyTab].AddItems(walkBob, new OpLabel(pos2.x + 110, pos2.y + 5, "Walk Bob"));
            pos2 += new Vector2(0, 30);

            smoothenLegMovement = new OpCheckBox(pos2, "smoothenLegMovement", true);
            Tabs[BodyTab].AddItems(smoothenLegMovement, new OpLabel(pos2.x + 30, pos2.y + 5, "Smoothen Leg Movement"));


            //Attack
            pos = new Vector2(0, 270);
            // Bite group on the Attack tab; ten sliders stack upward from 5 units above y 270.
            pos2 = pos;
            Tabs[AttackTab].AddItems(new OpLabel(pos.x + 5, pos.y + 310 - 1, "Bite", true));
            Tabs[AttackTab].AddItems(new OpRect(pos, new Vector2(250, 310), 0.3f));

            pos2 += new Vector2(15, 5);
            biteDamage = new OpFloatSlider(pos2, "biteDamage", new IntVector2(0, 100), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(biteDamage, new OpLabel(pos2.x + 110, pos2.y + 5, "Damage"));
            pos2 += new Vector2(0, 30);

            biteDamageChance = new OpFloatSlider(pos2, "biteDamageChance", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(biteDamageChance, new OpLabel(pos2.x + 110, pos2.y + 5, "Damage Chance"));
            pos2 += new Vector2(0, 30);

            biteChance = new OpFloatSlider(pos2, "biteChance", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(biteChance, new OpLabel(pos2.x + 110, pos2.y + 5, "Bite Chance"));
            pos2 += new Vector2(0, 30);

            attemptBiteRadius = new OpFloatSlider(pos2, "attemptBiteRadius", new IntVector2(0, 100), 0.5f, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(attemptBiteRadius, new OpLabel(pos2.x + 110, pos2.y + 5, "Attempt Bite Radius"));
            pos2 += new Vector2(0, 30);

            biteDelay = new OpFloatSlider(pos2, "biteDelay", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(biteDelay, new OpLabel(pos2.x + 110, pos2.y + 5, "Bite Delay"));
            pos2 += new Vector2(0, 30);

            biteInFront = new OpFloatSlider(pos2, "biteInFront", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(biteInFront, new OpLabel(pos2.x + 110, pos2.y + 5, "In Front"));
            pos2 += new Vector2(0, 30);

            biteRadBonus = new OpFloatSlider(pos2, "biteRadBonus", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(biteRadBonus, new OpLabel(pos2.x + 110, pos2.y + 5, "Radius Bonus"));
            pos2 += new Vector2(0, 30);

            biteHomingSpeed = new OpFloatSlider(pos2, "biteHomingSpeed", new IntVector2(0, 100), 20, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(biteHomingSpeed, new OpLabel(pos2.x + 110, pos2.y + 5, "Homing Speed"));
            pos2 += new Vector2(0, 30);

            getFreeBiteChance = new OpFloatSlider(pos2, "getFreeBiteChance", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(getFreeBiteChance, new OpLabel(pos2.x + 110, pos2.y + 5, "Get Free Chance"));
            pos2 += new Vector2(0, 30);

            biteDominance = new OpFloatSlider(pos2, "biteDominance", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(biteDominance, new OpLabel(pos2.x + 110, pos2.y + 5, "Bite Dominance"));



            // Lounge group: twelve sliders and two checkboxes in a 300 by 430 box. Before the
            // checkboxes the cursor moves 5 units left as well as up.
            pos = new Vector2(300, 150);
            pos2 = pos;
            Tabs[AttackTab].AddItems(new OpLabel(pos.x + 5, pos.y + 430 - 1, "Lounge", true));
            Tabs[AttackTab].AddItems(new OpRect(pos, new Vector2(300, 430), 0.3f));

            pos2 += new Vector2(15, 5);
            loungeSpeed = new OpFloatSlider(pos2, "loungeSpeed", new IntVector2(0, 100), 20, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(loungeSpeed, new OpLabel(pos2.x + 110, pos2.y + 5, "Lounge Speed"));
            pos2 += new Vector2(0, 30);

            loungeTendensy = new OpFloatSlider(pos2, "loungeTendensy", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(loungeTendensy, new OpLabel(pos2.x + 110, pos2.y + 5, "Lounge Tendensy"));
            pos2 += new Vector2(0, 30);

            loungeDistance = new OpFloatSlider(pos2, "loungeDistance", new IntVector2(0, 100), 0.5f, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(loungeDistance, new OpLabel(pos2.x + 110, pos2.y + 5, "Lounge Distance"));
            pos2 += new Vector2(0, 30);

            postLoungeStun = new OpFloatSlider(pos2, "postLoungeStun", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(postLoungeStun, new OpLabel(pos2.x + 110, pos2.y + 5, "Post Lounge Stun"));
            pos2 += new Vector2(0, 30);

            riskOfDoubleLoungeDelay = new OpFloatSlider(pos2, "riskOfDoubleLoungeDelay", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(riskOfDoubleLoungeDelay, new OpLabel(pos2.x + 110, pos2.y + 5, "Risk Of Double Lounge Delay"));
            pos2 += new Vector2(0, 30);

            loungeDelay = new OpFloatSlider(pos2, "loungeDelay", new IntVector2(0, 100), 0.1f, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(loungeDelay, new OpLabel(pos2.x + 110, pos2.y + 5, "Lounge Delay"));
            pos2 += new Vector2(0, 30);

            loungeJumpyness = new OpFloatSlider(pos2, "loungeJumpyness", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(loungeJumpyness, new OpLabel(pos2.x + 110, pos2.y + 5, "Lounge Jumpyness"));
            pos2 += new Vector2(0, 30);

            loungeMaximumFrames = new OpFloatSlider(pos2, "loungeMaximumFrames", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(loungeMaximumFrames, new OpLabel(pos2.x + 110, pos2.y + 5, "Lounge Maximum Frames"));
            pos2 += new Vector2(0, 30);

            loungePropulsionFrames = new OpFloatSlider(pos2, "loungePropulsionFrames", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(loungePropulsionFrames, new OpLabel(pos2.x + 110, pos2.y + 5, "Lounge Propulsion Frames"));
            pos2 += new Vector2(0, 30);

            preLoungeCrouchMovement = new OpFloatSlider(pos2, "preLoungeCrouchMovement", new IntVector2(0, 100), -100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(preLoungeCrouchMovement, new OpLabel(pos2.x + 110, pos2.y + 5, "Pre Lounge Crouch Movement"));
            pos2 += new Vector2(0, 30);

            preLoungeCrouch = new OpFloatSlider(pos2, "preLoungeCrouch", new IntVector2(0, 100), 1, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(preLoungeCrouch, new OpLabel(pos2.x + 110, pos2.y + 5, "Pre Lounge Crouch"));
            pos2 += new Vector2(0, 30);

            findLoungeDirection = new OpFloatSlider(pos2, "findLoungeDirection", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AttackTab].AddItems(findLoungeDirection, new OpLabel(pos2.x + 110, pos2.y + 5, "Find Lounge Direction"));
            pos2 += new Vector2(-5, 30);

            canExitLoungeWarmUp = new OpCheckBox(pos2, "canExitLoungeWarmUp", true);
            Tabs[AttackTab].AddItems(canExitLoungeWarmUp, new OpLabel(pos2.x + 30, pos2.y + 5, "Can Exit Lounge Warm Up"));
            pos2 += new Vector2(0, 30);

            canExitLounge = new OpCheckBox(pos2, "canExitLounge", true);
            Tabs[AttackTab].AddItems(canExitLounge, new OpLabel(pos2.x + 30, pos2.y + 5, "Can Exit Lounge"));








            //Abilities
            pos = new Vector2(0, 580);
            // The column starts at y 580 but steps down once before the first checkbox, because
            // the tongue combo box below takes the row at y 580.
            pos += new Vector2(0, -30);
            antennas = new OpCheckBox(pos, "antennas");
            Tabs[AbilitiesTab].AddItems(antennas, new OpLabel(pos.x + 30, pos.y + 5, "Antennas"));
            pos += new Vector2(0, -30);

            camo = new OpCheckBox(pos, "camo");
            Tabs[AbilitiesTab].AddItems(camo, new OpLabel(pos.x + 30, pos.y + 5, "Camo"));
            pos += new Vector2(0, -30);

            leap = new OpCheckBox(pos, "leap");
            Tabs[AbilitiesTab].AddItems(leap, new OpLabel(pos.x + 30, pos.y + 5, "Leap"));
            pos += new Vector2(0, -30);

            spit = new OpCheckBox(pos, "spit");
            Tabs[AbilitiesTab].AddItems(spit, new OpLabel(pos.x + 30, pos.y + 5, "Spit"));
            pos += new Vector2(0, -30);

            swim = new OpCheckBox(pos, "swim");
            Tabs[AbilitiesTab].AddItems(swim, new OpLabel(pos.x + 30, pos.y + 5, "Swim"));
            pos += new Vector2(0, -30);

            hearing = new OpCheckBox(pos, "hearing");
            Tabs[AbilitiesTab].AddItems(hearing, new OpLabel(pos.x + 30, pos.y + 5, "Super Hearing"));
            pos += new Vector2(0, -30);

            wormGrassImmune = new OpCheckBox(pos, "wormGrassImmune");
            Tabs[AbilitiesTab].AddItems(wormGrassImmune, new OpLabel(pos.x + 30, pos.y + 5, "Worm Grass Immune"));
            pos += new Vector2(0, -30);


            pos = new Vector2(0, 580);
            // Tongue type is chosen by name. SaveToConfigged stores the list entry's number, and
            // LoadToConfig maps the number back to a name.
            tongueType = new OpComboBox(pos, 200, "NoTongue", DataManager.tongueTypeList, "tongueType");
            Tabs[AbilitiesTab].AddItems(tongueType);

            // Vision box on the right of the Abilities tab, 225 high, with sliders stacking
            // upward.
            pos = new Vector2(250, 355);
            pos2 = pos;
            Tabs[AbilitiesTab].AddItems(new OpLabel(pos.x + 5, pos.y + 225 - 1, "Vision", true));
            Tabs[AbilitiesTab].AddItems(new OpRect(pos, new Vector2(350, 225), 0.3f));

            pos2 += new Vector2(15, 5);
            framesBetweenLookFocusChange = new OpFloatSlider(pos2, "framesBetweenLookFocusChange", new IntVector2(0, 100), 0.1f, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AbilitiesTab].AddItems(framesBetweenLookFocusChange, new OpLabel(pos2.x + 110, pos2.y + 5, "Frames Between Look Focus Change"));
            pos2 += new Vector2(0, 30);

            movementBasedVision = new OpFloatSlider(pos2, "movementBasedVision", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AbilitiesTab].AddItems(movementBasedVision, new OpLabel(pos2.x + 110, pos2.y + 5, "Movement Based Vision"));
            pos2 += new Vector2(0, 30);

            throughSurfaceVision = new OpFloatSlider(pos2, "throughSurfaceVision", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AbilitiesTab].AddItems(throughSurfaceVision, new OpLabel(pos2.x + 110, pos2.y + 5, "Through Surface Vision"));
            pos2 += new Vector2(0, 30);

            waterVision = new OpFloatSlider(pos2, "waterVision", new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AbilitiesTab].AddItems(waterVision, new OpLabel(pos2.x + 110, pos2.y + 5, "Water Vision"));
            pos2 += new Vector2(0, 30);

            // The two angle sliders span -100 to 100 and carry their labels 210 units to the right
            // instead of 110. Visual Radius spans 0 to 200, and Update hides the preview eyes when
            // its divided value is 10 or less.
            periferalVisionAngle = new OpFloatSlider(pos2, "periferalVisionAngle", new IntVector2(-100, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AbilitiesTab].AddItems(periferalVisionAngle, new OpLabel(pos2.x + 210, pos2.y + 5, "Periferal Vision Angle"));
            pos2 += new Vector2(0, 30);

            perfectVisionAngle = new OpFloatSlider(pos2, "perfectVisionAngle", new IntVector2(-100, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AbilitiesTab].AddItems(perfectVisionAngle, new OpLabel(pos2.x + 210, pos2.y + 5, "Perfect Vision Angle"));
            pos2 += new Vector2(0, 30);

            visualRadius = new OpFloatSlider(pos2, "visualRadius", new IntVector2(0, 200), 0.05f, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AbilitiesTab].AddItems(visualRadius, new OpLabel(pos2.x + 210, pos2.y + 5, "Visual Radius"));

            pos = new Vector2(385, 315);
            // Hearing Multiplier sits below the Vision box, at y 315 outside it.
            hearingMultiplier = new OpFloatSlider(pos, "hearingMultiplier", new IntVector2(0, 100), 25, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[AbilitiesTab].AddItems(hearingMultiplier, new OpLabel(pos.x + 110, pos.y + 5, "Hearing Multiplier"));


            // Re-creates the five movement buffers. SaveMovement and LoadMovement index them by
            // the movement type's list value minus one, and the transfer methods pair buffer i
            // with record slot i + 1.
            movementHolder = new MovementData[5];
            for (int i = 0; i < movementHolder.Length; i++)
            {
                movementHolder[i] = new MovementData();
            }




            //Movement
            Tabs[MovementTab].AddItems(new OpRect(new Vector2(0, 404), new Vector2(290, 200), 0.3f));

            pos = new Vector2(108, 580);
            // Movement editor: Allow, the four speed sliders and Can Drop show one movement type
            // at a time, chosen by the combo box below, while the values for the other types wait
            // in movementHolder.
            allowMovement = new OpCheckBox(pos, "allowMovement", true);
            Tabs[MovementTab].AddItems(allowMovement, new OpLabel(pos.x + 30, pos.y + 2, "Allow"));

            pos.x = 5;
            pos += new Vector2(10, -50);
            // Replaces the array from the field initializer. It is filled in the order Speed,
            // Horizontal, Up, Down, which SaveMovement and LoadMovement rely on. Speeds span 0 to
            // 200 and are saved divided by 100, so 150 becomes 1.5.
            movementSpeeds = new OpFloatSlider[4];
            movementSpeeds[0] = new OpFloatSlider(pos, "movementSpeeds0", new IntVector2(0, 200), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[MovementTab].AddItems(movementSpeeds[0], new OpLabel(pos.x + 210, pos.y + 5, "Speed"));
            pos += new Vector2(0, -30);

            movementSpeeds[1] = new OpFloatSlider(pos, "movementSpeeds1", new IntVector2(0, 200), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[MovementTab].AddItems(movementSpeeds[1], new OpLabel(pos.x + 210, pos.y + 5, "Horizontal"));
            pos += new Vector2(0, -30);

            movementSpeeds[2] = new OpFloatSlider(pos, "movementSpeeds2", new IntVector2(0, 200), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[MovementTab].AddItems(movementSpeeds[2], new OpLabel(pos.x + 210, pos.y + 5, "Up"));
            pos += new Vector2(0, -30);

            movementSpeeds[3] = new OpFloatSlider(pos, "movementSpeeds3", new IntVector2(0, 200), 100, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[MovementTab].AddItems(movementSpeeds[3], new OpLabel(pos.x + 210, pos.y + 5, "Down"));
            pos += new Vector2(0, -30);

            pos.x = 10;
            canDrop = new OpCheckBox(pos, "canDrop");
            // Kept in a field so that Update can hide this label together with the checkbox and
            // relabel it for corridors.
            canDropLabel = new OpLabel(pos.x + 30, pos.y + 5, "Can Drop");
            Tabs[MovementTab].AddItems(canDrop, canDropLabel);

            pos = new Vector2(300, 570);
            // Base speed is one value per lizard, outside the per-movement-type buffers.
            baseSpeed = new OpFloatSlider(pos, "baseSpeed", new IntVector2(0, 250), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[MovementTab].AddItems(baseSpeed, new OpLabel(pos.x + 260, pos.y + 5, "Speed"));

            // Starts equal to the combo box default. Update compares the two to detect a switch of
            // movement type.
            lastSelectedMovement = "Floor";
            selectedMovement = new OpComboBox(new Vector2(0, 580), 110, "Floor", DataManager.movementTypeList, "selectedMovement");
            Tabs[MovementTab].AddItems(selectedMovement);

            pos = new Vector2(0, 370);
            // Whole-number dragger up to 500, stored without divBy conversion.
            idleCounterSubtractWhenCloseToIdlePos = new OpHackedDragger(pos, "idleCounterSubtractWhenCloseToIdlePos");
            idleCounterSubtractWhenCloseToIdlePos.max = 500;
            Tabs[MovementTab].AddItems(idleCounterSubtractWhenCloseToIdlePos, new OpLabel(pos.x + 30, pos.y + 5, "Idle Counter Subtract When Close To Idle Pos"));
            pos += new Vector2(0, -30);

            waterPathingResistance = new OpFloatSlider(pos, "waterPathingResistance", new IntVector2(0, 100), 10, 1, false, OpFloatSlider.LabelSide.None);
            Tabs[MovementTab].AddItems(waterPathingResistance, new OpLabel(pos.x + 110, pos.y + 5, "Water Pathing Resistance"));

            // Content height is 80 units per entry in StaticWorld.creatureTemplates, giving one
            // relationship row per creature template.
            OpScrollBox scrollBox = new OpScrollBox(new Vector2(0, 0), new Vector2(600, 600), StaticWorld.creatureTemplates.Length * 80, false, true, true);
            Tabs[RelationshipsTab].AddItems(scrollBox);

            // The cursor starts at the content top, and each iteration moves down 80 before
            // drawing. Row 0 therefore sits at y = (count - 1) * 80 and the last row at y 0; with
            // 3 templates the rows land at 160, 80 and 0. Each rectangle is 75 high, leaving a
            // 5-unit gap.
            pos = new Vector2(10, StaticWorld.creatureTemplates.Length * 80);
            relationships = new RelationshipData[StaticWorld.creatureTemplates.Length];

            for (int i = 0; i < relationships.Length; i++)
            {
                pos -= new Vector2(0, 80);
                relationships[i] = new RelationshipData();
                scrollBox.AddItems(new OpRect(pos, new Vector2(500, 75), 0.3f));   



                // The label starts as Slugcat. LoadToConfig replaces it with a creature type name,
                // and SaveToConfigged reads the label text back as the row's identity, so the
                // label text is what ties a row to a creature.
                relationships[i].withTypeLabel = new OpLabel(pos.x + 10, pos.y + 25, "Slugcat",false);
                scrollBox.AddItems(relationships[i].withTypeLabel);

                scrollBox.AddItems(new OpLabel(pos.x + 205, pos.y + 10, "It To Me"));
                // Keys append the row index, so every row's combo boxes and sliders get distinct
                // config keys.
                relationships[i].itToMeRel = new OpComboBox(pos + new Vector2(260, 10), 110, "RelationshipTypeIM" + i.ToString(), DataManager.relationshipTypeList, "");
                scrollBox.AddItems(relationships[i].itToMeRel);
                // Intensity sliders span 0 to 100 and are saved as valueFloat / 100, so 75 becomes
                // 0.75.
                relationships[i].itToMeIntensity = new OpFloatSlider(pos + new Vector2(385, 6), "RelationshipIntensityIM" + i.ToString(), new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
                scrollBox.AddItems(relationships[i].itToMeIntensity);

                scrollBox.AddItems(new OpLabel(pos.x + 205, pos.y + 40, "Me To It"));
                relationships[i].meToItRel = new OpComboBox(pos + new Vector2(260, 40), 110, "RelationshipTypeMI" + i.ToString(), DataManager.relationshipTypeList, "");
                scrollBox.AddItems(relationships[i].meToItRel);
                relationships[i].meToItIntensity = new OpFloatSlider(pos + new Vector2(385, 36), "RelationshipIntensityMI" + i.ToString(), new IntVector2(0, 100), 100, 1, false, OpFloatSlider.LabelSide.None);
                scrollBox.AddItems(relationships[i].meToItIntensity);
            }




            // Third add-on phase, after every built-in widget and relationship row exists.
            for (int i = 0; i < LizardCustomizer.addOns.Count; i++)
            {
                LizardCustomizer.addOns[i].InitializeAfterOthers();
            }
        }

        /// <summary>
        /// Count of Update calls since the last Initialize. At 1, Update loads the widgets from the
        /// selected record. Above 1, the rest of Update and saving in ConfigOnChange are enabled.
        /// It also sets the phase of the preview animation.
        /// </summary>
        public int timer;

        /// <summary>
        /// Widgets for one relationship row. Because this is a struct held in an array, its fields
        /// are written through relationships[i]; copying an element into a local variable would
        /// change only the copy.
        /// </summary>
        public struct RelationshipData
        {
            public OpLabel withTypeLabel;
            public OpComboBox meToItRel;
            public OpFloatSlider meToItIntensity;
            public OpComboBox itToMeRel;
            public OpFloatSlider itToMeIntensity;
        }

        /// <summary>
        /// Preview layers in the order jaw, lower teeth, upper teeth, head, eyes, matching the
        /// headGraphics order in the record.
        /// </summary>
        public OpImage[] headImage = new OpImage[5];
        /// <summary>
        /// Current horizontal mirror state of the preview, toggled by Update when the animated
        /// frame reaches 3.
        /// </summary>
        public bool headImageFlip;
        /// <summary>
        /// Latch that stays true while the frame is 3. It makes the mirror toggle once per visit to
        /// frame 3 instead of on every pass spent there.
        /// </summary>
        public bool headImageFlip2;

        public OpComboBox selectedLizard;
        /// <summary>
        /// Holds the lizard whose data the widgets currently show. SelectedLizard saves to this
        /// name before LoadToConfig moves it to the new selection.
        /// </summary>
        public string lastSelectedLizard;
               
        public OpTextBox fileName;
        public OpComboBox selectedPacks;
        /// <summary>
        /// Starts null. The first LoadToConfig sets it through LoadPackSelect, before Update begins
        /// comparing it.
        /// </summary>
        public string lastSelectedPacks;

        public OpHoldButton loadButton;
        public OpHoldButton saveButton;

        public OpFloatSlider toughness;
        public OpFloatSlider stunToughness;
        public OpFloatSlider tamingDifficulty;
        public OpFloatSlider bodyMass;
        public OpFloatSlider bodySizeFac;
        public OpFloatSlider floorLeverage;
        public OpFloatSlider maxMusclePower;
        public OpFloatSlider wiggleSpeed;
        public OpFloatSlider wiggleDelay;
        public OpFloatSlider bodyStiffnes;
        public OpFloatSlider swimSpeed;
        public OpFloatSlider waterFriction;
        public OpHackedDragger meatPoints;
        public OpFloatSlider headSize;
        public OpFloatSlider headShieldAngle;
        public OpFloatSlider neckStiffness;
        public OpFloatSlider limbSize;
        public OpFloatSlider stepLength;
        public OpFloatSlider liftFeet;
        public OpFloatSlider feetDown;
        public OpFloatSlider noGripSpeed;
        public OpFloatSlider limbSpeed;
        public OpFloatSlider limbQuickness;
        public OpFloatSlider limbGripDelay;
        public OpFloatSlider legPairDisplacement;
        public OpFloatSlider regainFootingCounter;
        public OpFloatSlider walkBob;
        public OpCheckBox smoothenLegMovement;
        public OpFloatSlider biteDamage;
        public OpFloatSlider biteDamageChance;
        public OpFloatSlider biteChance;
        public OpFloatSlider attemptBiteRadius;
        public OpFloatSlider biteDelay;
        public OpFloatSlider biteInFront;
        public OpFloatSlider biteRadBonus;
        public OpFloatSlider biteHomingSpeed;
        public OpFloatSlider getFreeBiteChance;
        public OpFloatSlider biteDominance;
        public OpFloatSlider shakePrey;
        public OpCheckBox canExitLounge;
        public OpCheckBox canExitLoungeWarmUp;
        public OpFloatSlider findLoungeDirection;
        public OpFloatSlider preLoungeCrouch;
        public OpFloatSlider preLoungeCrouchMovement;
        public OpFloatSlider loungePropulsionFrames;
        public OpFloatSlider loungeMaximumFrames;
        public OpFloatSlider loungeJumpyness;
        public OpFloatSlider loungeDelay;
        public OpFloatSlider riskOfDoubleLoungeDelay;
        public OpFloatSlider postLoungeStun;
        public OpFloatSlider loungeDistance;
        public OpFloatSlider loungeTendensy;
        public OpFloatSlider loungeSpeed;

        public OpColorPicker standardColor;
        public OpHackedDragger jaw;
        public OpHackedDragger lowerTeeth;
        public OpHackedDragger upperTeeth;
        public OpHackedDragger head;
        public OpHackedDragger eyes;

        public OpCheckBox allowColorVariation;
        public OpFloatSlider hueBaseValue;
        public OpFloatSlider hueMaxDeviationValue;
        public OpFloatSlider lightnessBaseValue;
        public OpFloatSlider lightnessCurve;
        public OpComboBox skinType;
        public OpDragger tailSegments;
        public OpFloatSlider tailLengthFactor;
        public OpFloatSlider tailStiffness;
        public OpFloatSlider tailStiffnessDecline;
        public OpFloatSlider tailColorationStart;
        public OpFloatSlider tailColorationExponent;
        public OpFloatSlider jawOpenAngle;
        public OpFloatSlider jawOpenLowerJawFac;
        public OpFloatSlider jawOpenMoveJawsApart;

        public OpComboBox selectedCosmetic;
        public string lastSelectedCosmetic;
        public OpFloatSlider cosmeticChance;
        public OpHackedDragger cosmeticMulti;
        /// <summary>
        /// Per-cosmetic buffers with 11 entries, indexed by position in DataManager.cosmeticsList.
        /// The widgets show just the entry chosen in selectedCosmetic, and SaveCosmetic writes that
        /// entry back before another one is loaded.
        /// </summary>
        public float[] cosmeticChances = new float[11];
        public int[] cosmeticMultis = new int[11];

        public OpComboBox frillPattern;

        public OpComboBox voice;

        public OpColorPicker bodyColor;
        public OpCheckBox allowBodyColor;
        public OpColorPicker faceColor;
        public OpCheckBox allowFaceColor;
        public OpCheckBox geckoTail;
        public OpCheckBox antennas;
        public OpCheckBox camo;
        public OpCheckBox leap;
        public OpCheckBox spit;
        public OpCheckBox swim;
        public OpCheckBox hearing;
        public OpCheckBox wormGrassImmune;
        public OpComboBox tongueType;

        public OpFloatSlider perfectVisionAngle;
        public OpFloatSlider periferalVisionAngle;
        public OpFloatSlider visualRadius;
        public OpFloatSlider waterVision;
        public OpFloatSlider throughSurfaceVision;
        public OpFloatSlider movementBasedVision;
        public OpFloatSlider framesBetweenLookFocusChange;
        public OpFloatSlider hearingMultiplier;


        /// <summary>
        /// Replaced in Initialize; the index order is Speed, Horizontal, Up, Down.
        /// </summary>
        public OpFloatSlider[] movementSpeeds = new OpFloatSlider[4];
        public OpComboBox selectedMovement;
        /// <summary>
        /// Movement type the widgets currently show; SaveMovement writes into this type's buffer.
        /// </summary>
        public string lastSelectedMovement;   
        public OpCheckBox allowMovement;
        public OpCheckBox canDrop;
        public OpLabel canDropLabel;
        public OpFloatSlider baseSpeed;
        public OpHackedDragger idleCounterSubtractWhenCloseToIdlePos;
        public OpFloatSlider waterPathingResistance;

        public OpLabel newLizardWarning;

        /// <summary>
        /// Fixed tab indices into Tabs, while Main uses 0 directly. Each property returns a
        /// constant, so moving a tab means changing its number here and keeping it below the length
        /// of the Tabs array made in Initialize.
        /// </summary>
        public int CosmeticsTab
        {
            get
            {
                return 1;
            }
        }
        public int AbilitiesTab
        {
            get
            {
                return 2;
            }
        }
        public int BodyTab
        {
            get
            {
                return 3;
            }
        }
        public int AttackTab
        {
            get
            {
                return 4;
            }
        }
        public int MovementTab
        {
            get
            {
                return 5;
            }
        }
        public int RelationshipsTab
        {
            get
            {
                return 6;
            }
        }

        /// <summary>
        /// One buffer per movement type, indexed by the type's list value minus one. LoadToConfig
        /// fills it from the record, and SaveToConfigged writes it back.
        /// </summary>
        public MovementData[] movementHolder = new MovementData[5];

        /// <summary>
        /// Copy of the movement editor's widgets for one movement type. Speeds stay as slider
        /// integers from 0 to 200 and are divided by 100 only when written to the record.
        /// </summary>
        public struct MovementData
        {
            public bool allow;
            public int speed;
            public int horizontal;
            public int up;
            public int down;
            public bool canDrop;
        }

        /// <summary>
        /// Empty until Initialize sizes it to one row per creature template. SaveToConfigged sizes
        /// the record's relationship arrays from this length.
        /// </summary>
        public RelationshipData[] relationships = new RelationshipData[0];

        /// <summary>
        /// Handles a lizard switch. It writes the widgets into the previously shown lizard's
        /// record, named by lastSelectedLizard, and then LoadToConfig refills them from the new
        /// selection. Swapping the two calls would lose the old lizard's edits, because
        /// LoadToConfig both overwrites the widgets and moves lastSelectedLizard to the new name.
        /// </summary>
        public void SelectedLizard()
        {
            SaveToConfigged(lastSelectedLizard);
            LoadToConfig();
        }

        /// <summary>
        /// Add-ons are told about the change first. Once the first Update has loaded the widgets,
        /// the selected lizard's widgets are copied into its record and every template's record is
        /// written to disk. RebreedLizards runs in either case.
        /// </summary>
        public override void ConfigOnChange()
        {
            base.ConfigOnChange();

            for (int i = 0; i < LizardCustomizer.addOns.Count; i++)
            {
                LizardCustomizer.addOns[i].ConfigOnChange();
            }

            // Without this guard, the default widget values built in Initialize could be written
            // over the selected record before LoadToConfig has filled the widgets on the first
            // Update.
            if (timer > 1)
            {
                SaveToConfigged(selectedLizard.value);
                SaveConfig();
            }

            LizardCustomizer.RebreedLizards();         
        }

        /// <summary>
        /// Order matters here. Timer advances, the first pass loads the widgets, and a lizard
        /// switch is handled; the method then returns until timer is above 1. After that it handles
        /// movement, cosmetic and pack switches, add-ons, the Can Drop controls and the animated
        /// head preview.
        /// </summary>
        public override void Update(float dt)
        {
            base.Update(dt);

            if (Input.GetKeyDown(KeyCode.I) && Input.GetKey(KeyCode.R) && Input.GetKey(KeyCode.P))
            {
                int index = DataManager.IndexOfString(selectedLizard.value);
                DataManager.PrintParams(DataManager.ParamsFromConfig(DataManager.configged[index], DataManager.templates[index]), DataManager.templates[index]);
            }

            // Debug shortcut: H logs the selected lizard's template relationships from
            // StaticWorld, one line per entry. The index i is cast to CreatureTemplate.Type to
            // name the other creature.
            if (Input.GetKeyDown(KeyCode.H))
            {
                UnityEngine.Debug.Log("Print Relationships");

                int index = DataManager.IndexOfString(selectedLizard.value);
                CreatureTemplate temp = StaticWorld.GetCreatureTemplate(DataManager.templates[index].type);
                for(int i = 0; i < temp.relationships.Length; i++)
                {
                    UnityEngine.Debug.Log(((CreatureTemplate.Type)i).ToString() + " " + temp.relationships[i].type.ToString() + " " + temp.relationships[i].intensity.ToString());
                }
            }

            timer++;

            // First pass after Initialize fills every widget from the stored record. This runs
            // before the lizard-change check, so lastSelectedLizard already matches and nothing is
            // saved on this pass.
            if(timer == 1)
            {
                LoadToConfig();
            }

            // A different lizard in the combo box triggers save-then-load. This check runs even on
            // the first pass.
            if (lastSelectedLizard != selectedLizard.value)
            {
                SelectedLizard();
            }

            // Index into DataManager.defaultConfig, used below to read the lizard's template name
            // and atlas flag.
            int lizardIndex = DataManager.IndexOfString(selectedLizard.value);


            // Nothing below runs on the first pass. The checks that follow compare against the
            // lastSelected values that LoadToConfig has just set.
            if (!(timer > 1))
            {               
                return;
            }
            // Each picker is compared with the value last loaded into the widgets. A difference
            // saves the old entry's widgets into its buffer and shows the new one.
            if (lastSelectedMovement != selectedMovement.value)
            {
                SelectedMovement();
            }
            if (lastSelectedCosmetic != selectedCosmetic.value)
            {
                SelectedCosmetic();
            }
            // A new pack choice is only copied into fileName here; loading it still needs the Load
            // button.
            if (lastSelectedPacks != selectedPacks.value)
            {
                LoadPackSelect();
            }

            // The Save button stays disabled while the file name is Default, matching the check in
            // Signal.
            saveButton.greyedOut = fileName.value == "Default";

            // Add-ons update after the selection checks, so they see widgets already switched to
            // any new selection.
            for (int i = 0; i < LizardCustomizer.addOns.Count; i++)
            {
                LizardCustomizer.addOns[i].Update(dt);
            }

            // newColor is the preview's main colour and newDarkColor its dark tint; both are
            // worked out fresh on each pass.
            Color newDarkColor;
            Color newColor;

            // SinValue is in 0..1, so headFrame is one of 0, 1, 2 or 3. It cycles the head sprite's
            // angle frame. Example: at t = π/2 the sine gives 1, which yields 3.
            var headFrame = Mathf.RoundToInt((SinValue(timer * 0.1f) * 3f));

            // The preview mirrors once per sine cycle. The first pass with headFrame 3 toggles
            // headImageFlip and sets the latch, and the latch clears once the frame drops below 3.
            // The sine argument grows by 0.1 per update, so one cycle takes about 63 updates.
            if (headFrame == 3 && !headImageFlip2)
            {
                headImageFlip = !headImageFlip;
                headImageFlip2 = true;
            }

            if (headFrame != 3)
            {
                headImageFlip2 = false;
            }

            headFrame %= 4;

            // Skipped while the Movement tab is hidden, so these Show calls are not made while
            // another tab is displayed.
            if (!Tabs[MovementTab].isHidden)
            {
                bool showDrop = true;

                // Wall and Ceiling hide the drop checkbox, Corridor shows it under the label Turn,
                // and every other type shows it as Can Drop.
                if(selectedMovement.value == "Wall" || selectedMovement.value == "Ceiling")
                {
                    showDrop = false;
                }

                if (showDrop)
                {
                    canDropLabel.Show();
                    canDrop.Show();
                }
                else
                {
                    canDropLabel.Hide();
                    canDrop.Hide();
                }

                canDropLabel.text = selectedMovement.value == "Corridor" ? "Turn" : "Can Drop";
            }



            // A lizard with its own atlas gets per-part elements named LC plus template name plus
            // part plus frame, for example LCAbcJaw2 for a template named Abc on frame 2. These
            // elements ignore the variant draggers. A part missing from the atlas falls back to
            // the vanilla element, such as LizardJaw2.1 for jaw variant 1.
            if (DataManager.defaultConfig[lizardIndex].hasAtlas)
            {
                string elementName = "LC" + DataManager.defaultConfig[lizardIndex].templateName + "Jaw" + headFrame;
                if (Futile.atlasManager.DoesContainElementWithName(elementName))
                {
                    headImage[0].ChangeElement(elementName);
                }
                else
                {
                    headImage[0].ChangeElement("LizardJaw" + headFrame + "." + jaw.valueInt);
                }

                elementName = "LC" + DataManager.defaultConfig[lizardIndex].templateName + "LowerTeeth" + headFrame;
                if (Futile.atlasManager.DoesContainElementWithName(elementName))
                {
                    headImage[1].ChangeElement(elementName);
                }
                else
                {
                    headImage[1].ChangeElement("LizardLowerTeeth" + headFrame + "." + lowerTeeth.valueInt);
                }

                elementName = "LC" + DataManager.defaultConfig[lizardIndex].templateName + "UpperTeeth" + headFrame;
                if (Futile.atlasManager.DoesContainElementWithName(elementName))
                {
                    headImage[2].ChangeElement(elementName);
                }
                else
                {
                    headImage[2].ChangeElement("LizardUpperTeeth" + headFrame + "." + upperTeeth.valueInt);
                }

                elementName = "LC" + DataManager.defaultConfig[lizardIndex].templateName + "Head" + headFrame;
                if (Futile.atlasManager.DoesContainElementWithName(elementName))
                {
                    headImage[3].ChangeElement(elementName);
                }
                else
                {
                    headImage[3].ChangeElement("LizardHead" + headFrame + "." + head.valueInt);
                }

                elementName = "LC" + DataManager.defaultConfig[lizardIndex].templateName + "Eyes" + headFrame;
                if (Futile.atlasManager.DoesContainElementWithName(elementName))
                {
                    headImage[4].ChangeElement(elementName);
                }
                else
                {
                    headImage[4].ChangeElement("LizardEyes" + headFrame + "." + eyes.valueInt);
                }
            }
            else
            {
                // Without an atlas, each part uses the vanilla element for the current frame and
                // the chosen variant.
                headImage[0].ChangeElement("LizardJaw" + headFrame + "." + jaw.valueInt);
                headImage[1].ChangeElement("LizardLowerTeeth" + headFrame + "." + lowerTeeth.valueInt);
                headImage[2].ChangeElement("LizardUpperTeeth" + headFrame + "." + upperTeeth.valueInt);
                headImage[3].ChangeElement("LizardHead" + headFrame + "." + head.valueInt);
                headImage[4].ChangeElement("LizardEyes" + headFrame + "." + eyes.valueInt);
            }

            // Near-black default for the dark tint, replaced by the body colour picker when that
            // is allowed.
            newDarkColor = new Color(0.01f, 0.01f, 0.01f);


            if (allowColorVariation.valueBool)
            {
                // With variation on, the main colour is animated. Hue and lightness each come from
                // WrappedVariation driven by two slow sines at different rates, and saturation is
                // fixed at 1. Hue uses the Hue Max Deviation slider as its spread with a curve
                // argument of 0.6, while lightness uses a fixed spread of 0.15 with the Lightness
                // Curve slider.
                newColor = Custom.HSL2RGB(WrappedVariation(hueBaseValue.valueInt / 100f, hueMaxDeviationValue.valueInt / 100f, 0.6f, SinValue(timer * 0.01787f), SinValue(timer * 0.01212f)), 1f, WrappedVariation(lightnessBaseValue.valueInt / 100f, 0.15f, lightnessCurve.valueInt / 100f, SinValue(timer * 0.015537f), SinValue(timer * 0.017642f)));
            }
            else
            {
                newColor = OpColorPicker.HexToColor(standardColor.value);
            }

            // The Main tab is tinted with the standard colour even while variation is on.
            Tabs[0].color = OpColorPicker.HexToColor(standardColor.value);

            // An exactly black main colour is swapped for the 0.01 grey. The swap happens before
            // the body colour is applied, so it uses the near-black default, not the picked body
            // colour.
            if (newColor == Color.black)
            {
                newColor = newDarkColor;
            }
            if (allowBodyColor.valueBool)
            {
                newDarkColor = OpColorPicker.HexToColor(bodyColor.value);
            }

            // Face colour defaults to the dark colour. With allowFaceColor off, the override
            // further down is skipped, and the teeth and eyes keep the tint set by the skin
            // branch.
            Color newFaceColor = newDarkColor;

            if (allowFaceColor.valueBool)
            {
                newFaceColor = OpColorPicker.HexToColor(faceColor.value);
            }

            // Leap skin gives the jaw and head the dark colour and the teeth and eyes the main
            // colour; the other branches do the reverse.
            if (skinType.value == "LeapSkin")
            {
                headImage[0].color = newDarkColor;
                headImage[1].color = newColor;
                headImage[2].color = newColor;
                headImage[3].color = newDarkColor;
                headImage[4].color = newColor;
            }
            else if(skinType.value == "AxolotlSkin")
            {
                // Axolotl skin keeps the main colour pale: Lerp with 0.06 moves only 6% from (0.9,
                // 0.9, 0.95) toward the chosen colour. Pure red, for example, gives about (0.906,
                // 0.846, 0.893).
                newColor = Color.Lerp(new Color(0.9f, 0.9f, 0.95f), newColor, 0.06f);

                headImage[0].color = newColor;
                headImage[1].color = newDarkColor;
                headImage[2].color = newDarkColor;
                headImage[3].color = newColor;
                headImage[4].color = newDarkColor;
            }
            else
            {
                headImage[0].color = newColor;
                headImage[1].color = newDarkColor;
                headImage[2].color = newDarkColor;
                headImage[3].color = newColor;
                headImage[4].color = newDarkColor;
            }

            // Runs after the skin branch, so the face colour wins on both teeth layers and the
            // eyes.
            if (allowFaceColor.valueBool)
            {
                headImage[1].color = newFaceColor;
                headImage[2].color = newFaceColor;
                headImage[4].color = newFaceColor;
            }

            for (int i = 0; i < headImage.Length; i++)
            {
                // A negative x scale mirrors the preview horizontally while the size stays 3.5.
                headImage[i].scale = new Vector2(3.5f * (headImageFlip ? -1 : 1), 3.5f);

                // Head variant 1 uses a lower vertical anchor, 0.55 instead of 0.7.
                headImage[i].anchor = new Vector2(0.5f, head.valueInt != 1 ? 0.7f : 0.55f);
                // Each layer's OnChange runs after its properties are set on this pass.
                headImage[i].OnChange();
            }

            // Eyes variant 3 sits 0.05 higher than the anchor shared by the other layers, for
            // either head type.
            if (eyes.valueInt == 3)
            {
                headImage[4].anchor = new Vector2(0.5f, head.valueInt != 1 ? 0.75f : 0.6f);
            }

            // Hides the eyes by scaling them to zero when the visual radius, valueInt / divBy, is
            // 10 or less.
            if (visualRadius.valueInt / visualRadius.divBy <= 10)
            {
                headImage[4].scale = Vector2.zero;
            }

            // The eyes layer already had OnChange in the loop; it runs again because the two
            // overrides above came after that call.
            headImage[4].OnChange();
        }

        /// <summary>
        /// Maps sin(t) from -1..1 onto 0..1: t = 0 gives 0.5, and t = 3π/2 gives 0.
        /// </summary>
        public static float SinValue(float t)
        {
            return (Mathf.Sin(t) + 1f) * 0.5f;
        }

        /// <summary>
        /// Adds a signed deviation, scaled by maxDeviation, to baseValue and keeps only the
        /// fractional part, so the result wraps into [0, 1). For example, base 0.9 with
        /// maxDeviation 0.3 and a deviation of 1 gives 0.9 + 0.3 + 1 = 2.2, which wraps to about
        /// 0.2.
        /// </summary>
        public static float WrappedVariation(float baseValue, float maxDeviation, float k, float shift, float shift2)
        {
            var value = baseValue + RandomDeviation(k, shift, shift2) * maxDeviation + 1f;
            return value - Mathf.Floor(value);
        }

        /// <summary>
        /// The magnitude is Custom.SCurve of half of shift with k as its second argument, doubled.
        /// The sign is negative when shift2 is at least 0.5, so with shift2 from SinValue the sign
        /// flips as the second sine crosses its midpoint.
        /// </summary>
        private static float RandomDeviation(float k, float shift, float shift2)
        {
            return (Custom.SCurve(shift * 0.5f, k) * 2f) * (shift2 >= 0.5f ? -1f : 1f);
        }

        /// <summary>
        /// Same save-then-load pattern as SelectedLizard, for the movement buffers. SaveMovement
        /// must run first, because LoadMovement moves lastSelectedMovement to the new value.
        /// </summary>
        public void SelectedMovement()
        {
            SaveMovement();
            LoadMovement();
        }

        /// <summary>
        /// Copies the movement widgets into the buffer of the type named by lastSelectedMovement,
        /// which is the type they were showing.
        /// </summary>
        public void SaveMovement()
        {
            // If no list entry matches, slot stays 0 and the widgets go into the first buffer.
            int slot = 0;
            for (int i = 0; i < DataManager.movementTypeList.Count; i++)
            {
                if (lastSelectedMovement == DataManager.movementTypeList[i].name)
                {
                    // List values start at 1, so a type with value 1 uses buffer 0. Values must
                    // therefore lie from 1 to 5 to fit the five buffers.
                    slot = DataManager.movementTypeList[i].value - 1;
                    break;
                }
            }

            movementHolder[slot].allow = allowMovement.valueBool;
            movementHolder[slot].speed = movementSpeeds[0].valueInt;
            movementHolder[slot].horizontal = movementSpeeds[1].valueInt;
            movementHolder[slot].up = movementSpeeds[2].valueInt;
            movementHolder[slot].down = movementSpeeds[3].valueInt;
            movementHolder[slot].canDrop = canDrop.valueBool;
        }

        /// <summary>
        /// Sets lastSelectedMovement first, then fills the widgets from the buffer of the newly
        /// selected type. It falls back to buffer 0 when the name is not in the list.
        /// </summary>
        public void LoadMovement()
        {
            lastSelectedMovement = selectedMovement.value;
            int slot = 0;
            for (int i = 0; i < DataManager.movementTypeList.Count; i++)
            {
                if (selectedMovement.value == DataManager.movementTypeList[i].name)
                {
                    slot = DataManager.movementTypeList[i].value - 1;
                    break;
                }
            }

            allowMovement.valueBool = movementHolder[slot].allow;
            movementSpeeds[0].valueInt = movementHolder[slot].speed;
            movementSpeeds[1].valueInt = movementHolder[slot].horizontal;
            movementSpeeds[2].valueInt = movementHolder[slot].up;
            movementSpeeds[3].valueInt = movementHolder[slot].down;
            canDrop.valueBool = movementHolder[slot].canDrop;
        }

        /// <summary>
        /// Same save-then-load pattern for the frill entry buffers; SaveCosmetic must run before
        /// LoadCosmetic moves lastSelectedCosmetic.
        /// </summary>
        public void SelectedCosmetic()
        {
            SaveCosmetic();
            LoadCosmetic();
        }

        /// <summary>
        /// Writes the Chance and Multi widgets into the slot of the previously shown cosmetic. The
        /// slot is its position in DataManager.cosmeticsList, or 0 if the name is absent.
        /// </summary>
        public void SaveCosmetic()
        {
            int slot = 0;
            for (int i = 0; i < DataManager.cosmeticsList.Count; i++)
            {
                if (lastSelectedCosmetic == DataManager.cosmeticsList[i].name)
                {
                    slot = i;
                    break;
                }
            }

            // Chance is buffered divided by divBy, while Multi is copied as an integer.
            cosmeticChances[slot] = cosmeticChance.valueInt / cosmeticChance.divBy;
            cosmeticMultis[slot] = cosmeticMulti.valueInt;
        }

        public void LoadCosmetic()
        {
            lastSelectedCosmetic = selectedCosmetic.value;
            int slot = 0;
            for (int i = 0; i < DataManager.cosmeticsList.Count; i++)
            {
                if (selectedCosmetic.value == DataManager.cosmeticsList[i].name)
                {
                    slot = i;
                    break;
                }
            }

            // Inverse of SaveCosmetic: the buffered chance is multiplied back by divBy and rounded
            // to the slider's integer.
            cosmeticChance.valueInt = Mathf.RoundToInt(cosmeticChances[slot] * cosmeticChance.divBy);
            cosmeticMulti.valueInt = cosmeticMultis[slot];
        }

        /// <summary>
        /// Marks the pack choice as seen and copies its name into the file-name box, so the Load
        /// and Save buttons act on that pack.
        /// </summary>
        public void LoadPackSelect()
        {
            lastSelectedPacks = selectedPacks.value;
            fileName.value = selectedPacks.value;
        }

        public override void Signal(UItrigger trigger, string signal)
        {
            // Add-ons receive every signal first, including those this switch does not handle.
            for (int i = 0; i < LizardCustomizer.addOns.Count;  i++)
            {
                LizardCustomizer.addOns[i].Signal(trigger, signal);
            }
            switch (signal)
            {
                // Reloads just the selected lizard's record. A template listed in
                // NewLizards.newLizards is read from its own filePath folder; any other is read
                // from the DefaultLizards folder under the game root. In both cases the record's
                // templateName is passed as the name.
                case "resetLizard":
                    //Reset the currently selected Lizard to default, so we can change it
                    int index = DataManager.IndexOfString(selectedLizard.value);
                    bool defaultReset = true;
                    for (int i = 0; i < NewLizards.newLizards.Count; i++)
                    {
                        if (NewLizards.newLizards[i].name == DataManager.configged[index].templateName)
                        {
                            DataManager.configged[index] = DataManager.LoadLizardConfig(NewLizards.newLizards[i].name, NewLizards.newLizards[i].filePath + "/");
                            defaultReset = false;
                            break;
                        }
                    }
                    if (defaultReset)
                    {
                        DataManager.configged[index] = DataManager.LoadLizardConfig(DataManager.configged[index].templateName, Custom.RootFolderDirectory() + "/ModConfigs/LizardCustomizer/DefaultLizards/");
                    }

                    // Refreshes the widgets from the reloaded record. This handler does not call
                    // SaveConfig.
                    LoadToConfig();
                    break;
                case "saveButton":
                    // Saving under Default is refused, since that name means a full reset on load.
                    if (fileName.value != "Default")
                    {
                        bool alreadyExist = false;
                        int nextIndex = 0;
                        // Looks for the name among the existing items. nextIndex ends one past the
                        // last index, so a new entry gets the next number. For example, three
                        // items give index 3.
                        for (int i = 0; i < selectedPacks.GetItemList().Length; i++)
                        {
                            if (selectedPacks.GetItemList()[i].name == fileName.value)
                            {
                                alreadyExist = true;
                            }
                            nextIndex = i + 1;
                        }
                        // A name not yet listed is added as a new item numbered nextIndex.
                        // Re-saving an existing pack name adds no duplicate entry.
                        if (!alreadyExist)
                        {
                            selectedPacks.AddItems(false, new ListItem[1]
                            {
                                new ListItem(fileName.value, nextIndex)
                            });
                        }

                        // The selected lizard's widgets are pushed into its record first, so the
                        // record is current when DataManager.SavePack runs.
                        SaveToConfigged(selectedLizard.value);
                        DataManager.SavePack(fileName.value);
                        // Selecting the saved pack makes Update call LoadPackSelect on a later
                        // pass, which marks it as seen.
                        selectedPacks.value = fileName.value;
                    }
                    break;
                case "loadButton":
                    // Loading Default resets every lizard, not just the selected one, using the
                    // same new-lizard or DefaultLizards rule as the reset button. Index j
                    // addresses both defaultConfig and configged, so the two arrays must be in the
                    // same order.
                    if (fileName.value == "Default")
                    {
                        for (int j = 0; j < DataManager.defaultConfig.Length; j++)
                        {
                            bool defaultReset2 = true;
                            for (int i = 0; i < NewLizards.newLizards.Count; i++)
                            {
                                if (NewLizards.newLizards[i].name == DataManager.defaultConfig[j].templateName)
                                {
                                    DataManager.configged[j] = DataManager.LoadLizardConfig(NewLizards.newLizards[i].name, NewLizards.newLizards[i].filePath + "/");
                                    defaultReset2 = false;
                                    break;
                                }
                            }
                            if (defaultReset2)
                            {
                                DataManager.configged[j] = DataManager.LoadLizardConfig(DataManager.defaultConfig[j].templateName, Custom.RootFolderDirectory() + "/ModConfigs/LizardCustomizer/DefaultLizards/");
                            }
                        }
                    }
                    else
                    {
                        // Any other name is passed to DataManager.LoadPack.
                        DataManager.LoadPack(fileName.value);
                    }

                    // Refreshes the widgets for the selected lizard; other records changed in
                    // memory appear when they are selected.
                    LoadToConfig();
                    break;
            }
        }

        /// <summary>
        /// Writes the in-memory record of each template to disk under the template's type string.
        /// It pairs templates[i] with configged[i], so both arrays must share an order.
        /// </summary>
        public void SaveConfig()
        {
            for (int i = 0; i < DataManager.templates.Length; i++)
            {
                DataManager.SaveLizardConfig(DataManager.templates[i].type.ToString(), DataManager.configged[i]);
            }
        }

        /// <summary>
        /// Copies every widget into the record for the lizard named by type, which may differ from
        /// the current selection; SelectedLizard passes the previous lizard so edits land on the
        /// record they were made for. Most sliders are divided by divBy, hue, lightness and
        /// relationship intensities by 100. Draggers and checkboxes are copied as they are, and
        /// named list choices become their numbers. Add-ons save last.
        /// </summary>
        public void SaveToConfigged(string type)
        {
            // Flushes the on-screen movement and cosmetic entries into their buffers first.
            // Without this, the entry currently shown would be saved with its older buffered
            // values.
            this.SaveMovement();
            this.SaveCosmetic();

            UnityEngine.Debug.Log("SaveToConfigged " + type);

            // DataManager.IndexOfString turns the lizard type name into the index of its record.
            int index = DataManager.IndexOfString(type);

            DataManager.configged[index].toughness = toughness.valueInt / toughness.divBy;
            DataManager.configged[index].stunToughness = stunToughness.valueInt / stunToughness.divBy;
            DataManager.configged[index].tamingDifficulty = tamingDifficulty.valueInt / tamingDifficulty.divBy;
            DataManager.configged[index].bodyMass = bodyMass.valueInt / bodyMass.divBy;
            DataManager.configged[index].bodySizeFac = bodySizeFac.valueInt / bodySizeFac.divBy;
            DataManager.configged[index].floorLeverage = floorLeverage.valueInt / floorLeverage.divBy;
            DataManager.configged[index].maxMusclePower = maxMusclePower.valueInt / maxMusclePower.divBy;
            DataManager.configged[index].wiggleSpeed = wiggleSpeed.valueInt / wiggleSpeed.divBy;
            // Fields passed through Mathf.RoundToInt take whole numbers. If divBy is 1, a slider
            // at 7 stores 7; if divBy were 10, 7 would become 0.7 and round to 1.
            DataManager.configged[index].wiggleDelay = Mathf.RoundToInt(wiggleDelay.valueInt / wiggleDelay.divBy);
            DataManager.configged[index].bodyStiffnes = bodyStiffnes.valueInt / bodyStiffnes.divBy;
            DataManager.configged[index].swimSpeed = swimSpeed.valueInt / swimSpeed.divBy;
            DataManager.configged[index].waterFriction = waterFriction.valueInt / waterFriction.divBy;
            // Meat Points goes straight from the dragger's integer, with no divisor.
            DataManager.configged[index].meatPoints = meatPoints.valueInt;
            DataManager.configged[index].headSize = headSize.valueInt / headSize.divBy;
            DataManager.configged[index].headShieldAngle = headShieldAngle.valueInt / headShieldAngle.divBy;
            DataManager.configged[index].neckStiffness = neckStiffness.valueInt / neckStiffness.divBy;
            DataManager.configged[index].limbSize = limbSize.valueInt / limbSize.divBy;
            DataManager.configged[index].stepLength = stepLength.valueInt / stepLength.divBy;
            DataManager.configged[index].liftFeet = liftFeet.valueInt / liftFeet.divBy;
            DataManager.configged[index].feetDown = feetDown.valueInt / feetDown.divBy;
            DataManager.configged[index].noGripSpeed = noGripSpeed.valueInt / noGripSpeed.divBy;
            DataManager.configged[index].limbSpeed = limbSpeed.valueInt / limbSpeed.divBy;
            DataManager.configged[index].limbQuickness = limbQuickness.valueInt / limbQuickness.divBy;
            DataManager.configged[index].limbGripDelay = Mathf.RoundToInt(limbGripDelay.valueInt / limbGripDelay.divBy);
            DataManager.configged[index].legPairDisplacement = legPairDisplacement.valueInt / legPairDisplacement.divBy;
            DataManager.configged[index].regainFootingCounter = Mathf.RoundToInt(regainFootingCounter.valueInt / regainFootingCounter.divBy);
            DataManager.configged[index].walkBob = walkBob.valueInt / walkBob.divBy;
            DataManager.configged[index].smoothenLegMovement = smoothenLegMovement.valueBool;
            DataManager.configged[index].biteDamage = biteDamage.valueInt / biteDamage.divBy;
            DataManager.configged[index].biteDamageChance = biteDamageChance.valueInt / biteDamageChance.divBy;
            DataManager.configged[index].biteChance = biteChance.valueInt / biteChance.divBy;
            DataManager.configged[index].attemptBiteRadius = attemptBiteRadius.valueInt / attemptBiteRadius.divBy;
            DataManager.configged[index].biteDelay = Mathf.RoundToInt(biteDelay.valueInt / biteDelay.divBy);
            DataManager.configged[index].biteInFront = biteInFront.valueInt / biteInFront.divBy;
            DataManager.configged[index].biteRadBonus = biteRadBonus.valueInt / biteRadBonus.divBy;
            DataManager.configged[index].biteHomingSpeed = biteHomingSpeed.valueInt / biteHomingSpeed.divBy;
            DataManager.configged[index].getFreeBiteChance = getFreeBiteChance.valueInt / getFreeBiteChance.divBy;
            DataManager.configged[index].biteDominance = biteDominance.valueInt / biteDominance.divBy;
            DataManager.configged[index].loungeSpeed = loungeSpeed.valueInt / loungeSpeed.divBy;
            DataManager.configged[index].loungeTendensy = loungeTendensy.valueInt / loungeTendensy.divBy;
            DataManager.configged[index].loungeDistance = loungeDistance.valueInt / loungeDistance.divBy;
            DataManager.configged[index].postLoungeStun = Mathf.RoundToInt(postLoungeStun.valueInt / postLoungeStun.divBy);
            DataManager.configged[index].riskOfDoubleLoungeDelay = riskOfDoubleLoungeDelay.valueInt / riskOfDoubleLoungeDelay.divBy;
            DataManager.configged[index].loungeDelay = Mathf.RoundToInt(loungeDelay.valueInt / loungeDelay.divBy);
            DataManager.configged[index].loungeJumpyness = loungeJumpyness.valueInt / loungeJumpyness.divBy;
            DataManager.configged[index].loungeMaximumFrames = Mathf.RoundToInt(loungeMaximumFrames.valueInt / loungeMaximumFrames.divBy);
            DataManager.configged[index].loungePropulsionFrames = Mathf.RoundToInt(loungePropulsionFrames.valueInt / loungePropulsionFrames.divBy);
            DataManager.configged[index].preLoungeCrouchMovement = preLoungeCrouchMovement.valueInt / preLoungeCrouchMovement.divBy;
            DataManager.configged[index].preLoungeCrouch = Mathf.RoundToInt(preLoungeCrouch.valueInt / preLoungeCrouch.divBy);
            DataManager.configged[index].findLoungeDirection = findLoungeDirection.valueInt / findLoungeDirection.divBy;
            DataManager.configged[index].canExitLoungeWarmUp = canExitLoungeWarmUp.valueBool;
            DataManager.configged[index].canExitLounge = canExitLounge.valueBool;
            DataManager.configged[index].antennas = antennas.valueBool;
            DataManager.configged[index].camo = camo.valueBool;
            DataManager.configged[index].leap = leap.valueBool;
            DataManager.configged[index].spit = spit.valueBool;
            DataManager.configged[index].swim = swim.valueBool;
            DataManager.configged[index].hearing = hearing.valueBool;
            DataManager.configged[index].wormGrassImmune = wormGrassImmune.valueBool;
            // Finds the tongue entry by name and stores its number. If the name is not in the
            // list, the record keeps its previous tongueType.
            for (int i = 0; i < DataManager.tongueTypeList.Count; i++)
            {
                if (tongueType.value == DataManager.tongueTypeList[i].name)
                {
                    DataManager.configged[index].tongueType = DataManager.tongueTypeList[i].value;
                    break;
                }
            }
            DataManager.configged[index].perfectVisionAngle = perfectVisionAngle.valueInt / perfectVisionAngle.divBy;
            DataManager.configged[index].periferalVisionAngle = periferalVisionAngle.valueInt / periferalVisionAngle.divBy;
            DataManager.configged[index].visualRadius = visualRadius.valueInt / visualRadius.divBy;
            DataManager.configged[index].waterVision = waterVision.valueInt / waterVision.divBy;
            DataManager.configged[index].throughSurfaceVision = throughSurfaceVision.valueInt / throughSurfaceVision.divBy;
            DataManager.configged[index].movementBasedVision = movementBasedVision.valueInt / movementBasedVision.divBy;
            DataManager.configged[index].framesBetweenLookFocusChange = Mathf.RoundToInt(framesBetweenLookFocusChange.valueInt / framesBetweenLookFocusChange.divBy);
            DataManager.configged[index].hearingMultiplier = hearingMultiplier.valueInt / hearingMultiplier.divBy;
            // Colours are parsed from the pickers' hex strings and stored as separate r, g and b
            // floats.
            Color setColor = OpColorPicker.HexToColor(standardColor.value);
            DataManager.configged[index].standardColorR = setColor.r;
            DataManager.configged[index].standardColorG = setColor.g;
            DataManager.configged[index].standardColorB = setColor.b;
            DataManager.configged[index].allowColorVariation = allowColorVariation.valueBool;
            Color setBodyColor = OpColorPicker.HexToColor(bodyColor.value);
            DataManager.configged[index].bodyColorR = setBodyColor.r;
            DataManager.configged[index].bodyColorG = setBodyColor.g;
            DataManager.configged[index].bodyColorB = setBodyColor.b;
            DataManager.configged[index].allowBodyColor = allowBodyColor.valueBool;
            Color setFaceColor = OpColorPicker.HexToColor(faceColor.value);
            DataManager.configged[index].faceColorR = setFaceColor.r;
            DataManager.configged[index].faceColorG = setFaceColor.g;
            DataManager.configged[index].faceColorB = setFaceColor.b;
            DataManager.configged[index].allowFaceColor = allowFaceColor.valueBool;
            DataManager.configged[index].geckoTail = geckoTail.valueBool;
            // Hue and lightness use the float value with a fixed divisor of 100, so a slider at 62
            // stores 0.62; LoadToConfig multiplies by the same 100.
            int baseVal = 100;
            DataManager.configged[index].hueBaseValue = hueBaseValue.valueFloat / baseVal;
            DataManager.configged[index].hueMaxDeviationValue = hueMaxDeviationValue.valueFloat / baseVal;
            DataManager.configged[index].lightnessBaseValue = lightnessBaseValue.valueFloat / baseVal;
            DataManager.configged[index].lightnessCurve = lightnessCurve.valueFloat / baseVal;
            // Variant numbers go into headGraphics in preview-layer order: 0 jaw, 1 lower teeth, 2
            // upper teeth, 3 head, 4 eyes.
            DataManager.configged[index].headGraphics[0] = jaw.valueInt;
            DataManager.configged[index].headGraphics[1] = lowerTeeth.valueInt;
            DataManager.configged[index].headGraphics[2] = upperTeeth.valueInt;
            DataManager.configged[index].headGraphics[3] = head.valueInt;
            DataManager.configged[index].headGraphics[4] = eyes.valueInt;
            // Same name-to-number lookup as the tongue type; an unknown name leaves the stored
            // skinType unchanged.
            for (int i = 0; i < DataManager.skinTypeList.Count; i++)
            {
                if (skinType.value == DataManager.skinTypeList[i].name)
                {
                    DataManager.configged[index].skinType = DataManager.skinTypeList[i].value;
                    break;
                }
            }
            // Segments are copied as an integer, while the tail and jaw sliders below divide
            // valueFloat by divBy.
            DataManager.configged[index].tailSegments = tailSegments.valueInt;
            DataManager.configged[index].tailLengthFactor = tailLengthFactor.valueFloat / tailLengthFactor.divBy;
            DataManager.configged[index].tailStiffness = tailStiffness.valueFloat / tailStiffness.divBy;
            DataManager.configged[index].tailStiffnessDecline = tailStiffnessDecline.valueFloat / tailStiffnessDecline.divBy;
            DataManager.configged[index].tailColorationStart = tailColorationStart.valueFloat / tailColorationStart.divBy;
            DataManager.configged[index].tailColorationExponent = tailColorationExponent.valueFloat / tailColorationExponent.divBy;
            DataManager.configged[index].jawOpenAngle = jawOpenAngle.valueFloat / jawOpenAngle.divBy;
            DataManager.configged[index].jawOpenLowerJawFac = jawOpenLowerJawFac.valueFloat / jawOpenLowerJawFac.divBy;
            DataManager.configged[index].jawOpenMoveJawsApart = jawOpenMoveJawsApart.valueFloat / jawOpenMoveJawsApart.divBy;
            // Copies the whole cosmetic buffers, not just the entry on screen, which SaveCosmetic
            // refreshed at the start of this method.
            for (int i = 0; i < cosmeticChances.Length; i++)
            {
                DataManager.configged[index].cosmeticChance[i] = cosmeticChances[i];
                DataManager.configged[index].cosmeticMulti[i] = cosmeticMultis[i];
            }
            DataManager.configged[index].frillPattern = frillPattern.value;
            DataManager.configged[index].voice = voice.value;
            // Buffer i goes to terrain slot i + 1, so slot 0 of each terrain array is not written
            // from here. Speeds are divided by 100, so a slider at 150 saves 1.5.
            for (int i = 0; i < movementHolder.Length; i++)
            {
                DataManager.configged[index].allowTerrainSpeeds[i + 1] = movementHolder[i].allow;
                DataManager.configged[index].terrainSpeedsSpeed[i + 1] = movementHolder[i].speed / 100f;
                DataManager.configged[index].terrainSpeedsHorizontal[i + 1] = movementHolder[i].horizontal / 100f;
                DataManager.configged[index].terrainSpeedsUp[i + 1] = movementHolder[i].up / 100f;
                DataManager.configged[index].terrainSpeedsDown[i + 1] = movementHolder[i].down / 100f;
                DataManager.configged[index].canDropFromTiles[i + 1] = movementHolder[i].canDrop;
            }
            DataManager.configged[index].baseSpeed = baseSpeed.valueInt / baseSpeed.divBy;
            DataManager.configged[index].idleCounterSubtractWhenCloseToIdlePos = idleCounterSubtractWhenCloseToIdlePos.valueInt;
            DataManager.configged[index].waterPathingResistance = waterPathingResistance.valueFloat / waterPathingResistance.divBy;

            // The relationship arrays are rebuilt with one entry per row, replacing whatever
            // length the record had before.
            DataManager.configged[index].relationshipWithType = new string[relationships.Length];
            DataManager.configged[index].relationshipMeToItType = new int[relationships.Length];
            DataManager.configged[index].relationshipMeToItIntensity = new float[relationships.Length];
            DataManager.configged[index].relationshipItToMeType = new int[relationships.Length];
            DataManager.configged[index].relationshipItToMeIntensity = new float[relationships.Length];

            for (int i = 0; i < relationships.Length; i++)
            {
                // The row label's text is saved as the creature this row refers to.
                DataManager.configged[index].relationshipWithType[i] = relationships[i].withTypeLabel.text;
                for (int j = 0; j < DataManager.relationshipTypeList.Count; j++)
                {
                    if (relationships[i].meToItRel.value == DataManager.relationshipTypeList[j].name)
                    {
                        DataManager.configged[index].relationshipMeToItType[i] = DataManager.relationshipTypeList[j].value;
                        break;
                    }
                }

                // Intensity from 0 to 100 becomes 0 to 1.
                DataManager.configged[index].relationshipMeToItIntensity[i] = relationships[i].meToItIntensity.valueFloat / 100f;

                for (int j = 0; j < DataManager.relationshipTypeList.Count; j++)
                {
                    if (relationships[i].itToMeRel.value == DataManager.relationshipTypeList[j].name)
                    {
                        DataManager.configged[index].relationshipItToMeType[i] = DataManager.relationshipTypeList[j].value;
                        break;
                    }
                }

                DataManager.configged[index].relationshipItToMeIntensity[i] = relationships[i].itToMeIntensity.valueFloat / 100f;

                // Keeps the other side of each pair in step. For every record whose templateName
                // equals this row's creature, any of its rows naming this lizard gets the swapped
                // pair: its Me To It comes from this row's It To Me, and its It To Me from this
                // row's Me To It. For example, if lizard A's row for B sets It To Me to type 3 at
                // 0.8, B's row for A receives Me To It type 3 at 0.8.
                for (int config = 0; config < DataManager.configged.Length; config++)
                {
                    if (DataManager.configged[config].templateName == DataManager.configged[index].relationshipWithType[i])
                    {
                        for (int config2 = 0; config2 < DataManager.configged[config].relationshipWithType.Length; config2++)
                        {
                            if (DataManager.configged[config].relationshipWithType[config2] == DataManager.configged[index].templateName)
                            {
                                DataManager.configged[config].relationshipMeToItType[config2] = DataManager.configged[index].relationshipItToMeType[i];
                                DataManager.configged[config].relationshipMeToItIntensity[config2] = DataManager.configged[index].relationshipItToMeIntensity[i];

                                DataManager.configged[config].relationshipItToMeType[config2] = DataManager.configged[index].relationshipMeToItType[i];
                                DataManager.configged[config].relationshipItToMeIntensity[config2] = DataManager.configged[index].relationshipMeToItIntensity[i];
                            }
                        }
                    }
                }
            }

            // Add-ons save their own fields for the same lizard after the built-in fields.
            for (int i = 0; i < LizardCustomizer.addOns.Count; i++)
            {
                LizardCustomizer.addOns[i].SaveToConfigged(type);
            }
        }

        /// <summary>
        /// Refills every widget from the selected lizard's record, the inverse of SaveToConfigged.
        /// Stored values go back to slider integers with Mathf.RoundToInt(value * divBy). The
        /// method then resets the movement and cosmetic pickers, refills the relationship rows and
        /// syncs the pack box, and lets add-ons load last.
        /// </summary>
        public void LoadToConfig()
        {

            // Set before anything else, so Update's change check treats this lizard as current.
            lastSelectedLizard = selectedLizard.value;
            int index = DataManager.IndexOfString(selectedLizard.value);
            // The warning label appears when the record's template is one of the NewLizards
            // entries.
            bool defaultReplaced = false;
            for (int i = 0; i < NewLizards.newLizards.Count; i++)
            {
                if (DataManager.configged[index].templateName == NewLizards.newLizards[i].name)
                {
                    defaultReplaced = true;
                }
            }

            if (defaultReplaced)
            {
                newLizardWarning.Show();
            }
            else
            {
                newLizardWarning.Hide();
            }

            // Each slider gets the stored value times its divBy, rounded; the matching save
            // divides again, so values round-trip to a precision of 1/divBy.
            toughness.valueInt = Mathf.RoundToInt(DataManager.configged[index].toughness * toughness.divBy);
            stunToughness.valueInt = Mathf.RoundToInt(DataManager.configged[index].stunToughness * stunToughness.divBy);
            tamingDifficulty.valueInt = Mathf.RoundToInt(DataManager.configged[index].tamingDifficulty * tamingDifficulty.divBy);
            bodyMass.valueInt = Mathf.RoundToInt(DataManager.configged[index].bodyMass * bodyMass.divBy);
            bodySizeFac.valueInt = Mathf.RoundToInt(DataManager.configged[index].bodySizeFac * bodySizeFac.divBy);
            floorLeverage.valueInt = Mathf.RoundToInt(DataManager.configged[index].floorLeverage * floorLeverage.divBy);
            maxMusclePower.valueInt = Mathf.RoundToInt(DataManager.configged[index].maxMusclePower * maxMusclePower.divBy);
            wiggleSpeed.valueInt = Mathf.RoundToInt(DataManager.configged[index].wiggleSpeed * wiggleSpeed.divBy);
            wiggleDelay.valueInt = Mathf.RoundToInt(DataManager.configged[index].wiggleDelay * wiggleDelay.divBy);
            bodyStiffnes.valueInt = Mathf.RoundToInt(DataManager.configged[index].bodyStiffnes * bodyStiffnes.divBy);
            swimSpeed.valueInt = Mathf.RoundToInt(DataManager.configged[index].swimSpeed * swimSpeed.divBy);
            waterFriction.valueInt = Mathf.RoundToInt(DataManager.configged[index].waterFriction * waterFriction.divBy);
            meatPoints.valueInt = DataManager.configged[index].meatPoints;
            headSize.valueInt = Mathf.RoundToInt(DataManager.configged[index].headSize * headSize.divBy);
            headShieldAngle.valueInt = Mathf.RoundToInt(DataManager.configged[index].headShieldAngle * headShieldAngle.divBy);
            neckStiffness.valueInt = Mathf.RoundToInt(DataManager.configged[index].neckStiffness * neckStiffness.divBy);
            limbSize.valueInt = Mathf.RoundToInt(DataManager.configged[index].limbSize * limbSize.divBy);
            stepLength.valueInt = Mathf.RoundToInt(DataManager.configged[index].stepLength * stepLength.divBy);
            liftFeet.valueInt = Mathf.RoundToInt(DataManager.configged[index].liftFeet * liftFeet.divBy);
            feetDown.valueInt = Mathf.RoundToInt(DataManager.configged[index].feetDown * feetDown.divBy);
            noGripSpeed.valueInt = Mathf.RoundToInt(DataManager.configged[index].noGripSpeed * noGripSpeed.divBy);
            limbSpeed.valueInt = Mathf.RoundToInt(DataManager.configged[index].limbSpeed * limbSpeed.divBy);
            limbQuickness.valueInt = Mathf.RoundToInt(DataManager.configged[index].limbQuickness * limbQuickness.divBy);
            limbGripDelay.valueInt = Mathf.RoundToInt(DataManager.configged[index].limbGripDelay * limbGripDelay.divBy);
            legPairDisplacement.valueInt = Mathf.RoundToInt(DataManager.configged[index].legPairDisplacement * legPairDisplacement.divBy);
            regainFootingCounter.valueInt = Mathf.RoundToInt(DataManager.configged[index].regainFootingCounter * regainFootingCounter.divBy);
            walkBob.valueInt = Mathf.RoundToInt(DataManager.configged[index].walkBob * walkBob.divBy);
            smoothenLegMovement.valueBool = DataManager.configged[index].smoothenLegMovement;
            antennas.valueBool = DataManager.configged[index].antennas;
            camo.valueBool = DataManager.configged[index].camo;
            leap.valueBool = DataManager.configged[index].leap;
            spit.valueBool = DataManager.configged[index].spit;
            swim.valueBool = DataManager.configged[index].swim;
            hearing.valueBool = DataManager.configged[index].hearing;
            wormGrassImmune.valueBool = DataManager.configged[index].wormGrassImmune;

            // Reverse lookup from number to name; a number with no list entry leaves the combo box
            // on its previous choice.
            for (int i = 0; i < DataManager.tongueTypeList.Count; i++)
            {
                if (DataManager.configged[index].tongueType == DataManager.tongueTypeList[i].value)
                {
                    tongueType.value = DataManager.tongueTypeList[i].name;
                    break;
                }
            }
            perfectVisionAngle.valueInt = Mathf.RoundToInt(DataManager.configged[index].perfectVisionAngle * perfectVisionAngle.divBy);
            periferalVisionAngle.valueInt = Mathf.RoundToInt(DataManager.configged[index].periferalVisionAngle * periferalVisionAngle.divBy);
            visualRadius.valueInt = Mathf.RoundToInt(DataManager.configged[index].visualRadius * visualRadius.divBy);
            waterVision.valueInt = Mathf.RoundToInt(DataManager.configged[index].waterVision * waterVision.divBy);
            throughSurfaceVision.valueInt = Mathf.RoundToInt(DataManager.configged[index].throughSurfaceVision * throughSurfaceVision.divBy);
            movementBasedVision.valueInt = Mathf.RoundToInt(DataManager.configged[index].movementBasedVision * movementBasedVision.divBy);
            framesBetweenLookFocusChange.valueInt = Mathf.RoundToInt(DataManager.configged[index].framesBetweenLookFocusChange * framesBetweenLookFocusChange.divBy);
            hearingMultiplier.valueInt = Mathf.RoundToInt(DataManager.configged[index].hearingMultiplier * hearingMultiplier.divBy);
            // The stored r, g and b floats are rebuilt into a Color and written back to the picker
            // as hex.
            standardColor.value = OpColorPicker.ColorToHex(new Color(DataManager.configged[index].standardColorR, DataManager.configged[index].standardColorG, DataManager.configged[index].standardColorB));
            allowColorVariation.valueBool = DataManager.configged[index].allowColorVariation;
            bodyColor.value = OpColorPicker.ColorToHex(new Color(DataManager.configged[index].bodyColorR, DataManager.configged[index].bodyColorG, DataManager.configged[index].bodyColorB));
            allowBodyColor.valueBool = DataManager.configged[index].allowBodyColor;
            faceColor.value = OpColorPicker.ColorToHex(new Color(DataManager.configged[index].faceColorR, DataManager.configged[index].faceColorG, DataManager.configged[index].faceColorB));
            allowFaceColor.valueBool = DataManager.configged[index].allowFaceColor;
            geckoTail.valueBool = DataManager.configged[index].geckoTail;
            // Same fixed 100 multiplier that SaveToConfigged divides by; it is reused below for
            // the relationship intensities.
            int baseVal = 100;
            hueBaseValue.valueInt = Mathf.RoundToInt(DataManager.configged[index].hueBaseValue * baseVal);
            hueMaxDeviationValue.valueInt = Mathf.RoundToInt(DataManager.configged[index].hueMaxDeviationValue * baseVal);
            lightnessBaseValue.valueInt = Mathf.RoundToInt(DataManager.configged[index].lightnessBaseValue * baseVal);
            lightnessCurve.valueInt = Mathf.RoundToInt(DataManager.configged[index].lightnessCurve * baseVal);
            jaw.valueInt = DataManager.configged[index].headGraphics[0];
            lowerTeeth.valueInt = DataManager.configged[index].headGraphics[1];
            upperTeeth.valueInt = DataManager.configged[index].headGraphics[2];
            head.valueInt = DataManager.configged[index].headGraphics[3];
            eyes.valueInt = DataManager.configged[index].headGraphics[4];
            for (int i = 0; i < DataManager.skinTypeList.Count; i++)
            {
                if (DataManager.configged[index].skinType == DataManager.skinTypeList[i].value)
                {
                    skinType.value = DataManager.skinTypeList[i].name;
                    break;
                }
            }
            tailSegments.valueInt = DataManager.configged[index].tailSegments;
            tailLengthFactor.valueInt = Mathf.RoundToInt(DataManager.configged[index].tailLengthFactor * tailLengthFactor.divBy);
            tailStiffness.valueInt = Mathf.RoundToInt(DataManager.configged[index].tailStiffness * tailStiffness.divBy);
            tailStiffnessDecline.valueInt = Mathf.RoundToInt(DataManager.configged[index].tailStiffnessDecline * tailStiffnessDecline.divBy);
            tailColorationStart.valueInt = Mathf.RoundToInt(DataManager.configged[index].tailColorationStart * tailColorationStart.divBy);
            tailColorationExponent.valueInt = Mathf.RoundToInt(DataManager.configged[index].tailColorationExponent * tailColorationExponent.divBy);
            jawOpenAngle.valueInt = Mathf.RoundToInt(DataManager.configged[index].jawOpenAngle * jawOpenAngle.divBy);
            jawOpenLowerJawFac.valueInt = Mathf.RoundToInt(DataManager.configged[index].jawOpenLowerJawFac * jawOpenLowerJawFac.divBy);
            jawOpenMoveJawsApart.valueInt = Mathf.RoundToInt(DataManager.configged[index].jawOpenMoveJawsApart * jawOpenMoveJawsApart.divBy);
            // Replaces all cosmetic buffers. LoadCosmetic at the end then shows the AxolotlGills
            // entry from them.
            for (int i = 0; i < cosmeticChances.Length; i++)
            {
                cosmeticChances[i] = DataManager.configged[index].cosmeticChance[i];
                cosmeticMultis[i] = DataManager.configged[index].cosmeticMulti[i];
            }
            frillPattern.value = DataManager.configged[index].frillPattern;
            voice.value = DataManager.configged[index].voice;
            biteDamage.valueInt = Mathf.RoundToInt(DataManager.configged[index].biteDamage * biteDamage.divBy);
            biteDamageChance.valueInt = Mathf.RoundToInt(DataManager.configged[index].biteDamageChance * biteDamageChance.divBy);
            biteChance.valueInt = Mathf.RoundToInt(DataManager.configged[index].biteChance * biteChance.divBy);
            attemptBiteRadius.valueInt = Mathf.RoundToInt(DataManager.configged[index].attemptBiteRadius * attemptBiteRadius.divBy);
            biteDelay.valueInt = Mathf.RoundToInt(DataManager.configged[index].biteDelay * biteDelay.divBy);
            biteInFront.valueInt = Mathf.RoundToInt(DataManager.configged[index].biteInFront * biteInFront.divBy);
            biteRadBonus.valueInt = Mathf.RoundToInt(DataManager.configged[index].biteRadBonus * biteRadBonus.divBy);
            biteHomingSpeed.valueInt = Mathf.RoundToInt(DataManager.configged[index].biteHomingSpeed * biteHomingSpeed.divBy);
            getFreeBiteChance.valueInt = Mathf.RoundToInt(DataManager.configged[index].getFreeBiteChance * getFreeBiteChance.divBy);
            biteDominance.valueInt = Mathf.RoundToInt(DataManager.configged[index].biteDominance * biteDominance.divBy);
            loungeSpeed.valueInt = Mathf.RoundToInt(DataManager.configged[index].loungeSpeed * loungeSpeed.divBy);
            loungeTendensy.valueInt = Mathf.RoundToInt(DataManager.configged[index].loungeTendensy * loungeTendensy.divBy);
            loungeDistance.valueInt = Mathf.RoundToInt(DataManager.configged[index].loungeDistance * loungeDistance.divBy);
            postLoungeStun.valueInt = Mathf.RoundToInt(DataManager.configged[index].postLoungeStun * postLoungeStun.divBy);
            riskOfDoubleLoungeDelay.valueInt = Mathf.RoundToInt(DataManager.configged[index].riskOfDoubleLoungeDelay * riskOfDoubleLoungeDelay.divBy);
            loungeDelay.valueInt = Mathf.RoundToInt(DataManager.configged[index].loungeDelay * loungeDelay.divBy);
            loungeJumpyness.valueInt = Mathf.RoundToInt(DataManager.configged[index].loungeJumpyness * loungeJumpyness.divBy);
            loungeMaximumFrames.valueInt = Mathf.RoundToInt(DataManager.configged[index].loungeMaximumFrames * loungeMaximumFrames.divBy);
            loungePropulsionFrames.valueInt = Mathf.RoundToInt(DataManager.configged[index].loungePropulsionFrames * loungePropulsionFrames.divBy);
            preLoungeCrouchMovement.valueInt = Mathf.RoundToInt(DataManager.configged[index].preLoungeCrouchMovement * preLoungeCrouchMovement.divBy);
            preLoungeCrouch.valueInt = Mathf.RoundToInt(DataManager.configged[index].preLoungeCrouch * preLoungeCrouch.divBy);
            findLoungeDirection.valueInt = Mathf.RoundToInt(DataManager.configged[index].findLoungeDirection * findLoungeDirection.divBy);
            canExitLoungeWarmUp.valueBool = DataManager.configged[index].canExitLoungeWarmUp;
            canExitLounge.valueBool = DataManager.configged[index].canExitLounge;
            // Record slot i + 1 fills buffer i. Speeds are multiplied by 100 and rounded, so 1.5
            // becomes 150.
            for (int i = 0; i < movementHolder.Length; i++)
            {
                movementHolder[i].allow = DataManager.configged[index].allowTerrainSpeeds[i + 1];
                movementHolder[i].speed = Mathf.RoundToInt(DataManager.configged[index].terrainSpeedsSpeed[i + 1] * 100f);
                movementHolder[i].horizontal = Mathf.RoundToInt(DataManager.configged[index].terrainSpeedsHorizontal[i + 1] * 100f);
                movementHolder[i].up = Mathf.RoundToInt(DataManager.configged[index].terrainSpeedsUp[i + 1] * 100f);
                movementHolder[i].down = Mathf.RoundToInt(DataManager.configged[index].terrainSpeedsDown[i + 1] * 100f);
                movementHolder[i].canDrop = DataManager.configged[index].canDropFromTiles[i + 1];
            }
            baseSpeed.valueInt = Mathf.RoundToInt(DataManager.configged[index].baseSpeed * baseSpeed.divBy);
            idleCounterSubtractWhenCloseToIdlePos.valueInt = DataManager.configged[index].idleCounterSubtractWhenCloseToIdlePos;
            waterPathingResistance.valueInt = Mathf.RoundToInt(DataManager.configged[index].waterPathingResistance * waterPathingResistance.divBy);

            // Resets both pickers, so the widgets show the Floor and AxolotlGills entries once
            // LoadMovement and LoadCosmetic run at the end.
            selectedMovement.value = "Floor";
            selectedCosmetic.value = "AxolotlGills";

            // row only counts entries whose name matches a live creature template, so rows are
            // filled in order from the top. Saved names with no matching template are skipped.
            int row = 0;
            for (int i = 0; i < DataManager.configged[index].relationshipWithType.Length; i++)
            {
                for (int j = 0; j < StaticWorld.creatureTemplates.Length; j++)
                {
                    if (StaticWorld.creatureTemplates[j].type.ToString() == DataManager.configged[index].relationshipWithType[i])
                    {
                        relationships[row].withTypeLabel.text = DataManager.configged[index].relationshipWithType[i];

                        for (int k = 0; k < DataManager.relationshipTypeList.Count; k++)
                        {
                            if (DataManager.configged[index].relationshipMeToItType[i] == DataManager.relationshipTypeList[k].value)
                            {
                                relationships[row].meToItRel.value = DataManager.relationshipTypeList[k].name;
                                break;
                            }
                        }
                        relationships[row].meToItIntensity.valueInt = Mathf.RoundToInt(DataManager.configged[index].relationshipMeToItIntensity[i] * baseVal);

                        for (int k = 0; k < DataManager.relationshipTypeList.Count; k++)
                        {
                            if (DataManager.configged[index].relationshipItToMeType[i] == DataManager.relationshipTypeList[k].value)
                            {
                                relationships[row].itToMeRel.value = DataManager.relationshipTypeList[k].name;
                                break;
                            }
                        }
                        relationships[row].itToMeIntensity.valueInt = Mathf.RoundToInt(DataManager.configged[index].relationshipItToMeIntensity[i] * baseVal);

                        // row advances on a match, and the break ends the template search for this
                        // saved entry. Rows after the last match keep their previous contents.
                        row++;
                        break;
                    }
                }
            }

            // Points the pack box at the current file name; LoadPackSelect below then marks it as
            // seen and copies it back into fileName.
            selectedPacks.value = fileName.value;

            // These load directly instead of through SelectedMovement and SelectedCosmetic, and
            // they set lastSelectedMovement and lastSelectedCosmetic. The next Update therefore
            // sees no change and does not save the old widget values over the buffers just
            // refilled.
            LoadMovement();
            LoadCosmetic();
            LoadPackSelect();

            // Add-ons load after the built-in widgets for the same selection.
            for (int i = 0; i < LizardCustomizer.addOns.Count; i++)
            {
                LizardCustomizer.addOns[i].LoadToConfig();
            }
        }
    }
}
