namespace SteelAssaultCs.Engine.Objects.Projectiles
{
    /// <summary>
    /// A minigun round, as DamageSystem names it (enemies that deflect bullets turn it aside).
    /// Nothing in the game creates it.
    /// </summary>
    class CHMinigunBullet : Projectile
    {
    }
}
