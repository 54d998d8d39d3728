// Stand-in for ComponentAce's zlib ZOutputStream (not served on NuGet), written from its callers
// (SELRABEX.Common.Helpers.Archivator): ZOutputStream(out, level) compresses what is written into zlib format (2-byte
// header, deflate data, Adler-32), ZOutputStream(out) decompresses zlib data written to it. Built
// on System.IO.Compression.DeflateStream.
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZOutputStream : Stream
    {
        private readonly Stream _out;
        private readonly bool _compress;
        private readonly DeflateStream _deflate;
        private uint _adlerA = 1, _adlerB;
        private readonly MemoryStream _input;
        private long _inflated;
        private bool _closed;

        /// <summary>
        /// Compresses into output; level 0-9 as zlib (1 = fastest).
        /// </summary>
        public ZOutputStream(Stream output, int level)
        {
            _out = output;
            _compress = true;
            _out.WriteByte(0x78);
            _out.WriteByte(level <= 1 ? (byte)0x01 : level >= 7 ? (byte)0xDA : (byte)0x9C);
            _deflate = new DeflateStream(_out, level <= 1 ? CompressionLevel.Fastest : CompressionLevel.Optimal, true);
        }

        /// <summary>
        /// Decompresses the zlib data written to it into output, as far as it has arrived.
        /// </summary>
        public ZOutputStream(Stream output)
        {
            _out = output;
            _input = new MemoryStream();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (_compress)
            {
                for (var i = offset; i < offset + count; i++)
                {
                    _adlerA = (_adlerA + buffer[i]) % 65521;
                    _adlerB = (_adlerB + _adlerA) % 65521;
                }
                _deflate.Write(buffer, offset, count);
                return;
            }

            _input.Write(buffer, offset, count);
            if (_input.Length <= 2)
                return;
            // Inflates all input so far and passes on the part not yet written.
            var all = new MemoryStream();
            try
            {
                using (var inflate = new DeflateStream(new MemoryStream(_input.GetBuffer(), 2, (int)_input.Length - 2), CompressionMode.Decompress))
                    inflate.CopyTo(all);
            }
            catch (InvalidDataException)
            {
                // The data is not complete yet: what was inflated so far is kept.
            }
            if (all.Length > _inflated)
            {
                _out.Write(all.GetBuffer(), (int)_inflated, (int)(all.Length - _inflated));
                _inflated = all.Length;
            }
        }

        public override void Close()
        {
            if (_closed)
                return;
            _closed = true;
            if (_compress)
            {
                _deflate.Close();
                var adler = (_adlerB << 16) | _adlerA;
                _out.WriteByte((byte)(adler >> 24));
                _out.WriteByte((byte)(adler >> 16));
                _out.WriteByte((byte)(adler >> 8));
                _out.WriteByte((byte)adler);
            }
            base.Close();
        }

        public override void Flush()
        {
            _out.Flush();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
