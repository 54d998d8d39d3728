/*
 * Wraps the native encoding library's calls for use from managed code. Strings are turned into
 * bytes with one shared encoding: code page 1251, or Encoding.Default if that lookup returns null.
 * The session key and encoding-type bytes are kept in static fields and passed to every Encode and
 * Decode call. Buffers the native side allocates are copied into managed strings or arrays, then
 * released with FreeMemory. Signing follows a sequence of handles: LoadCertificate gives a
 * pointer, LoadContext turns it into a provider context, MakeSignature uses both, and
 * UnloadContext and UnloadCertificate release them.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ElteRex.ServerAPI
{  
    /// <summary>
    /// Encondes/decodes client-server messages based on the session key.
    /// </summary>
    public sealed class Library
    {
        private static Encoding GetEncoding()
        {
            // Every string conversion in this class goes through the encoding chosen here.
            var encoding = Encoding.GetEncoding(1251);
            if (encoding == null)
            {
                return Encoding.Default;
            }
            else
            {
                return encoding;
            }
        }

        /// <summary>
        /// Session key used to encode/decode a message.
        /// </summary>
        public static byte[] SessionKey
        {
            // Returns the same array that was last assigned; until a value is set, this is the
            // empty array from the field initializer.
            get
            {
                return sessionKey;
            }
            set
            {
                // The setter keeps the array reference it is given, so later changes to that array
                // reach the next Encode or Decode call.
                sessionKey = value;
            }
        }

        /// <summary>
        /// Encoding type.
        /// </summary>
        public static string EncodingType
        {
            get
            {
                // The value is stored as bytes, so reading it back gives the string after a round
                // trip through the shared encoding.
                return encoding.GetString(encodingType, 
                                          0, 
                                          encodingType.Length);
            }
            set
            {
                // The byte form is what EncodeString and DecodeBytes send, together with its
                // length.
                encodingType = encoding.GetBytes(value);
            }
        }

        /// <summary>
        /// Current encoding.
        /// </summary>
        public static Encoding Encoding
        {
            get
            {
                // Callers can use this to turn text into bytes exactly the way this class does.
                return encoding;
            }
        }
    
        private static byte[] sessionKey = new byte[0];
        private static byte[] encodingType = new byte[0];
        /// <summary>
        /// Static field initializers run in textual order when the type is initialized, so encoding
        /// is set before any property or method can use it.
        /// </summary>
        private static Encoding encoding = GetEncoding();

        /// <summary>
        /// Marsals string returned from the library.
        /// </summary>
        /// <param name="data">Data pointer</param>
        /// <param name="size">Size of data</param>
        /// <returns>String of data</returns>
        private static string MarsalString(IntPtr data, uint size)
        {
            var bytes = MarsalBytes(data, size);
            // MarsalBytes returns null for a zero pointer or a zero size, and that case becomes an
            // empty string instead of a decode.
            if (bytes == null)
            {
                return "";
            }
            else
            {
                // The bytes array was allocated with exactly size elements, so decoding size bytes
                // covers the whole copy.
                return encoding.GetString(bytes, 
                                          0, 
                                          (Int32)size);
            }
        }

        /// <summary>
        /// Copies bytes from the library.
        /// </summary>
        /// <param name="data">Pointer to data</param>
        /// <param name="size">Size of data</param>
        /// <returns>Copied data</returns>
        private static byte[] MarsalBytes(IntPtr data, 
                                          uint size)
        {
            // A zero size gives null rather than an empty array, so callers can tell that no data
            // came back.
            if ((data != IntPtr.Zero) && (size > 0))
            {
                var result = new byte[(Int32)size];
                Marshal.Copy(data, 
                             result, 
                             0, 
                             (Int32)size);
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Creates sign for request packet.
        /// </summary>
        /// <param name="provContext">Provider context</param>
        /// <param name="certContext">Pointer to the loaded certificate</param>
        /// <param name="value">Request data</param>
        /// <returns>Sign string</returns>
        public static string MakeSignature(UInt32 provContext,
                                           IntPtr certContext,
                                           string value)
        {
            var data = encoding.GetBytes(value);
            UInt32 size = 0;
            IntPtr result;
            var returnValue = "";
            // The size passed here is value.Length, the string's character count.
            if (LibraryImport.MakeSignature(provContext,
                                            certContext,
                                            data,
                                            (UInt32)value.Length,
                                            out result,
                                            out size))
            {
                returnValue = MarsalString(result, size);
            }            
            // The native buffer is freed whenever its pointer is non-zero, even when the call
            // reported failure. A failed call therefore returns an empty string without leaking.
            if (result != IntPtr.Zero)
            {
                LibraryImport.FreeMemory(result);
            }
            return returnValue;
        }

        /// <summary>
        /// Encodes a string.
        /// </summary>
        /// <param name="value">String to encode</param>
        /// <returns>Encoded string</returns>
        public static string EncodeString(string value)
        {
            var data = encoding.GetBytes(value);
            UInt32 size = 0;
            IntPtr result;
            var returnValue = "";
            // encodingType and sessionKey are passed as they are. If neither property was set, the
            // library receives empty arrays.
            if (LibraryImport.Encode(encodingType,
                                     (UInt32)encodingType.Length,
                                     sessionKey,
                                     data,
                                     (UInt32)value.Length,
                                     out result,
                                     ref size))
            {
                returnValue = MarsalString(result, size);
            }
            // The native buffer is freed after copying, as with signing, whether or not Encode
            // succeeded.
            if (result != IntPtr.Zero)
            {
                LibraryImport.FreeMemory(result);
            }
            return returnValue;
        }

        /// <summary>
        /// Decodes from the first size bytes of value and removes the bytes the library reports as
        /// consumed. This lets a caller keep appending received data and call again. For example, a
        /// 100-byte buffer with parsedSize 40 leaves the last 60 bytes in value. Returns null when
        /// decoding fails or yields no bytes.
        /// </summary>
        public static byte[] DecodeBytes(ref byte[] value, 
                                         int size)
        {
            UInt32 resultSize = 0;
            UInt32 parsedSize = 0;
            IntPtr result;
            byte[] returnValue = null;
            // resultSize and parsedSize start at zero and are passed by reference, so the library
            // reports how much it produced and how much it consumed through them.
            if (LibraryImport.Decode(encodingType,
                                     (UInt32)encodingType.Length,
                                     sessionKey,
                                     value,
                                     (UInt32)size,
                                     out result,
                                     ref resultSize,
                                     ref parsedSize))
            {
                returnValue = MarsalBytes(result, resultSize);
            }
            if (result != IntPtr.Zero)
            {
                LibraryImport.FreeMemory(result);
            }
            // The consumed prefix is removed even when Decode returned false, as long as the
            // library reported consuming a non-zero amount.
            if (parsedSize > 0)
            {
                ArrayService.Delete(ref value, (Int32)parsedSize);
            }
            return returnValue;
        }

        #region Special functions
        /// <summary>
        /// Gets protocol version.
        /// </summary>
        /// <returns>Protocol version string</returns>
        public static string GetProtocolVersion()
        {
            // The 30-byte buffer sets the largest version string that can be returned. resultSize
            // goes in as the buffer's capacity and comes back as the number of bytes written.
            var buffer = new byte[30];
            var resultSize = (UInt32)buffer.Length;
            if (LibraryImport.GetProtocolVersion(buffer,
                                                 ref resultSize))
            {
                // Only the bytes the library reports as written are decoded, so the unused tail of
                // the buffer is ignored.
                return encoding.GetString(buffer, 
                                          0, 
                                          (Int32)resultSize);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Gets connection type.
        /// </summary>
        /// <returns>Connection type string</returns>
        public static string GetConnectionType()
        {
            var buffer = new byte[30];
            // Works the same way as GetProtocolVersion: capacity goes in, the written length comes
            // back, and only that many bytes are decoded.
            var resultSisze = (UInt32)buffer.Length;
            if (LibraryImport.GetConnectionType(buffer,
                                                ref resultSisze))
            {
                return encoding.GetString(buffer, 
                                          0, 
                                          (Int32)resultSisze);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Loads given certificate.
        /// </summary>
        /// <param name="certData">Certificate data</param>
        /// <returns>Pointer to the loaded certificate</returns>
        public static IntPtr LoadCertificate(string certData)
        {
            var input = encoding.GetBytes(certData);
            IntPtr contex;
            // The certificate data's length is taken from the byte array, not from the string.
            if (!LibraryImport.LoadCertificate(input,
                                               (UInt32)input.Length,
                                               out contex))
            {
                // A failed load is reported as IntPtr.Zero. UnloadCertificate and LoadContext
                // treat that value as "no certificate".
                contex = IntPtr.Zero;
            }
            return contex;
        }

        /// <summary>
        /// Unloads given certificate.
        /// </summary>
        /// <param name="certContext">Loaded certificate pointer</param>
        /// <returns>True if success</returns>
        public static bool UnloadCertificate(IntPtr certContext)
        {
            // A zero pointer means nothing was loaded, so there is nothing to release and the
            // result counts as success.
            if (certContext != IntPtr.Zero)
            {
                return LibraryImport.UnloadCertificate(certContext);
            }
            return true;
        }
        
        /// <summary>
        /// Loads certificate context.
        /// </summary>
        /// <param name="certContext">Loaded certificate pointer</param>
        /// <param name="provContext">Provider context</param>
        /// <returns>True if success</returns>
        public static bool LoadContext(IntPtr certContext, 
                                       out UInt32 provContext)
        {
            if (certContext != IntPtr.Zero)
            {
                return LibraryImport.LoadContext(certContext, 
                                                 out provContext);
            }
            else
            {
                // Without a certificate, no context is created: provContext is set to zero, the
                // value UnloadContext ignores.
                provContext = 0;
                return false;
            }
        }

        /// <summary>
        /// Unloads certificate context.
        /// </summary>
        /// <param name="provContext">Provider context</param>
        /// <returns>True if success</returns>
        public static bool UnloadContext(UInt32 provContext)
        {
            // A context of zero stands for "none loaded", so it is never passed to the library.
            if (provContext != 0)
            {
                return LibraryImport.UnloadContext(provContext);
            }
            return true;            
        } 
        #endregion Special functions
    } // Library
} // ElteRex.ServerAPI
