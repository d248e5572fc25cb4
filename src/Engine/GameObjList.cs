/*
 * Wraps a list of GameObjects and adds queries over it. With, Each and EachDynamic select objects
 * by component type through GameObject.has and get, while OfTypeBacking, First, OfType and Closest
 * select by class. The lazy queries walk the backing list by index. GetBackingCopy, Clone, OfType
 * and EachDynamic take a snapshot first, so callers can change the list while they loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SteelAssaultCs.Engine.Objects;

namespace SteelAssaultCs.Engine
{
  class GameObjList : IEnumerable<GameObject>, IEnumerator
  {

    private readonly List<GameObject> backing = new List<GameObject>();

    public void Add(GameObject o)
    {
      this.backing.Add(o);
    }

    public void Remove(GameObject o)
    {
      // Removes only the first occurrence and does nothing if the object is absent.
      this.backing.Remove(o);
    }

    public void RemoveAt(int idx)
    {
      this.backing.RemoveAt(idx);
    }

    public int Count { get => this.backing.Count; }

    /// <summary>
    /// This List enumerator throws InvalidOperationException if the list changes during
    /// enumeration, so loops that add or delete objects use Clone() or EachDynamic instead.
    /// </summary>
    public IEnumerator<GameObject> GetEnumerator()
    {
      return this.backing.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    /// <summary>
    /// Cursor for the non-generic MoveNext, Reset and Current members only; GetEnumerator does not
    /// use it.
    /// </summary>
    private int position = -1;

    public bool MoveNext()
    {
      // position is advanced before the check, so the first MoveNext after Reset lands on index 0.
      position += 1;
      return position < this.backing.Count;
    }

    public void Reset()
    {
      this.position = -1;
    }

    public object Current { get => this.backing[position]; }

    public GameObject this[int key]
    {
      get { return backing[key]; }
      set { backing[key] = value; }
    }


    public List<GameObject> GetBackingCopy()
    {
      return new List<GameObject>(this.backing);
    }

    /// <summary>
    /// Shallow copy: the new list holds the same GameObject instances.
    /// </summary>
    public GameObjList Clone()
    {
      GameObjList clone = new GameObjList();
      for (int i = 0; i < this.backing.Count; i++)
      {
        clone.Add(this.backing[i]);
      }
      return clone;
    }

    public IEnumerable<GameObject> With<T>()
    {
      for (int i = 0; i < this.backing.Count; i++)
      {
        if (this.backing[i].has(typeof(T)))
        {
          yield return this.backing[i];
        }
      }
    }

    /// <summary>
    /// Lazy over With, so a callback that adds or removes objects changes which objects are
    /// visited.
    /// </summary>
    public void Each<T>(Action<GameObject, T> func)
    {
      foreach (var obj in this.With<T>())
      {
        func.Invoke(obj, obj.get<T>());
      }
    }

    public void EachDynamic<T>(Action<GameObject, T> func)
    {
      // Collects all matching objects before the first callback, so callbacks may change the list
      // and only objects that matched at the start are visited.
      List<GameObject> clone = new List<GameObject>(this.With<T>());
      foreach (var obj in clone)
      {
        func.Invoke(obj, obj.get<T>());
      }

    }

    public IEnumerable<T> OfTypeBacking<T>() where T : GameObject
    {
      for (int i = 0; i < this.backing.Count; i++)
      {
        if (this.backing[i] is T t)
        {
          yield return t;
        }
      }
    }

    public T? First<T>() where T : GameObject
    {
      foreach(var item in this.OfTypeBacking<T>())
      {
        return item;
      }
      return null;
    }

    public List<T> OfType<T>() where T : GameObject
    {
      return new List<T>(this.OfTypeBacking<T>());
    }

    /// <summary>
    /// Searches ObjectFactory.Objs and returns the nearest centre within 10000 units, keeping the
    /// earlier object on a tie; it returns null if none is closer than that.
    /// </summary>
    public T? Closest<T>(GameObject refObj) where T : GameObject
    {
      T? ret = default;
      var distanceToRet = 10000.0;
      var selfPos = ObjectUtil.GetCenter(refObj);
      foreach (var obj in ObjectFactory.Objs.OfType<T>())
      {
        var objPos = ObjectUtil.GetCenter(obj);
        var distance = objPos.distanceTo(selfPos);
        if (distance < distanceToRet)
        {
          ret = obj;
          distanceToRet = distance;
        }
      }
      return ret;
    }

  }


}
