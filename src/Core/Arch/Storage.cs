/*
 * Manages 256-byte blocks through read, write and dispose delegates supplied by the caller, and
 * caches the blocks the caller asks to keep. The last 8 bytes of a block form a key whose Ptr
 * links to the next block. GetBlock allocates a zeroed block when given a negative number and
 * otherwise returns the Next pointer of the numbered block. WriteBlock updates a kept copy before
 * writing through.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace Core.Arch
{
  [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 8)]
  struct BlockKey
  {
    [FieldOffset(0)]
    public int Key;
    /// <summary>
    /// Key and Size share offset 0, so they are the same int.
    /// </summary>
    [FieldOffset(0)]
    public int Size;
    [FieldOffset(4)]
    public int Ptr;
    public static implicit operator BlockKey(int id) { return new BlockKey() { Key = id }; }
  }

  [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 256)]
  struct Block
  {
    public const int KEYCNT = 32;
    public const int DATASIZE = 256;
    /// <summary>
    /// 248 is 256 minus the 8-byte Next key at index 31, since 31 × 8 = 248.
    /// </summary>
    public const int STREAMSIZE = 248;
    public const int NEXTKEY = 31;
    [FieldOffset(0), MarshalAs(UnmanagedType.LPArray, SizeConst = DATASIZE)]
    public byte[] Data; // 256 bytes
    [FieldOffset(0), MarshalAs(UnmanagedType.LPArray, SizeConst = KEYCNT)]
    public BlockKey[] Index; // 32 keys * 8 bytes = [0..255] = 256 bytes
    public BlockKey Next { get { return Index[NEXTKEY]; } set { Index[NEXTKEY] = value; } }
  }

  class Storage : IDisposable
  {
    Action m_dispose;
    Func<int, byte[]> m_read;
    Func<int, byte[], int> m_write;
    ConcurrentDictionary<int, Block> m_blocks;
    static byte[] s_nullBytes = new byte[Block.DATASIZE];

    public Storage(Func<int, byte[]> read, Func<int, byte[], int> write, Action dispose)
    {
      m_read = read;
      m_write = write;
      m_dispose = dispose;
      m_blocks = new ConcurrentDictionary<int, Block>();
    }

    public void Dispose()
    {
      m_blocks = null;
      if (m_dispose != null)
        m_dispose();
    }

    public int GetBlock(int n = -1, bool keep = false)
    {
      if (n < 0)
      {
        // Writes the shared zeroed buffer with the negative number and returns the block number
        // that the write delegate gives back.
        n = m_write(n, s_nullBytes);
        if (keep)
          KeepBlock(n);
        return n;
      }
      if (keep)
        KeepBlock(n);
      var b = ReadBlock(n);
      // An empty or null read yields 0 in place of a Next pointer.
      if (b.Data == null || b.Data.Length == 0)
        return 0;
      return b.Next.Ptr;
    }

    public int WriteBlock(int n, byte[] data)
    {
      // Only blocks that are already kept are replaced in the cache; all other writes go straight
      // to the write delegate.
      if (m_blocks.ContainsKey(n))
      {
        m_blocks[n] = new Block() { Data = data };
      }
      return m_write(n, data);
    }

    public Block KeepBlock(int n)
    {
      return m_blocks.GetOrAdd(n, (int i) => { return ReadBlock(i); });
    }

    public Block ReadBlock(int n)
    {
      Block b;
      if (m_blocks.TryGetValue(n, out b))
        return b;
      return new Block() { Data = m_read(n) };
    }
  }
}
