/*
 * An object's type name, integer position and attributes, which the ObjectFactory.Create overload
 * turns into an object.
 */
using System.Collections.Generic;

namespace SteelAssaultCs.Engine {
	class ObjectInitState {
		public string type = "";
		public int x;
		public int y;
		public Dictionary<string, string> attributes = new Dictionary<string, string>();

		public bool objLoaded;

		public ObjectInitState() {
		}
	}
}
