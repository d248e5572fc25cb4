using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Systems;

namespace SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors
{
    /// <summary>
    /// The usual reaction to a hit: the damage (the marker's override, else DamageSystem's
    /// default) comes off Health, the damage sound and a spark play, and the object is hurt, or
    /// dying once its health is gone. A null death behaviour adds no IsDying, leaving the death
    /// to the object itself (MABase watches its own health).
    /// </summary>
    class NormalDamage : DamageContactBehavior
    {
        public override void Execute(GameObject obj, CanBeHurt marker, DamageType type)
        {
            if (!marker.damageOverrides.TryGetValue(type, out int damage))
            {
                damage = DamageSystem.DEFAULT_DAMAGES[type];
            }

            Health health = obj.get<Health>();
            health.amt -= damage;
            bool dead = health.amt <= 0;

            AudioManager.PlaySound(marker.dmgSoundOverrides.TryGetValue(type, out SoundID sound) ? sound : marker.dmgSound, true);
            HitSpak.Create(ObjectUtil.GetCenter(obj), marker.spakOverrides.TryGetValue(type, out string kind) ? kind : "medium");

            if (!dead)
            {
                HurtBehavior hurt = marker.hurtBhvOverrides.TryGetValue(type, out HurtBehavior h) ? h : marker.hurtBhv;
                obj.add(new IsHurt { behavior = hurt });
                marker.onHurtEnter?.Invoke(obj, type);
            }
            else
            {
                DeathBehavior death = marker.deathBhvOverrides.TryGetValue(type, out DeathBehavior d) ? d : marker.deathBhv;
                if (death != null)
                {
                    obj.add(new IsDying { behavior = death });
                }
                marker.onDeathEnter?.Invoke(obj, type);
            }
        }
    }
}
