/*
 * A marker that bundles an object's damage settings. It holds a default sound, contact behavior,
 * hurt behavior and death behavior, and each of these except the contact behavior has a dictionary
 * of overrides keyed by DamageType. It also holds a set of damage types to ignore and callbacks
 * for hurt and death. Field initializers run per instance, so each CanBeHurt gets its own behavior
 * objects.
 */
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors;
using System;
using System.Collections.Generic;

namespace SteelAssaultCs.Engine.Markers
{
    class CanBeHurt : Marker
    {
        public HashSet<DamageType> damageToIgnore = new HashSet<DamageType>();
        public Dictionary<DamageType, int> damageOverrides = new Dictionary<DamageType, int>();

        /// <summary>
        /// These delegates start null until assigned, so callers must check before invoking them.
        /// </summary>
        public Action<GameObject, DamageType> onHurtEnter;
        public Action<GameObject> onHurtExit;
        public Action<GameObject, DamageType> onDeathEnter;
        
        public Dictionary<DamageType, string> spakOverrides = new Dictionary<DamageType, string>();
        public bool shield = false;

        public SoundID dmgSound = SoundID.EnemyHurt;
        public Dictionary<DamageType, SoundID> dmgSoundOverrides = new Dictionary<DamageType, SoundID>();

        public DamageContactBehavior dmgBhv = new NormalDamage();

        public HurtBehavior hurtBhv = new AerialKnockback();
        public Dictionary<DamageType, HurtBehavior> hurtBhvOverrides = new Dictionary<DamageType, HurtBehavior>();

        public DeathBehavior deathBhv = new SimpleDeath();
        public Dictionary<DamageType, DeathBehavior> deathBhvOverrides = new Dictionary<DamageType, DeathBehavior>();
    }
}
