/*
 * Builds an immutable chain in which each item points back to the one before it. Enumeration
 * starts at this item and follows Prev, so values come out newest first.
 */
using System;
using System.Collections.Generic;

namespace Core
{
  public class LinkedItem<T> : IEnumerable<T>
  {
    public readonly T Value;
    public readonly LinkedItem<T> Prev;
    public LinkedItem(T value, LinkedItem<T> prev = null)
    {
      Value = value;
      Prev = prev;
    }
    public LinkedItem(IEnumerable<T> values, LinkedItem<T> prev = null)
    {
      // The last element becomes Value and the earlier ones are chained behind it: for a, b, c,
      // Value is c and Prev leads to b and then a, so enumeration yields c, b, a. An empty
      // sequence gives one item holding default(T).
      Value = default(T);
      Prev = prev;
      using (var e = values.GetEnumerator())
        if (e.MoveNext())
        {
          Value = e.Current;
          while (e.MoveNext())
          {
            Prev = new LinkedItem<T>(Value, Prev);
            Value = e.Current;
          }
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
      return new Enumerator(this);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    internal struct Enumerator : IEnumerator<T>
    {
      LinkedItem<T> current;
      public Enumerator(LinkedItem<T> root)
      {
        // Starts on a placeholder whose Prev is the root, so the first MoveNext lands on the root
        // itself.
        current = new LinkedItem<T>(default(T), root);
      }

      public T Current
      {
        get { return current.Value; }
      }

      public void Dispose()
      {
        current = null;
      }

      object System.Collections.IEnumerator.Current
      {
        get { return Current; }
      }

      public bool MoveNext()
      {
        if (current == null)
          return false;
        return (current = current.Prev) != null;
      }

      public void Reset()
      {
        throw new NotSupportedException();
      }
    }
  }
}
