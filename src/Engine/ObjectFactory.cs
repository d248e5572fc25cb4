/*
 * Builds game objects either from a type-name string looked up in ObjectDefinitions.DICT or from a
 * generic type parameter, then sends every new instance through Init. Init copies position and
 * attributes onto the object, calls its init, and, when asked, adds it to the shared Objs list
 * that systems iterate over. The remaining overloads only fill in defaults: origin position,
 * insertion into Objs, and either a null or an empty attribute map.
 */
using System;
using System.Collections.Generic;

using SteelAssaultCs.Geometry;

using SteelAssaultCs.Engine.Markers;

namespace SteelAssaultCs.Engine {
	static class ObjectFactory {
		public static readonly GameObjList Objs = new GameObjList();

		/// <summary>
		/// An unknown type name logs a warning and returns null instead of throwing, so callers of
		/// the string overloads must check for null.
		/// </summary>
		public static GameObject Create(string objType, int x, int y, Dictionary<string, string> attribs, bool addToWorld) {
			if (ObjectDefinitions.DICT.ContainsKey(objType)) {
				GameObject obj = (GameObject) Activator.CreateInstance(ObjectDefinitions.DICT[objType]);
				obj = ObjectFactory.Init(obj, x, y, attribs, addToWorld);
				return obj;
			}
			Logger.Warning("Returning null object from ObjectFactory! Requested type: " + objType);
			return null;
		}

		/// <summary>
		/// Passes null attributes, while the generic overloads pass an empty dictionary instead.
		/// </summary>
		public static GameObject Create(string objType, int x, int y) {
			return ObjectFactory.Create(objType, x, y, null, true);
		}

		public static GameObject Create(string objType) {
			return ObjectFactory.Create(objType, 0, 0);
		}

		public static GameObject Create(ObjectInitState initState, bool addToWorld) {
			return ObjectFactory.Create(initState.type, initState.x, initState.y, initState.attributes, addToWorld);
		}

		public static T Create<T>(int x, int y, Dictionary<string, string> attribs, bool addToWorld) where T : GameObject {
			GameObject obj = (GameObject) Activator.CreateInstance(typeof(T));
			obj = ObjectFactory.Init(obj, x, y, attribs, addToWorld);
			return obj as T;
		}

		public static T Create<T>(int x, int y, Dictionary<string, string> attribs) where T : GameObject {
			return ObjectFactory.Create<T>(x, y, attribs, true);
		}

		public static T Create<T>(Position pos, Dictionary<string, string> attribs) where T : GameObject {
			// The cast truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2; the double
			// overload rounds instead.
			return ObjectFactory.Create<T>((int) pos.x, (int) pos.y, attribs, true);
		}

		public static T Create<T>(int x, int y) where T : GameObject {
			return ObjectFactory.Create<T>(x, y, new Dictionary<string, string>(), true);
		}

		public static T Create<T>(double x, double y) where T : GameObject {
			// Math.Round defaults to rounding halves to even, so 2.5 gives 2 and 3.5 gives 4.
			return ObjectFactory.Create<T>((int) Math.Round(x), (int) Math.Round(y), new Dictionary<string, string>(), true);
		}

		public static T Create<T>(Position pos) where T : GameObject {
			return ObjectFactory.Create<T>((int) pos.x, (int) pos.y);
		}

		public static T Create<T>() where T : GameObject {
			return ObjectFactory.Create<T>(0, 0, new Dictionary<string, string>(), true);
		}

		/// <summary>
		/// Fields are set before init runs so that init can read position and attributes, and the
		/// object joins Objs only after init returns.
		/// </summary>
		public static GameObject Init(GameObject o, int x, int y, Dictionary<string, string> attribs, bool addToWorld) {
			o.x = x;
			o.y = y;
			o.attributes = attribs;
			o.init();
			if (addToWorld) {
				ObjectFactory.Objs.Add(o);
			}
			return o;
		}

		/// <summary>
		/// Leaves position and attributes exactly as the object already has them.
		/// </summary>
		public static GameObject Init(GameObject o, bool addToWorld) {
			o.init();
			if (addToWorld) {
				ObjectFactory.Objs.Add(o);
			}
			return o;
		}

		public static GameObject Init(GameObject o) {
			return ObjectFactory.Init(o, true);
		}

	}
}
