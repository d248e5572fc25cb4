// A small stand-in for the TinyJSON library, written from the game's calls: the parsed-value
// types (Variant and its Proxy kinds), their casts and Make<T>(). Not the library itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace TinyJSON {
    public abstract class Variant {
        public virtual Variant this[string key] {
            get => throw new InvalidCastException("not an object");
            set => throw new InvalidCastException("not an object");
        }
        public virtual Variant this[int index] => throw new InvalidCastException("not an array");

        protected virtual double AsDouble() => throw new InvalidCastException(GetType().Name + " is not a number");
        protected virtual bool AsBool() => throw new InvalidCastException(GetType().Name + " is not a boolean");
        protected virtual string AsString() => throw new InvalidCastException(GetType().Name + " is not a string");

        public static explicit operator double(Variant v) => v.AsDouble();
        public static explicit operator int(Variant v) => Convert.ToInt32(v.AsDouble());
        public static explicit operator bool(Variant v) => v.AsBool();
        public static explicit operator string(Variant v) => v.AsString();

        /// <summary>Builds a new T from this object by its settable properties (strings, and enums as numbers).</summary>
        public T Make<T>() => (T)Decode(this, typeof(T));

        static object Decode(Variant v, Type t) {
            if (t == typeof(string)) return (string)v;
            if (t.IsEnum) return Enum.ToObject(t, (long)(double)v);
            object result = Activator.CreateInstance(t, true);
            foreach (var kv in (ProxyObject)v) {
                PropertyInfo prop = t.GetProperty(kv.Key, BindingFlags.Public | BindingFlags.Instance);
                if (prop != null && prop.CanWrite) prop.SetValue(result, Decode(kv.Value, prop.PropertyType));
            }
            return result;
        }
    }

    public sealed class ProxyNumber : Variant {
        internal readonly double value;
        public ProxyNumber(double value) { this.value = value; }
        protected override double AsDouble() => value;
    }

    public sealed class ProxyBoolean : Variant {
        internal readonly bool value;
        public ProxyBoolean(bool value) { this.value = value; }
        protected override bool AsBool() => value;
    }

    public sealed class ProxyString : Variant {
        internal readonly string value;
        public ProxyString(string value) { this.value = value; }
        protected override string AsString() => value;
    }

    public sealed class ProxyArray : Variant, IEnumerable<Variant> {
        internal readonly List<Variant> list = new List<Variant>();
        public override Variant this[int index] => list[index];
        public IEnumerator<Variant> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    public sealed class ProxyObject : Variant, IEnumerable<KeyValuePair<string, Variant>> {
        internal readonly Dictionary<string, Variant> dict = new Dictionary<string, Variant>();
        public override Variant this[string key] {
            get => dict[key];
            set => dict[key] = value;
        }
        public bool TryGetValue(string key, out Variant value) => dict.TryGetValue(key, out value);
        public IEnumerator<KeyValuePair<string, Variant>> GetEnumerator() => dict.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => dict.GetEnumerator();
    }
}
