/*
 * Resolves one frame of combat between the player and other game objects. update first counts down
 * invulnerability. Next, each hurtable object collects a damage type from the player's punch and
 * whip boxes (via CheckDamage) and from any active enemy-hurting hitbox, then sends it to a shield
 * spark or to the object's damage behavior. Unless the player is invulnerable, each player-hurting
 * object's attack box is then tested against the player's damage box, applying shield absorption,
 * difficulty scaling and hurt or death states. Last come per-frame hurt and dying behaviors and
 * shield-hit cleanup; DamageRectIntersection is the shared overlap test.
 */
using System.Collections.Generic;
using System.Linq;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Projectiles;
using SteelAssaultCs.Engine.Objects.Subweapons;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Systems
{
    static class DamageSystem
    {
        public const int PIT_DAMAGE = 2;
        
        public static readonly Dictionary<DamageType, int> DEFAULT_DAMAGES = new Dictionary<DamageType, int>
        {
            {DamageType.PUNCH, 2},
            {DamageType.WHIP, 2},
            {DamageType.SUBWEAPON, 4},
            {DamageType.EXPLOSION, 2},
            {DamageType.ELECTRIC, 4},
            {DamageType.MINIGUN, 2}
        };

        /// <summary>
        /// Persists across frames and objects and only advances on STEAM_FESTIVAL difficulty, once
        /// per overlap between any enemy-hurting hitbox and any hurtable object; when it reads 0,
        /// 4, 8 and so on, overrideDeflect is false and that overlap is not deflected.
        /// </summary>
        private static int deflectCtr = 0;
        
        /// <summary>
        /// Pass order matters: invulnerability ticks first, so an object whose counter expires this
        /// frame can already be hit in the passes below.
        /// </summary>
        public static void update()
        {
            Player p = ObjectUtil.GetPlayer();

            // Without a player, nothing is processed this frame, including the hurt and dying
            // behaviors at the end.
            if (p == null)
            {
                return;
            }
            
            ObjectFactory.Objs.EachDynamic<Invulnerable>(delegate(GameObject obj, Invulnerable marker)
            {
                // The marker is removed exactly when the counter reaches 0: one created with ctr 3
                // reads 2, 1, then 0, and is removed on the third update.
                marker.ctr--;
                
                if (marker.ctr == 0)
                {
                    obj.remove<Invulnerable>();
                }
            });
            
            ObjectFactory.Objs.EachDynamic<CanBeHurt>(delegate(GameObject obj, CanBeHurt marker)
            {
                // Skipped objects also cannot trigger the air-kick recoil below.
                if (!marker.active)
                {
                    return;
                }
                
                if (obj.has<Invulnerable>())
                {
                    return;
                }

                if (obj.has<IsHurt>() || obj.has<IsDying>())
                {
                    return;
                }

                if (obj.has<PlaneBMarker>())
                {
                    return;
                }
                
                // Null when neither the player's punch box nor a whip box overlaps this object.
                DamageType? damageType = CheckDamage(obj, p);

                // Recoil reverses and damps horizontal speed, e.g. hspeed 4 becomes -3.6. Because
                // the attack state changes to PlayerNoAttack, only the first object kicked this
                // frame causes recoil.
                if (p.attackState is PlayerAirKick && damageType.HasValue)
                {
                    p.vel.hspeed *= -0.9;
                    p.changeAttackState<PlayerNoAttack>();
                    p.anim.change("air_kick_recover");

                    if (p.moveState is PlayerSkydiveState)
                    {
                        ((PlayerSkydiveState)p.moveState).recoverKick = true;
                    }
                }

                // Every active enemy-hurting hitbox is tested against this object, and each
                // overlap overwrites damageType, so the last overlapping hitbox decides the type
                // over any punch or whip. A hitbox that is not deflected stays active and can hit
                // several objects in the same frame.
                ObjectFactory.Objs.EachDynamic<CanHurtEnemies>(delegate(GameObject o, CanHurtEnemies che)
                {
                    if (!che.active)
                    {
                        return;
                    }

                    BoundingBox box = o.GetCollisionBox();
                    // Converts the local collision box into a world rectangle.
                    Rectangle rect = box + o.pos;
                    
                    if (DamageRectIntersection(obj, rect))
                    {
                        damageType = che.damageType;
                        // Shakes on every overlap, including ones that end up deflected.
                        GameManager.Camera.shake(Screenshake.Preset.IMPACT);
                        
                        bool overrideDeflect = true;
                        
                        if (GameManager.Difficulty == SaveFile.DifficultyMode.STEAM_FESTIVAL)
                        {
                            overrideDeflect = deflectCtr % 4 != 0;
                            deflectCtr++;
                        }
                        
                        // Off STEAM_FESTIVAL, overrideDeflect stays true, so minigun bullets are
                        // deflected by every DeflectsBullets object.
                        if (o is CHMinigunBullet && obj.has<DeflectsBullets>() && overrideDeflect)
                        {
                            HitSpak.Create(o.GetCenter(), "weak");
                            ((CHMinigunBullet)o).vel.direction -= 90;
                            // Deactivating stops the turned bullet from hitting anything else.
                            che.active = false;
                            damageType = null; // prevent the minigun from dealing damage
                            AudioManager.PlaySound(SoundID.Deflect, true);
                        }
                        else if (che.disappearOnContact)
                        {
                            o.add<DeleteFlag>();
                        }
                    }
                });
                
                if (damageType.HasValue)
                {
                    // Shielded objects take no damage. IsShieldHit limits the spark and sound to
                    // once, until the marker is cleared at the end of update.
                    if (marker.shield)
                    {
                        if (!obj.has<IsShieldHit>())
                        {
                            BoundingBox cb = obj.GetCollisionBox();
                            // Spark sits at the collision box's left x and vertical middle; a box
                            // with x 4, y 0, height 20 gives offset (4, 10), mirrored around the
                            // origin when facing right.
                            Position offset = new Position(cb.x, cb.y + cb.height * 0.5);
                            if (obj.has<Direction>() && obj.get<Direction>() == Direction.RIGHT)
                            {
                                offset = offset.flipX(obj.GetOrigin());
                            }
                            Position hitSpawnPos = obj.pos + offset;
                                
                            AudioManager.PlaySound(SoundID.Deflect, true);
                            HitSpak.Create(hitSpawnPos, "weak");
                            obj.add<IsShieldHit>();
                        }
                    }
                    else
                    {
                        DamageType damage = damageType ?? DamageType.PUNCH;

                        // Types in damageToIgnore are dropped; otherwise the object's damage
                        // behavior decides the effect.
                        if (!marker.damageToIgnore.Contains(damage))
                        {
                            marker.dmgBhv.Execute(obj, marker, damage);
                        }
                    }
                }
            });

            // Invulnerability is read once, before the pass.
            if (!p.has<Invulnerable>())
            {
                ObjectFactory.Objs.EachDynamic<CanHurtPlayer>(delegate(GameObject obj, CanHurtPlayer marker)
                {
                    if (!marker.active)
                    {
                        return;
                    }

                    // These state checks make later attackers in the same pass return once a hit
                    // has put the player into the hurt or death state or set the zipline hurt
                    // flag.
                    if (p.moveState is PlayerDeathState)
                    {
                        return;
                    }

                    if (p.moveState is PlayerHurtState)
                    {
                        return;
                    }

                    if (p.moveState is PlayerZiplineState && ((PlayerZiplineState)p.moveState).hurt)
                    {
                        return;
                    }

                    if (obj.has<IsHurt>() || obj.has<IsDying>())
                    {
                        return;
                    }

                    if (obj.has<PlaneBMarker>())
                    {
                        return;
                    }
                    
                    bool hurtPlayer = false;

                    // The player's damage box is tested against the object's attack box, both
                    // shifted to world coordinates.
                    Rectangle r = p.get<DamageBox>() + p.pos;

                    Rectangle attackRectangle = obj.GetAttackBox() + obj.pos;
                    if (!obj.has<RotatedCollisionFlag>())
                    {
                        hurtPlayer = attackRectangle.intersects(r);
                    }
                    else
                    {
                        // A rotated attack box is turned into edge lines around the sprite origin;
                        // the player is hit if any edge intersects the damage rectangle.
                        List<Line> lines =
                            attackRectangle.rotate(obj.get<Sprite>().origin() + obj.pos, obj.get<Sprite>().rotation);
                        foreach (Line line in lines)
                        {
                            if (line.intersects(r))
                            {
                                hurtPlayer = true;
                            }
                        }
                    }
                    
                    if (hurtPlayer)
                    {
                        GameManager.Camera.shake(Screenshake.Strength.SMALL, Screenshake.Decay.LINGERING);
                        JourneyIntoDarkSystem.lightUp();

                        bool shieldHurt = false;

                        // Only the first Shield found can absorb a hit, losing one health, and
                        // only when it is neither being deleted nor already hurt. The player then
                        // loses no health and plays no hurt sounds but still enters the hurt
                        // handling below.
                        Shield shield = ObjectFactory.Objs.First<Shield>();
                        if (shield != null)
                        {
                            if (!shield.has<DeleteFlag>() && !shield.has<IsHurt>())
                            {
                                shield.add<IsHurt>();
                                shield.health.amt--;
                                HitSpak.Create(obj.GetCenter(), "weak");
                                AudioManager.PlaySound(SoundID.Deflect, true);
                                shieldHurt = true;
                            }
                        }
                    
                        Health playerHealth = p.get<Health>();
                        if (!shieldHurt)
                        {
                            // In the tutorial area health is untouched, but the hurt sounds and
                            // state changes still happen.
                            if (GameManager.Level.currArea != Level.Area.TUTORIAL)
                            {
                                int damage = marker.damage;

                                switch (GameManager.SaveFile.difficulty)
                                {
                                    case SaveFile.DifficultyMode.STEAM_FESTIVAL:
                                    case SaveFile.DifficultyMode.PUBLISHER:
                                    case SaveFile.DifficultyMode.EASY:
                                    case SaveFile.DifficultyMode.NORMAL:
                                        // Integer division rounds down, so 3 becomes 1 and 1
                                        // becomes 0; other difficulties take full damage.
                                        damage /= 2;
                                        break;
                                }

                                playerHealth.amt -= damage;
                            
                                // Clamping to 0 lets the equality check below also catch damage
                                // larger than the remaining health.
                                if (playerHealth.amt <= 0)
                                {
                                    playerHealth.amt = 0;
                                }
                            }

                            AudioManager.PlaySound(SoundID.PlayerHurt, true);
                            AudioManager.PlaySound(SoundID.TaroHurt, true);
                        }

                        // With canDie off, a player at 0 health goes into the hurt handling
                        // instead of dying.
                        if (playerHealth.amt == 0 && Game.Settings.canDie)
                        {
                            p.changeMoveState<PlayerDeathState>();
                            HitSpak.Create(p.GetCenter(), "strong");
                        }
                        else
                        {
                            // On a zipline only the hurt flag is set, so the player stays on the
                            // line.
                            if (p.moveState is PlayerZiplineState)
                            {
                                ((PlayerZiplineState)p.moveState).hurt = true;
                            }
                            else
                            {
                                p.changeMoveState<PlayerHurtState>();
                            }

                            HitSpak.Create(p.GetCenter(), "medium");
                        }
                    }
                });
            }

            // Runs after both damage passes, so IsHurt or IsDying markers added this frame get
            // their behaviors at once.
            ObjectFactory.Objs.EachDynamic<CanBeHurt>(delegate(GameObject obj, CanBeHurt marker)
            {
                if (obj.has<IsHurt>())
                {
                    obj.get<IsHurt>().behavior?.WhileHurt(obj);
                    // onHurtExit fires in the same frame that WhileHurt removes the IsHurt marker.
                    if (!obj.has<IsHurt>()) marker.onHurtExit?.Invoke(obj);

                }
                if (obj.has<IsDying>())
                {
                    obj.get<IsDying>().behavior?.WhileDying(obj);
                }
            });
            
            // Reads CanBeHurt, so every object carrying IsShieldHit must also have CanBeHurt. The
            // marker clears when the shield is lowered or the player's attack ends, allowing one
            // spark per attack.
            ObjectFactory.Objs.EachDynamic<IsShieldHit>(delegate(GameObject obj, IsShieldHit marker)
            {
                if (!obj.get<CanBeHurt>().shield)
                {
                    obj.remove<IsShieldHit>();
                }

                if (p.attackState is PlayerNoAttack)
                {
                    obj.remove<IsShieldHit>();
                }
            });
        }

        /// <summary>
        /// The punch box is checked first and the whip boxes after it, so a whip hit overrides a
        /// punch. The camera shakes once for each overlapping box.
        /// </summary>
        public static DamageType? CheckDamage(GameObject enemy, Player p)
        {
            DamageType? type = null;

            if (p.attackBox.active)
            {
                Rectangle rect = p.attackBox + p.pos;
                // Shifting by renderOffset keeps the hitbox aligned with the drawn sprite.
                if (p.has<Sprite>() && p.get<Sprite>().renderOffset != null)
                {
                    rect += p.get<Sprite>().renderOffset;
                }

                if (DamageRectIntersection(enemy, rect))
                {
                    type = DamageType.PUNCH;
                    GameManager.Camera.shake(Screenshake.Preset.IMPACT);
                }
            }
            
            if (p.attackState is PlayerChargeWhip)
            {
                string frameName = p.anim.frameName();

                // Whip boxes are looked up by the current animation frame name, so frames without
                // an entry deal no whip damage.
                if (frameName != null && Player.whipBoxes.ContainsKey(frameName))
                {
                    List<BoundingBox> boxes = Player.whipBoxes[frameName];
                    foreach (BoundingBox box in boxes)
                    {
                        Rectangle rect = box + p.pos;
                        // Stored boxes are used as is unless the player faces left, in which case
                        // they are mirrored around Player.ORIGIN_PT.
                        if (p.dir == Direction.LEFT)
                        {
                            rect = box.flipX(Player.ORIGIN_PT) + p.pos;
                        }
                        
                        if (p.has<Sprite>() && p.get<Sprite>().renderOffset != null)
                        {
                            rect += p.get<Sprite>().renderOffset;
                        }

                        if (DamageRectIntersection(enemy, rect))
                        {
                            type = DamageType.WHIP;
                            GameManager.Camera.shake(Screenshake.Preset.IMPACT);
                        }
                    }
                }
            }

            return type;
        }
        
        /// <summary>
        /// Tests an enemy's damage box, in world coordinates, against a world rectangle.
        /// </summary>
        public static bool DamageRectIntersection(GameObject enemy, Rectangle rect)
        {
            Rectangle damageRect = enemy.GetDamageBox() + enemy.pos;
            
            if (!enemy.has<RotatedCollisionFlag>())
            {
                return damageRect.intersects(rect);
            }
            else
            {
                // Rotated objects need a Sprite: the box edges are rotated by the sprite's
                // rotation around its world-space origin, and any crossing edge counts as an
                // overlap.
                List<Line> lines = damageRect.rotate(enemy.get<Sprite>().origin() + enemy.pos, enemy.get<Sprite>().rotation);
                foreach (Line line in lines)
                {
                    if (line.intersects(rect))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
