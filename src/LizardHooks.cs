/*
 * Makes every lizard species follow a per-type configuration record, using MonoMod On-hooks plus
 * one RuntimeDetour Hook. The record is found with DataManager.IndexOfType(template type) in
 * DataManager.configged, and DataManager.defaultConfig is used for head atlases. Apply must run
 * once to register everything. Many hooks never call orig and reimplement the method in full,
 * including swimming, limb stepping, the AI update, path, idle and lurk scoring, colours, sprite
 * drawing and the graphics update. Other hooks call orig and then add or remove AI modules,
 * cosmetics, tail segments or sprites. The two static flags are shared state: the graphics
 * constructor and InitiateSprites hooks set them false around orig, so the AddCosmetic and
 * AddToContainer hooks drop the species' own additions, and set them true before the config-driven
 * ones are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using RWCustom;
using Random = UnityEngine.Random;
using System.Runtime.CompilerServices;
using MonoMod.RuntimeDetour;

namespace LizardCustomizer
{
    /// <summary>
    /// Holds only static handlers and two static flags, so all per-lizard state lives on the game
    /// objects passed in as self.
    /// </summary>
    public static class LizardHooks
    {

        /// <summary>
        /// Gate read by LizardGraphics_AddToContainer; while it is false, container additions are
        /// swallowed. It starts false, is cleared before orig InitiateSprites runs and set true
        /// after, so orig's own AddToContainer call is dropped and only the explicit call at the
        /// end of the InitiateSprites hook places the rebuilt sprites.
        /// </summary>
        public static bool canAddToContainer = false;

        /// <summary>
        /// Gate read by LizardGraphics_AddCosmetic. It is false only while the orig LizardGraphics
        /// constructor runs, so the built-in cosmetic types listed in that hook are skipped. It is
        /// set true right after, so the config-driven cosmetics added by the constructor hook go
        /// through.
        /// </summary>
        public static bool canAddCosmetic = false;

        /// <summary>
        /// Subscribes every handler below and installs the detour for the relationship method. Each
        /// += adds the handler again, so this must run only once or every hook would run twice per
        /// call.
        /// </summary>
        public static void Apply()
        {
            //hooks
            On.Lizard.ctor += Lizard_ctor;
            On.Lizard.Update += Lizard_Update;
            On.Lizard.SwimBehavior += Lizard_SwimBehavior;            
            On.LizardLimb.ctor += LizardLimb_ctor;
            On.LizardLimb.Update += LizardLimb_Update;
            On.LizardTongue.ctor += LizardTongue_ctor;
            On.LizardAI.ctor += LizardAI_ctor;
            On.LizardAI.Update += LizardAI_Update;
            On.LizardAI.TravelPreference += LizardAI_TravelPreference;
            On.LizardAI.IdleSpotScore += LizardAI_IdleSpotScore;
            On.LizardAI.ComfortableIdlePosition += LizardAI_ComfortableIdlePosition;
            On.LizardAI.LurkTracker.LurkPosScore += LurkTracker_LurkPosScore;
            On.LizardAI.LurkTracker.Utility += LurkTracker_Utility;
            On.YellowAI.Update += YellowAI_Update;
            On.YellowAI.RecieveInfoOnCritter += YellowAI_RecieveInfoOnCritter;
            // The graphics hooks depend on each other. The constructor hook rebuilds the tail and
            // cosmetics, and InitiateSprites rebuilds head and tongue sprites and is the only
            // place sprites enter containers. DrawSprites and Update are full replacements that
            // read the state those hooks set up.
            On.LizardGraphics.ctor += LizardGraphics_ctor;
            On.LizardGraphics.ApplyPalette += LizardGraphics_ApplyPalette;
            On.LizardGraphics.InitiateSprites += LizardGraphics_InitiateSprites;
            On.LizardGraphics.AddToContainer += LizardGraphics_AddToContainer;
            On.LizardGraphics.Update += LizardGraphics_Update;
            On.LizardGraphics.AddCosmetic += LizardGraphics_AddCosmetic;
            On.LizardGraphics.HeadColor += LizardGraphics_HeadColor;
            On.LizardGraphics.BodyColor += LizardGraphics_BodyColor;
            On.LizardGraphics.DrawSprites += LizardGraphics_DrawSprites;
            On.LizardGraphics.DynamicBodyColor += LizardGraphics_DynamicBodyColor;
            On.LizardVoice.GetMyVoiceTrigger += LizardVoice_GetMyVoiceTrigger;
            // These cosmetic draw hooks mostly run orig and then recolour sprites through
            // LizardGraphics.BodyColor, which the BodyColor hook answers from the config.
            // LongBodyScales is redrawn without orig.
            On.LizardCosmetics.LongBodyScales.DrawSprites += LizardCosmetics_LongBodyScales_DrawSprites;
            On.LizardCosmetics.Whiskers.ctor += LizardCosmetics_Whiskers_ctor;
            On.LizardCosmetics.JumpRings.DrawSprites += LizardCosmetics_JumpRings_DrawSprites;
            On.LizardCosmetics.SpineSpikes.DrawSprites += LizardCosmetics_SpineSpikes_DrawSprites;
            On.LizardCosmetics.WingScales.DrawSprites += LizardCosmetics_WingScales_DrawSprites;

            //relationship patch
            new Hook(
                typeof(LizardAI).GetMethod("IUseARelationshipTracker.UpdateDynamicRelationship", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                typeof(LizardHooks).GetMethod("UpdateDynamicRelationshipPatch", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                );
        }

        /// <summary>
        /// Signature of the detoured explicit interface method as an open delegate: the LizardAI
        /// instance comes first, then the method's own parameter. This is the form the Hook passes
        /// to the patch as orig.
        /// </summary>
        public delegate CreatureTemplate.Relationship orig_UpdateDynamicRelationship(LizardAI self, RelationshipTracker.DynamicRelationship dRelation);

        /// <summary>
        /// Replaces the result of IUseARelationshipTracker.UpdateDynamicRelationship, which the
        /// Hook in Apply finds by its explicit name. Static is included in the binding flags so
        /// that this static method matches. Only slugcats are affected.
        /// </summary>
        public static CreatureTemplate.Relationship UpdateDynamicRelationshipPatch(orig_UpdateDynamicRelationship orig, LizardAI self, RelationshipTracker.DynamicRelationship dRelation)
        {
            // Orig runs first for every creature, so its effects on the tracker happen even when
            // its result is discarded below.
            CreatureTemplate.Relationship newRelationship = orig(self, dRelation);
            // A slugcat qualifies only when the static relationship is not SocialDependent and
            // orig did not answer Ignores. Every other case returns orig's result unchanged at the
            // end.
            if (dRelation.trackerRep.representedCreature.creatureTemplate.type == CreatureTemplate.Type.Slugcat && self.StaticRelationship(dRelation.trackerRep.representedCreature).type != CreatureTemplate.Relationship.Type.SocialDependent && newRelationship.type != CreatureTemplate.Relationship.Type.Ignores)
            {
                //detect threatening and bad player
                if (self.friendTracker.friend != null && self.friendTracker.Urgency > 0.2f && dRelation.trackerRep.representedCreature.creatureTemplate.dangerousToPlayer > 0f && dRelation.trackerRep.representedCreature != self.friendTracker.friend.abstractCreature && dRelation.trackerRep.representedCreature.state.alive)
                {
                    // The aggression factor below calls CurrentPlayerAggression on the slugcat's
                    // real AI, so this branch needs a realized creature with a realized AI.
                    // Without them, the static relationship is returned.
                    if (dRelation.trackerRep.representedCreature.realizedCreature != null && dRelation.trackerRep.representedCreature.abstractAI != null && dRelation.trackerRep.representedCreature.abstractAI.RealAI != null)
                    {
                        // Strength is the friend tracker's urgency mapped from 0 at 0.2 to 1 at
                        // 0.8, times the square root of dangerousToPlayer. dangerousToPlayer is
                        // scaled by aggression toward the friend only when the friend is a Player.
                        // Example: urgency 0.5 gives 0.5, and dangerousToPlayer 0.36 with a
                        // non-player friend gives sqrt(0.36) = 0.6, so strength is 0.3.
                        float strength = Mathf.InverseLerp(0.2f, 0.8f, self.friendTracker.Urgency) * Mathf.Pow(dRelation.trackerRep.representedCreature.creatureTemplate.dangerousToPlayer * ((!(self.friendTracker.friend is Player)) ? 1f : dRelation.trackerRep.representedCreature.abstractAI.RealAI.CurrentPlayerAggression(self.friendTracker.friend.abstractCreature)), 0.5f);
                        // Distance falloff between the friend and the slugcat's best-guess
                        // position: full at 7 or less, zero at 30 or more. A distance of 18.5
                        // halves the strength.
                        strength *= Mathf.InverseLerp(30f, 7f, Custom.WorldCoordFloatDist(self.friendTracker.friend.abstractCreature.pos, dRelation.trackerRep.BestGuessForPosition()));
                        // Halved when the slugcat's distance to the friend is not less than the
                        // lizard's own distance to the friend.
                        if (!Custom.DistLess(self.friendTracker.friend.abstractCreature.pos, dRelation.trackerRep.BestGuessForPosition(), Custom.WorldCoordFloatDist(self.creature.pos, self.friendTracker.friend.abstractCreature.pos)))
                        {
                            strength *= 0.5f;
                        }
                        // Attacks is chosen when strength is positive, unless the lizard already
                        // Eats the slugcat with at least that intensity. In that case the static
                        // Eats relationship is returned below.
                        if (strength > 0f && (self.StaticRelationship(dRelation.trackerRep.representedCreature).type != CreatureTemplate.Relationship.Type.Eats || self.StaticRelationship(dRelation.trackerRep.representedCreature).intensity < strength))
                        {
                            return new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Attacks, strength);
                        }
                    }
                }
                // A qualifying slugcat that does not trigger an attack gets a copy of the static
                // relationship, so orig's dynamic result is dropped for it.
                return self.StaticRelationship(dRelation.trackerRep.representedCreature).Duplicate();
            }
            return newRelationship;
        }


        /// <summary>
        /// Runs orig, then overwrites the effect colour, water friction, buoyancy and jump ability
        /// from the species' config, so whatever orig set for these is replaced.
        /// </summary>
        public static void Lizard_ctor(On.Lizard.orig_ctor orig, Lizard self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);
            // Config index for this species. Every hook here resolves its config the same way,
            // from the template type.
            int index = DataManager.IndexOfType(self.Template.type);

            // Saves the global Unity seed and seeds from the creature ID, so the colour rolled
            // below is the same each time this lizard is built. The old seed is restored right
            // after so other code keeps its own sequence.
            int oldSeed = Random.seed;
            Random.seed = abstractCreature.ID.RandomSeed;
            self.effectColor = self.lizardParams.standardColor;
            if (DataManager.configged[index].allowColorVariation)
            {
                // With variation on, hue is a wrapped random variation around hueBaseValue by up
                // to hueMaxDeviationValue, saturation is 1, and lightness is a clamped variation
                // of 0.15 around lightnessBaseValue shaped by lightnessCurve. Without variation,
                // the species' standard colour set above stays.
                self.effectColor = Custom.HSL2RGB(Custom.WrappedRandomVariation(DataManager.configged[index].hueBaseValue, DataManager.configged[index].hueMaxDeviationValue, 0.6f), 1f, Custom.ClampedRandomVariation(DataManager.configged[index].lightnessBaseValue, 0.15f, DataManager.configged[index].lightnessCurve));
            }
            Random.seed = oldSeed;

            // Water friction comes straight from the config. Swimmers get buoyancy 0.92 and every
            // other species 1.06.
            self.waterFriction = DataManager.configged[index].waterFriction;
            self.buoyancy = (DataManager.configged[index].swim ? 0.92f : 1.06f);
            if (DataManager.configged[index].leap)
            {
                // A jump module exists only for species with leap set. For others it is cleared
                // even if orig created one.
                self.jumpModule = new LizardJumpModule(self);
            }
            else
            {
                self.jumpModule = null;
            }
        }

        /// <summary>
        /// Wraps orig so that, while the lizard sits in a den, nothing runs at all, orig included.
        /// </summary>
        public static void Lizard_Update(On.Lizard.orig_Update orig, Lizard self, bool eu)
        {
            // Early return: orig is skipped entirely while the abstract creature is in a den.
            if (self.abstractCreature.InDen)
            {
                return;
            }

            int index = DataManager.IndexOfType(self.Template.type);

            orig(self, eu);

            // Swimmers get their lungs filled after orig runs, so they never drown. Everyone else
            // keeps the value orig produced.
            if (DataManager.configged[index].swim)
            {
                self.lungs = 1f;
            }
        }

        /// <summary>
        /// Full replacement of SwimBehavior; orig is never called. Swimmers steer through water
        /// toward a visible water destination or their path, or hold still while lurking. Other
        /// lizards are pulled sideways toward the next connection until it leads to dry land, where
        /// swimming is switched off and a climb out may start.
        /// </summary>
        public static void Lizard_SwimBehavior(On.Lizard.orig_SwimBehavior orig, Lizard self)
        {
            int index = DataManager.IndexOfType(self.Template.type);
            // swim rises by 1/15 per call, so from 0 it passes the 0.5 that limbs and graphics
            // test after 8 calls and reaches 1 after 15.
            self.swim = Mathf.Clamp(self.swim + 1f / 15f, 0f, 1f);
            // desperationSmoother closes 10% of its gap to 30 on each call.
            self.desperationSmoother = Mathf.Lerp(self.desperationSmoother, 30f, 0.1f);
            // Applies only when the head chunk is partly submerged and the lizard has no
            // connection or is heading for a tile on the room's default water level.
            if (self.bodyChunks[0].submersion > 0f && self.bodyChunks[0].submersion < 1f && (self.followingConnection == null || self.followingConnection.DestTile.y == self.room.defaultWaterLevel))
            {
                // lifting body halfway out of water
                self.bodyChunks[0].vel.y *= 0.8f;
                // The head's vertical velocity is damped to 80%, then nudged toward the water
                // surface by a tenth of the gap, capped at 10. A head 25 below the surface gets +1
                // per call; one 3 below gets +0.3.
                self.bodyChunks[0].vel.y += Mathf.Clamp(self.room.FloatWaterLevel(self.bodyChunks[0].pos.x) - self.bodyChunks[0].pos.y, -10f, 10f) * 0.1f;
            }
            // Tile of the main chunk. The non-swimmer branch clamps its row before pathing, and
            // both branches use it to drop followingConnection once the lizard has left it.
            WorldCoordinate worldCoordinate = self.room.GetWorldCoordinate(self.mainBodyChunk.pos);


            // Swimmers either hold a lurk spot or swim actively; non-swimmers take the else
            // branch.
            if (DataManager.configged[index].swim)
            {
                //go through water
                if (self.AI.behavior == LizardAI.Behavior.Lurk && Custom.ManhattanDistance(self.AI.pathFinder.GetDestination, self.room.GetWorldCoordinate(self.bodyChunks[2].pos)) < 3)
                {
                    // lurking in place
                    self.bodyChunks[2].vel += Vector2.ClampMagnitude(self.room.MiddleOfTile(self.AI.pathFinder.GetDestination) - self.bodyChunks[2].pos, 10f) / 7f;
                    // While lurking, the hind chunk is eased toward the middle of the destination
                    // tile, at most 10/7 per call, and the head is turned toward the lurk look
                    // position.
                    self.bodyChunks[0].vel += Custom.DirVec(self.bodyChunks[2].pos, self.room.MiddleOfTile(self.AI.lurkTracker.lookPosition)) * 0.2f;
                    // salamanderLurk is read by the graphics update hook to stop the swim stroke,
                    // the tail handling and the body wave while the lizard lurks.
                    self.salamanderLurk = true;
                }
                else
                {
                    self.salamanderLurk = false;
                    // Stays zero when neither a visible water destination nor a connection is
                    // found, so no swim force is applied on that call.
                    Vector2 swimDir = new Vector2(0f, 0f);
                    // Straight-line swimming needs a destination in this room that has no node,
                    // lies on a water tile and is in line of sight of the main chunk. Otherwise
                    // the path finder is followed.
                    if (!self.AI.pathFinder.GetDestination.NodeDefined && self.AI.pathFinder.GetDestination.room == self.room.abstractRoom.index && self.room.GetTile(self.AI.pathFinder.GetDestination).AnyWater && self.room.VisualContact(self.mainBodyChunk.pos, self.room.MiddleOfTile(self.AI.pathFinder.GetDestination)))
                    {
                        // swim straight to a visible destination in the water
                        swimDir = Custom.DirVec(self.mainBodyChunk.pos, self.room.MiddleOfTile(self.AI.pathFinder.GetDestination));
                    }
                    else
                    {
                        if (self.followingConnection == null)
                        {
                            // A new connection is requested only when none is being followed. If
                            // FollowPath yields null, swimDir stays zero.
                            self.followingConnection = (self.AI.pathFinder as LizardPather).FollowPath(self.room.GetWorldCoordinate(self.mainBodyChunk.pos), null, true);
                        }
                        if (self.followingConnection != null)
                        {
                            swimDir = Custom.DirVec(self.mainBodyChunk.pos, self.room.MiddleOfTile(self.followingConnection.destinationCoord));
                        }
                    }
                    // The front chunk is pushed along swimDir by 1.3 and chunk 1 the opposite way
                    // by 0.3. Both are scaled by lerp(0.5, 1, runSpeed) and by 0.7 when the main
                    // chunk's tile is the water surface. Example: runSpeed 0 at the surface gives
                    // 1.3·0.5·0.7 = 0.455 forward.
                    self.mainBodyChunk.vel += swimDir * 1.3f * Mathf.Lerp(0.5f, 1f, self.AI.runSpeed) * (self.room.GetTile(self.mainBodyChunk.pos).WaterSurface ? 0.7f : 1f);
                    self.bodyChunks[1].vel -= swimDir * 0.3f * Mathf.Lerp(0.5f, 1f, self.AI.runSpeed) * (self.room.GetTile(self.mainBodyChunk.pos).WaterSurface ? 0.7f : 1f);
                }
            }
            else
            {
                //run after water
                worldCoordinate.y = Custom.IntClamp(worldCoordinate.y, self.room.defaultWaterLevel, self.room.TileHeight);
                // The line above clamps the path start row between the default water level and the
                // room height, so non-swimmers path from at or above the water line.
                if (self.followingConnection == null)
                {
                    self.followingConnection = (self.abstractCreature.abstractAI.RealAI.pathFinder as LizardPather).FollowPath(worldCoordinate, null, true);
                    // A fresh connection restarts the time counted for this move.
                    self.timeSpentTryingThisMove = 0;
                }
                if (self.swim > 0.5f)
                {
                    // While the lizard is more than half swimming, the allowed-terrain counter is
                    // held at zero.
                    self.inAllowedTerrainCounter = 0;
                }
                if (self.followingConnection != null)
                {           
                    // Horizontal pull toward the connection's destination tile: the x gap is
                    // clamped to ±1 and scaled by swimSpeed and BodyForce. No vertical force is
                    // added here.
                    self.mainBodyChunk.vel.x += Mathf.Clamp(self.room.MiddleOfTile(self.followingConnection.destinationCoord).x - self.mainBodyChunk.pos.x, -1f, 1f) * self.lizardParams.swimSpeed * self.BodyForce;
                    if (self.room.GetTile(self.followingConnection.DestTile).AnyWater && self.room.GetTilePosition(self.mainBodyChunk.pos).x == self.followingConnection.DestTile.x && self.room.GetTilePosition(self.mainBodyChunk.pos).y == self.followingConnection.DestTile.y)
                    {
                        // Standing on a water destination tile ends the connection, so a new one
                        // is requested on the next call.
                        self.followingConnection = null;
                    }
                }
            }

            if (self.followingConnection != null)
            {
                // Shared by both branches. A connection is dropped when the lizard's column
                // matches neither its start column nor its destination column, or when the lizard
                // already stands on the destination tile.
                if (worldCoordinate.x != self.followingConnection.StartTile.x && worldCoordinate.x != self.followingConnection.DestTile.x)
                {
                    // disconnected in x direction
                    self.followingConnection = null;
                }
                else if (worldCoordinate.Tile == self.followingConnection.DestTile)
                {
                    // arrived in dest tile
                    self.followingConnection = null;
                }
            }

            // When the next destination is a dry tile, the lizard leaves swimming: swim becomes 0
            // and the allowed-terrain counter is set 2 past regainFootingCounter.
            if (self.followingConnection != null && self.followingConnection.destinationCoord.TileDefined && !self.room.GetTile(self.followingConnection.DestTile).AnyWater)
            {
                self.inAllowedTerrainCounter = self.lizardParams.regainFootingCounter + 2;
                self.swim = 0f;

                // If the tile one above that destination is accessible to this lizard, a ReachUp
                // movement animation toward it is started from the connection's start.
                if (self.followingConnection.destinationCoord.TileDefined && self.room.aimap.TileAccessibleToCreature(new IntVector2(self.followingConnection.DestTile.x, self.followingConnection.DestTile.y + 1), self.Template))
                {
                    self.movementAnimation = new Lizard.MovementAnimation(self, new MovementConnection(MovementConnection.MovementType.ReachUp, self.followingConnection.startCoord, new WorldCoordinate(self.followingConnection.destinationCoord.room, self.followingConnection.DestTile.x, self.followingConnection.DestTile.y + 1, -1), 2), 1, 0.99f, 0.75f);
                }
            }
        }


        /// <summary>
        /// Runs orig, then picks foot grab and release sounds from terrain-speed flags 3 and 4 of
        /// the config. Neither flag gives the green sounds, flag 4 gives the blue-white sounds
        /// whatever flag 3 says, and flag 3 alone gives the pink-yellow-red sounds.
        /// </summary>
        public static void LizardLimb_ctor(On.LizardLimb.orig_ctor orig, LizardLimb self, GraphicsModule owner, BodyChunk connectionChunk, int limbNumber, float rad, float sfFric, float aFric, float huntSpeed, float quickness, LizardLimb otherLimbInPair)
        {
            orig(self, owner, connectionChunk, limbNumber, rad, sfFric, aFric, huntSpeed, quickness, otherLimbInPair);

            LizardGraphics lGraph = owner as LizardGraphics;
            int index = DataManager.IndexOfType(lGraph.lizard.Template.type);

            if (!DataManager.configged[index].allowTerrainSpeeds[3] && !DataManager.configged[index].allowTerrainSpeeds[4])
            {
                self.grabSound = SoundID.Lizard_Green_Foot_Grab;
                self.releaseSeound = SoundID.Lizard_Green_Foot_Release;
            }
            else if (DataManager.configged[index].allowTerrainSpeeds[4])
            {
                self.grabSound = SoundID.Lizard_BlueWhite_Foot_Grab;
                self.releaseSeound = SoundID.Lizard_BlueWhite_Foot_Release;
            }
            else
            {
                self.grabSound = SoundID.Lizard_PinkYellowRed_Foot_Grab;
                self.releaseSeound = SoundID.Lizard_PinkYellowRed_Foot_Release;
            }
        }

        /// <summary>
        /// Full replacement of the limb step; orig is never called. It decides whether the foot
        /// dangles, swings toward a target ahead of the shoulder, or searches for and holds a grip.
        /// It then moves the foot, keeps it within jointDist of the shoulder and counts consecutive
        /// gripping frames in gripCounter, which LizardGraphics_Update uses to count grabbing legs.
        /// </summary>
        public static void LizardLimb_Update(On.LizardLimb.orig_Update orig, LizardLimb self)
        {
            int index = DataManager.IndexOfType((self.owner as LizardGraphics).lizard.Template.type);
            // && binds before ||, so a stunned lizard always disables the limb. Otherwise an
            // enabled limb is disabled with chance (1 − health)·0.02 per update.
            if (!self.currentlyDisabled && Random.value > self.health && Random.value < 0.02f || (self.owner as LizardGraphics).lizard.Stunned)
            {
                self.currentlyDisabled = true;
            }
            else if (self.currentlyDisabled && Random.value < self.health && Random.value < 0.02f || self.health == 1f)
            {
                // A disabled limb is re-enabled with chance health·0.02. A limb at full health is
                // re-enabled at once unless the branch above fired.
                self.currentlyDisabled = false;
            }
            // Speed and quickness are scaled by health for this update only; both are reset to
            // their defaults near the end. At health 0.5, huntSpeed is 75% of limbSpeed.
            self.huntSpeed = (self.owner as LizardGraphics).lizard.lizardParams.limbSpeed * Mathf.Lerp(0.5f, 1f, self.health);
            self.quickness = Mathf.Lerp(0.1f, (self.owner as LizardGraphics).lizard.lizardParams.limbQuickness, self.health);
            // Limbs that are disabled, or whose lizard is more than half swimming, dangle: a
            // downward pull of 0.9, no retract, no grip.
            if (self.currentlyDisabled || (self.owner as LizardGraphics).lizard.swim > 0.5f)
            {
                self.mode = Limb.Mode.Dangle;
                self.vel.y -= 0.9f;
                self.retract = false;
                self.gripCounter = 0;
                self.reachingForTerrain = false;
            }
            else
            {

                if (self.mode == Limb.Mode.HuntAbsolutePosition)
                {
                    // In absolute hunt mode, step speed is the default plus the shoulder's current
                    // speed, so the foot keeps up with a moving body. This replaces the
                    // health-scaled value set above.
                    self.huntSpeed = self.defaultHuntSpeed + self.connection.vel.magnitude;
                }

                // Travel direction runs from the rotation chunk to the shoulder. It is reversed
                // for limbs attached to chunk index 2, then blended 40% toward limbsAimFor and
                // normalized.
                Vector2 dirVec = Custom.DirVec(self.connection.rotationChunk.pos, self.connection.pos);
                if (self.connection.index == 2)
                {
                    dirVec *= -1f;
                }
                dirVec = Vector2.Lerp(dirVec, Custom.DirVec(self.connection.pos, (self.owner as LizardGraphics).lizard.limbsAimFor), 0.4f);
                dirVec = dirVec.normalized;
                // Signed distance of the foot from the line through the shoulder perpendicular to
                // travel. Negative means ahead of the shoulder.
                float signedDistance = Custom.DistanceToLine(self.pos, self.connection.pos, self.connection.pos + Custom.PerpendicularVector(dirVec));

                if (!self.reachingForTerrain)
                {
                    // search grip mode
                    self.mode = Limb.Mode.HuntAbsolutePosition;
                    // Swing target: the foot position moved toward the shoulder by liftFeet, then
                    // jointDist + 1 further along the travel direction.
                    self.absoluteHuntPos = Vector2.Lerp(self.pos, self.connection.pos, (self.owner as LizardGraphics).lizard.lizardParams.liftFeet) + dirVec * (self.jointDist + 1f);

                    // smoothen leg movement
                    if (self.extraLongStep)
                    {
                        // limb that sets this one to extralong is disabled
                        if (self.otherLimbInPair.currentlyDisabled)
                        {
                            self.extraLongStep = false;
                        }
                        // the other limb has already gripped
                        if (self.otherLimbInPair.gripCounter > (self.owner as LizardGraphics).lizard.lizardParams.limbGripDelay)
                        {
                            self.extraLongStep = false;
                        }
                    }
                    // the limb has swung past its step length ahead of its parent
                    if (!self.extraLongStep && signedDistance < self.jointDist * -self.StepLength)
                    {
                        // Example: jointDist 20 and StepLength 0.5 start reaching once
                        // signedDistance drops below −10, that is, 10 ahead of the shoulder line.
                        self.reachingForTerrain = true;
                    }
                }
                else
                {
                    // Reaching but not yet on the hunt position means searching for terrain. Once
                    // on it, the grip is held until one of the release rules below fires.
                    if (!self.OverLappingHuntPos)
                    {
                        // keep a-searchin'
                        dirVec += Custom.PerpendicularVector(dirVec) * (6f - 12f * (float)(self.limbNumber % 2)) * 0.2f;
                        // The line above offsets the aim sideways by +1.2 for even limb numbers
                        // and −1.2 for odd ones. This line lowers it by 0.3·feetDown, and the next
                        // shifts it horizontally by legPairDisplacement, with the sign set by limb
                        // parity and flip.
                        dirVec.y -= 0.3f * (self.owner as LizardGraphics).lizard.lizardParams.feetDown;
                        dirVec.x += (((self.limbNumber % 2 == 0) ? -1f : 1f) * (self.owner as LizardGraphics).lizard.lizardParams.legPairDisplacement * self.flip);
                        // Searches for a grip within jointDist − 1 of the shoulder, aiming at a
                        // point 50 along the adjusted direction. Config terrain-speed flag 4 is
                        // passed as the last argument.
                        self.FindGrip(self.owner.owner.room, self.connection.pos, self.connection.pos, self.jointDist - 1f, self.connection.pos + dirVec * 50f, 2, 2, DataManager.configged[index].allowTerrainSpeeds[4]);
                    }
                    else
                    {
                        // grip terrain
                        if (self.soundBool)
                        {
                            // soundBool is true while the release sound was the last one played,
                            // so the grab sound plays once per grip and the release sound once per
                            // let-go.
                            self.owner.owner.room.PlaySound(self.grabSound, self.pos);
                            self.soundBool = false;
                        }
                        // The foot is released once it is no longer far ahead, is not tucked
                        // within a joint length of the shoulder, and its target is farther than a
                        // joint length.
                        if (signedDistance > self.jointDist * -0.5f * ((self.owner as LizardGraphics).lizard.lizardParams.stepLength + 0.1f) && !Custom.DistLess(self.pos, self.connection.pos, self.jointDist - 1f) && !Custom.DistLess(self.absoluteHuntPos, self.connection.pos, self.jointDist))
                        {
                            // we gripped mostly backward, so stop walking
                            self.extraLongStep = (self.otherLimbInPair != null && (self.owner as LizardGraphics).lizard.lizardParams.smoothenLegMovement && self.otherLimbInPair.gripCounter < 1);
                            // extraLongStep is set only when a paired limb exists,
                            // smoothenLegMovement is on and the pair is not gripping. This limb
                            // then skips the step-length check until its pair grips or becomes
                            // disabled.
                            self.reachingForTerrain = false;
                        }
                        // With leg smoothing on and runSpeed above 0.1, the grip is also released
                        // when this limb has gripped the longest.
                        if ((self.owner as LizardGraphics).lizard.AI.runSpeed > 0.1f && (self.owner as LizardGraphics).lizard.lizardParams.smoothenLegMovement)
                        {
                            bool noOneElseGripping = true;
                            // The flag survives only if every limb, this one included, has a
                            // nonzero gripCounter no larger than this limb's. Any limb at zero, or
                            // any limb gripping longer, keeps this grip.
                            foreach (LizardLimb limb in (self.owner as LizardGraphics).limbs)
                            {
                                if(limb.gripCounter > self.gripCounter || limb.gripCounter == 0)
                                {
                                    noOneElseGripping = false;
                                    break;
                                }
                            }
                            if (noOneElseGripping)
                            {
                                self.reachingForTerrain = false; //lift out if nobody else says they're gripped
                            }
                        }
                        // Plays the release sound on the frame reachingForTerrain turns false by
                        // either rule.
                        if (!self.reachingForTerrain && !self.soundBool)
                        {
                            
                            self.owner.owner.room.PlaySound(self.releaseSeound, self.pos);
                            self.soundBool = true;
                        }
                    }
                    // If the mode is Dangle at this point, reaching is cancelled.
                    if (self.mode == Limb.Mode.Dangle)
                    {
                        self.reachingForTerrain = false;
                    }
                }
            }

            if (self.mode == Limb.Mode.Dangle)
            {
                // Dangling feet are pulled at 0.6 toward a rest point (±30, 10) from the shoulder,
                // rotated to the body direction. Even limb numbers go to +30 and odd ones to −30.
                self.vel += Custom.DirVec(self.pos, self.connection.pos + Custom.RotateAroundOrigo(new Vector2(30f - 60f * (float)(self.limbNumber % 2), 10f), Custom.AimFromOneVectorToAnother(self.connection.rotationChunk.pos, self.connection.pos))) * 0.6f;
            }
            // A retraction that has reached its snap position turns back into ordinary absolute
            // hunting.
            if (self.retract && self.reachedSnapPosition)
            {
                self.mode = Limb.Mode.HuntAbsolutePosition;
                self.reachingForTerrain = false;
                self.retract = false;
            }

            // if there are two limbs too close to each other, push apart
            if (self.otherLimbInPair != null && Custom.DistLess(self.pos, self.otherLimbInPair.pos, self.rad * 3f))
            {
                // Paired feet closer than 3·rad are pushed apart, each by half the overlap. With
                // rad 5 and a gap of 10, the overlap is 5 and each foot moves 2.5 along the line
                // between them.
                float dist = Vector2.Distance(self.pos, self.otherLimbInPair.pos);
                Vector2 dir = Custom.DirVec(self.pos, self.otherLimbInPair.pos);
                self.vel -= (self.rad * 3f - dist) * dir * 0.5f;
                self.otherLimbInPair.vel += (self.rad * 3f - dist) * dir * 0.5f;
            }
            // lastPos is saved before this frame's move so drawing can interpolate between the two
            // positions.
            self.lastPos = self.pos;
            // A retracting foot hunts the shoulder itself and switches to Retracted once it is
            // within one step of it.
            if (self.retract && self.mode != Limb.Mode.Retracted)
            {
                self.mode = Limb.Mode.HuntAbsolutePosition;
                self.absoluteHuntPos = self.connection.pos;
                if (Custom.DistLess(self.absoluteHuntPos, self.pos, self.huntSpeed))
                {
                    self.mode = Limb.Mode.Retracted;
                }
            }
            if (self.mode == Limb.Mode.HuntRelativePosition)
            {
                // A relative hunt target is stored in the body's frame. Here it is rotated by the
                // body angle and placed at the shoulder.
                self.absoluteHuntPos = self.connection.pos + Custom.RotateAroundOrigo(self.relativeHuntPos, Custom.AimFromOneVectorToAnother(self.connection.rotationChunk.pos, self.connection.pos));
            }

            switch (self.mode)
            {
                case Limb.Mode.HuntRelativePosition:
                case Limb.Mode.HuntAbsolutePosition:
                    // Within one step, the foot snaps exactly onto the target and
                    // reachedSnapPosition is set. Farther away, its velocity eases toward
                    // huntSpeed in the target direction by quickness.
                    if (Custom.DistLess(self.absoluteHuntPos, self.pos, self.huntSpeed))
                    {
                        self.vel = self.absoluteHuntPos - self.pos;
                        self.reachedSnapPosition = true;
                    }
                    else
                    {
                        self.vel = Vector2.Lerp(self.vel, Custom.DirVec(self.pos, self.absoluteHuntPos) * self.huntSpeed, self.quickness);
                        self.reachedSnapPosition = false;
                    }
                    break;
                case Limb.Mode.Retracted:
                    // Retracted feet ride on the shoulder with its velocity.
                    self.vel = self.connection.vel;
                    self.pos = self.connection.pos;
                    self.reachedSnapPosition = true;
                    break;
                case Limb.Mode.Dangle:
                    self.reachedSnapPosition = false;
                    break;
            }
            // Restores the defaults overwritten earlier, so the health-scaled and speed-boosted
            // values last one update only.
            self.quickness = self.defaultQuickness;
            self.huntSpeed = self.defaultHuntSpeed;
            if (self.mode != Limb.Mode.Retracted)
            {
                // Retracted feet skip integration. Other feet move by their velocity, relative
                // hunters also by the shoulder's velocity, and then air friction and the optional
                // push out of terrain apply.
                self.pos += self.vel;
                if (self.mode == Limb.Mode.HuntRelativePosition)
                {
                    self.pos += self.connection.vel;
                }
                self.vel *= self.airFriction;
                if (self.pushOutOfTerrain)
                {
                    self.PushOutOfTerrain(self.owner.owner.room, self.connection.pos);
                }
            }
            // Hard constraint that keeps the foot within jointDist of the shoulder in every mode.
            self.ConnectToPoint(self.connection.pos, self.jointDist, false, 0f, self.connection.vel, 0f, 0f);
            // gripCounter counts consecutive frames spent hunting and reaching while snapped on
            // target or touching terrain at the hunt position. Any other frame resets it to 0.
            if (self.mode == Limb.Mode.HuntAbsolutePosition && self.reachingForTerrain && (self.reachedSnapPosition || (self.OverLappingHuntPos && self.terrainContact)))
            {
                self.gripCounter++;
            }
            else
            {
                self.gripCounter = 0;
            }
        }



        /// <summary>
        /// Builds the tongue as if the lizard were another species. The template type is swapped to
        /// the one chosen by tongueType 1–4 for the orig call and restored afterwards; any other
        /// tongueType leaves the type alone. Orig always runs.
        /// </summary>
        public static void LizardTongue_ctor(On.LizardTongue.orig_ctor orig, LizardTongue instance, Lizard lizard)
        {
            CreatureTemplate.Type type = lizard.Template.type;
            switch (DataManager.configged[DataManager.IndexOfType(lizard.Template.type)].tongueType)
            {
                case 1:
                    lizard.Template.type = CreatureTemplate.Type.CyanLizard;
                    break;
                case 2:
                    lizard.Template.type = CreatureTemplate.Type.Salamander;
                    break;
                case 3:
                    lizard.Template.type = CreatureTemplate.Type.BlueLizard;
                    break;
                case 4:
                    lizard.Template.type = CreatureTemplate.Type.WhiteLizard;
                    break;
                default:
                    break;
            }
            orig(instance, lizard);
            lizard.Template.type = type;
        }


        /// <summary>
        /// Runs orig, then adds or removes AI modules to match the config: a lurk tracker for camo
        /// or swim species, the pack module for antennas, the spit tracker for spit, and super
        /// hearing for hearing. A module is created only when its field is empty, and each removal
        /// takes out the first matching entry only.
        /// </summary>
        public static void LizardAI_ctor(On.LizardAI.orig_ctor orig, LizardAI self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);
            int index = DataManager.IndexOfType(self.lizard.Template.type);

            //lurktracker
            if (DataManager.configged[index].camo || DataManager.configged[index].swim)
            {
                // A new lurk tracker is registered as a module and in the utility comparer,
                // weighted from 0.4 at zero personality energy down to 0.3 at full energy.
                if(self.lurkTracker == null)
                {
                    self.lurkTracker = new LizardAI.LurkTracker(self, self.lizard);
                    self.AddModule(self.lurkTracker);
                    self.utilityComparer.AddComparedModule(self.lurkTracker, null, Mathf.Lerp(0.4f, 0.3f, self.creature.personality.energy), 1f);
                }
            }
            else
            {
                //delete the lurktracker
                if(self.lurkTracker != null)
                {
                    // The field is cleared, then the first LurkTracker found in modules is
                    // removed; the loop stops after that removal.
                    for (int i = 0; i < self.modules.Count; i++)
                    {
                        self.lurkTracker = null;
                        if (self.modules[i] is LizardAI.LurkTracker)
                        {
                            self.modules.RemoveAt(i);
                            break;
                        }
                    }
                    // The utility comparer keeps its own tracker list, so the lurk entry is
                    // removed there as well and the comparer no longer weighs it.
                    for (int i = 0; i < self.utilityComparer.uTrackers.Count; i++)
                    {
                        if (self.utilityComparer.uTrackers[i].module is LizardAI.LurkTracker)
                        {
                            self.utilityComparer.uTrackers.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            //antennas
            if (DataManager.configged[index].antennas)
            {
                // Antennas give yellow pack behaviour. The module is only created when the
                // species lacks one.
                if (self.yellowAI == null)
                {
                    self.yellowAI = new YellowAI(self);
                    self.AddModule(self.yellowAI);
                }
            }
            else
            {
                if (self.yellowAI != null)
                {
                    // The field is cleared and the first YellowAI module is removed.
                    self.yellowAI = null;
                    for (int i = 0; i < self.modules.Count; i++)
                    {
                        if (self.modules[i] is YellowAI)
                        {
                            self.modules.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            //spit
            if (DataManager.configged[index].spit)
            {
                // The spit tracker is created only when absent. LizardAI_Update reads its spitting
                // flag for spit species.
                if (self.redSpitAI == null)
                {
                    self.redSpitAI = new LizardAI.LizardSpitTracker(self);
                    self.AddModule(self.redSpitAI);
                }
            }
            else
            {
                if (self.redSpitAI != null)
                {
                    // The field is cleared and the first spit tracker module is removed.
                    self.redSpitAI = null;
                    for (int i = 0; i < self.modules.Count; i++)
                    {
                        if (self.modules[i] is LizardAI.LizardSpitTracker)
                        {
                            self.modules.RemoveAt(i);
                            break;
                        }
                    }
                }
            }


            //hearing
            if (DataManager.configged[index].hearing)
            {
                // Adds a SuperHearing module built over the tracker with argument 350.
                self.AddModule(new SuperHearing(self, self.tracker, 350f));
            }
            else
            {
                // Without hearing, the first SuperHearing module in the list is removed, if there
                // is one.
                for (int i = 0; i < self.modules.Count; i++)
                {
                    if (self.modules[i] is SuperHearing)
                    {
                        self.modules.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Full replacement of LizardAI.Update; orig is never called. It decays counters, refreshes
        /// fear, hunger and rain fear, picks a behaviour (a hunt can become a lurk), and applies
        /// that behaviour's movement and speed rules. Then it sets hearing, handles casual biting
        /// and spitting, and finally calls ArtificialIntelligence.Update directly so the shared
        /// base update still runs.
        /// </summary>
        public static void LizardAI_Update(On.LizardAI.orig_Update orig, LizardAI self)
        {
            int index = DataManager.IndexOfType(self.lizard.Template.type);

            //input variables
            if (self.panic > 0)
            {
                // Panic counts down by one per update, down to 0.
                self.panic--;
            }
            self.timeInRoom++;
            // Chance per update to run abstract behaviour: 1/50 for red lizards, otherwise 1 over
            // RoomLike mapped from 0.35→10 to 1→1000. A room with RoomLike 0.35 therefore triggers
            // it with chance 1/10.
            if (Random.value < 1f / ((self.lizard.Template.type != CreatureTemplate.Type.RedLizard) ? Custom.LerpMap(self.RoomLike, 0.35f, 1f, 10f, 1000f) : 50f))
            {
                self.creature.abstractAI.AbstractBehavior(1);
            }
            self.creature.state.socialMemory.EvenOutAllTemps(0.0005f);
            // Paths may go past the point of no return when the lizard is stranded, when no den is
            // known, or when the den position is not one it could get back from.
            self.pathFinder.walkPastPointOfNoReturn = (self.stranded || !self.denFinder.GetDenPosition().HasValue || !self.pathFinder.CoordinatePossibleToGetBackFrom(self.denFinder.GetDenPosition().Value));
            // Fear, hunger and rain fear are the comparer's smoothed, unweighted utilities of the
            // three trackers. Excitement then eases 10% toward the larger of hunger and combined
            // fear.
            self.fear = self.utilityComparer.GetSmoothedNonWeightedUtility(self.threatTracker);
            self.hunger = self.utilityComparer.GetSmoothedNonWeightedUtility(self.preyTracker);
            self.rainFear = self.utilityComparer.GetSmoothedNonWeightedUtility(self.rainTracker);
            self.excitement = Mathf.Lerp(self.excitement, Mathf.Max(self.hunger, self.CombinedFear), 0.1f);
            
            // lastDistressLength climbs by 1 up to 500 while fear is above 0.8 and resets below
            // 0.2. The unnumbered line after this block uses it to slow the threat utility's decay
            // to 1/((length + 20)·3), which is 1/60 at 0 and 1/1560 at 500.
            if (self.fear > 0.8f)
            {
                self.lastDistressLength = Custom.IntClamp(self.lastDistressLength + 1, 0, 500);
            }
            else if (self.fear < 0.2f)
            {
                self.lastDistressLength = 0;
            }
            ((self.utilityComparer.GetUtilityTracker(self.threatTracker).smoother as FloatTweener.FloatTweenUpAndDown).down as FloatTweener.FloatTweenBasic).speed = 1f / ((self.lastDistressLength + 20) * 3f);
            // Aggression weight is 0.25 in story sessions and 0.125 otherwise, times health. Rain
            // weight is 0.9 when the friend tracker cares about rain, else 0.1.
            self.utilityComparer.GetUtilityTracker(self.agressionTracker).weight = (self.creature.world.game.IsStorySession ? 0.25f : 0.125f) * self.lizard.LizardState.health;
            self.utilityComparer.GetUtilityTracker(self.rainTracker).weight = ((!self.friendTracker.CareAboutRain()) ? 0.1f : 0.9f); 

            //determine behavior
            self.behavior = self.DetermineBehavior();

            //close jaw
            self.lizard.JawOpen -= 0.01f;

            //lurk
            if (self.lurkTracker != null && self.behavior == LizardAI.Behavior.Hunt && self.preyTracker.MostAttractivePrey != null && self.runSpeed < 0.1f && self.lizard.abstractCreature.pos.Tile.FloatDist(self.preyTracker.MostAttractivePrey.BestGuessForPosition().Tile) > 17f)
            {
                // A hunt becomes a lurk when a lurk tracker exists, prey is known, runSpeed is
                // below 0.1 and the prey's best-guess tile is more than 17 tiles away.
                self.behavior = LizardAI.Behavior.Lurk;
            }
            //global behavior
            switch (self.behavior)
            {
                case LizardAI.Behavior.Idle:
                    {
                        // moving starts true; only the branch near the idle spot can let the
                        // lizard settle.
                        bool moving = true;
                        // Kept to detect the update on which idleCounter drops below 1.
                        int lastIdleCounter = self.idleCounter;
                        self.idleCounter--;
                        if (self.creature.pos.room == self.pathFinder.GetDestination.room)
                        {
                            // A destination in this room with no tile (a den) is replaced by the
                            // lizard's own position, and the counter is zeroed so a new spot is
                            // sought.
                            if (!self.pathFinder.GetDestination.TileDefined)
                            {
                                Debug.Log("lizard idle spot in den. Setting to critter pos");
                                self.creature.abstractAI.SetDestination(self.creature.pos);
                                self.idleCounter = 0;
                            }
                            else if (Custom.ManhattanDistance(self.creature.pos.Tile, self.pathFinder.GetDestination.Tile) < 5)
                            {
                                // Within 5 tiles of the idle spot, the counter drops faster by the
                                // species parameter and restlessness falls by 1.
                                self.idleCounter -= self.lizard.lizardParams.idleCounterSubtractWhenCloseToIdlePos;
                                self.idleRestlessness--;
                                // The lizard keeps moving when the counter has run out or it is
                                // still restless.
                                moving = (self.idleCounter < 1 || self.idleRestlessness > 0);
                                // Settling where ComfortableIdlePosition says no counts as a
                                // failed attempt and keeps the lizard moving. Fast chunk speeds
                                // while not swimming also count; a comfortable, still lizard
                                // resets the count.
                                if (!moving && !self.ComfortableIdlePosition())
                                {
                                    self.unableToFindComfortablePosition++;
                                    moving = true;
                                }
                                else if (self.lizard.swim < 0.5f && (self.lizard.bodyChunks[0].vel.magnitude > 2f || self.lizard.bodyChunks[1].vel.magnitude > 2f || self.lizard.bodyChunks[2].vel.magnitude > 2f))
                                {
                                    self.unableToFindComfortablePosition++;
                                }
                                else
                                {
                                    self.unableToFindComfortablePosition = 0;
                                }
                                // After more than 40 failed checks the counter is zeroed so a new
                                // spot is searched for. Otherwise, a lizard with solid ground
                                // under all three chunks is pressed down by 0.1.
                                if (self.unableToFindComfortablePosition > 40)
                                {
                                    self.idleCounter = 0;
                                    self.unableToFindComfortablePosition = 0;
                                }
                                else if (self.lizard.IsTileSolid(0, 0, -1) && self.lizard.IsTileSolid(1, 0, -1) && self.lizard.IsTileSolid(2, 0, -1))
                                {
                                    for (int chunk = 0; chunk < 3; chunk ++)
                                    {
                                        self.lizard.bodyChunks[chunk].vel.y -= 0.1f;
                                    }
                                }
                                // With chance 1/600, a restlessness below 40 is replaced by a
                                // random value from 1 to 39, which keeps the resting lizard moving
                                // for a while.
                                if (self.idleRestlessness < 40 && Random.value < 1f / 600f)
                                {
                                    self.idleRestlessness = Random.Range(1, 40);
                                }
                            }
                        }
                        // A destination that scores float.MaxValue (inaccessible, unreachable or
                        // forbidden) is dropped at once.
                        if (self.IdleSpotScore(self.creature.abstractAI.destination) == float.MaxValue)
                        {
                            self.idleCounter = 0;
                        }
                        // Each update without a settled spot tests one random tile of the room
                        // against the current destination; a lower IdleSpotScore wins.
                        if (self.idleCounter < 1)
                        {
                            if (lastIdleCounter > 0)
                            {
                                // The spot being left becomes forbidden on the update the counter
                                // runs out, and IdleSpotScore then rejects it.
                                self.forbiddenIdleSpot = self.pathFinder.GetDestination;
                            }
                            WorldCoordinate worldCoordinate = new WorldCoordinate(self.creature.Room.index, Random.Range(0, self.lizard.room.TileWidth), Random.Range(0, self.lizard.room.TileHeight), -1);
                            if (self.IdleSpotScore(worldCoordinate) < self.IdleSpotScore(self.creature.abstractAI.destination))
                            {
                                self.creature.abstractAI.SetDestination(worldCoordinate);
                                self.idleSpotWinStreak = 0;
                            }
                            else
                            {
                                self.idleSpotWinStreak++;
                                // After more than 50 random tiles in a row fail to beat the
                                // current spot, the lizard stays there for 1000–3999 updates.
                                if (self.idleSpotWinStreak > 50)
                                {
                                    self.idleCounter = Random.Range(1000, 4000);
                                    self.idleSpotWinStreak = 0;
                                }
                            }
                        }
                        if (moving)
                        {
                            // While moving, the lizard speeds toward 0.25 unless its destination
                            // is the forbidden spot. A settled lizard eases to a stop.
                            if (!self.forbiddenIdleSpot.CompareDisregardingNode(self.creature.abstractAI.destination))
                            {
                                self.runSpeed = Mathf.Lerp(self.runSpeed, 0.25f, 0.5f);
                            }
                        }
                        else
                        {
                            self.runSpeed = Mathf.Lerp(self.runSpeed, 0f, 0.5f);
                        }
                        if (Random.value < 1f / 800f)
                        {
                            // Boredom sound, with chance 1/800 per idle update.
                            self.lizard.voice.MakeSound(LizardVoice.Emotion.Boredom);
                        }
                        self.focusCreature = null;
                        break;
                    }
                case LizardAI.Behavior.Hunt:
                    {
                        Tracker.CreatureRepresentation mostAttractivePrey = self.preyTracker.MostAttractivePrey;
                        if (mostAttractivePrey != null)
                        {
                            self.AggressiveBehavior(mostAttractivePrey, 1f);
                        }
                        // Hunting speed eases 10% toward hunger, never below 0.3. Aggressive
                        // behaviour runs only when a most-attractive prey exists.
                        self.runSpeed = Mathf.Lerp(self.runSpeed, Mathf.Max(self.hunger, 0.3f), 0.1f);
                        if (Random.value < 0.0125f)
                        {
                            self.lizard.voice.MakeSound(LizardVoice.Emotion.BloodLust);
                        }
                        break;
                    }
                case LizardAI.Behavior.Flee:
                    {
                        CreatureSpecificAImap creatureSpecificAImap = self.lizard.room.aimap.CreatureSpecificAImap(self.creature.creatureTemplate);
                        // The flee destination comes from the threat tracker with arguments 5 and
                        // 20; the last flag is true once fear exceeds 1/3.
                        WorldCoordinate destination = self.threatTracker.FleeTo(self.creature.pos, 5, 20, self.fear > 1f / 3f);
                        self.creature.abstractAI.SetDestination(destination);
                        // Standing on a tile with threat above 1 raises panic to at least 40, then
                        // adds 2 per update. With chance 0.05 and a known threat within 15 tiles,
                        // ThreatSpotted plays.
                        if (self.threatTracker.ThreatOfTile(self.creature.pos, true) > 1f)
                        {
                            if (self.panic < 40)
                            {
                                self.panic = 40;
                            }
                            else
                            {
                                self.panic += 2;
                            }
                            if (Random.value < 0.05f && self.threatTracker.mostThreateningCreature != null && self.threatTracker.mostThreateningCreature.BestGuessForPosition().Tile.FloatDist(self.creature.pos.Tile) < 15f)
                            {
                                self.lizard.EnterAnimation(Lizard.Animation.ThreatSpotted, false);
                            }
                        }
                        // Flee speed eases halfway toward combined fear^0.1, which is high even
                        // for mild fear: 0.5 gives about 0.93.
                        self.runSpeed = Mathf.Lerp(self.runSpeed, Mathf.Pow(self.CombinedFear, 0.1f), 0.5f);
                        self.focusCreature = self.threatTracker.mostThreateningCreature;
                        // When graphics exist, the head looks at the centre of the flee
                        // destination tile.
                        if (self.lizard.graphicsModule != null)
                        {
                            (self.lizard.graphicsModule as LizardGraphics).lookPos = self.lizard.room.MiddleOfTile(self.pathFinder.GetDestination);
                        }
                        break;
                    }
                case LizardAI.Behavior.Travelling:
                    {
                        // Travel speed creeps 1% per update toward 0.5 plus half the travel
                        // utility, while the lizard heads for the migration destination.
                        self.runSpeed = Mathf.Lerp(self.runSpeed, 0.5f + 0.5f * self.TravelUtility, 0.01f);
                        self.creature.abstractAI.SetDestination(self.creature.abstractAI.MigrationDestination);
                        break;
                    }
                case LizardAI.Behavior.EscapeRain:
                    {
                        // Escaping rain, returning prey and being injured all head for the den
                        // when one is known; they differ only in speed and sounds.
                        if (self.denFinder.GetDenPosition() != null)
                        {
                            self.creature.abstractAI.SetDestination(self.denFinder.GetDenPosition().Value);
                        }
                        self.runSpeed = Mathf.Lerp(self.runSpeed, 1f, 0.1f);
                        break;
                    }
                case LizardAI.Behavior.ReturnPrey:
                    {
                        if (self.denFinder.GetDenPosition() != null)
                        {
                            self.creature.abstractAI.SetDestination(self.denFinder.GetDenPosition().Value);
                        }
                        // Carrying prey, speed eases toward the square root of combined fear, but
                        // at least sqrt(0.5) ≈ 0.71.
                        self.runSpeed = Mathf.Lerp(self.runSpeed, Mathf.Pow(Mathf.Max(self.CombinedFear, 0.5f), 0.5f), 0.1f);
                        break;
                    }
                case LizardAI.Behavior.Injured:
                    {
                        if (self.denFinder.GetDenPosition() != null)
                        {
                            self.creature.abstractAI.SetDestination(self.denFinder.GetDenPosition().Value);
                        }
                        // Injured lizards speed up slowly toward 1 and make a pain sound with
                        // chance 0.0125, passing 1 − health as its second argument.
                        self.runSpeed = Mathf.Lerp(self.runSpeed, 1f, 0.01f);
                        if (Random.value < 0.0125f)
                        {
                            self.lizard.voice.MakeSound(LizardVoice.Emotion.PainIdle, 1f - (self.lizard.State as LizardState).health);
                        }
                        break;
                    }
                case LizardAI.Behavior.Fighting:
                {
                    // focusCreature is the aggression target; nothing more happens when there is
                    // none.
                    self.focusCreature = self.agressionTracker.AgressionTarget();
                    if(self.focusCreature != null)
                    {
                        // Close stance requires the target to be seen and within 160, and to be
                        // either not a lizard or have its head nearer than its tail chunk. The
                        // lizard then slows toward 0.2 and re-threatens with chance 0.05.
                        // Otherwise it closes in toward speed 0.8 with rare re-threats.
                        if (self.focusCreature.VisualContact && Custom.DistLess(self.lizard.mainBodyChunk.pos, self.focusCreature.representedCreature.realizedCreature.mainBodyChunk.pos, 160f) && (!(self.focusCreature.representedCreature.realizedCreature is Lizard) || Vector2.Distance(self.lizard.mainBodyChunk.pos, self.focusCreature.representedCreature.realizedCreature.mainBodyChunk.pos) < Vector2.Distance(self.lizard.mainBodyChunk.pos, self.focusCreature.representedCreature.realizedCreature.bodyChunks[2].pos)))
                        {
                            if (Random.value < 0.05f)
                            {
                                self.lizard.EnterAnimation(Lizard.Animation.ThreatReSpotted, false);
                            }
                            self.runSpeed = Mathf.Lerp(self.runSpeed, 0.2f, 0.15f);
                        }
                        else
                        {
                            self.runSpeed = Mathf.Lerp(self.runSpeed, 0.8f, 0.15f);
                            if (Random.value < 0.2f / 36f)
                            {
                                self.lizard.EnterAnimation(Lizard.Animation.ThreatReSpotted, false);
                            }
                        }
                        // Against another lizard, with chance 0.05 times the relationship
                        // intensity, a leave-resource signal is sent to it.
                        if (self.focusCreature.representedCreature.realizedCreature is Lizard && Random.value < 0.05f && Random.value < self.DynamicRelationship(self.focusCreature).intensity)
                        {
                            self.SendCommunication(self.focusCreature.representedCreature.realizedCreature as Lizard, LizardAI.LizardCommunication.SignalLeaveResource);
                        }
                        // Aggressive behaviour here uses argument 0.025, against 1 when hunting.
                        self.AggressiveBehavior(self.focusCreature, 0.025f);
                    }
                    break;
                }
                case LizardAI.Behavior.Frustrated:
                    {
                        self.focusCreature = self.preyTracker.MostAttractivePrey;
                        self.runSpeed = Mathf.Lerp(self.runSpeed, 1f, 0.5f);
                        // A frustrated lizard tries a random tile of the room with chance 0.1 per
                        // update, or on every update once within 10 tiles of its destination. The
                        // tile is taken only if it is reachable and returnable, and restlessness
                        // is then set to 30–99.
                        if (Random.value < 0.1f || (Custom.ManhattanDistance(self.creature.pos.Tile, self.creature.abstractAI.destination.Tile) < 10 && self.creature.pos.room == self.creature.abstractAI.destination.room))
                        {
                            WorldCoordinate randomCoord = new WorldCoordinate(self.creature.Room.index, Random.Range(0, self.lizard.room.TileWidth), Random.Range(0, self.lizard.room.TileHeight), -1);
                            if (self.pathFinder.CoordinateReachable(randomCoord) && self.pathFinder.CoordinatePossibleToGetBackFrom(randomCoord))
                            {
                                self.creature.abstractAI.SetDestination(randomCoord);
                                self.idleRestlessness = Random.Range(30, 100);
                            }
                        }
                        if (Random.value < 0.0125f)
                        {
                            self.lizard.EnterAnimation(Lizard.Animation.PreyReSpotted, false);
                        }
                        if (Random.value < 0.0125f)
                        {
                            // The wiggle counter is raised to a random 0–99 if that is higher than
                            // its current value.
                            self.lizard.bodyWiggleCounter = System.Math.Max(self.lizard.bodyWiggleCounter, (int)(Random.value * 100f));
                        }
                        if (Random.value < 0.0125f)
                        {
                            self.lizard.voice.MakeSound(LizardVoice.Emotion.Frustration);
                        }
                        break;
                    }
                case LizardAI.Behavior.ActOnMission:
                    {
                        self.missionTracker.ActOnMostImportantMission();
                        self.runSpeed = Mathf.Lerp(self.runSpeed, 0.6f, 0.05f);
                        break;
                    }
                case LizardAI.Behavior.Lurk:
                    {
                        // The lizard heads for the lurk spot when it is more than 5 tiles from its
                        // destination and its current score times 1.2 is below the lurk spot's
                        // score. Example: current 10 and lurk spot 13 give 12 < 13, so it moves.
                        if (Custom.ManhattanDistance(self.creature.pos, self.creature.abstractAI.destination) > 5 && self.lurkTracker.LurkPosScore(self.creature.pos) * 1.2f < self.lurkTracker.LurkPosScore(self.lurkTracker.lurkPosition))
                        {
                            self.runSpeed = Mathf.Lerp(self.runSpeed, 0.5f, 0.5f);
                            self.creature.abstractAI.SetDestination(self.lurkTracker.lurkPosition);
                            break;
                        }
                        // If the look position is visible, the lizard holds the lurk spot and
                        // stops. Otherwise it steps to a random neighbouring tile of the spot at
                        // speed 0.7.
                        if (self.VisualContact(self.lizard.room.MiddleOfTile(self.lurkTracker.lookPosition), float.MaxValue))
                        {
                            self.creature.abstractAI.SetDestination(self.lurkTracker.lurkPosition);
                            self.runSpeed = Mathf.Lerp(self.runSpeed, 0f, 0.5f);
                            break;
                        }
                        self.creature.abstractAI.SetDestination(Custom.MakeWorldCoordinate(self.lurkTracker.lurkPosition.Tile + Custom.fourDirections[Random.Range(0, 4)], self.lurkTracker.lurkPosition.room));
                        self.runSpeed = Mathf.Lerp(self.runSpeed, 0.7f, 0.2f);
                        break;
                    }
                case LizardAI.Behavior.InvestigateSound:
                    {
                        // Walks to the noise tracker's examine position.
                        self.creature.abstractAI.SetDestination(self.noiseTracker.ExaminePos);
                        self.runSpeed = Mathf.Lerp(self.runSpeed, 0.6f, 0.2f);
                        break;
                    }
                case LizardAI.Behavior.GoToSpitPos:
                    {
                        // The spit position is used only if it lies in the lizard's current room;
                        // speed still rises toward 1 either way.
                        if (self.redSpitAI.spitFromPos.room == self.creature.pos.room)
                        {
                            self.creature.abstractAI.SetDestination(self.redSpitAI.spitFromPos);
                        }
                        self.runSpeed = Mathf.Lerp(self.runSpeed, 1f, 0.2f);
                        break;
                    }
                case LizardAI.Behavior.FollowFriend:
                    {
                        // Follows the friend's destination at the friend tracker's run speed, and
                        // lets go of the friend if the first grasp holds it.
                        self.creature.abstractAI.SetDestination(self.friendTracker.friendDest);
                        self.runSpeed = Mathf.Lerp(self.runSpeed, self.friendTracker.RunSpeed(), 0.6f);
                        if (self.lizard.grasps[0] != null && self.lizard.grasps[0].grabbed == self.friendTracker.friend)
                        {
                            self.lizard.ReleaseGrasp(0);
                        }
                        break;
                    }
            }

            //override vars (post)
            if (self.behavior != LizardAI.Behavior.Idle)
            {
                // Outside idle, red lizards raise runSpeed to the power 0.7, so 0.5 becomes about
                // 0.62. The stuck tracker's utility then acts as a floor for every lizard.
                if (self.creature.creatureTemplate.type == CreatureTemplate.Type.RedLizard)
                {
                    self.runSpeed = Mathf.Pow(self.runSpeed, 0.7f);
                }
            }
            self.runSpeed = Mathf.Max(self.runSpeed, self.stuckTracker.Utility());
            if (DataManager.configged[index].hearing)
            {
                self.noiseTracker.hearingSkill = 2f; //super hearing
            }
            else
            {
                self.noiseTracker.hearingSkill = Custom.LerpMap(self.runSpeed, 0f, 0.6f, 1.3f, 0.6f); // hears better when the AI is passive
            }
            // hearingSkill is 2 for hearing species; for others it is runSpeed mapped from 0→1.3
            // to 0.6→0.6, so runSpeed 0.3 gives 0.95. The config's hearingMultiplier then scales
            // either value.
            self.noiseTracker.hearingSkill *= DataManager.configged[index].hearingMultiplier;

            //more aggressive behaviors
            if (self.lizard.grasps[0] == null && self.tracker.CreaturesCount > 0)
            {
                // With empty jaws, one random tracked creature per update is examined as a
                // possible casual target.
                Tracker.CreatureRepresentation creatureRepresentation = self.tracker.GetRep(Random.Range(0, self.tracker.CreaturesCount));
                // It replaces the current target if the lizard wants to bite it, or by chance when
                // damaged ((1 − health)·0.05 per update). It must also be visible, and either
                // nearer than the current target or the current target must be unrealized or
                // absent.
                if ((self.DoIWantToBiteThisCreature(creatureRepresentation) || (Random.value > self.lizard.LizardState.health && Random.value < 0.05f)) && creatureRepresentation.VisualContact && (self.casualAggressionTarget == null || self.casualAggressionTarget.representedCreature.realizedCreature == null || Vector2.Distance(self.lizard.mainBodyChunk.pos, creatureRepresentation.representedCreature.realizedCreature.mainBodyChunk.pos) < Vector2.Distance(self.lizard.mainBodyChunk.pos, self.casualAggressionTarget.representedCreature.realizedCreature.mainBodyChunk.pos)))
                {
                    self.casualAggressionTarget = creatureRepresentation;
                }
            }
            // A visible casual target inside attemptBiteRadius is bitten with chance 0.5 per
            // update.
            if (self.casualAggressionTarget != null && Random.value < 0.5f && self.casualAggressionTarget.VisualContact && Custom.DistLess(self.casualAggressionTarget.representedCreature.realizedCreature.mainBodyChunk.pos, self.lizard.mainBodyChunk.pos, self.lizard.lizardParams.attemptBiteRadius))
            {
                self.lizard.AttemptBite(self.casualAggressionTarget.representedCreature.realizedCreature);
            }

            //specific actions (post)
            if(DataManager.configged[index].spit && self.redSpitAI.spitting)
            {
                // Spit species enter the Spit animation while the spit tracker reports spitting.
                self.lizard.EnterAnimation(Lizard.Animation.Spit, false);
            }

            // call the base update function
            new Action(() =>
            {
                // Takes the function pointer of ArtificialIntelligence.Update itself and binds it
                // to self as an Action. Invoking that delegate runs the base method without
                // virtual dispatch, whereas an ordinary call on self would resolve to
                // LizardAI.Update and land back in this hook.
                var baseType = typeof(ArtificialIntelligence);
                var methodInfo = baseType.GetMethod("Update");
                IntPtr ptr = methodInfo.MethodHandle.GetFunctionPointer();
#pragma warning disable
                // Action's constructor takes a target object and a method pointer, which is how
                // delegates are built over a raw function pointer.
                var baseMethod = (Action)Activator.CreateInstance(typeof(Action), self, ptr);
#pragma warning restore

                baseMethod();
            })();
        }

        /// <summary>
        /// Full replacement of the path cost; orig is never called. Starting from the given cost,
        /// it adds penalties for obstacles, threat, drops into worse threat and species terrain. It
        /// then lets the pack module adjust the cost and makes dry tiles dearer for swimmers.
        /// </summary>
        public static PathCost LizardAI_TravelPreference(On.LizardAI.orig_TravelPreference orig, LizardAI self, MovementConnection connection, PathCost cost)
        {
            if (self.obstacleTracker != null)
            {
                // The obstacle warning is cubed and multiplied by 5: a warning of 2 adds 40.
                int obstacleResistance = self.obstacleTracker.ObstacleWarning(connection);
                cost += new PathCost(Mathf.Pow((float)obstacleResistance, 3f) * 5f, PathCost.Legality.Allowed);
            }
            if (self.threatTracker != null && self.threatTracker.Utility() > 0f)
            {
                // Only while the threat utility is positive: tile threat cubed, times 2 and
                // sqrt(fear). Threat 2 with fear 0.25 adds 8·2·0.5 = 8.
                float threatOfArea = self.threatTracker.ThreatOfTile(connection.destinationCoord, true);
                cost += new PathCost(Mathf.Pow(threatOfArea, 3f) * 2f * Mathf.Pow(self.fear, 0.5f), PathCost.Legality.Allowed);
            }
            // With fear above 0.2, a drop into an area more threatening than its start costs 100
            // extra.
            if (self.fear > 0.2f && (connection.type == MovementConnection.MovementType.DropToClimb || connection.type == MovementConnection.MovementType.DropToFloor) && self.threatTracker.ThreatOfArea(connection.destinationCoord, true) > self.threatTracker.ThreatOfArea(connection.startCoord, true))
            {
                cost += new PathCost(100f, PathCost.Legality.Allowed);
            }
            if (self.creature.creatureTemplate.type == CreatureTemplate.Type.PinkLizard)
            {
                // Pink lizards pay twice the destination's floorAltitude.
                cost += new PathCost((float)self.lizard.room.aimap.getAItile(connection.destinationCoord).floorAltitude * 2f, PathCost.Legality.Allowed);
            }


            if (self.creature.creatureTemplate.type == CreatureTemplate.Type.GreenLizard)
            {
                // Green lizards pay 10 for narrow spaces.
                if (self.lizard.room.aimap.getAItile(connection.destinationCoord).narrowSpace)
                {
                    cost += new PathCost(10f, PathCost.Legality.Allowed);
                }
            }
            if (self.creature.creatureTemplate.type == CreatureTemplate.Type.BlueLizard)
            {
                // Blue lizards pay 30 − 3·floorAltitude clamped to 0–10: altitude up to 6 costs
                // 10, 8 costs 6, and 10 or more costs nothing.
                cost += new PathCost(Mathf.Clamp((float)(30 - self.lizard.room.aimap.getAItile(connection.destinationCoord).floorAltitude * 3), 0f, 10f), PathCost.Legality.Allowed);
            }
            if (self.yellowAI != null)
            {
                // The pack module may rewrite the whole cost, so it runs after the additions above
                // and before the swimmer rule.
                cost = self.yellowAI.TravelPreference(connection, cost);
            }
            if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].swim && !self.lizard.room.GetTile(connection.destinationCoord).AnyWater)
            {
                // Swimmers add 5 resistance to every dry destination, which favours paths through
                // water.
                cost.resistance += 5f;
            }
            return cost;
        }

        /// <summary>
        /// Full replacement; orig is never called. Lower is better, since Idle keeps a random tile
        /// only when it scores below the current destination. Other rooms and tileless coordinates
        /// get 50, and unusable or forbidden tiles get float.MaxValue.
        /// </summary>
        public static float LizardAI_IdleSpotScore(On.LizardAI.orig_IdleSpotScore orig, LizardAI self, WorldCoordinate coord)
        {
            if (coord.room != self.creature.pos.room || !coord.TileDefined)
            {
                return 50f;
            }
            if (!(self.lizard.room.aimap.WorldCoordinateAccessibleToCreature(coord, self.creature.creatureTemplate) && self.pathFinder.CoordinateReachableAndGetbackable(coord)) || coord.CompareDisregardingNode(self.forbiddenIdleSpot))
            {
                return float.MaxValue;
            }
            float score = 10f;
            // Base 10 divided by lerp(visibility, 1, 0.9995) = 0.9995 + 0.0005·visibility.
            // Visibility 1001 gives 10/1.5 ≈ 6.7, while a tile with no visibility stays near 10.
            score /= Mathf.Lerp(self.lizard.room.aimap.getAItile(coord.Tile).visibility, 1f, 0.9995f);
            if (self.lizard.room.aimap.getAItile(coord).narrowSpace)
            {
                // Narrow spaces cost 10 for everyone before the species rules.
                score += 10f;
            }
            if (self.lizard.room.GetTile(coord).AnyWater && !DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].swim)
            {
                // Water costs 100 for everyone but swimmers, whose own water rules are in the
                // swim branch below.
                score += 100f;
            }
            if (self.creature.creatureTemplate.type == CreatureTemplate.Type.PinkLizard)
            {
                // Pink lizards add twice the floorAltitude, and narrow spaces are refunded by 15,
                // a net −5.
                score += self.lizard.room.aimap.getAItile(coord).floorAltitude * 2f;
                if (self.lizard.room.aimap.getAItile(coord).narrowSpace)
                {
                    score -= 15f;
                }
            }
            if (self.creature.creatureTemplate.type == CreatureTemplate.Type.GreenLizard)
            {
                // Green lizards halve the score so far on floor tiles; narrow spaces then add 20
                // after the halving.
                if (self.lizard.room.aimap.getAItile(coord).acc == AItile.Accessibility.Floor)
                {
                    score *= 0.5f;
                }
                if (self.lizard.room.aimap.getAItile(coord).narrowSpace)
                {
                    score += 20f;
                }
            }
            if (self.creature.creatureTemplate.type == CreatureTemplate.Type.BlueLizard)
            {
                // Blue lizards add up to 10 the lower the floorAltitude and up to 3 the lower the
                // terrainProximity. Climb and wall tiles then halve the total.
                score += Mathf.Clamp(10f - self.lizard.room.aimap.getAItile(coord).floorAltitude, 0f, 10f);
                score += Mathf.Clamp(3f - self.lizard.room.aimap.getAItile(coord).terrainProximity, 0f, 3f);
                if (self.lizard.room.aimap.getAItile(coord).acc == AItile.Accessibility.Climb || self.lizard.room.aimap.getAItile(coord).acc == AItile.Accessibility.Wall)
                {
                    score *= 0.5f;
                }
            }
            if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].hearing)
            {
                // Hearing species get −20 for narrow spaces and add a tenth of the visibility, so
                // narrow, low-visibility spots score lowest.
                if (self.lizard.room.aimap.getAItile(coord).narrowSpace)
                {
                    score -= 20f;
                }
                score += self.lizard.room.aimap.getAItile(coord.Tile).visibility * 0.1f;
            }
            if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].swim)
            {
                // Swimmers add 20 on dry tiles, 1.5 per tile beyond 30 from the lizard, 10 per row
                // away from the default water level and 10 per terrainProximity step. Example: a
                // water tile 35 tiles away, 4 rows above the water, with terrainProximity 1 adds
                // 7.5 + 40 + 10.
                if (!self.lizard.room.GetTile(coord).AnyWater)
                {
                    score += 20;
                }
                score += Mathf.Max(0f, coord.Tile.FloatDist(self.creature.pos.Tile) - 30f) * 1.5f;
                score += Mathf.Abs((float)coord.y - self.lizard.room.defaultWaterLevel) * 10f;
                score += self.lizard.room.aimap.getAItile(coord).terrainProximity * 10;
            }
            if (self.threatTracker != null && self.threatTracker.Utility() > 0f)
            {
                // The area's threat, capped at 100, is added while the threat utility is positive.
                score += Mathf.Clamp(self.threatTracker.ThreatOfArea(coord, true), 0f, 100f);
            }
            return score;
        }


        /// <summary>
        /// Full replacement. With the head chunk in water, only swimmers are comfortable. On land,
        /// the tile 30 ahead of the head must not be solid, and the head and hind chunks must share
        /// a row (blue lizards may share a column instead).
        /// </summary>
        public static bool LizardAI_ComfortableIdlePosition(On.LizardAI.orig_ComfortableIdlePosition orig, LizardAI self)
        {
            if(self.lizard.room.GetTile(self.lizard.bodyChunks[0].pos).AnyWater)
            {
                return DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].swim;
            }
            return (self.lizard.room.GetTile(self.lizard.bodyChunks[0].pos + Custom.DirVec(self.lizard.bodyChunks[1].pos, self.lizard.bodyChunks[0].pos) * 30f).Terrain != Room.Tile.TerrainType.Solid && (self.lizard.room.GetTilePosition(self.lizard.bodyChunks[0].pos).y == self.lizard.room.GetTilePosition(self.lizard.bodyChunks[2].pos).y || (self.creature.creatureTemplate.type == CreatureTemplate.Type.BlueLizard && self.lizard.room.GetTilePosition(self.lizard.bodyChunks[0].pos).x == self.lizard.room.GetTilePosition(self.lizard.bodyChunks[2].pos).x)));
        }

        /// <summary>
        /// Full replacement of the lurk score. Higher is better, and −100000 marks a rejected tile:
        /// inaccessible, a slope, in another room, or not both reachable and returnable.
        /// </summary>
        public static float LurkTracker_LurkPosScore(On.LizardAI.LurkTracker.orig_LurkPosScore orig, LizardAI.LurkTracker self, WorldCoordinate testLurkPos)
        {
            if (!self.lizard.room.aimap.TileAccessibleToCreature(testLurkPos.Tile, self.lizard.Template))
            {
                return -100000f;
            }
            if (self.lizard.room.GetTile(testLurkPos).Terrain == Room.Tile.TerrainType.Slope)
            {
                return -100000f;
            }
            if (testLurkPos.room != self.lizard.abstractCreature.pos.room)
            {
                return -100000f;
            }
            if (!self.AI.pathFinder.CoordinateReachable(testLurkPos) || !self.AI.pathFinder.CoordinatePossibleToGetBackFrom(testLurkPos))
            {
                return -100000f;
            }
            // Species that are neither camo nor swim start from 0 and are scored only by
            // visibility, narrowness and nearby creatures below.
            float score = 0f;
            if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].camo)
            {
                // Camo species score floorAltitude clamped to 1–5, divided by terrainProximity.
                // Altitude 5 at proximity 1 scores 5; altitude 1 at proximity 2 scores 0.5.
                score = Mathf.Clamp(self.lizard.room.aimap.getAItile(testLurkPos).floorAltitude, 1f, 5f) / self.lizard.room.aimap.getAItile(testLurkPos).terrainProximity;
            }
            else if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].swim)
            {
                // Swimmers reject tiles more than 2 from terrain, and tiles that are neither floor
                // nor deep water.
                if(self.lizard.room.aimap.getAItile(testLurkPos).terrainProximity > 2)
                {
                    return -100000f;
                }
                if(self.lizard.room.aimap.getAItile(testLurkPos).acc != AItile.Accessibility.Floor && !self.lizard.room.GetTile(testLurkPos).DeepWater)
                {
                    return -100000f;
                }

                // prefer to be near the surface
                score = 40f / Mathf.Max(1f, Mathf.Abs(self.lizard.room.defaultWaterLevel - testLurkPos.y) - 5);
                // The line above gives 40 within 6 rows of the water level and 40/(rows − 5)
                // beyond that, so 10 rows gives 8. The score is then multiplied by 5 below the
                // water level and divided by 5 at or above it.
                if (testLurkPos.y < self.lizard.room.defaultWaterLevel)
                {
                    score *= 5;
                }
                else
                {
                    score /= 5;
                }

                // More than 10 rows below the water level, up to 100 is subtracted, growing
                // linearly until 40 rows down; 25 rows down loses 50.
                if(testLurkPos.y < self.lizard.room.defaultWaterLevel - 10)
                {
                    score -= Custom.LerpMap(testLurkPos.y, self.lizard.room.defaultWaterLevel - 10, self.lizard.room.defaultWaterLevel - 40, 0f, 100f);
                }

                if (self.lizard.room.aimap.getAItile(testLurkPos).acc == AItile.Accessibility.Floor)
                {
                    // Swimmers gain 20 on floor tiles.
                    score += 20;
                }
            }
            // The tile's own visibility subtracts a thousandth of its value. Each of the eight
            // directions that is visible 10 tiles out adds that tile's visibility / 8000,
            // favouring hidden spots that overlook open space.
            int visibility = self.lizard.room.aimap.getAItile(testLurkPos).visibility;
            score -= visibility / 1000f;
            for (int i = 0; i < 8; i++)
            {
                if (self.lizard.room.VisualContact(testLurkPos.Tile, testLurkPos.Tile + Custom.eightDirections[i] * 10))
                {
                    score += self.lizard.room.aimap.getAItile(testLurkPos.Tile + Custom.eightDirections[i] * 10).visibility / 8000f;
                }
            }
            if (self.lizard.room.aimap.getAItile(testLurkPos).narrowSpace)
            {
                // Narrow spaces lose 10000, which in practice rules them out while still ranking
                // them above rejected tiles.
                score -= 10000f;
            }
            // Each tracked, non-small creature in the same room that is not prey, lies within 20
            // tiles and is at least 0.8 of the lizard's body size adds its distance / 10. The
            // nearer it is, the less the spot gains.
            for (int i = 0; i < self.AI.tracker.CreaturesCount; i++)
            {
                if (self.AI.tracker.GetRep(i).BestGuessForPosition().room == testLurkPos.room && !self.AI.tracker.GetRep(i).representedCreature.creatureTemplate.smallCreature && self.AI.tracker.GetRep(i).dynamicRelationship.currentRelationship.type != CreatureTemplate.Relationship.Type.Eats && self.AI.tracker.GetRep(i).BestGuessForPosition().Tile.FloatDist(testLurkPos.Tile) < 20f && self.AI.tracker.GetRep(i).representedCreature.creatureTemplate.bodySize >= self.lizard.Template.bodySize * 0.8f)
                {
                    score += self.AI.tracker.GetRep(i).BestGuessForPosition().Tile.FloatDist(testLurkPos.Tile) / 10f;
                }
            }
            return score;
        }



        /// <summary>
        /// Full replacement of the lurk utility: camo species return a constant 0.5 and swimmers 0.
        /// Others return 0.2 on dry land or 0.5 in water while their lurk spot scores above 0. The
        /// Hunt-to-Lurk override in LizardAI_Update does not read this value.
        /// </summary>
        public static float LurkTracker_Utility(On.LizardAI.LurkTracker.orig_Utility orig, LizardAI.LurkTracker self)
        {
            if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].camo)
            {
                //always stalk, basically
                return 0.5f;
            }
            if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].swim)
            {
                return 0f;
            }
            if (self.LurkPosScore(self.lurkPosition) > 0f)
            {
                return (float)((!self.lizard.room.GetTile(self.lurkPosition).AnyWater) ? 2 : 5) / 10f;
            }
            return 0;
        }

        // antennae
        public static void YellowAI_Update(On.YellowAI.orig_Update orig, YellowAI self)
        {
            // Full replacement of the pack update; orig is never called. It counts down
            // communicating and eases commFlicker. It offers every other conscious lizard in the
            // room that has a pack module to ConsiderOtherYellowLizard, and reports each pack
            // member's tracked creatures through PackMemberIsSeeingCreature.
            if (self.communicating > 0)
            {
                self.communicating--;
            }
            // commFlicker aims at communicating mapped from 0–14 to 0–1. It rises by up to 0.25
            // per update and falls by 0.025, so it lights within 4 updates and fades over up to
            // 40.
            float targetFlicker = Mathf.InverseLerp(0f, 14f, self.communicating);
            if (self.commFlicker < targetFlicker)
            {
                self.commFlicker = Mathf.Min(targetFlicker, self.commFlicker + 0.25f);
            }
            else
            {
                self.commFlicker = Mathf.Max(targetFlicker, self.commFlicker - 0.025f);
            }
            for (int l = 0; l < self.lizard.room.abstractRoom.creatures.Count; l++)
            {
                // LizardAI_ctor removes the pack module from lizards without the antennas flag, so
                // this test picks lizards of antenna species.
                if (self.lizard.room.abstractRoom.creatures[l].realizedCreature != null && self.lizard.room.abstractRoom.creatures[l].realizedCreature is Lizard && (self.lizard.room.abstractRoom.creatures[l].realizedCreature as Lizard).AI != null && (self.lizard.room.abstractRoom.creatures[l].realizedCreature as Lizard).AI.yellowAI != null && self.lizard.room.abstractRoom.creatures[l].realizedCreature.Consious && self.lizard.room.abstractRoom.creatures[l] != self.AI.creature)
                {
                    self.ConsiderOtherYellowLizard(self.lizard.room.abstractRoom.creatures[l]);
                }
            }
            // For each pack member with a real AI, every creature in its tracker is reported, but
            // only while that member is realized and conscious; the check sits inside the inner
            // loop, so it runs for each creature.
            for (int m = 0; m < self.pack.members.Count; m++)
            {
                if (self.pack.members[m].lizard.abstractAI.RealAI != null)
                {
                    for (int i = 0; i < self.pack.members[m].lizard.abstractAI.RealAI.tracker.CreaturesCount; i++)
                    {
                        if (self.pack.members[m].lizard.realizedCreature != null && self.pack.members[m].lizard.realizedCreature.Consious)
                        {
                            self.PackMemberIsSeeingCreature(self.pack.members[m].lizard.realizedCreature as Lizard, self.pack.members[m].lizard.abstractAI.RealAI.tracker.GetRep(i));
                        }
                    }
                }
            }
        }

        public static void YellowAI_RecieveInfoOnCritter(On.YellowAI.orig_RecieveInfoOnCritter orig, YellowAI self, Lizard packMember, Tracker.CreatureRepresentation rep)
        {
            // Reports about this lizard itself are dropped before orig sees them; everything else
            // goes through unchanged.
            if(rep.representedCreature == self.AI.creature)
            {
                return;
            }
            orig(self, packMember, rep);
        }

        // --> LizardGraphics
        // ctor
        public static void LizardGraphics_ctor(On.LizardGraphics.orig_ctor orig, LizardGraphics self, PhysicalObject ow)
        {
            // canAddCosmetic is false only for the orig call, so the built-in types listed in
            // LizardGraphics_AddCosmetic are skipped while orig builds the graphics. The cosmetics
            // below are added with the flag true.
            canAddCosmetic = false;
            orig(self, ow);
            canAddCosmetic = true;
            int index = DataManager.IndexOfType(self.lizard.abstractCreature.creatureTemplate.type);

            // Seeding works as in Lizard_ctor: the creature ID fixes the rolls below, and the
            // previous seed is restored at the end. The order of the draws is part of the result,
            // so reordering the loops changes every lizard's cosmetics.
            int oldSeed = Random.seed;
            Random.seed = self.lizard.abstractCreature.ID.RandomSeed;

            // The tail is rebuilt from scratch. Radius is 8·bodySizeFac, tapering linearly to
            // 1/tailSegments of that at the tip. Length is half of (16 for the first segment, 8
            // for others, plus the radius), scaled by both tail length factors. With bodySizeFac 1
            // and 5 segments, segment 0 has radius 8 and base length 12, and segment 4 has radius
            // 1.6.
            for (int x = 0; x < self.lizard.lizardParams.tailSegments; x++)
            {
                float segmentRad = 8f * self.lizard.lizardParams.bodySizeFac;
                segmentRad *= (float)(self.lizard.lizardParams.tailSegments - x) / self.lizard.lizardParams.tailSegments;
                float segmentLength = ((x <= 0) ? 16f : 8f) + segmentRad;

                segmentLength /= 2f;
                segmentLength *= self.lizard.lizardParams.tailLengthFactor * self.iVars.tailLength;

                // Each segment is linked to the previous one; the first has no parent.
                self.tail[x] = new TailSegment(self, segmentRad, segmentLength, (x <= 0) ? null : self.tail[x - 1], 0.85f, 1f, 0.4f, false);
            }

            //geckoscale
            if (DataManager.configged[index].geckoTail)
            {
                // Gecko tails bulge in the middle and pinch near the base, with progress running
                // 0–1 along the tail. At progress 0.2 the radius gains about 2.1 and the result is
                // halved; from progress 0.4 on, only the bulge applies.
                for (int x = 0; x < self.lizard.lizardParams.tailSegments; x++)
                {
                    float progress = Mathf.InverseLerp(0f, (float)(self.lizard.lizardParams.tailSegments - 1), (float)x);
                    self.tail[x].rad += Mathf.Sin(Mathf.Pow(progress, 0.7f) * Mathf.PI) * 2.5f;
                    self.tail[x].rad *= 1f - Mathf.Sin(Mathf.InverseLerp(0f, 0.4f, progress) * Mathf.PI) * 0.5f;
                }
            }

            // tailLength is recomputed from the new segments' connection lengths, since the
            // segments orig built were replaced.
            self.tailLength = 0f;
            for (int i = 0; i < self.tail.Length; i++)
            {
                self.tailLength += self.tail[i].connectionRad;
            }

            //cosmetics
            CreatureTemplate.Type myType = self.lizard.Template.type; //frill pattern workaround
            // Temporarily sets the template type to the creature type whose name equals the
            // config's frillPattern, so the cosmetic constructors below read that type. With no
            // match, the real type stays. The real type is restored before the leap and antenna
            // cosmetics are added.
            for (int i = 0; i < StaticWorld.creatureTemplates.Length; i ++)
                {
                if(StaticWorld.creatureTemplates[i].type.ToString() == DataManager.configged[index].frillPattern)
                {
                    self.lizard.Template.type = StaticWorld.creatureTemplates[i].type;
                    break;
                }
            }
            // Extra cosmetic sprites start after the graphics' own extra sprites. Each AddCosmetic
            // returns the next free index, which the next cosmetic starts from.
            int spriteIndex = self.startOfExtraSprites + self.extraSprites;

            //wingscales
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[10]; i++)
            {
                // Slot 10 is wing scales: up to cosmeticMulti[10] tries, each adding one when the
                // seeded random value plus 0.00001 is below cosmeticChance[10]. A chance of 0
                // never adds one and 1 almost always does. The other slots follow the same rule: 0
                // gills, 1 bump hawks, 2 long head scales, 3 long shoulder scales, 4 short body
                // scales, 5 spine spikes, 6 tail fins, 7 tail gecko scales, 8 tail tuft, 9
                // whiskers.
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[10])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.WingScales(self, spriteIndex));
                }
            }
            //axolotlgills
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[0]; i++)
            {
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[0])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.AxolotlGills(self, spriteIndex));
                }
            }

            //bumphawks
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[1]; i ++)
            {
                if(Random.value+0.00001 < DataManager.configged[index].cosmeticChance[1])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.BumpHawk(self, spriteIndex));
                }
            }


            //longheadscales
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[2]; i ++)
            {
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[2])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.LongHeadScales(self, spriteIndex));
                }
            }


            //longshoulderscales
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[3]; i++)
            {
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[3])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.LongShoulderScales(self, spriteIndex));
                }
            }

            //shortbodyscales
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[4]; i++)
            {
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[4])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.ShortBodyScales(self, spriteIndex));
                }
            }

            //spinespikes
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[5]; i ++)
            {
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[5])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.SpineSpikes(self, spriteIndex));
                }
            }

            //tailfins
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[6]; i++)
            {
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[6])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.TailFin(self, spriteIndex));
                }
            }

            //tailgeckoscales
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[7]; i ++)
            {
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[7])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.TailGeckoScales(self, spriteIndex));
                }
            }

            //tailtuft
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[8]; i ++)
            {
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[8])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.TailTuft(self, spriteIndex));
                }
            }

            //whiskers
            for (int i = 0; i < DataManager.configged[index].cosmeticMulti[9]; i ++)
            {
                if (Random.value + 0.00001 < DataManager.configged[index].cosmeticChance[9])
                {
                    spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.Whiskers(self, spriteIndex));
                }
            }
            // The real type is restored; the jump rings and antennae below are created with it.
            self.lizard.Template.type = myType;


            //leaping
            if (DataManager.configged[index].leap)
            {
                // Leap species always get jump rings and antenna species always get antennae,
                // without any roll.
                spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.JumpRings(self, spriteIndex));
            }

            //antennae
            if (DataManager.configged[index].antennas)
            {
                spriteIndex = self.AddCosmetic(spriteIndex, new LizardCosmetics.Antennae(self, spriteIndex));  
            }
            // Restores the seed saved before the tail and cosmetic rolls.
            Random.seed = oldSeed;
        }


        // ctor cosmetics
        public static int LizardGraphics_AddCosmetic(On.LizardGraphics.orig_AddCosmetic orig, LizardGraphics self, int spriteIndex, LizardCosmetics.Template cosmetic)
        {
            //skip the species' built-in cosmetics, they are added from the config instead
            if (!canAddCosmetic && (cosmetic is LizardCosmetics.Antennae || cosmetic is LizardCosmetics.JumpRings || cosmetic is LizardCosmetics.Whiskers || cosmetic is LizardCosmetics.BumpHawk || cosmetic is LizardCosmetics.LongHeadScales || cosmetic is LizardCosmetics.LongShoulderScales || cosmetic is LizardCosmetics.ShortBodyScales || cosmetic is LizardCosmetics.SpineSpikes || cosmetic is LizardCosmetics.TailFin || cosmetic is LizardCosmetics.TailGeckoScales || cosmetic is LizardCosmetics.TailTuft || cosmetic is LizardCosmetics.WingScales))
            {
                // Returning the index unchanged reserves no sprites, so the cosmetic is dropped.
                // AxolotlGills is not in the list, so a species' own gills are kept. Whenever the
                // flag is true, every cosmetic passes.
                return spriteIndex;
            }
            return orig(self, spriteIndex, cosmetic);
        }



        // --> sprites


        // headcolor
        public static Color LizardGraphics_HeadColor(On.LizardGraphics.orig_HeadColor orig, LizardGraphics self, float timeStacker)
        {
            //WHITE FLASH
            if (self.whiteFlicker > 0 && (self.whiteFlicker > 15 || self.everySecondDraw))
            {
                // Full replacement of the head colour; orig is never called. During a white
                // flicker the head is pure white: always while whiteFlicker is above 15, and below
                // that only on draws where everySecondDraw is set.
                return new Color(1f, 1f, 1f);
            }

            //eye open close
            float effectAmount = 1f - Mathf.Pow(0.5f + 0.5f * Mathf.Sin(Mathf.Lerp(self.lastBlink, self.blink, timeStacker) * 2f * Mathf.PI), 1.5f + self.lizard.AI.excitement * 1.5f);

            //detect head color setter
            if (self.headColorSetter != 0f)
            {
                // The unnumbered line above computes effectAmount from the blink as 1 − (0.5 +
                // 0.5·sin(2π·blink))^(1.5 + 1.5·excitement). A nonzero headColorSetter pulls it
                // toward 1 when positive and 0 when negative, by its magnitude, so −0.5 moves it
                // halfway to 0.
                effectAmount = Mathf.Lerp(effectAmount, (self.headColorSetter <= 0f) ? 0f : 1f, Mathf.Abs(self.headColorSetter));
            }

            //flick
            if (self.flicker > 10)
            {
                // A flicker above 10 uses the random flickerColor that DrawSprites rolls each
                // frame.
                effectAmount = self.flickerColor;
            }

            //voice visualization
            effectAmount = Mathf.Lerp(effectAmount, Mathf.Pow(Mathf.Lerp(self.lastVoiceVisualization, self.voiceVisualization, timeStacker), 0.75f), Mathf.Lerp(self.lastVoiceVisualizationIntensity, self.voiceVisualizationIntensity, timeStacker));

            //special body color
            Color baseColor = self.palette.blackColor;
            // The default blend runs from the palette's body colour to the effect colour by
            // effectAmount. The skin rules below replace both ends, later rules overriding earlier
            // ones.
            Color targetColor = self.effectColor;
            int index = DataManager.IndexOfType(self.lizard.abstractCreature.creatureTemplate.type);
            if (DataManager.configged[index].skinType == 2) //salamander
            {
                baseColor = self.SalamanderColor;
                targetColor = self.SalamanderColor;
            }
            if (DataManager.configged[index].camo)
            {
                // Camo combined with blacklight skin returns the dynamic body colour, with no
                // blink or voice blending.
                if (DataManager.configged[index].skinType == 3) //blacklight
                {
                    return self.DynamicBodyColor(0f); //bypassing eye color
                }
                // Camo blends from white to the camo colour and from body colour to the camo
                // colour by whiteCamoColorAmount, so a fully camouflaged head shows the camo
                // colour whatever the blink.
                baseColor = Color.Lerp(new Color(1f, 1f, 1f), self.whiteCamoColor, self.whiteCamoColorAmount);
                targetColor = Color.Lerp(self.palette.blackColor, self.whiteCamoColor, self.whiteCamoColorAmount);
            }
            // Salamander skin is checked again after camo, so it wins over the camo ends.
            if (DataManager.configged[index].skinType == 2) //salamander
            {
                baseColor = self.SalamanderColor;
                targetColor = self.SalamanderColor;
            }
            // Blacklight makes both ends black, so the head stays the body colour.
            if (DataManager.configged[index].skinType == 3) //blacklight
            {
                baseColor = self.palette.blackColor;
                targetColor = self.palette.blackColor;
            }

            return Color.Lerp(baseColor, targetColor, effectAmount);
        }


        // apply palette (initial color determination)
        public static void LizardGraphics_ApplyPalette(On.LizardGraphics.orig_ApplyPalette orig, LizardGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
            // Full replacement of palette application; orig is never called. It stores the palette
            // and colours the body, face, tongue, cosmetics and tail gradient, with the skin type
            // deciding the body colour.
            int index = DataManager.IndexOfType(self.lizard.Template.type);
            if (DataManager.configged[index].allowBodyColor)
            {
                // When body colour is allowed, the palette's black colour is replaced before the
                // palette is stored in self.palette. Every later read of self.palette.blackColor
                // in these hooks, BodyColor included, then uses the configured colour.
                palette.blackColor = new Color(DataManager.configged[index].bodyColorR, DataManager.configged[index].bodyColorG, DataManager.configged[index].bodyColorB);
            }

            self.palette = palette;

            if (!self.debugVisualization)
            {
                // color
                if (DataManager.configged[index].skinType == 2)
                    // salamander
                {
                    // Skin 2 paints the body with SalamanderColor, skin 6 with the breed's
                    // standard colour, and every other skin with the palette's body colour.
                    self.ColorBody(sLeaser, self.SalamanderColor);
                }
                else if (DataManager.configged[index].skinType == 6) //white lizard
                {
                    self.ColorBody(sLeaser, (self.lizard.abstractCreature.creatureTemplate.breedParameters as LizardBreedParams).standardColor);
                }
                else
                {
                    self.ColorBody(sLeaser, palette.blackColor);
                }


                //face color
                sLeaser.sprites[12].color = palette.blackColor;
                sLeaser.sprites[13].color = palette.blackColor;
                sLeaser.sprites[15].color = palette.blackColor;

                // Sprites 12, 13 and 15 take the palette colour, replaced by the config's face
                // colour when allowed. DrawSprites sets the face colour again every frame because
                // it recolours these sprites.
                if (DataManager.configged[index].allowFaceColor)
                {
                    Color faceColor = new Color(DataManager.configged[index].faceColorR, DataManager.configged[index].faceColorG, DataManager.configged[index].faceColorB);
                    sLeaser.sprites[12].color = faceColor;
                    sLeaser.sprites[13].color = faceColor;
                    sLeaser.sprites[15].color = faceColor;
                }

                if (self.lizard.tongue != null)
                {
                    // The tongue mesh and tip sprites exist only for lizards with a tongue.
                    sLeaser.sprites[20].color = palette.blackColor;
                    sLeaser.sprites[21].color = palette.blackColor;
                }
                for (int i = 0; i < self.cosmetics.Count; i++)
                {
                    // Cosmetics apply their own palette before the tail gradient and skin
                    // overrides below.
                    self.cosmetics[i].ApplyPalette(sLeaser, rCam, palette);
                }
                if (self.iVars.tailColor > 0f)
                {
                    // Tail vertices are coloured in pairs. Integer i/2 gives both sides of a
                    // cross-section the same t = 2·(i/2)/(n − 1), which is mapped from the body's
                    // share of the total length up to 1 for BodyColor. With 9 vertices, i = 2 and
                    // i = 3 both get t = 0.25.
                    for (int i = 0; i < (sLeaser.sprites[6] as TriangleMesh).verticeColors.Length; i++)
                    {
                        float t = (float)(i / 2) * 2f / (float)((sLeaser.sprites[6] as TriangleMesh).verticeColors.Length - 1);
                        (sLeaser.sprites[6] as TriangleMesh).verticeColors[i] = self.BodyColor(Mathf.Lerp(self.bodyLength / self.BodyAndTailLength, 1f, t));
                    }
                }
                // Black salamanders get effect-coloured eyes; blacklight skin blacks out sprites
                // 11 and 14.
                if (DataManager.configged[index].skinType == 2 && self.blackSalamander)
                {
                    sLeaser.sprites[15].color = self.effectColor;
                }
                else if (DataManager.configged[index].skinType == 3) //blacklight
                {
                    sLeaser.sprites[11].color = palette.blackColor;
                    sLeaser.sprites[14].color = palette.blackColor;
                }
            }
        }



        // InitiateSprites
        public static void LizardGraphics_InitiateSprites(On.LizardGraphics.orig_InitiateSprites orig, LizardGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            // AddToContainer is blocked while orig builds the default sprites, so nothing is
            // placed before the head and tongue sprites are replaced here. The flag is then opened
            // for the single call at the end.
            canAddToContainer = false;
            orig(self, sLeaser, rCam);
            canAddToContainer = true;

            int index = DataManager.IndexOfType(self.lizard.Template.type);
            if (!self.debugVisualization)
            {
                //tongue
                if (self.lizard.tongue != null)
                {
                    // The tongue mesh has four triangles per segment joint, each over three
                    // consecutive vertices, plus one tip triangle: (L − 1)·4 + 1 triangles. With 5
                    // tongue segments that is 17 triangles over vertices 0–18, the same vertices
                    // DrawSprites moves.
                    TriangleMesh.Triangle[] triangles = new TriangleMesh.Triangle[(self.tongue.Length - 1) * 4 + 1];
                    for (int i = 0; i < self.tongue.Length - 1; i++)
                    {
                        int firstVertex = i * 4;
                        for (int j = 0; j < 4; j++)
                        {
                            triangles[firstVertex + j] = new TriangleMesh.Triangle(firstVertex + j, firstVertex + j + 1, firstVertex + j + 2);
                        }
                    }
                    triangles[(self.tongue.Length - 1) * 4] = new TriangleMesh.Triangle((self.tongue.Length - 1) * 4, (self.tongue.Length - 1) * 4 + 1, (self.tongue.Length - 1) * 4 + 2);

                    
                    // The third argument is true only for blacklight skin, whose tongue vertex
                    // colours DrawSprites writes.
                    TriangleMesh tongueMesh = new TriangleMesh("Futile_White", triangles, DataManager.configged[index].skinType == 3, false); //blacklight lighting
                    sLeaser.sprites[20] = tongueMesh;
                }


                //head sprites
                for (int k = 11; k < 16; k++)
                {
                    // Head sprites 11–15 start as plain pixels, and DrawSprites sets their
                    // elements every frame. Their vertical anchor is 0.55 when config head graphic
                    // 3 is 1 and 0.7 otherwise; eye variant 3 raises the eye anchor to 0.6 or
                    // 0.75.
                    FSprite fsprite = new FSprite("pixel", true);
                    sLeaser.sprites[k] = fsprite;
                    fsprite.anchorY = ((DataManager.configged[index].headGraphics[3] == 1) ? 0.55f : 0.7f);
                }
                if (DataManager.configged[index].headGraphics[4] == 3)
                {
                    sLeaser.sprites[15].anchorY = ((DataManager.configged[index].headGraphics[3] == 1) ? 0.6f : 0.75f);
                }
            }

            // hide eyes for short-sighted lizards
            if (DataManager.configged[index].visualRadius <= 10f)
            {
                sLeaser.sprites[15].isVisible = false;
            }



            // A single extra container is created before the sprites are placed.
            sLeaser.containers = new FContainer[]
            {
                new FContainer()
            };
            // canAddToContainer is now true, so this call reaches orig AddToContainer with the
            // final sprite set.
            self.AddToContainer(sLeaser, rCam, null);
        }

        // container addition
        public static void LizardGraphics_AddToContainer(On.LizardGraphics.orig_AddToContainer orig, LizardGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContainer)
        {
            // Passes through only while canAddToContainer is set. The flag starts false and is
            // false during orig InitiateSprites, so calls made then are dropped.
            if (canAddToContainer)
            {
                orig(self, sLeaser, rCam, newContainer);
            }
        }


        // drawsprites
        public static void LizardGraphics_DrawSprites(On.LizardGraphics.orig_DrawSprites orig, LizardGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            // Full replacement of the draw pass; orig is never called. It positions debug labels,
            // handles culling and recolours camo and special skins. It lays out body, limb, tail,
            // head and tongue sprites with timeStacker interpolation, picks head elements with
            // custom atlas parts first, and draws eye beams.
            int index = DataManager.IndexOfType(self.lizard.Template.type);
            if (self.DEBUGLABELS != null && self.DEBUGLABELS.Length != 0)
            {
                // Relative labels follow body chunk 0 on screen; absolute labels keep their stored
                // position.
                for (int i = 0; i < self.DEBUGLABELS.Length; i++)
                {
                    if (self.DEBUGLABELS[i].relativePos)
                    {
                        self.DEBUGLABELS[i].label.x = self.owner.bodyChunks[0].pos.x + self.DEBUGLABELS[i].pos.x - camPos.x;
                        self.DEBUGLABELS[i].label.y = self.owner.bodyChunks[0].pos.y + self.DEBUGLABELS[i].pos.y - camPos.y;
                    }
                    else
                    {
                        self.DEBUGLABELS[i].label.x = self.DEBUGLABELS[i].pos.x;
                        self.DEBUGLABELS[i].label.y = self.DEBUGLABELS[i].pos.y;
                    }
                }
            }
            if (self.owner.slatedForDeletetion || self.owner.room != rCam.room)
            {
                sLeaser.CleanSpritesAndRemove();
            }
            // Every sprite's visibility is rewritten only when sprite 0 disagrees with the culled
            // flag.
            if (sLeaser.sprites[0].isVisible == self.culled)
            {
                for (int j = 0; j < sLeaser.sprites.Length; j++)
                {
                    sLeaser.sprites[j].isVisible = !self.culled;
                }
            }
            if (self.culled)
            {
                // Culled lizards stop here, so nothing below runs, including the everySecondDraw
                // toggle.
                return;
            }
            if (self.freeze > 0)
            {
                // Frozen graphics draw at the current positions instead of interpolating.
                timeStacker = 1f;
            }
            if (self.debugVisualization)
            {
                // The debug view scales sprites 4–6 as circles on the three body chunks.
                for (int k = 4; k < 7; k++)
                {
                    sLeaser.sprites[k].x = self.owner.bodyChunks[k - 4].pos.x - camPos.x;
                    sLeaser.sprites[k].y = self.owner.bodyChunks[k - 4].pos.y - camPos.y;
                    sLeaser.sprites[k].scale = self.lizard.bodyChunks[k - 4].rad * self.lizard.bodyChunks[k - 4].terrainSqueeze * 2f;
                }
            }
            else
            {
                if (DataManager.configged[index].skinType == 5) //greenhammer and redjaw
                {
                    // Skin 5 repaints the whole body with the head colour every frame, so the body
                    // blinks and flashes with the head.
                    self.ColorBody(sLeaser, self.HeadColor(timeStacker));
                }

                //Cosmetics
                for (int n = 0; n < self.cosmetics.Count; n++)
                {
                    // Cosmetics are drawn before the body mesh below is moved; their hooks may
                    // recolour through BodyColor.
                    self.cosmetics[n].DrawSprites(sLeaser, rCam, timeStacker, camPos);
                }
                if (DataManager.configged[index].camo)
                {
                    // Camo: the body takes the dynamic camo colour, then the screen colour under
                    // each body chunk is sampled as the colour to adopt.
                    self.ColorBody(sLeaser, self.DynamicBodyColor(0f));
                    Color headPixel = rCam.PixelColorAtCoordinate(self.lizard.mainBodyChunk.pos);
                    Color middlePixel = rCam.PixelColorAtCoordinate(self.lizard.bodyChunks[1].pos);
                    Color hindPixel = rCam.PixelColorAtCoordinate(self.lizard.bodyChunks[2].pos);
                    // If two samples match, that colour is used, checked in the order head and
                    // middle, middle and hind, hind and head. Otherwise the average of all three
                    // is used.
                    if (headPixel == middlePixel)
                    {
                        self.whitePickUpColor = headPixel;
                    }
                    else if (middlePixel == hindPixel)
                    {
                        self.whitePickUpColor = middlePixel;
                    }
                    else if (hindPixel == headPixel)
                    {
                        self.whitePickUpColor = hindPixel;
                    }
                    else
                    {
                        self.whitePickUpColor = (headPixel + middlePixel + hindPixel) / 3f;
                    }
                    // −1 marks an unset camo colour: the first sample is copied in fully and the
                    // camo amount is set to 1.
                    if (self.whiteCamoColorAmount == -1f)
                    {
                        self.whiteCamoColor = self.whitePickUpColor;
                        self.whiteCamoColorAmount = 1f;
                    }
                }
                float headRotation = Mathf.Lerp(self.lastHeadDepthRotation, self.headDepthRotation, timeStacker);
                float jawOpen = Mathf.Lerp(self.lizard.lastJawOpen, self.lizard.JawOpen, timeStacker);
                if (self.lizard.JawReadyForBite && self.lizard.Consious)
                {
                    // Jaws ready to bite twitch open by up to 0.2 per frame.
                    jawOpen += UnityEngine.Random.value * 0.2f;
                }
                // Voice pulls the jaw toward the voice level + 0.2, weighted by 0.8 of the voice
                // intensity; the result is then clamped to 0–1.
                jawOpen = Mathf.Lerp(jawOpen, Mathf.Lerp(self.lastVoiceVisualization, self.voiceVisualization, timeStacker) + 0.2f, Mathf.Lerp(self.lastVoiceVisualizationIntensity, self.voiceVisualizationIntensity, timeStacker) * 0.8f);
                jawOpen = Mathf.Clamp(jawOpen, 0f, 1f);
                float prevRad = 5f;
                Vector2 prevPos = Vector2.Lerp(self.drawPositions[0, 1], self.drawPositions[0, 0], timeStacker);
                prevPos = Vector2.Lerp(prevPos, Vector2.Lerp(self.head.lastPos, self.head.pos, timeStacker), 0.2f);
                // Breathing swell runs 0–1 and is scaled by (1 − runSpeed)², so a lizard at run
                // speed 1 does not swell.
                float breathSwell = (Mathf.Sin(Mathf.Lerp(self.lastBreath, self.breath, timeStacker) * 3.14159274f * 2f) + 1f) * 0.5f * Mathf.Pow(1f - self.lizard.AI.runSpeed, 2f);
                // Four body segments: 0 and 1 use chunk 1's radius and 2 and 3 use chunk 2's, with
                // even segments averaging it with the preceding chunk's radius. Each segment
                // writes four mesh vertices, two at the previous position with the previous radius
                // and two at its own position.
                for (int segment = 0; segment < 4; segment++)
                {
                    int chunk = (segment >= 2) ? 2 : 1;
                    Vector2 segmentPos = self.BodyPosition(segment, timeStacker);
                    if (self.lizard.animation == Lizard.Animation.ThreatSpotted || self.lizard.animation == Lizard.Animation.FightingStance)
                    {
                        segmentPos += Custom.DegToVec(UnityEngine.Random.value * 360f) * UnityEngine.Random.value * 2f;
                    }
                    float segmentRad = self.lizard.bodyChunks[chunk].rad;
                    if (segment % 2 == 0)
                    {
                        segmentRad = (segmentRad + self.lizard.bodyChunks[chunk - 1].rad) / 2f;
                    }
                    // Swell adds up to (3 − segment)·10%, halved for segment 0, so segments 0–3
                    // grow by at most 15%, 20%, 10% and 0.
                    segmentRad *= 1f + breathSwell * (3 - segment) * 0.1f * ((segment != 0) ? 1f : 0.5f);
                    segmentRad *= self.iVars.fatness;
                    Vector2 dir = (prevPos - segmentPos).normalized;
                    Vector2 perp = Custom.PerpendicularVector(dir);
                    // dir·dist from segmentPos lands exactly on prevPos.
                    float dist = Vector2.Distance(segmentPos, prevPos);
                    (sLeaser.sprites[5] as TriangleMesh).MoveVertice(segment * 4, segmentPos + dir * dist - perp * prevRad - camPos);
                    (sLeaser.sprites[5] as TriangleMesh).MoveVertice(segment * 4 + 1, segmentPos + dir * dist + perp * prevRad - camPos);
                    (sLeaser.sprites[5] as TriangleMesh).MoveVertice(segment * 4 + 2, segmentPos - perp * segmentRad - camPos);
                    (sLeaser.sprites[5] as TriangleMesh).MoveVertice(segment * 4 + 3, segmentPos + perp * segmentRad - camPos);
                    prevRad = segmentRad;
                    prevPos = segmentPos;
                    // Body circle sprites 0–3 are scaled to radius / 10 and placed on each
                    // segment.
                    sLeaser.sprites[segment].scale = segmentRad / 10f;
                    sLeaser.sprites[segment].x = segmentPos.x - camPos.x;
                    sLeaser.sprites[segment].y = segmentPos.y - camPos.y;
                }
                // Limb sprites 7–10 draw limbs 0–3, front pair first; sprites 16–19 are their
                // colour overlays with the same transform.
                for (int limbSprite = 7; limbSprite < 11; limbSprite++)
                {
                    Vector2 limbPos = Vector2.Lerp(self.limbs[limbSprite - 7].lastPos, self.limbs[limbSprite - 7].pos, timeStacker);
                    // Front shoulders sit on chunk 0 pulled 20% toward chunk 1; hind shoulders sit
                    // on chunk 2.
                    Vector2 shoulderPos = Vector2.Lerp(self.drawPositions[(limbSprite >= 9) ? 2 : 0, 1], self.drawPositions[(limbSprite >= 9) ? 2 : 0, 0], timeStacker);
                    if (limbSprite < 9)
                    {
                        shoulderPos = Vector2.Lerp(shoulderPos, Vector2.Lerp(self.drawPositions[1, 1], self.drawPositions[1, 0], timeStacker), 0.2f);
                    }
                    // Arm frame is the shoulder-to-foot distance over 4·limbSize, truncated, plus
                    // 1, clamped to 1–9. One of three rows of 9 is then chosen by how far flip is
                    // from 0, and hind limbs add 27. Example: distance 18, limbSize 1 and |flip| 1
                    // give 5; |flip| 0.2 gives 5 + 18 = 23, and a hind limb would be 50.
                    int armFrame = (int)(Vector2.Distance(limbPos, shoulderPos) / (4f * self.lizard.lizardParams.limbSize)) + 1;
                    armFrame = Custom.IntClamp(armFrame, 1, 9);
                    armFrame = armFrame + 9 * (2 - (int)Mathf.Clamp(Mathf.Abs(self.limbs[limbSprite - 7].flip) * 3f, 0f, 2f));
                    if (limbSprite > 8)
                    {
                        armFrame += 27;
                    }
                    sLeaser.sprites[limbSprite].x = limbPos.x - camPos.x;
                    sLeaser.sprites[limbSprite].y = limbPos.y - camPos.y;
                    sLeaser.sprites[limbSprite].rotation = Custom.AimFromOneVectorToAnother(shoulderPos, limbPos) - 90f;
                    sLeaser.sprites[limbSprite].scaleY = Mathf.Sign(self.limbs[limbSprite - 7].flip);
                    // Frames below 10 get a zero-padded element name such as LizardArm_05; the
                    // colour overlay below follows the same rule.
                    if (armFrame < 10)
                    {
                        (sLeaser.sprites[limbSprite] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardArm_0" + armFrame);
                    }
                    else
                    {
                        (sLeaser.sprites[limbSprite] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardArm_" + armFrame);
                    }
                    sLeaser.sprites[limbSprite + 9].x = limbPos.x - camPos.x;
                    sLeaser.sprites[limbSprite + 9].y = limbPos.y - camPos.y;
                    sLeaser.sprites[limbSprite + 9].rotation = Custom.AimFromOneVectorToAnother(shoulderPos, limbPos) - 90f;
                    sLeaser.sprites[limbSprite + 9].scaleY = Mathf.Sign(self.limbs[limbSprite - 7].flip);
                    if (armFrame < 10)
                    {
                        (sLeaser.sprites[limbSprite + 9] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardArmColor_0" + armFrame);
                    }
                    else
                    {
                        (sLeaser.sprites[limbSprite + 9] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardArmColor_" + armFrame);
                    }
                }
                //limb colorings
                if (DataManager.configged[index].camo || DataManager.configged[index].skinType == 4 || DataManager.configged[index].skinType == 3) // chameleon, whitelight, or blacklight
                {
                    // Camo, whitelight and blacklight overlays use the body colour with alpha
                    // sin(π·whiteCamoColorAmount)·0.3: 0 at amounts 0 and 1, and 0.3 at 0.5.
                    for (int limbSprite = 7; limbSprite < 11; limbSprite++)
                    {
                        sLeaser.sprites[limbSprite + 9].alpha = Mathf.Sin(self.whiteCamoColorAmount * Mathf.PI) * 0.3f;
                        sLeaser.sprites[limbSprite + 9].color = self.palette.blackColor;
                    }
                }
                else if (DataManager.configged[index].skinType == 2) //salamander
                {
                    // Salamanders: overlays 16 and 18 fade from 0.3 to 0.1 with depth rotation, 17
                    // and 19 stay at 0.3, and all use the effect colour for black salamanders.
                    for (int limbSprite = 7; limbSprite < 11; limbSprite++)
                    {
                        if (limbSprite % 2 == 1)
                        {
                            sLeaser.sprites[limbSprite + 9].alpha = Mathf.Lerp(0.3f, 0.1f, Mathf.Abs(Mathf.Lerp(self.lastDepthRotation, self.depthRotation, timeStacker)));
                        }
                        else
                        {
                            sLeaser.sprites[limbSprite + 9].alpha = 0.3f;
                        }
                        sLeaser.sprites[limbSprite + 9].color = (self.blackSalamander ? self.effectColor : self.palette.blackColor);
                    }
                }
                else
                {
                    // Other skins fade only overlays 16 and 18, from 1 to 0.3 with depth rotation;
                    // 17 and 19 keep their alpha.
                    sLeaser.sprites[16].alpha = Mathf.Lerp(1f, 0.3f, Mathf.Abs(Mathf.Lerp(self.lastDepthRotation, self.depthRotation, timeStacker)));
                    sLeaser.sprites[18].alpha = Mathf.Lerp(1f, 0.3f, Mathf.Abs(Mathf.Lerp(self.lastDepthRotation, self.depthRotation, timeStacker)));
                }

                // tail
                prevPos = Vector2.Lerp(self.drawPositions[2, 1], self.drawPositions[2, 0], timeStacker);
                // The tail mesh starts at the hind chunk with that chunk's radius and follows the
                // interpolated segments; both fatness factors scale every width.
                prevRad = self.lizard.bodyChunks[2].rad * self.iVars.fatness;
                for (int segment = 0; segment < self.tail.Length; segment++)
                {
                    Vector2 segmentPos = Vector2.Lerp(self.tail[segment].lastPos, self.tail[segment].pos, timeStacker);
                    Vector2 dir = (segmentPos - prevPos).normalized;
                    Vector2 perp = Custom.PerpendicularVector(dir);
                    // Vertices are pulled a fifth of the segment length toward each other so
                    // neighbouring quads overlap. The last segment ends in a single tip vertex.
                    float overlap = Vector2.Distance(segmentPos, prevPos) / 5f;
                    (sLeaser.sprites[6] as TriangleMesh).MoveVertice(segment * 4, prevPos - perp * (prevRad + self.tail[segment].StretchedRad) * 0.5f * self.iVars.fatness * self.iVars.tailFatness + dir * overlap - camPos);
                    (sLeaser.sprites[6] as TriangleMesh).MoveVertice(segment * 4 + 1, prevPos + perp * (prevRad + self.tail[segment].StretchedRad) * 0.5f * self.iVars.fatness * self.iVars.tailFatness + dir * overlap - camPos);
                    if (segment < self.tail.Length - 1)
                    {
                        (sLeaser.sprites[6] as TriangleMesh).MoveVertice(segment * 4 + 2, segmentPos - perp * self.tail[segment].StretchedRad * self.iVars.fatness * self.iVars.tailFatness - dir * overlap - camPos);
                        (sLeaser.sprites[6] as TriangleMesh).MoveVertice(segment * 4 + 3, segmentPos + perp * self.tail[segment].StretchedRad * self.iVars.fatness * self.iVars.tailFatness - dir * overlap - camPos);
                    }
                    else
                    {
                        (sLeaser.sprites[6] as TriangleMesh).MoveVertice(segment * 4 + 2, segmentPos - camPos);
                    }
                    prevRad = self.tail[segment].StretchedRad * self.iVars.fatness * self.iVars.tailFatness;
                    prevPos = segmentPos;
                }

                // head
                Vector2 headPos = Vector2.Lerp(Vector2.Lerp(self.head.lastPos, self.head.pos, timeStacker), Vector2.Lerp(self.drawPositions[0, 1], self.drawPositions[0, 0], timeStacker), 0.2f);
                // Conscious heads jitter: by 2·BubbleIntensity with bubbles, by up to 2 during a
                // white flicker, and by up to 1 + 2·voice in spotting and fighting animations.
                if (self.lizard.Consious)
                {
                    if (self.lizard.bubble > 0)
                    {
                        headPos += Custom.DegToVec(UnityEngine.Random.value * 360f) * 2f * self.BubbleIntensity;
                    }
                    if (self.whiteFlicker > 0)
                    {
                        headPos += Custom.DegToVec(UnityEngine.Random.value * 360f) * UnityEngine.Random.value * 2f;
                    }
                    if (self.lizard.animation == Lizard.Animation.PreySpotted || self.lizard.animation == Lizard.Animation.PreyReSpotted || self.lizard.animation == Lizard.Animation.ThreatSpotted || self.lizard.animation == Lizard.Animation.FightingStance)
                    {
                        headPos += Custom.DegToVec(UnityEngine.Random.value * 360f) * UnityEngine.Random.value * (1f + 2f * Mathf.Lerp(self.lastVoiceVisualization, self.voiceVisualization, timeStacker));
                    }
                }
                // The head angle and its perpendicular run from the neck draw position to the
                // head.
                float headAngle = Custom.AimFromOneVectorToAnother(Vector2.Lerp(self.drawPositions[0, 1], self.drawPositions[0, 0], timeStacker), Vector2.Lerp(self.head.lastPos, self.head.pos, timeStacker));
                Vector2 headPerp = Custom.PerpendicularVector(Vector2.Lerp(self.drawPositions[0, 1], self.drawPositions[0, 0], timeStacker) - Vector2.Lerp(self.head.lastPos, self.head.pos, timeStacker)).normalized;
                // actual drawpos
                for (int headSprite = 11; headSprite < 16; headSprite++)
                {
                    // Sprites 13–15 move and rotate one way and 11–12 the other. The jaw spread is
                    // split by jawOpenLowerJawFac (that share to 11–12, the rest to 13–15) and
                    // scaled by jawOpen and headRotation, so at headRotation 0 there is no spread.
                    if (headSprite > 12)
                    {
                        sLeaser.sprites[headSprite].x = headPos.x + headPerp.x * jawOpen * headRotation * self.lizard.lizardParams.jawOpenMoveJawsApart * (1f - self.lizard.lizardParams.jawOpenLowerJawFac) - camPos.x;
                        sLeaser.sprites[headSprite].y = headPos.y + headPerp.y * jawOpen * headRotation * self.lizard.lizardParams.jawOpenMoveJawsApart * (1f - self.lizard.lizardParams.jawOpenLowerJawFac) - camPos.y;
                        sLeaser.sprites[headSprite].rotation = headAngle + self.lizard.lizardParams.jawOpenAngle * (1f - self.lizard.lizardParams.jawOpenLowerJawFac) * jawOpen * headRotation;
                    }
                    else
                    {
                        sLeaser.sprites[headSprite].x = headPos.x - headPerp.x * jawOpen * headRotation * self.lizard.lizardParams.jawOpenMoveJawsApart * self.lizard.lizardParams.jawOpenLowerJawFac - camPos.x;
                        sLeaser.sprites[headSprite].y = headPos.y - headPerp.y * jawOpen * headRotation * self.lizard.lizardParams.jawOpenMoveJawsApart * self.lizard.lizardParams.jawOpenLowerJawFac - camPos.y;
                        sLeaser.sprites[headSprite].rotation = headAngle - self.lizard.lizardParams.jawOpenAngle * self.lizard.lizardParams.jawOpenLowerJawFac * jawOpen * headRotation;
                    }
                    // The sign of headRotation mirrors the head horizontally.
                    sLeaser.sprites[headSprite].scaleX = Mathf.Sign(headRotation) * self.lizard.lizardParams.headSize * self.iVars.headSize;
                    sLeaser.sprites[headSprite].scaleY = self.lizard.lizardParams.headSize * self.iVars.headSize;
                }

                //head graphics
                int headFrame =  3 - (int)(Mathf.Abs(headRotation) * 3.9f);
                // Head frame is 3 − (int)(|headRotation|·3.9): rotation 0 gives 3, 0.5 gives 2 and
                // 1 gives 0. With a custom atlas, each part uses "LC" + templateName + part name +
                // frame when that element is loaded, and otherwise the standard element chosen by
                // lizardParams.headGraphics.
                if (DataManager.defaultConfig[index].hasAtlas)
                {
                    //use the custom head element if the atlas has one, else the regular lizard's
                    string tempString = "LC" + DataManager.defaultConfig[index].templateName + "Jaw" + headFrame;
                    if (Futile.atlasManager.DoesContainElementWithName(tempString))
                        (sLeaser.sprites[11] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName(tempString);
                    else
                        (sLeaser.sprites[11] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardJaw" + headFrame + "." + self.lizard.lizardParams.headGraphics[0]);

                    tempString = "LC" + DataManager.defaultConfig[index].templateName + "LowerTeeth" + headFrame;
                    if (Futile.atlasManager.DoesContainElementWithName(tempString))
                        (sLeaser.sprites[12] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName(tempString);
                    else
                        (sLeaser.sprites[12] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardLowerTeeth" + headFrame + "." + self.lizard.lizardParams.headGraphics[1]);

                    tempString = "LC" + DataManager.defaultConfig[index].templateName + "UpperTeeth" + headFrame;
                    if (Futile.atlasManager.DoesContainElementWithName(tempString))
                        (sLeaser.sprites[13] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName(tempString);
                    else
                        (sLeaser.sprites[13] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardUpperTeeth" + headFrame + "." + self.lizard.lizardParams.headGraphics[2]);

                    tempString = "LC" + DataManager.defaultConfig[index].templateName + "Head" + headFrame;
                    if (Futile.atlasManager.DoesContainElementWithName(tempString))
                        (sLeaser.sprites[14] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName(tempString);
                    else
                        (sLeaser.sprites[14] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardHead" + headFrame + "." + self.lizard.lizardParams.headGraphics[3]);

                    tempString = "LC" + DataManager.defaultConfig[index].templateName + "Eyes" + headFrame;
                    if (Futile.atlasManager.DoesContainElementWithName(tempString))
                        (sLeaser.sprites[15] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName(tempString);
                    else
                        (sLeaser.sprites[15] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardEyes" + headFrame + "." + self.lizard.lizardParams.headGraphics[4]);
                }
                else
                {
                    //generic overwrite
                    (sLeaser.sprites[11] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardJaw" + headFrame + "." + self.lizard.lizardParams.headGraphics[0]);
                    (sLeaser.sprites[12] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardLowerTeeth" + headFrame + "." + self.lizard.lizardParams.headGraphics[1]);
                    (sLeaser.sprites[13] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardUpperTeeth" + headFrame + "." + self.lizard.lizardParams.headGraphics[2]);
                    (sLeaser.sprites[14] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardHead" + headFrame + "." + self.lizard.lizardParams.headGraphics[3]);
                    (sLeaser.sprites[15] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("LizardEyes" + headFrame + "." + self.lizard.lizardParams.headGraphics[4]);
                }
                // Blacklight: eyes in the effect colour, teeth in the head colour, and jaw and
                // head in the camo colour for camo species only. Otherwise 11 and 14 keep the
                // colour ApplyPalette gave them.
                if (DataManager.configged[index].skinType == 3)//blacklight
                {
                    sLeaser.sprites[15].color = self.effectColor;
                    sLeaser.sprites[12].color = self.HeadColor(timeStacker);
                    sLeaser.sprites[13].color = self.HeadColor(timeStacker);
                    if (DataManager.configged[index].camo)
                    {
                        Color camoColor = self.DynamicBodyColor(0f);
                        sLeaser.sprites[11].color = camoColor;
                        sLeaser.sprites[14].color = camoColor;
                    }
                }
                else
                {
                    // Whitelight upper teeth brighten toward grey by blackLizardLightUpHead raised
                    // to (1 − 0.95·jawOpen), so an open jaw shows them nearly fully lit. Jaw and
                    // head then take the head colour.
                    if (DataManager.configged[index].skinType == 4)//whitelight
                    {
                        sLeaser.sprites[13].color = Color.Lerp(self.palette.blackColor, new Color(0.5f, 0.5f, 0.5f), Mathf.Pow(self.blackLizardLightUpHead, 1f - 0.95f * jawOpen));
                    }
                    sLeaser.sprites[11].color = self.HeadColor(timeStacker);
                    sLeaser.sprites[14].color = self.HeadColor(timeStacker);
                }
                //face color again
                if (DataManager.configged[index].allowFaceColor)
                {
                    // The face colour is applied last, so it overrides the teeth and eye colours
                    // set above.
                    Color faceColor = new Color(DataManager.configged[index].faceColorR, DataManager.configged[index].faceColorG, DataManager.configged[index].faceColorB);
                    sLeaser.sprites[12].color = faceColor;
                    sLeaser.sprites[13].color = faceColor;
                    sLeaser.sprites[15].color = faceColor;
                }

                //tongue
                if (self.lizard.tongue != null)
                {
                    // Tongue sprites are shown only while the tongue is out.
                    if (self.lizard.tongue.Out)
                    {
                        sLeaser.sprites[21].isVisible = true;
                        sLeaser.sprites[20].isVisible = true;
                        Vector2 tipPos = Vector2.Lerp(self.lizard.tongue.graphPos[1], self.lizard.tongue.graphPos[0], timeStacker);
                        // The tip sprite points from the tip to the next-to-last graphics segment
                        // and is stretched over that distance. Its width is 0.25 for tongue type 3
                        // and 0.2 otherwise.
                        Vector2 nextToTipPos = Vector2.Lerp((self.tongue[self.tongue.Length - 2]).lastPos, (self.tongue[self.tongue.Length - 2]).pos, timeStacker);
                        
                        sLeaser.sprites[21].x = tipPos.x - camPos.x;
                        sLeaser.sprites[21].y = tipPos.y - camPos.y;
                        sLeaser.sprites[21].rotation = Custom.AimFromOneVectorToAnother(tipPos, nextToTipPos);
                        sLeaser.sprites[21].scaleX = 0.05f * (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].tongueType == 3 ? 5f : 4f);
                        sLeaser.sprites[21].scaleY = 0.05f * Vector2.Distance(tipPos, nextToTipPos);
                        // The tongue mesh starts at the neck with radius 8 and follows the
                        // graphics segments, built the same way as the tail mesh.
                        prevPos = Vector2.Lerp(self.drawPositions[0, 1], self.drawPositions[0, 0], timeStacker);
                        prevRad = 8f;
                        for (int segment = 0; segment < self.tongue.Length; segment++)
                        {
                            Vector2 segmentPos = Vector2.Lerp(self.tongue[segment].lastPos, self.tongue[segment].pos, timeStacker);
                            Vector2 dir = (segmentPos - prevPos).normalized;
                            Vector2 perp = Custom.PerpendicularVector(dir);
                            float overlap = Vector2.Distance(segmentPos, prevPos) / 5f;
                            float segmentRad = self.tongue[segment].rad;
                            (sLeaser.sprites[20] as TriangleMesh).MoveVertice(segment * 4, prevPos - perp * (prevRad + segmentRad) * 0.5f + dir * overlap - camPos);
                            (sLeaser.sprites[20] as TriangleMesh).MoveVertice(segment * 4 + 1, prevPos + perp * (prevRad + segmentRad) * 0.5f + dir * overlap - camPos);
                            if (segment < self.tongue.Length - 1)
                            {
                                (sLeaser.sprites[20] as TriangleMesh).MoveVertice(segment * 4 + 2, segmentPos - perp * segmentRad - dir * overlap - camPos);
                                (sLeaser.sprites[20] as TriangleMesh).MoveVertice(segment * 4 + 3, segmentPos + perp * segmentRad - dir * overlap - camPos);
                            }
                            else
                            {
                                (sLeaser.sprites[20] as TriangleMesh).MoveVertice(segment * 4 + 2, segmentPos - camPos);
                            }
                            prevRad = segmentRad;
                            prevPos = segmentPos;
                        }
                        // Blacklight tongues fade from the head colour at the base to black at the
                        // tip, vertex by vertex.
                        if (DataManager.configged[index].skinType == 3) //blacklight
                        {
                            for (int vertex = 0; vertex < (sLeaser.sprites[20] as TriangleMesh).verticeColors.Length; vertex++)
                            {
                                (sLeaser.sprites[20] as TriangleMesh).verticeColors[vertex] = Color.Lerp(self.HeadColor(timeStacker), self.palette.blackColor, Mathf.InverseLerp(0f, (sLeaser.sprites[20] as TriangleMesh).verticeColors.Length - 1, vertex));
                            }
                        }
                    }
                    else
                    {
                        sLeaser.sprites[21].isVisible = false;
                        sLeaser.sprites[20].isVisible = false;
                    }
                }

                //eye beams
                if (self.visualizeVision && self.lizard.room != null)
                {
                    // Eye beams use the last two sprites. They show from eyeBeamsActive 0.2, with
                    // alpha fading in to full at 1.
                    if (self.eyeBeamsActive >= 0.2f)
                    {
                        for (int eye = 0; eye < 2; eye++)
                        {
                            Vector2 beamEnd = headPos + Custom.DirVec(headPos, Vector2.Lerp(self.eyes[eye, 1], self.eyes[eye, 0], timeStacker)) * 10000f;
                            Vector2 frontPos = Vector2.Lerp(self.lizard.bodyChunks[0].lastPos, self.lizard.bodyChunks[0].pos, timeStacker);
                            Vector2 middlePos = Vector2.Lerp(self.lizard.bodyChunks[1].lastPos, self.lizard.bodyChunks[1].pos, timeStacker);
                            // A beam outside the peripheral angle from the body axis is clamped to
                            // the edge of that angle on the side it was on.
                            if (Vector2.Dot((frontPos - middlePos).normalized, (beamEnd - middlePos).normalized) < self.lizard.lizardParams.periferalVisionAngle)
                            {
                                beamEnd = headPos + Custom.DegToVec(Custom.AimFromOneVectorToAnother(middlePos, frontPos) + self.lizard.lizardParams.periferalVisionAngle * Mathf.Sign(Custom.DistanceToLine(beamEnd, frontPos, middlePos))) * 10000f;
                            }
                            float beamLength = Vector2.Distance(beamEnd, headPos);
                            Vector2 beamDir = (beamEnd - headPos).normalized;
                            // The 10000-long beam is marched in steps of 10 until it meets a solid
                            // tile, which is up to 1000 tile checks per eye per frame.
                            for (float step = 0f; step < beamLength; step += 10f)
                            {
                                if (self.lizard.room.GetTile(headPos + beamDir * step).Terrain == Room.Tile.TerrainType.Solid)
                                {
                                    beamEnd = headPos + beamDir * step;
                                    break;
                                }
                            }
                            if (self.creatureLooker.lookCreature != null && self.creatureLooker.lookCreature.VisualContact && self.creatureLooker.lookCreature.representedCreature.realizedCreature != null)
                            {
                                for (int chunk = 0; chunk < self.creatureLooker.lookCreature.representedCreature.realizedCreature.bodyChunks.Length; chunk++)
                                {
                                    // Each chunk of the looked-at creature that the beam hits
                                    // within its length shortens the beam to the hit point; later
                                    // chunks are tested against the shortened beam.
                                    float hitTime = Custom.CirclesCollisionTime(headPos.x, headPos.y, self.creatureLooker.lookCreature.representedCreature.realizedCreature.bodyChunks[chunk].pos.x, self.creatureLooker.lookCreature.representedCreature.realizedCreature.bodyChunks[chunk].pos.y, beamEnd.x - headPos.x, beamEnd.y - headPos.y, 0f, self.creatureLooker.lookCreature.representedCreature.realizedCreature.bodyChunks[chunk].rad);
                                    if (hitTime > 0f && hitTime < 1f)
                                    {
                                        beamEnd = Vector2.Lerp(headPos, beamEnd, hitTime);
                                    }
                                }
                            }
                            // The beam sprite sits at the beam's end, rotated toward the head, and
                            // is stretched to length·0.06.
                            sLeaser.sprites[sLeaser.sprites.Length - 1 - eye].scaleY = Vector2.Distance(headPos, beamEnd) * 0.06f;
                            sLeaser.sprites[sLeaser.sprites.Length - 1 - eye].isVisible = true;
                            sLeaser.sprites[sLeaser.sprites.Length - 1 - eye].alpha = Mathf.InverseLerp(0.2f, 1f, self.eyeBeamsActive);
                            sLeaser.sprites[sLeaser.sprites.Length - 1 - eye].x = beamEnd.x - camPos.x;
                            sLeaser.sprites[sLeaser.sprites.Length - 1 - eye].y = beamEnd.y - camPos.y;
                            sLeaser.sprites[sLeaser.sprites.Length - 1 - eye].rotation = Custom.AimFromOneVectorToAnother(beamEnd, headPos);
                        }
                    }
                    else
                    {
                        sLeaser.sprites[sLeaser.sprites.Length - 1].isVisible = false;
                        sLeaser.sprites[sLeaser.sprites.Length - 2].isVisible = false;
                    }
                }
                // flickerColor is rerolled every frame during a strong flicker; HeadColor reads
                // it.
                if (self.flicker > 10)
                {
                    self.flickerColor = UnityEngine.Random.value;
                }
            }
            // everySecondDraw flips on about 39 of every 40 frames, so white flashes mostly
            // alternate, with the odd frame held.
            if (UnityEngine.Random.value > 1 / 40f)
            {
                self.everySecondDraw = !self.everySecondDraw;
            }
        }





        // update
        public static void LizardGraphics_Update(On.LizardGraphics.orig_Update orig, LizardGraphics self)
        {
            // Full replacement of the graphics update; orig is never called. Counters, sounds,
            // camo and the white-head glow always update. When not frozen it also aims the eyes,
            // sets the head colour state and bobs the draw positions, then steps the limbs through
            // LizardLimb_Update, the tail, head and tongue, and shakes the body with the voice.
            int index = DataManager.IndexOfType(self.lizard.Template.type);

            self.lastCulled = self.culled;
            self.culled = self.ShouldBeCulled;
            if (!self.culled && self.lastCulled)
            {
                // A lizard coming back from culling is reset before drawing resumes.
                self.Reset();
            }

            //voice viz
            self.lastVoiceVisualizationIntensity = self.voiceVisualizationIntensity;
            // Voice state is copied into last/current pairs so drawing can interpolate.
            self.voiceVisualizationIntensity = (self.lizard.voice.MakingASound ? 1f : 0f);
            self.lastVoiceVisualization = self.voiceVisualization;
            self.voiceVisualization = self.lizard.voice.VisualizedIntensity;


            #region slidenoise
            // Lounging uses the short drag loop at fixed pitch and volume; otherwise pitch and
            // volume follow contact and slide speed.
            if (self.lizard.animation == Lizard.Animation.Lounge)
            {
                self.soundLoop.sound = SoundID.Lizard_Body_Dragging_Ground_Short_LOOP;
                self.soundLoop.Pitch = 1f;
                self.soundLoop.Volume = 1f;
            }
            else
            {
                self.soundLoop.sound = SoundID.Lizard_Body_Dragging_Ground_LOOP;
                self.soundLoop.Pitch = 1f;
                self.soundLoop.Volume = 1f;
                float contact = 0f;
                float verticalSlide = 0f;
                float horizontalSlide = 0f;
                // For each chunk, side contact adds 1/3, or 1/6 when there is only a solid tile 6
                // beyond its radius, and accumulates vertical speed. Floor or ceiling contact does
                // the same with horizontal speed.
                for (int chunk = 0; chunk < 3; chunk++)
                {
                    if (self.lizard.bodyChunks[chunk].ContactPoint.x != 0 || self.lizard.room.GetTile(self.lizard.bodyChunks[chunk].pos - new Vector2(self.lizard.bodyChunks[chunk].rad + 6f, 0f)).Solid || self.lizard.room.GetTile(self.lizard.bodyChunks[chunk].pos + new Vector2(self.lizard.bodyChunks[chunk].rad + 6f, 0f)).Solid)
                    {
                        contact += (float)((self.lizard.bodyChunks[chunk].ContactPoint.x == 0) ? 0.5 : 1.0) / 3f;
                        verticalSlide += Mathf.Abs(self.lizard.bodyChunks[chunk].vel.y) / 3f;
                    }
                    if (self.lizard.bodyChunks[chunk].ContactPoint.y != 0 || self.lizard.room.GetTile(self.lizard.bodyChunks[chunk].pos - new Vector2(0f, self.lizard.bodyChunks[chunk].rad + 6f)).Solid || self.lizard.room.GetTile(self.lizard.bodyChunks[chunk].pos + new Vector2(0f, self.lizard.bodyChunks[chunk].rad + 6f)).Solid)
                    {
                        contact += (float)((self.lizard.bodyChunks[chunk].ContactPoint.y == 0) ? 0.5 : 1.0) / 3f;
                        horizontalSlide += Mathf.Abs(self.lizard.bodyChunks[chunk].vel.x) / 3f;
                    }
                }
                int segment = 0;
                // Touching tail segments add 0.5/length each, stopping once contact exceeds 1.
                while (segment < self.tail.Length && contact <= 1f)
                {
                    if (self.tail[segment].terrainContact)
                    {
                        contact += 0.5f / self.tail.Length;
                    }
                    segment++;
                }
                // Drag volume eases 20% toward the contact value clamped to 0–1.
                self.bellyDragVolume = Mathf.Lerp(self.bellyDragVolume, Mathf.Clamp(contact, 0f, 1f), 0.2f);
                // Pitch: slide speed 0.2–8 is mapped to 0–1, pulled 30% toward 0.5, then mapped to
                // 0.3–2.2, so slide 8 gives 0.85 and a pitch of about 1.92. Volume is the drag
                // volume times slide speed mapped from 0.2–2 to 0–1.
                self.soundLoop.Pitch = Mathf.Lerp(0.3f, 2.2f, Mathf.Lerp(Mathf.InverseLerp(0.2f, 8f, Mathf.Max(verticalSlide, horizontalSlide)), 0.5f, 0.3f));
                self.soundLoop.Volume = self.bellyDragVolume * Mathf.InverseLerp(0.2f, 2f, Mathf.Max(verticalSlide, horizontalSlide));
            }
            self.soundLoop.Update();
            #endregion

            #region counters
            // Dominance display decays by 1/60 to 1/120 per update.
            self.showDominance = Mathf.Clamp(self.showDominance - 1f / Mathf.Lerp(60f, 120f, UnityEngine.Random.value), 0f, 1f);
            if (DataManager.configged[index].camo)
            {
                // Dead camo lizards drift toward a camo amount of 0.3.
                if (self.lizard.dead)
                {
                    self.whiteCamoColorAmount = Mathf.Lerp(self.whiteCamoColorAmount, 0.3f, 0.01f);
                }
                else
                {
                    // Below 0.6 health, a glitch fit of 5–40 updates (longer when more damaged)
                    // may start, more often when stunned. Stunned lizards also get 2-update fits
                    // with chance 0.05.
                    if (self.lizard.LizardState.health < 0.6f && UnityEngine.Random.value * 1.5f < self.lizard.LizardState.health && UnityEngine.Random.value < 1f / ((!self.lizard.Stunned) ? 40f : 10f))
                    {
                        self.whiteGlitchFit = (int)Mathf.Lerp(5f, 40f, (1f - self.lizard.LizardState.health) * UnityEngine.Random.value);
                    }
                    if (self.whiteGlitchFit == 0 && self.lizard.Stunned && UnityEngine.Random.value < 0.05f)
                    {
                        self.whiteGlitchFit = 2;
                    }


                    if (self.whiteGlitchFit > 0)
                    {
                        self.whiteGlitchFit--;
                        // During a fit, the camo amount and drag randomly jump to 1 and the
                        // colours are randomised, more strongly with more damage.
                        float damage = 1f - self.lizard.LizardState.health;
                        if (UnityEngine.Random.value < 0.2f)
                        {
                            self.whiteCamoColorAmountDrag = 1f;
                        }
                        if (UnityEngine.Random.value < 0.2f)
                        {
                            self.whiteCamoColorAmount = 1f;
                        }
                        if (UnityEngine.Random.value < 0.5f)
                        {
                            self.whiteCamoColor = Color.Lerp(self.whiteCamoColor, new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value), Mathf.Pow(damage, 0.2f) * Mathf.Pow(UnityEngine.Random.value, 0.1f));
                        }
                        if (UnityEngine.Random.value < 0.33333334f)
                        {
                            self.whitePickUpColor = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
                        }
                    }
                    else if (self.showDominance > 0f)
                    {
                        // Showing dominance cycles the hue and pulls the camo colour toward a
                        // saturated colour of that hue. The amount is driven toward 1 −
                        // sin(π·InverseLerp(0, 1.1, sqrt(dominance))).
                        self.whiteDominanceHue += UnityEngine.Random.value * Mathf.Pow(self.showDominance, 2f) * 0.2f;
                        if (self.whiteDominanceHue > 1f)
                        {
                            self.whiteDominanceHue -= 1f;
                        }
                        self.whiteCamoColor = Color.Lerp(self.whiteCamoColor, Custom.HSL2RGB(self.whiteDominanceHue, 1f, 0.5f), Mathf.InverseLerp(0.5f, 1f, Mathf.Pow(self.showDominance, 0.5f)) * UnityEngine.Random.value);
                        self.whiteCamoColorAmount = Mathf.Lerp(self.whiteCamoColorAmount, 1f - Mathf.Sin(Mathf.InverseLerp(0f, 1.1f, Mathf.Pow(self.showDominance, 0.5f)) * Mathf.PI), 0.1f);
                    }
                    else
                    {
                        // Tongue and lounge animations drop the drag to 0, which moves the colour
                        // toward white. Otherwise the drag sometimes moves toward 1 when slower
                        // than 0.4 and toward 0 when faster than 0.65.
                        if (self.lizard.animation == Lizard.Animation.ShootTongue || self.lizard.animation == Lizard.Animation.PrepareToLounge || self.lizard.animation == Lizard.Animation.Lounge)
                        {
                            self.whiteCamoColorAmountDrag = 0f;
                        }
                        else if (UnityEngine.Random.value < 0.1f)
                        {
                            self.whiteCamoColorAmountDrag = Mathf.Lerp(self.whiteCamoColorAmountDrag, Mathf.InverseLerp(0.65f, 0.4f, self.lizard.AI.runSpeed), UnityEngine.Random.value);
                        }
                        // The camo amount eases toward the drag but stays within 0.15–1; the camo
                        // colour follows the sampled pickup colour by 10% per update.
                        self.whiteCamoColorAmount = Mathf.Clamp(Mathf.Lerp(self.whiteCamoColorAmount, self.whiteCamoColorAmountDrag, 0.1f * UnityEngine.Random.value), 0.15f, 1f);
                        self.whiteCamoColor = Color.Lerp(self.whiteCamoColor, self.whitePickUpColor, 0.1f);
                    }
                }
            }
            #endregion

            #region WhiteHead
            // The whitelight head glow rises by 0.1 per update with bubbles, up to 1, and
            // otherwise decays by 10%.
            if (DataManager.configged[index].skinType == 4) // white lizards have a pale head
            {
                if (self.lizard.bubble > 0)
                {
                    self.blackLizardLightUpHead = Mathf.Min(self.blackLizardLightUpHead + 0.1f, 1f);
                }
                else
                {
                    self.blackLizardLightUpHead *= 0.9f;
                }
            }
            #endregion

            #region cosmetics
            // Cosmetics update only while not culled; whiteFlicker counts down regardless.
            if (!self.culled)
            {
                for (int l = 0; l < self.cosmetics.Count; l++)
                {
                    //cosmetics
                    self.cosmetics[l].Update();
                }
            }
            if (self.whiteFlicker > 0)
            {
                self.whiteFlicker--;
            }
            #endregion

            // While frozen, only the countdown runs. Everything below (looking, eyes, head colour
            // state, body, limbs, tail, head and tongue) is skipped.
            if (self.freeze > 0)
            {
                self.freeze--;
            }
            else 
            {
                //if there's no creaturelooker, make a new one
                if (self.creatureLooker == null)
                {
                    // The looker is created on demand and is not updated on the update that
                    // creates it.
                    self.creatureLooker = new CreatureLooker(self, self.lizard.AI.tracker, self.lizard, 0.3f, self.lizard.lizardParams.framesBetweenLookFocusChange);
                }
                else
                {
                    self.creatureLooker.Update();
                }
                if (self.lizard.animation == Lizard.Animation.PreySpotted || self.lizard.animation == Lizard.Animation.PreyReSpotted)
                {
                    self.creatureLooker.ReevaluateLookObject(self.lizard.AI.preyTracker.MostAttractivePrey, 10f);
                }
                else if (self.lizard.animation == Lizard.Animation.ThreatSpotted || self.lizard.animation == Lizard.Animation.FightingStance)
                {
                    self.creatureLooker.ReevaluateLookObject(self.lizard.AI.threatTracker.mostThreateningCreature, 10f);
                }
                if (self.creatureLooker.lookCreature != null)
                {
                    if (self.creatureLooker.lookCreature.VisualContact)
                    {
                        // The look position moves toward the looked-at creature, or its best-guess
                        // tile when unseen, by 100 per update at neck stiffness 0 down to 20 at 1.
                        self.lookPos = Custom.MoveTowards(self.lookPos, self.creatureLooker.lookCreature.representedCreature.realizedCreature.mainBodyChunk.pos, Mathf.Lerp(100f, 20f, self.lizard.lizardParams.neckStiffness));
                    }
                    else
                    {
                        self.lookPos = Custom.MoveTowards(self.lookPos, self.lizard.room.MiddleOfTile(self.creatureLooker.lookCreature.BestGuessForPosition().Tile), Mathf.Lerp(100f, 20f, self.lizard.lizardParams.neckStiffness));
                    }
                }


                //predetermine eyebeams
                float wanderRadius = 180f;
                // Eye wander radius is 180, dropping to 100 while looking at a creature and to 50
                // when it is seen. A seen creature the template eats, or one with intensity above
                // 0.5, switches the beams fully on at once; others raise them by 1/30 per update.
                // An unseen creature lowers them by 0.0125 per update, and having no creature
                // lowers them by 0.05.
                if (self.creatureLooker.lookCreature != null && self.lizard.Consious)
                {
                    wanderRadius -= 80f;
                    if (self.creatureLooker.lookCreature.VisualContact)
                    {
                        wanderRadius -= 50f;
                        if (self.lizard.Template.CreatureRelationship(self.creatureLooker.lookCreature.representedCreature.creatureTemplate).type == CreatureTemplate.Relationship.Type.Eats
                            || self.lizard.Template.CreatureRelationship(self.creatureLooker.lookCreature.representedCreature.creatureTemplate).intensity > 0.5f)
                        {
                            self.eyeBeamsActive = 1f;
                        }
                        else
                        {
                            self.eyeBeamsActive = Mathf.Clamp(self.eyeBeamsActive + 0.033333335f, 0f, 1f);
                        }
                    }
                    else
                    {
                        self.eyeBeamsActive = Mathf.Clamp(self.eyeBeamsActive - 0.0125f, 0f, 1f);
                    }
                }
                else
                {
                    self.eyeBeamsActive = Mathf.Clamp(self.eyeBeamsActive - 0.05f, 0f, 1f);
                }
                
                //eye positions
                Vector2 aheadPos = self.lizard.bodyChunks[0].pos + Custom.DirVec(self.lizard.bodyChunks[1].pos, self.lizard.bodyChunks[0].pos) * 300f;
                // Per eye: [0] is the current gaze point, [1] the previous one for interpolation,
                // and [2] a wandering offset that random-walks within the wander radius.
                for (int m = 0; m < 2; m++)
                {
                    self.eyes[m, 1] = self.eyes[m, 0];
                    self.eyes[m, 2] = Vector2.Lerp(self.eyes[m, 2], Vector2.ClampMagnitude(self.eyes[m, 2] + Custom.DegToVec(UnityEngine.Random.value * 360f) * wanderRadius * 0.5f * UnityEngine.Random.value, wanderRadius), 0.5f);
                    if (m == 0)
                    {
                        // The first eye follows the look position. The second blends toward the
                        // point 300 ahead by the wander radius mapped from 25–180 to 0–1, so at
                        // 180 it looks straight ahead and at 50 about 16% ahead.
                        self.eyes[m, 0] = Vector2.Lerp(self.eyes[m, 0], self.lookPos + self.eyes[m, 2], 0.6f);
                    }
                    else
                    {
                        self.eyes[m, 0] = Vector2.Lerp(self.eyes[m, 0], Vector2.Lerp(self.lookPos, aheadPos, Mathf.InverseLerp(25f, 180f, wanderRadius)) + self.eyes[m, 2], 0.3f);
                    }
                    if (self.creatureLooker.lookCreature != null && self.creatureLooker.lookCreature.VisualContact)
                    {
                        self.eyes[m, 2] *= 0.5f;
                    }
                    // Gaze outside the peripheral angle is pulled 10% toward ahead. Gaze more than
                    // 300 from that point is pulled back too, and it is never closer than 100 to
                    // the head chunk.
                    if (Vector2.Dot((self.lizard.bodyChunks[0].pos - self.lizard.bodyChunks[1].pos).normalized, (self.eyes[m, 0] - self.lizard.bodyChunks[1].pos).normalized) < self.lizard.lizardParams.periferalVisionAngle)
                    {
                        self.eyes[m, 0] = Vector2.Lerp(self.eyes[m, 0], aheadPos, 0.1f);
                        self.eyes[m, 2] *= 0.85f;
                    }
                    if (!Custom.DistLess(self.eyes[m, 0], aheadPos, 300f))
                    {
                        self.eyes[m, 0] = Vector2.Lerp(self.eyes[m, 0], aheadPos, 0.1f);
                    }
                    if (Custom.DistLess(self.eyes[m, 0], self.lizard.bodyChunks[0].pos, 100f))
                    {
                        self.eyes[m, 0] = self.lizard.bodyChunks[0].pos + Custom.DirVec(self.lizard.bodyChunks[0].pos, self.eyes[m, 0]) * 100f;
                    }
                }

                //debug labels
                if (self.DEBUGLABELS != null)
                {
                    // Debug labels show player 0's relationship, the behaviour, run speed and
                    // migration room; four labels are needed.
                    self.DEBUGLABELS[0].label.text = "like player: " + self.lizard.AI.LikeOfPlayer(self.lizard.AI.tracker.RepresentationForCreature(self.lizard.room.game.Players[0], false));
                    if (self.lizard.AI.tracker.RepresentationForCreature(self.lizard.room.game.Players[0], false) != null && self.lizard.AI.tracker.RepresentationForCreature(self.lizard.room.game.Players[0], false).dynamicRelationship != null)
                    {
                        self.DEBUGLABELS[1].label.text = "Player rel : " + self.lizard.AI.tracker.RepresentationForCreature(self.lizard.room.game.Players[0], false).dynamicRelationship.currentRelationship.type.ToString() + " " + self.lizard.AI.tracker.RepresentationForCreature(self.lizard.room.game.Players[0], false).dynamicRelationship.currentRelationship.intensity.ToString();
                    }
                    else
                    {
                        self.DEBUGLABELS[1].label.text = "~";
                    }
                    self.DEBUGLABELS[2].label.text = "behav: " + self.lizard.AI.behavior.ToString() + "    run speed: " + self.lizard.AI.runSpeed.ToString();
                    self.DEBUGLABELS[3].label.text = "migrate to: " + self.lizard.abstractCreature.world.GetAbstractRoom(self.lizard.abstractCreature.abstractAI.MigrationDestination).name;
                }

                //head color setter
                self.lastHeadColorSetter = self.headColorSetter;
                // headColorSetter drives the head colour. Spotting animations spawn bubbles, the
                // pre-lounge crouch lowers it toward −1, lounging sets it to 1, and other
                // animations ease it 20% toward 0. After the switch, a post-lounge stun pulls it
                // 80% toward −1.
                switch (self.lizard.animation)
                {
                case Lizard.Animation.ThreatSpotted:
                case Lizard.Animation.FightingStance:
                    {
                        LizardBubble lizardBubble;
                        // Bubbles appear every update for the first 10 of the animation, then with
                        // chance 1/6.
                        if (self.lizard.timeInAnimation < 10 || UnityEngine.Random.value < 1f / 6f)
                        {
                            lizardBubble = new LizardBubble(self, 0f, 0.5f, Mathf.Pow(self.voiceVisualization, 2f) * 20f);
                            lizardBubble.vel = Custom.DegToVec(UnityEngine.Random.value * 360f) * Mathf.Lerp(17f, 21f, UnityEngine.Random.value);
                            lizardBubble.lifeTime = (int)Mathf.Lerp(10f, 15f, UnityEngine.Random.value);
                            self.lizard.room.AddObject(lizardBubble);
                        }
                        break;
                    }
                case Lizard.Animation.PrepareToLounge:
                    // Drops by 2/preLoungeCrouch per update, so with preLoungeCrouch 20 it goes
                    // from 0 to −1 in 10 updates.
                    self.headColorSetter = Mathf.Clamp(self.headColorSetter - 1f / ((float)self.lizard.lizardParams.preLoungeCrouch / 2f), -1f, 1f);
                    break;

                case Lizard.Animation.Lounge:
                    self.headColorSetter = 1f;
                    if (!self.debugVisualization)
                    {
                        self.lizard.room.AddObject(new LizardBubble(self, 0f, 1f, self.voiceVisualization * 10f));
                    }
                    // Green lizards lounging fast (speed over 7) along the floor throw three
                    // upward water drips per chunk per update.
                    if (self.lizard.Template.type == CreatureTemplate.Type.GreenLizard)
                    {
                        foreach (BodyChunk bodyChunk in self.lizard.bodyChunks)
                        {
                            if (bodyChunk.ContactPoint.y < 0 && bodyChunk.vel.magnitude > 7f)
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    Vector2 vel = Custom.DegToVec(UnityEngine.Random.value * 360f) * UnityEngine.Random.value * 10f;
                                    vel.y = Mathf.Abs(vel.y);
                                    vel.x += bodyChunk.vel.x;
                                    self.lizard.room.AddObject(new WaterDrip(bodyChunk.pos + new Vector2(0f, -1f) * bodyChunk.rad * 0.9f, vel, false));
                                }
                            }
                        }
                    }
                    break;
                default:
                    self.headColorSetter = Mathf.Lerp(self.headColorSetter, 0f, 0.2f);
                    break;
                }
                if (self.lizard.postLoungeStun > 0)
                {
                    self.headColorSetter = Mathf.Lerp(self.headColorSetter, -1f, 0.8f);
                }
                // scanning cycles through 0–1 every 20 updates.
                self.scanning += 0.05f;
                if (self.scanning > 1f)
                {
                    self.scanning -= 1f;
                }
                // rotateWhileStunned turns on when a stun starts and is never turned off here.
                if (self.lizard.Stunned && !self.stunnedLastUpdate)
                {
                    self.rotateWhileStunned = true;
                }
                self.stunnedLastUpdate = self.lizard.Stunned;

                //body draw positions
                for (int n = 0; n < self.owner.bodyChunks.Length; n++)
                {
                    // Draw positions shift current into previous and take the chunk positions;
                    // bob, tongue snap and the swim wave are added on top.
                    self.drawPositions[n, 1] = self.drawPositions[n, 0];
                    self.drawPositions[n, 0] = self.owner.bodyChunks[n].pos;
                }
                // Bob is a running average of grabbing legs − 1, with weight (4 + 7/walkBob)/2.
                // With walkBob 1 the weight is 5.5, so two gripping front legs move frontBob 1/6.5
                // of the way to 1 per update. Chunk 0 bobs with the front legs, chunk 2 with the
                // hind legs, and chunk 1 with half of both.
                float bobWeight = (4f + 7f / self.lizard.lizardParams.walkBob) / 2f;
                self.frontBob = (self.frontBob * bobWeight + (float)(self.frontLegsGrabbing - 1)) / (bobWeight + 1f);
                self.hindBob = (self.hindBob * bobWeight + (float)(self.hindLegsGrabbing - 1)) / (bobWeight + 1f);
                self.drawPositions[0, 0].y += self.frontBob * self.lizard.lizardParams.walkBob;
                self.drawPositions[1, 0].y += (self.frontBob + self.hindBob) * self.lizard.lizardParams.walkBob * 0.5f;
                self.drawPositions[2, 0].y += self.hindBob * self.lizard.lizardParams.walkBob;
                if (self.lizard.animation == Lizard.Animation.ShootTongue)
                {
                    // During a tongue shot, the head and hind draw positions pull toward each
                    // other, growing with time in the animation over tongueWarmUp, times 10. From
                    // halfway minus 2 updates on they push apart at half strength.
                    float tongueSnap = ((self.lizard.timeInAnimation >= self.lizard.timeToRemainInAnimation / 2 - 2) ? -1f : 2f);
                    self.drawPositions[0, 0] += Custom.DirVec(self.drawPositions[0, 0], self.lizard.bodyChunks[2].pos) * ((float)self.lizard.timeInAnimation / (float)self.lizard.lizardParams.tongueWarmUp) * 10f * tongueSnap;
                    self.drawPositions[2, 0] += Custom.DirVec(self.drawPositions[2, 0], self.lizard.bodyChunks[0].pos) * ((float)self.lizard.timeInAnimation / (float)self.lizard.lizardParams.tongueWarmUp) * 10f * tongueSnap;
                }

                //blink animation
                if (self.flicker > 0)
                {
                    // During flicker, blink values are random each update; otherwise the previous
                    // blink is kept.
                    self.flicker--;
                    self.blink = UnityEngine.Random.value;
                    self.lastBlink = UnityEngine.Random.value;
                }
                else //natural blink
                {
                    self.lastBlink = self.blink;
                    if (!self.lizard.Consious)
                    {
                        // Unconscious: the fractional part of the blink phase eases toward 0.25.
                        self.blink = Mathf.Lerp(self.blink - Mathf.Floor(self.blink), 0.25f, 0.02f);
                    }
                    else
                    {
                        // Conscious: blink advances 0.0025 per update when calm and up to 0.07
                        // when excited or showing dominance, so a calm blink cycle takes about 400
                        // updates.
                        self.blink += Mathf.Lerp(0.0025f, 0.07f, Mathf.Max(self.lizard.AI.excitement, self.showDominance)) + UnityEngine.Random.value * 0.001f;
                    }
                }

                //head light
                if (self.lightSource != null)
                {
                    // An existing light is kept alive at the head with radius 100. Whitelight uses
                    // white at alpha 0.35·lightUp; others use the effect colour at alpha 0.6·(1 −
                    // camo amount).
                    self.lightSource.stayAlive = true;
                    self.lightSource.setPos = new Vector2?(self.head.pos);
                    self.lightSource.setRad = new float?(100f);
                    if (DataManager.configged[index].skinType == 4) //white lizards blindingly white eyes
                    {
                        self.lightSource.color = new Color(1f, 1f, 1f);
                        self.lightSource.setAlpha = new float?(0.35f * self.blackLizardLightUpHead);
                    }
                    else
                    {
                        self.lightSource.setAlpha = new float?(0.6f * (1f - self.whiteCamoColorAmount)); //not visible when camouflaged
                        self.lightSource.color = self.effectColor;
                    }
                    // The light is dropped when slated for deletion or where the room has no
                    // darkness. A new one is made only in darkness, and never for salamander skin.
                    if (self.lightSource.slatedForDeletetion || self.lizard.room.Darkness(self.head.pos) == 0f)
                    {
                        self.lightSource = null;
                    }
                }
                else if (self.lizard.room.Darkness(self.head.pos) > 0f && DataManager.configged[index].skinType != 2) //no light for salamanders
                {
                    self.lightSource = new LightSource(self.head.pos, false, self.effectColor, self.lizard);
                    self.lightSource.requireUpKeep = true;
                    self.lizard.room.AddObject(self.lightSource);
                }
                //breathe bob
                self.lastBreath = self.breath;
                if (!self.lizard.dead)
                {
                    // breath advances 0.0125 per update while alive, an 80-update cycle that
                    // drives the swell, the swim stroke and the body wave.
                    self.breath += 0.0125f;
                }

                //tail direction
                if (self.lizard.Consious && UnityEngine.Random.value < 0.05f)
                {
                    // A new random tail direction is picked with chance 0.05 per conscious update.
                    self.tailDirection = Custom.DegToVec(UnityEngine.Random.value * 360f) * UnityEngine.Random.value;
                }

                //legs and body rotation
                float rotation = 0f;
                self.legsGrabbing = 0;
                self.frontLegsGrabbing = 0;
                self.hindLegsGrabbing = 0;
                bool noLimbGripping = true;
                for (int limbIndex = 0; limbIndex < self.limbs.Length; limbIndex++)
                {
                    //swimming legs
                    if (self.lizard.Consious && self.lizard.swim > 0.5f)
                    {
                        // Swimmers not lurking stroke with phase limbIndex/4 + 1.5·breath. On the
                        // positive half of the sine, the limb is damped and pulled to ±5 beside
                        // the middle body line; on the negative half it paddles sideways.
                        // Non-swimmers only wiggle their limbs horizontally in proportion to swim.
                        if(DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].swim)
                        {
                            if (!self.lizard.salamanderLurk)
                            {
                                Vector2 bodyDir = Custom.DirVec(self.drawPositions[2, 0], self.drawPositions[0, 0]);
                                Vector2 perpendicularVector = Custom.PerpendicularVector(Custom.DirVec(self.drawPositions[2, 0], self.drawPositions[0, 0]));
                                float phase = limbIndex / 4f + self.breath * 1.5f;
                                self.limbs[limbIndex].vel += bodyDir * Mathf.Sin(phase * Mathf.PI * 2f) * 3f;
                                if (Mathf.Sin(phase * Mathf.PI * 2f) > 0f)
                                {
                                    self.limbs[limbIndex].vel *= 0.7f;
                                    self.limbs[limbIndex].vel += (Custom.ClosestPointOnLine(self.drawPositions[1, 0] - bodyDir, self.drawPositions[1, 0] + bodyDir, self.limbs[limbIndex].pos) + perpendicularVector * ((limbIndex % 2 != 0) ? 5 : -5) - self.limbs[limbIndex].pos) / 5f;
                                }
                                else
                                {
                                    self.limbs[limbIndex].vel += perpendicularVector * (0.5f + 0.5f * Mathf.Cos(phase * Mathf.PI * 2f)) * 1.5f * ((limbIndex % 2 != 0) ? 1 : -1);
                                }
                            }
                        }
                        else
                        {
                            LizardLimb limb = self.limbs[limbIndex];
                            limb.vel.x = limb.vel.x + Mathf.Sin((limbIndex / 4f * (!self.lizard.lizardParams.smoothenLegMovement ? 0.1f : 1f) + self.breath * 2f) * Mathf.PI * 2f) * self.lizard.swim * 0.5f;
                        }
                    }
                    // The limb update runs through LizardLimb_Update, which advances the
                    // gripCounter read next.
                    self.limbs[limbIndex].Update();
                    // A limb counts as grabbing from limbGripDelay gripping updates on. Limbs 0
                    // and 1 are front legs and feed frontBob on the next update.
                    if (self.limbs[limbIndex].gripCounter >= self.lizard.lizardParams.limbGripDelay)
                    {
                        self.legsGrabbing++;
                        if (limbIndex < 2)
                        {
                            self.frontLegsGrabbing++;
                        }
                        else
                        {
                            self.hindLegsGrabbing++;
                        }
                    }
                    if (self.limbs[limbIndex].gripCounter > 0)
                    {
                        noLimbGripping = false;
                    }
                    // Signed distance of the foot from its shoulder-to-rotation-chunk line,
                    // negated for front limbs. Each limb more than 10 off adds ±1 to the body
                    // rotation (clamped to ±1 after the loop), and its flip eases 30% toward −1 or
                    // 1 by side.
                    float limbSide = Custom.DistanceToLine(self.limbs[limbIndex].pos, self.limbs[limbIndex].connection.pos, self.limbs[limbIndex].connection.rotationChunk.pos);
                    limbSide *= ((limbIndex <= 1) ? -1f : 1f);
                    if (Mathf.Abs(limbSide) > 10f)
                    {
                        //add to rotation to left or right
                        rotation += Mathf.Sign(limbSide);
                    }
                    //flip limbs
                    self.limbs[limbIndex].flip = Mathf.Lerp(self.limbs[limbIndex].flip, (limbSide >= 0f) ? -1f : 1f, 0.3f);
                }
                rotation = Mathf.Clamp(rotation, -1f, 1f);
                if (self.lizard.Consious)
                {
                    // When conscious, swimming pulls the rotation toward the side given by the
                    // head's x relative to the middle chunk, by the swim amount.
                    rotation = Mathf.Lerp(rotation, (self.drawPositions[0, 0].x <= self.drawPositions[1, 0].x) ? 1f : -1f, self.lizard.swim);
                }
                self.lastDepthRotation = self.depthRotation;
                // depthRotation eases 10% toward the rotation, unless the lizard is stunned
                // without rotateWhileStunned.
                if (!self.lizard.Stunned || self.rotateWhileStunned)
                {
                    self.depthRotation = Mathf.Lerp(self.depthRotation, rotation, 0.1f);
                }
                self.lastHeadDepthRotation = self.headDepthRotation;
                // Head depth rotation follows the body rotation, scaled by how aligned the look
                // and head directions are: |dot| of 0.6 or more gives full rotation and 0 gives
                // none.
                float lookAlign = Vector2.Dot((self.lookPos - self.drawPositions[0, 0]).normalized, (self.head.pos - self.drawPositions[0, 0]).normalized);
                lookAlign = Mathf.InverseLerp(0f, 0.6f, Mathf.Abs(lookAlign));
                self.headDepthRotation = Mathf.Lerp(self.headDepthRotation, self.depthRotation * lookAlign, 0.5f);
                // noGripCounter counts consecutive updates with no gripping limb.
                if (noLimbGripping)
                {
                    self.noGripCounter++;
                }
                else
                {
                    self.noGripCounter = 0;
                }
                // The tail hangs from the hind draw position.
                self.tail[0].connectedPoint = new Vector2?(self.drawPositions[2, 0]);


                // Tail stiffness rises toward 900 while dominance is shown.
                float tailStiffness = Mathf.Lerp(self.lizard.lizardParams.tailStiffness, 900f, self.showDominance);
                if (self.lizard.Consious && self.lizard.swim > 0.5f && !self.lizard.salamanderLurk) //swimming
                {
                    // Swimming updates the tail front to back; walking updates it back to front.
                    // Swimmers that are not lurking also get a body wave at three times the breath
                    // rate, with phases 0, 0.4 and 0.8 and amplitudes 3.5, 3 and 2, scaled by
                    // swim.
                    for (int segment = 0; segment < self.tail.Length; segment++)
                    {
                        self.UpdateTailSegment(segment, tailStiffness);
                    }
                    //swim body wave
                    if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].swim && !self.lizard.salamanderLurk)
                    {
                        Vector2 b = Custom.PerpendicularVector(Custom.DirVec(self.lizard.bodyChunks[2].pos, self.lizard.bodyChunks[0].pos));

                        self.drawPositions[0, 0] += b * Mathf.Sin(self.breath * Mathf.PI * 2f * 3f) * 3.5f * self.lizard.swim;
                        self.drawPositions[1, 0] += b * Mathf.Sin((self.breath + 0.4f) * Mathf.PI * 2f * 3f) * 3f * self.lizard.swim;
                        self.drawPositions[2, 0] += b * Mathf.Sin((self.breath + 0.8f) * Mathf.PI * 2f * 3f) * 2f * self.lizard.swim;
                    }
                }
                else //walking
                {
                    for (int segment = self.tail.Length - 1; segment >= 0; segment--)
                    {
                        self.UpdateTailSegment(segment, tailStiffness);
                    }
                }

                //head

                Vector2 headVel = self.head.pos - self.head.lastPos;
                // The head's previous velocity is taken before its update so large jumps can be
                // detected afterwards.
                self.head.Update();

                // Holding a creature pins the head to the grabbed chunk.
                if (self.lizard.grasps[0] != null && self.lizard.grasps[0].grabbed is Creature)
                {
                    //follow grabbed creature
                    self.head.pos = self.lizard.grasps[0].grabbed.bodyChunks[self.lizard.grasps[0].chunkGrabbed].pos;
                }
                else if (self.lizard.Consious)
                {
                    // A conscious head aims at the look position, bent toward the last upcoming
                    // connection by 0.15 + 0.15·neckStiffness.
                    Vector2 dirVec = Custom.DirVec(self.drawPositions[0, 0], self.lookPos);
                    if (self.lizard.upcomingConnections.Count > 0)
                    {
                        dirVec = Vector3.Slerp(dirVec, Custom.DirVec(self.drawPositions[0, 0], self.lizard.room.MiddleOfTile(self.lizard.upcomingConnections[self.lizard.upcomingConnections.Count - 1].destinationCoord)), 0.15f + self.lizard.lizardParams.neckStiffness * 0.15f);
                    }
                    // neckBend is nonzero only when the aim points backward, that is, with a
                    // negative dot against the body axis. x = −dot becomes 1 − (1 − x)³, times (1
                    // − neckStiffness). Example: dot −0.5 with stiffness 0.3 gives 0.875·0.7 ≈
                    // 0.61 of the way back toward the body axis.
                    float neckBend = Vector2.Dot(dirVec, Custom.DirVec(self.drawPositions[1, 0], self.drawPositions[0, 0]));
                    neckBend = Mathf.Clamp(-neckBend, 0f, 1f);
                    neckBend = 1f - neckBend;
                    neckBend = Mathf.Pow(neckBend, 3f);
                    neckBend = 1f - neckBend;
                    neckBend *= 1f - self.lizard.lizardParams.neckStiffness;
                    if (neckBend > 0f)
                    {
                        dirVec = Vector3.Slerp(dirVec, Custom.DirVec(self.drawPositions[1, 0], self.drawPositions[0, 0]), neckBend);
                    }
                    // Head pull is 6 for a loose neck down to 2 for a stiff one; an extended
                    // tongue then overrides it with a pull toward the tongue.
                    self.head.vel += dirVec * Mathf.Lerp(6f, 2f, self.lizard.lizardParams.neckStiffness);
                }
                if (self.lizard.tongue != null && self.lizard.tongue.Out)
                {
                    self.head.vel = Custom.DirVec(self.drawPositions[0, 0], self.lizard.tongue.pos) * 5f;
                }
                // The head is kept within headConnectionRad of a point 12·headSize ahead of chunk
                // 0.
                self.head.ConnectToPoint(self.drawPositions[0, 0] + Custom.DirVec(self.drawPositions[1, 0], self.drawPositions[0, 0]) * 12f * self.lizard.lizardParams.headSize, self.headConnectionRad, false, 0.2f, self.owner.bodyChunks[0].vel, 0.5f, 0.1f);
                // If the head ended more than 40 from where its old velocity would have put it, 1
                // to 5 bubbles spawn, more for faster heads (5 at speed 180).
                if (!Custom.DistLess(self.head.pos, self.head.lastPos + headVel, 40f))
                {
                    for (int bubble = 0; bubble < 1 + (int)(Mathf.InverseLerp(10f, 180f, headVel.magnitude) * 4f); bubble++)
                    {
                        if (!self.debugVisualization)
                        {
                            self.lizard.room.AddObject(new LizardBubble(self, 1f, UnityEngine.Random.value, 3f + self.voiceVisualization * 10f));
                        }
                    }
                }
                //shake head
                if (self.lizard.bubble > 0)
                {
                    self.head.pos += Custom.DegToVec(UnityEngine.Random.value * 360f) * 5f * self.BubbleIntensity;
                }
                if (self.lizard.bubble > 0 || self.voiceVisualization > 0.5f)
                {
                    // The loop bound is a new Random.Range on every check, between 1 and 1 +
                    // 3·BubbleIntensity exclusive, so the bubble count varies.
                    for (int bubble = 0; bubble < UnityEngine.Random.Range(1, 1 + (int)(self.BubbleIntensity * 3f)); bubble++)
                    {
                        if (!self.debugVisualization)
                        {
                            self.lizard.room.AddObject(new LizardBubble(self, self.BubbleIntensity, 0f, Mathf.Pow(self.voiceVisualization, 2f) * 20f));
                        }
                    }
                }

                //tongue
                if (self.lizard.tongue != null)
                {
                    for (int segment = 0; segment < self.tongue.Length; segment++)
                    {
                        // A retracted tongue collapses all segments onto the tongue's position
                        // with zero velocity.
                        if (!self.lizard.tongue.Out)
                        {
                            self.tongue[segment].pos = self.lizard.tongue.pos;
                            self.tongue[segment].lastPos = self.lizard.tongue.lastPos;
                            self.tongue[segment].vel *= 0f;
                        }
                        else
                        {
                            // Extended segments update, occasionally drip when moving faster than
                            // 10, and are pulled toward a target along the line from the head to
                            // the tongue end.
                            self.tongue[segment].Update();
                            if (UnityEngine.Random.value < 0.01f && self.tongue[segment].vel.magnitude > 10f)
                            {
                                self.lizard.room.AddObject(new WaterDrip(self.tongue[segment].pos, self.tongue[segment].vel * UnityEngine.Random.value, false));
                            }
                            // along runs from 0 at the base to 1 at the tip. fromMiddle is 1 at
                            // both ends and 0 in the middle and sets how hard a segment snaps to
                            // its target; while retracting, every segment snaps fully.
                            float along = (float)segment / (self.tongue.Length - 1);
                            float fromMiddle = Mathf.Abs(segment - (self.tongue.Length - 1f) / 2f) / ((self.tongue.Length - 1f) / 2f);
                            float pull = fromMiddle;
                            if (self.lizard.tongue.state == LizardTongue.State.Retracting)
                            {
                                pull = 1f;
                            }
                            // The target direction bends toward the body axis near the base, and
                            // less so the more the tongue is stretched.
                            Vector3 tongueDir = Vector3.Slerp(Custom.DirVec(self.drawPositions[0, 0], self.lizard.tongue.graphPos[0]), Custom.DirVec(self.drawPositions[1, 0], self.drawPositions[0, 0]), Mathf.Pow(1f - along, 1f + Mathf.Pow(self.lizard.tongue.Stretched, 2f) * 10f) * 0.5f);
                            Vector2 target = self.drawPositions[0, 0] + new Vector2(tongueDir.x, tongueDir.y) * Vector2.Distance(self.drawPositions[0, 0], self.lizard.tongue.graphPos[0]) * along;
                            self.tongue[segment].pos = Vector2.Lerp(self.tongue[segment].pos, target, Mathf.Max(self.lizard.tongue.Stretched * 0.05f + self.lizard.tongue.SuperStretched * 0.2f, Mathf.Pow(pull, 3f)));
                            self.tongue[segment].vel += (target - self.tongue[segment].pos) * (self.lizard.tongue.Stretched * 0.2f + self.lizard.tongue.SuperStretched * 0.3f);
                            // Each tongue type 1–4 has its own radius formula; other types leave
                            // the radius unchanged. Example: a type 1 middle segment (along 0.5),
                            // unstretched, gets (2 + 3)/(1 + 0.25 + 0.25) ≈ 3.33.
                            if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].tongueType == 3 || DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].tongueType == 1)
                            {
                                self.tongue[segment].rad = (2f + Mathf.Lerp(3f, 1f, fromMiddle) * (1f - Mathf.Pow(self.lizard.tongue.CombinedStretched, 0.5f))) / (1f + along * 0.5f + (self.lizard.tongue.SuperStretched + 0.5f) * 0.5f * (1f - fromMiddle));
                            }
                            else if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].tongueType == 4)
                            {
                                self.tongue[segment].rad = (2f + 0.75f * (1f - self.lizard.tongue.CombinedStretched) + Mathf.Lerp(8f, 1f, fromMiddle) * (1f - Mathf.Pow(self.lizard.tongue.CombinedStretched, 0.5f))) / (1f + along * 0.5f + (self.lizard.tongue.SuperStretched + 0.5f) * 3f * (1f - fromMiddle));
                            }
                            else if (DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].tongueType == 2)
                            {
                                self.tongue[segment].rad = (3f + 0.5f * (1f - self.lizard.tongue.CombinedStretched) + Mathf.Lerp(8f, 1f, fromMiddle) * (1f - Mathf.Pow(self.lizard.tongue.CombinedStretched, 0.3f))) / (1f + along * 0.5f + (self.lizard.tongue.SuperStretched + 0.5f) * 2f * (1f - fromMiddle));
                            }
                            self.tongue[segment].PushOutOfTerrain(self.lizard.room, self.lizard.mainBodyChunk.pos);
                        }
                    }
                }
                //body shake when making sound
                if (self.voiceVisualization > 0.2f)
                {
                    for (int chunk = 0; chunk < 3; chunk++)
                    {
                        // A voice above 0.2 shakes the draw positions by random offsets of up to
                        // 8·sqrt(mapped voice), divided by 1 + chunk index so the hind end shakes
                        // least.
                        self.drawPositions[chunk, 0] += Custom.RNV() * 8f * Mathf.Pow(Mathf.InverseLerp(0.2f, 1f, self.voiceVisualization), 0.5f) / (1 + chunk);
                    }
                }
            }
        }

        // colors (for camo and salamanders)
        public static Color LizardGraphics_BodyColor(On.LizardGraphics.orig_BodyColor orig, LizardGraphics self, float f)
        {
            // Full replacement of the body colour at position f. Camo returns the dynamic colour,
            // salamanders SalamanderColor, skin 5 the head colour with f passed on, and skin 6 the
            // breed colour. Other skins use the body colour up to the tail and then blend toward
            // the effect colour.
            if (DataManager.configged[DataManager.IndexOfType(self.lizard.abstractCreature.creatureTemplate.type)].camo)
            {
                return self.DynamicBodyColor(f);
            }
            else if (DataManager.configged[DataManager.IndexOfType(self.lizard.abstractCreature.creatureTemplate.type)].skinType == 2) // salamander
            {
                return self.SalamanderColor;
            }
            else if (DataManager.configged[DataManager.IndexOfType(self.lizard.abstractCreature.creatureTemplate.type)].skinType == 5) //greenhammer and redjaw
            {
                return self.HeadColor(f);
            }
            else if (DataManager.configged[DataManager.IndexOfType(self.lizard.abstractCreature.creatureTemplate.type)].skinType == 6) //white lizard
            {
                return (self.lizard.abstractCreature.creatureTemplate.breedParameters as LizardBreedParams).standardColor;
            }

            if (f < self.bodyLength / self.BodyAndTailLength || self.iVars.tailColor == 0f) // bodylength
            {
                return self.palette.blackColor; // color body
            }
            //if tail
            float tailPos = Mathf.InverseLerp(self.bodyLength / self.BodyAndTailLength, 1f, f);
            // Tail position is remapped to 0–1 along the tail. Coloration ramps from
            // tailColorationStart to 0.95, is raised to tailColorationExponent and is scaled by
            // iVars.tailColor. Example: start 0.2 and tail position 0.575 give 0.5; exponent 2
            // makes it 0.25, a quarter of the way to the effect colour.
            float coloration = Mathf.Clamp(Mathf.InverseLerp(self.lizard.lizardParams.tailColorationStart, 0.95f, tailPos), 0f, 1f);
            coloration = Mathf.Pow(coloration, self.lizard.lizardParams.tailColorationExponent) * self.iVars.tailColor;
            return Color.Lerp(self.palette.blackColor, self.effectColor, coloration);
        }

        public static Color LizardGraphics_DynamicBodyColor(On.LizardGraphics.orig_DynamicBodyColor orig, LizardGraphics self, float f)
        {
            // Full replacement: camo species blend from white to the camo colour by the camo
            // amount, salamanders use SalamanderColor, and every other lizard the palette's body
            // colour.
            if (DataManager.configged[DataManager.IndexOfType(self.lizard.abstractCreature.creatureTemplate.type)].camo)
            {
                return Color.Lerp(new Color(1f, 1f, 1f), self.whiteCamoColor, self.whiteCamoColorAmount);
            }
            else if (DataManager.configged[DataManager.IndexOfType(self.lizard.abstractCreature.creatureTemplate.type)].skinType == 2) // salamander
            {
                return self.SalamanderColor;
            }
            return self.palette.blackColor;
        }

        //longbodyscales
        public static void LizardCosmetics_LongBodyScales_DrawSprites(On.LizardCosmetics.LongBodyScales.orig_DrawSprites orig, LizardCosmetics.LongBodyScales self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            // Full replacement of long body scale drawing; orig is never called. Scales are placed
            // from last to first, each at its back position, rotated toward its scale object and
            // mirrored by depth rotation. Coloured scales repeat this on a second sprite block
            // offset by the scale count.
            for (int i = self.startSprite + self.scalesPositions.Length - 1; i >= self.startSprite; i--)
            {
                LizardGraphics.LizardSpineData backPos = self.GetBackPos(i - self.startSprite, timeStacker, true);
                sLeaser.sprites[i].x = backPos.outerPos.x - camPos.x;
                sLeaser.sprites[i].y = backPos.outerPos.y - camPos.y;
                sLeaser.sprites[i].rotation = Custom.AimFromOneVectorToAnother(backPos.outerPos, Vector2.Lerp(self.scaleObjects[i - self.startSprite].lastPos, self.scaleObjects[i - self.startSprite].pos, timeStacker));
                sLeaser.sprites[i].scaleX = self.scaleObjects[i - self.startSprite].width * Mathf.Sign(backPos.depthRotation);
                if (self.colored)
                {
                    sLeaser.sprites[i + self.scalesPositions.Length].x = backPos.outerPos.x - camPos.x;
                    sLeaser.sprites[i + self.scalesPositions.Length].y = backPos.outerPos.y - camPos.y;
                    sLeaser.sprites[i + self.scalesPositions.Length].rotation = Custom.AimFromOneVectorToAnother(backPos.outerPos, Vector2.Lerp(self.scaleObjects[i - self.startSprite].lastPos, self.scaleObjects[i - self.startSprite].pos, timeStacker));
                    sLeaser.sprites[i + self.scalesPositions.Length].scaleX = self.scaleObjects[i - self.startSprite].width * Mathf.Sign(backPos.depthRotation);
                }
            }

            //recolor the scales for camouflaged lizards
            if (DataManager.configged[DataManager.IndexOfType(self.lGraphics.lizard.Template.type)].camo)
            {
                // Camo lizards reapply the cosmetic's palette every frame, so the scale colours
                // follow the changing body colour.
                self.ApplyPalette(sLeaser, rCam, self.palette);
            }
        }


        public static void LizardCosmetics_Whiskers_ctor(On.LizardCosmetics.Whiskers.orig_ctor orig, LizardCosmetics.Whiskers self, LizardGraphics lGraphics, int startSprite)
        {
            orig(self, lGraphics, startSprite);
            // Whiskers are always drawn behind the head, whatever orig chose.
            self.spritesOverlap = LizardCosmetics.Template.SpritesOverlap.BehindHead;
        }


        //JumpRing colors
        public static void LizardCosmetics_JumpRings_DrawSprites(On.LizardCosmetics.JumpRings.orig_DrawSprites orig, LizardCosmetics.JumpRings self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            //init
            orig(self, sLeaser, rCam, timeStacker, camPos);

            //colors
            for (int side_o_in = 0; side_o_in < 2; side_o_in ++)
            {
                // At body positions 0.06 and 0.18, the ring sprite chosen with last argument 1 in
                // each pair is recoloured to the body colour there, after orig has drawn it.
                float bodyPos = 0.06f + 0.12f * side_o_in;
                for (int im_o_out = 0; im_o_out < 2; im_o_out ++)
                {
                    sLeaser.sprites[self.RingSprite(side_o_in, im_o_out, 1)].color = self.lGraphics.BodyColor(bodyPos);
                }
            }
        }

        // spinespikes colors
        public static void LizardCosmetics_SpineSpikes_DrawSprites(On.LizardCosmetics.SpineSpikes.orig_DrawSprites orig, LizardCosmetics.SpineSpikes self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig(self, sLeaser, rCam, timeStacker, camPos);
            for (int sprite = self.startSprite + self.bumps - 1; sprite >= self.startSprite; sprite--)
            {
                // Spike colour is sampled along the body from 0.05 at the first spike to the
                // spine's share of the full length at the last.
                float t = Mathf.InverseLerp(self.startSprite, self.startSprite + self.bumps - 1, sprite);
                sLeaser.sprites[sprite].color = self.lGraphics.BodyColor(Mathf.Lerp(0.05f, self.spineLength / self.lGraphics.BodyAndTailLength, t));
            }
        }

        // wingscales colors
        public static void LizardCosmetics_WingScales_DrawSprites(On.LizardCosmetics.WingScales.orig_DrawSprites orig, LizardCosmetics.WingScales self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig(self, sLeaser, rCam, timeStacker, camPos);
            for (int col = 0; col < self.scales.GetLength(1); col ++)
            {
                for (int row = 0; row < self.scales.GetLength(0); row ++)
                {
                    // Each wing-scale column samples the body colour at 0.025 + (0.025 +
                    // 0.15·column)·posSqueeze, and every row in a column gets the same colour.
                    sLeaser.sprites[self.ScaleSprite(row, col)].color = self.lGraphics.BodyColor(0.025f + (0.025f + 0.15f * (float)col) * self.posSqueeze);
                }
            }
        }

        //SOUND
        public static SoundID LizardVoice_GetMyVoiceTrigger(On.LizardVoice.orig_GetMyVoiceTrigger orig, LizardVoice self)
        {
            // Full replacement: picks a random loaded voice trigger named Lizard_Voice_, then the
            // config's voice name, then _A to _E.
            string voice = DataManager.configged[DataManager.IndexOfType(self.lizard.Template.type)].voice;
            string[] vocalVariants = {"A", "B", "C", "D", "E"};
            List<SoundID> workingVariants = new List<SoundID>();
            for (int i = 0; i < vocalVariants.Length; i ++)
            {
                SoundID vocalVariant;
                try
                {
                    // Names that do not parse as a SoundID fall back to SoundID.None, which is
                    // then checked like any other candidate.
                    vocalVariant = RWCustom.Custom.ParseEnum<SoundID>("Lizard_Voice_" + voice + "_" + vocalVariants[i]);
                }
                catch
                {
                    vocalVariant = SoundID.None;
                }
                // Only triggers marked working in the sound loader become candidates.
                if (self.lizard.abstractCreature.world.game.soundLoader.workingTriggers[(int)vocalVariant])
                {
                    workingVariants.Add(vocalVariant);
                }
            }
            // With no working variant, SoundID.None is returned.
            if(workingVariants.Count == 0)
                        return SoundID.None; //no candidates
            // Uniform pick. The int Random.Range excludes its upper bound, so every index from 0
            // to Count − 1 can be chosen.
            return workingVariants[UnityEngine.Random.Range(0, workingVariants.Count)];
        }
    }
}
