/*
 * Idle attack state: each frame it either starts an attack on a B press or keeps the attack box
 * off. It chooses the punch when a vulnerable enemy lies within the punch box, and the whip
 * otherwise.
 */
using SteelAssaultCs.Audio;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Platforms;
using SteelAssaultCs.Engine.Systems;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects
{
    class PlayerNoAttack : State<Player>
    {
        public override State<Player> update(Player obj)
        {
            if (!obj.has<ControlMarker>())
            {
                obj.attackBox.active = false;
                return null;
            }

            if (Input.IsPressed[Controller.B] && !(obj.moveState is PlayerHurtState) && !(obj.moveState is PlayerSlideState) && !(obj.moveState is PlayerMinigunState) && obj.attackState is PlayerNoAttack)
            {
                // Skydiving always punches, without a reach test.
                if (obj.moveState is PlayerSkydiveState)
                {
                    return new PlayerNormalPunch();
                }

                bool usePunch = false;

                Rectangle punchRect = obj.pos + PlayerNormalPunch.GetAttackBox(obj);
                if (obj.get<Sprite>().renderOffset != null)
                {
                    punchRect += obj.get<Sprite>().renderOffset;
                }
                // The box grows by 2 on every side, so a 20-wide box is tested as 24 wide and
                // enemies just beyond reach still get the punch.
                punchRect.left -= 2;
                punchRect.right += 2;
                punchRect.top -= 2;
                punchRect.bottom += 2;

                ObjectFactory.Objs.EachDynamic<CanBeHurt>((GameObject enemy, CanBeHurt marker) =>
                {
                    // Invulnerable, hurt, dying and PlaneBMarker enemies are ignored, so they
                    // never make the punch win over the whip.
                    if (enemy.has<Invulnerable>())
                    {
                        return;
                    }
                    if (enemy.has<IsHurt>() || enemy.has<IsDying>())
                    {
                        return;
                    }
                    if (enemy.has<PlaneBMarker>())
                    {
                        return;
                    }

                    if (DamageSystem.DamageRectIntersection(enemy, punchRect))
                    {
                        usePunch = true;
                    }
                });

                if (usePunch)
                {
                    return new PlayerNormalPunch();
                }
                else
                {
                    return new PlayerChargeWhip();
                }
            }
            else if (Input.IsDown[Controller.DOWN])
            {
                // Firing the zipline needs down released, so C with down held only plays the
                // refusal sound.
                if (Input.IsPressed[Controller.C])
                {
                    AudioManager.PlaySound(SoundID.NotAllowed, true);
                }
            }
            obj.attackBox.active = false;
            return null;
        }
    }
}
