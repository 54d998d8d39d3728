/*
 * Bool-returning variants; ToString writes characters through a ref char pointer.
 */
using System;

namespace NetProtocol.Il.Delegates
{
  public unsafe delegate bool ToString<in T>(T entity, ref char* chars, Type type = null);
  public delegate bool Write<in T>(T entity, byte[] bytes, ref int start, Type type = null);
}
