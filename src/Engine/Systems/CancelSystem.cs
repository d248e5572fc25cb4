/*
 * Marks for deletion every Cancellable object for which DamageSystem.CheckDamage against the
 * player returns non-null, and optionally spawns a hit effect at its center.
 */
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Effects;

namespace SteelAssaultCs.Engine.Systems {
	static class CancelSystem {
		public static void update() {
			Player p = ObjectUtil.GetPlayer();
			ObjectFactory.Objs.EachDynamic<Cancellable>((obj, cmp) => {
				if (DamageSystem.CheckDamage(obj, p) != null) {
					obj.add<DeleteFlag>();
					if (cmp.generateSpak) {
						HitSpak.Create(ObjectUtil.GetCenter(obj), cmp.spakType);
					}
				}
			});
		}
	}
}
