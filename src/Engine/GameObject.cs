/*
 * Gives every game object a component store keyed by type, combining dictionary entries added at
 * run time with public fields marked [Component]. The first construction of each concrete type
 * scans its fields once and caches a FieldInfo and a compiled getter for each marked field. Later
 * instances of that type share these caches. Field-backed components are kept in the dictionary
 * with a null value, which tells add, get and tryGet to go through the field. render tints the
 * RenderPipeline output by the level fade and plane colours before adding it to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using SteelAssaultCs.Engine.Systems;
using SteelAssaultCs.Engine.Objects;

namespace SteelAssaultCs.Engine
{
  class GameObject
  {
    public sealed class ComponentAttribute : Attribute { }

    private readonly static Dictionary<Type, Dictionary<Type, FieldInfo>> staticComponentsCache = new Dictionary<Type, Dictionary<Type, FieldInfo>>();
    private readonly Dictionary<Type, FieldInfo> staticComponents;
    /// <summary>
    /// A key present means the object has that component; a null value means the component lives in
    /// a [Component] field.
    /// </summary>
    private readonly Dictionary<Type, object?> backing = new Dictionary<Type, object?>();


    private readonly static Dictionary<Type, Dictionary<Type, Func<object, object>>> staticGettersCache = new Dictionary<Type, Dictionary<Type, Func<object, object>>>();
    private readonly Dictionary<Type, Func<object, object>> staticGetters;

    /// <summary>
    /// Registers pos as the Position component of every object, so get&lt;Position&gt;() on any
    /// object returns this field.
    /// </summary>
    [Component()]
    public readonly Position pos = new Position();

    public Dictionary<string, string> attributes = new Dictionary<string, string>();

    public bool ranDelayedInitMethod = false;

    public GameObject()
    {
      var type = this.GetType();
      if (!GameObject.staticComponentsCache.ContainsKey(type))
      {
        GameObject.staticComponentsCache[type] = new Dictionary<Type, FieldInfo>();
        GameObject.staticGettersCache[type] = new Dictionary<Type, Func<object, object>>();
        // GetFields() with no binding flags returns only public fields, so a private field marked
        // [Component] is never registered.
        var typeFields = type.GetFields();
        for (int i = 0; i < typeFields.Length; i++)
        {
          var attributes = typeFields[i].GetCustomAttributes();
          foreach (var attr in attributes)
          {
            if (attr is GameObject.ComponentAttribute)
            {
              // Keyed by the field's declared type, so if two marked fields share a type, only one
              // of them is kept.
              GameObject.staticComponentsCache[type][typeFields[i].FieldType] = typeFields[i];

              // build getter delegates to get around slow reflection
              var paramExp = Expression.Parameter(typeof(object));
              var convertExp = Expression.Convert(paramExp, type);
              var fieldExp = Expression.Field(convertExp, typeFields[i]);
              var outConvert = Expression.Convert(fieldExp, typeof(object));
              // Compiled once per type and field; each later get is then a delegate call and a
              // cast instead of reflection.
              GameObject.staticGettersCache[type][typeFields[i].FieldType] = Expression.Lambda<Func<object, object>>(outConvert, paramExp).Compile();
            }
          }
        }
      }
      this.staticComponents = GameObject.staticComponentsCache[type];
      this.staticGetters = GameObject.staticGettersCache[type];

      foreach (var c in this.staticComponents.Keys)
      {
        // Null placeholders make has report field components as present from construction on.
        this.backing[c] = null;
      }
    }

    /// <summary>
    /// A new type goes into the dictionary, a dictionary entry is replaced, and a null placeholder
    /// routes the value into the matching field through reflection.
    /// </summary>
    public void add(Type type, object obj)
    {
      if (!this.has(type))
      {
        this.backing[type] = obj;
      }
      else if (this.backing[type] != null)
      {
        this.backing[type] = obj;
      }
      else
      {
        this.staticComponents[type].SetValue(this, obj);
      }
      return;
    }

    public void add<T>() where T : new()
    {
      this.add(typeof(T), new T());
    }

    public void add<T>(T obj)
    {
      this.add(typeof(T), obj);
    }

    /// <summary>
    /// Throws KeyNotFoundException when the object lacks the component; tryGet is the non-throwing
    /// form.
    /// </summary>
    public T get<T>()
    {
      var tType = typeof(T);
      var backingPropValue = this.backing[tType];
      if (backingPropValue == null)
      {
        return (T)this.staticGetters[tType](this);
      }
      return (T)backingPropValue;
    }

    /// <summary>
    /// For a field-backed component this removes only the placeholder. The field keeps its value,
    /// has returns false, and a later add stores into the dictionary instead of the field.
    /// </summary>
    public void remove<T>()
    {
      this.backing.Remove(typeof(T));
    }

    public bool has(Type type)
    {
      return this.backing.ContainsKey(type);
    }

    public bool has<T>()
    {
      return this.backing.ContainsKey(typeof(T));
    }

    public bool tryGet<T>(out T ret)
    {
      var tType = typeof(T);
      if (this.backing.TryGetValue(tType, out var value))
      {
        if (value == null)
        {
          ret = (T)this.staticGetters[tType](this);
        }
        else
        {
          ret = (T)value;
        }
        return true;
      }
      // On a miss ret is the default of T, which is null for reference types.
      ret = default!;
      return false;
    }


    public double x
    {
      get { return this.pos.x; }
      set { this.pos.x = value; }
    }
    public double y
    {
      get { return this.pos.y; }
      set { this.pos.y = value; }
    }

    public virtual void init() { }
    public virtual void update() { }

    public virtual void init_delayed()
    {

    }

    /// <summary>
    /// Adds nothing when the object has no RenderPipeline component.
    /// </summary>
    public void render(ICollection<DrawCall> ret)
    {

      bool applyFadeColor = false;
      var fadeColor = new RgbColor(RgbColor.WHITE);
      if (GameManager.Level!.alpha < 1 && !this.has<NoFadeWithLevel>())
      {
        fadeColor = RgbColor.GetFadeColor(GameManager.Level.alpha);
        applyFadeColor = true;
      }

      if (GameManager.Level != null && this.tryGet<AppliesPlaneColors>(out var p))
      {
        if (p.planeAMult < 1)
        {
          // Example: planeAMult 0.3 gives 0.3 of plane A's colour plus 0.7 of plane B's,
          // multiplied into any level fade colour.
          var planeMultColor = (GameManager.Level.color_planeA * p.planeAMult) + (GameManager.Level.color_planeB * (1 - p.planeAMult));
          fadeColor *= planeMultColor;
          applyFadeColor = true;
        }
      }

      if (this.tryGet<RenderPipeline>(out var renderer))
      {
        if (applyFadeColor)
        {
          // Output goes to a temporary list so that only these calls are tinted; only textured and
          // line calls are tinted, and other kinds pass through unchanged.
          var innerDrawCalls = new List<DrawCall>();
          renderer.Execute(innerDrawCalls, this);
          for (int i = 0; i < innerDrawCalls.Count; i++)
          {
            if (innerDrawCalls[i] is TexturedDrawCall texDrawCall)
            {
              texDrawCall.color *= fadeColor;
            }
            if (innerDrawCalls[i] is LineDrawCall lineDrawCall)
            {
              lineDrawCall.color *= fadeColor;
            }
            ret.Add(innerDrawCalls[i]);
          }
        }
        else
        {
          // Without a tint, the pipeline writes straight into the caller's collection.
          renderer.Execute(ret, this);
        }
      }
    }
    public virtual void onDelete() { }
  }
}
