using System;
using System.Runtime.InteropServices;

namespace ElteRex.ServerAPI
{
    /// <summary>
    /// Provides access to encoding functions.
    /// Client-server messages are encoded/decoded.
    /// </summary>
    public sealed class LibraryImport
    {
        /// <summary>
        /// Encodes message.
        /// </summary>
        /// <param name="encType">Encoding type</param>
        /// <param name="encTypeSize">Size of encoding type</param>
        /// <param name="key">Secret key</param>
        /// <param name="data">Data to encode</param>
        /// <param name="dataSize">Data size</param>
        /// <param name="result">Pointer to encoded data. Should be freed with FreeMemory()</param>
        /// <param name="resultSize">Size of encoded data</param>
        /// <returns>True if success</returns> 
        [DllImport("adapi.dll")]
        public static extern bool Encode(byte[] encType,
                                         uint encTypeSize,
                                         byte[] key,
                                         byte[] data,
                                         uint dataSize,
                                         out IntPtr result,
                                         ref uint resultSize);

        /// <summary>
        /// Decodes a message.
        /// </summary>
        /// <param name="encType">Encoding type</param>
        /// <param name="encTypeSize">Size of encoding type</param>
        /// <param name="key">A secret key</param>
        /// <param name="data">Data to decode</param>
        /// <param name="dataSize">Size of data</param>
        /// <param name="result">Pointer to the decoded data. Should be freed with FreeMemory()</param>
        /// <param name="resultSize">Size of decoded data</param>
        /// <param name="parsedSize">Parsed data size</param>
        /// <returns>True if success</returns>
        [DllImport("adapi.dll")]
        public static extern bool Decode(byte[] encType,
                                         uint encTypeSize,
                                         byte[] key,
                                         byte[] data,
                                         uint dataSize,
                                         out IntPtr result,
                                         ref uint resultSize,
                                         ref uint parsedSize);
        /// <summary>
        /// Loads a certificate.
        /// </summary>
        /// <param name="certData">Certificate data</param>
        /// <param name="certDataSize">Certificate data size</param>
        /// <param name="certContext">Loaded certificate pointer</param>
        /// <returns>True if success</returns>
        [DllImport("adapi.dll")]
        public static extern bool LoadCertificate(byte[] certData,
                                                  uint certDataSize,
                                                  out IntPtr certContext);
        /// <summary>
        /// Unloads certificate.
        /// </summary>
        /// <param name="certContext">Loaded certificate pointer</param>
        /// <returns>True if success</returns>
        [DllImport("adapi.dll")]
        public static extern bool UnloadCertificate(IntPtr certContext);

        /// <summary>
        /// Loads certificate context.
        /// </summary>
        /// <param name="certContext">Loaded certificate pointer</param>
        /// <param name="provContext">Provider context</param>
        /// <returns>True if success</returns>
        [DllImport("adapi.dll")]
        public static extern bool LoadContext(IntPtr certContext,
                                              out uint provContext);
        /// <summary>
        /// Unloads certificate context.
        /// </summary>
        /// <param name="provContext">Provider context</param>
        /// <returns>True if success</returns>
        [DllImport("adapi.dll")]
        public static extern bool UnloadContext(uint provContext);

        /// <summary>
        /// Signs data.
        /// </summary>
        /// <param name="provContext">Provider context</param>
        /// <param name="certContext">Loaded certificate pointer</param>
        /// <param name="data">Data to sign</param>
        /// <param name="dataSize">Data size</param>
        /// <param name="result">Pointer to signed data. Should be freed with FreeMemory()</param>
        /// <param name="resultSize">Size of signed data</param>
        /// <returns>True if success</returns>
        [DllImport("adapi.dll")]
        public static extern bool MakeSignature(uint provContext,
                                                IntPtr certContext,
                                                byte[] data,
                                                uint dataSize,
                                                out IntPtr result,
                                                out uint resultSize);

        /// <summary>
        /// Gets protocol version of the encoding library.
        /// </summary>
        /// <param name="data">Buffer</param>
        /// <param name="datasize">Size of the buffer</param>
        /// <returns>True if success</returns>
        [DllImport("adapi.dll")]
        public static extern bool GetProtocolVersion(byte[] data,
                                                     ref uint datasize);

        /// <summary>
        /// Gets connection type.
        /// </summary>
        /// <param name="data">Returnes connection type</param>
        /// <param name="datasize">Size of return data</param>
        /// <returns>True if success</returns>
        [DllImport("adapi.dll")]
        public static extern  bool GetConnectionType(byte[] data, 
                                                     ref uint datasize);

        /// <summary>
        /// Frees data which were returned by other methods.
        /// </summary>
        /// <param name="data">Data pointer</param>
        /// <returns>True if success</returns>
        [DllImport("adapi.dll")]
        public static extern bool FreeMemory(IntPtr data);
    } // LibraryImport
} // ElteRex.ServerAPI
