/*
 * Signatures for per-type generated routines. Read returns a value from a buffer and advances a
 * ref position, and Write advances a ref start offset. Most of them take an optional Type that
 * defaults to null.
 */
using System;
using System.IO;
using NetProtocol.Interfaces;

namespace NetProtocol.Delegates
{
  public delegate T Read<out T>(byte[] bytes, ref int position);
  public delegate int SizeOf<in T>(T entity, Type type = null);
  public delegate void Write<in T>(T entity, byte[] bytes, ref int start, Type type = null);

  public delegate void Fill<in T>(T entity, Type type = null);
  public delegate bool Equals<in T>(T left, T right, Type type = null);

  public delegate void Copy<in T>(T left, T right, Type type = null);
  public delegate bool Send<in T>(T entiti, Type p1 = null);

  public delegate void ToString<in T>(System.Text.StringBuilder stringBuilder, T entity, Type type = null);
  public delegate void Text<in T>(StreamWriter textWriter, T entity, Type type = null);

}
