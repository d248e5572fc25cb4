/*
 * A base type that carries one active flag, which starts true.
 */
namespace SteelAssaultCs.Engine {
	class Marker {
		public bool active = true;
	}
}
