/*
 * Reads back the binary layout that BinaryWriterNullable writes. Nullable values and lists start
 * with a Boolean presence flag, and variable-length payloads carry a UInt16 count or byte length.
 * Each read method must therefore be called in the same order, and for the same type, as the
 * matching writer call, or the stream position falls out of step. Entity lists create their
 * elements through ReadEntity, or through a factory keyed by an EntityType read from the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SELRABEX.Common.Helpers {
    public class BinaryReaderNullable : BinaryReader {
        #region Constructors

        public BinaryReaderNullable(Stream input)
            : base(input) {}

        #endregion

        #region Implementation

        /// <summary>
        /// Counterpart of BinaryWriterNullable.WriteNullable(byte[]). A false flag yields null;
        /// otherwise a UInt16 length (0 to 65,535) is followed by that many bytes. A present but
        /// empty array therefore reads back as an empty array, not null.
        /// </summary>
        public virtual byte[] ReadBytesNullable() {
            if (!ReadBoolean())
                return null;
            var bytesCount = ReadUInt16();
            return ReadBytes(bytesCount);
        }

        /// <summary>
        /// Strings travel as UTF-8 bytes inside the nullable byte layout, so null and "" stay
        /// distinct. The 65,535 limit applies to the encoded bytes, not to characters.
        /// </summary>
        public virtual string ReadStringNullable() {
            var value = ReadBytesNullable();
            return value != null ? Encoding.UTF8.GetString(value) : null;
        }

        /// <summary>
        /// Only the tick count is stored, so the returned value has DateTimeKind.Unspecified
        /// whatever kind was written.
        /// </summary>
        public virtual DateTime ReadDateTime() {
            return new DateTime(ReadInt64());
        }

        /// <summary>
        /// The Boolean flag comes first, and the ticks follow only when it is true.
        /// </summary>
        public virtual DateTime? ReadDateTimeNullable() {
            return ReadBoolean() ? (DateTime?) ReadDateTime() : null;
        }

        /// <summary>
        /// The type tag is one byte. ByteArray is read back as a nullable byte array.
        /// </summary>
        public virtual object ReadObject() {
            // Each case reads exactly the payload that WriteObject writes for that tag. An unknown
            // tag throws after only the tag byte has been consumed.
            var parameterType = (ParameterType) ReadByte();
            switch (parameterType) {
                case ParameterType.Int32:
                    return ReadInt32();
                case ParameterType.String:
                    return ReadStringNullable();
                case ParameterType.DateTime:
                    return ReadDateTime();
                case ParameterType.Double:
                    return ReadDouble();
                case ParameterType.UInt32:
                    return ReadUInt32();
                case ParameterType.UInt64:
                    return ReadUInt64();
                case ParameterType.Int64:
                    return ReadInt64();
                case ParameterType.EntityType:
                    // EntityType values are stored as UInt16, matching
                    // BinaryWriterNullable.Write(EntityType).
                    return (EntityType) ReadUInt16();
                case ParameterType.Boolean:
                    return ReadBoolean();
                case ParameterType.ByteArray:
                    return ReadBytesNullable();
                default:
                    throw new NotImplementedException("Write unknown parameter type " + parameterType);
            }
        }

        #endregion

        private T ReadEntity<T>() where T : IADSerializable, new() {
            return new T();
        }

        /// <summary>
        /// The three primitive-list readers return an empty list when the flag is false, unlike the
        /// entity-list readers. A null list written by the writer therefore comes back empty.
        /// </summary>
        public List<float> ReadListOf_Float() {
            var res = new List<float>();
            if (ReadBoolean()) {
                var length = ReadUInt16();
                for (var i = 0; i < length; i++) {
                    res.Add(ReadSingle());
                }
            }
            return res;
        }

        public List<double> ReadListOf_Double() {
            var res = new List<double>();
            if (ReadBoolean()) {
                var length = ReadUInt16();
                for (var i = 0; i < length; i++) {
                    res.Add(ReadDouble());
                }
            }
            return res;
        }

        public List<int> ReadListOfInt32() {
            var res = new List<int>();
            if (ReadBoolean()) {
                var length = ReadUInt16();
                for (var i = 0; i < length; i++) {
                    res.Add(ReadInt32());
                }
            }
            return res;
        }

        /// <summary>
        /// array must not be null. It is enlarged when it is shorter than the stored count but
        /// never shrunk, so the return value, not array.Length, tells how many leading slots were
        /// filled. For example, a 10-slot array with a stored count of 3 returns 3 and keeps slots
        /// 3 to 9 unchanged. A false flag returns 0 and leaves array as passed.
        /// </summary>
        public int ReadArrayEntity<T>(ref T[] array) where T : IADSerializable, new() {
            var length = 0;
            if (ReadBoolean()) {
                length = ReadUInt16();
                if (array.Length < length) Array.Resize(ref array, length);
                for (var i = 0; i < length; i++) {
                    array[i] = ReadEntity<T>();
                }
            }
            return length;
        }

        /// <summary>
        /// Each element is preceded by a UInt16 type key, as written by
        /// BinaryWriterNullable.WriteNullablePolyList, and the factory picks the concrete type from
        /// that key. A false flag returns null rather than an empty list.
        /// </summary>
        public List<IADSerializable> ReadNullablePolyList(IADSerializableFactory factory) {
            if (ReadBoolean()) {
                var res = new List<IADSerializable>();
                var count = ReadUInt16();
                for (var i = 0; i < count; i++) {
                    var key = (EntityType) ReadUInt16();
                    var entity = factory.createIADSerializable(key);
                    res.Add(entity);
                }
                return res;
            }
            return null;
        }

        /// <summary>
        /// A false flag returns null, so callers must tell a missing list from an empty one.
        /// </summary>
        public List<T> ReadListEntity<T>() where T : IADSerializable, new() {
            if (ReadBoolean()) {
                var res = new List<T>();
                var count = ReadUInt16();
                for (var i = 0; i < count; i++) {
                    res.Add(ReadEntity<T>());
                }
                return res;
            }
            return null;
        }

        /// <summary>
        /// Hands each element to process as it is created instead of building a list. process is
        /// never called when the flag is false.
        /// </summary>
        public void ReadListEntity<T>(Action<T> process) where T : IADSerializable, new() {
            if (ReadBoolean()) {
                var count = ReadUInt16();
                for (var i = 0; i < count; i++) {
                    process(ReadEntity<T>());
                }
            }
        }

        /// <summary>
        /// Each element is preceded by two UInt16 values, the pair that
        /// BinaryWriterNullable.WriteEntities writes (type ID, then a mask). Both must be consumed
        /// to keep the stream aligned.
        /// </summary>
        public List<IADSerializable> ReadEntities<T>() where T : IADSerializable, new() {
            if (ReadBoolean()) {
                var res = new List<IADSerializable>();
                var count = ReadUInt16();
                for (var i = 0; i < count; i++) {
                    var typeIdMask = ReadUInt16();
                    var desc = ReadUInt16();
                    res.Add(ReadEntity<T>());
                }
                return res;
            }
            return null;
        }

        /// <summary>
        /// Creates instances of TReal but returns them typed as TBase. This lets callers read a
        /// base-typed list whose elements all share one concrete type.
        /// </summary>
        public List<TBase> ReadListOfEntity<TBase, TReal>() where TReal : TBase, new() where TBase : IADSerializable {
            if (ReadBoolean()) {
                var res = new List<TBase>();
                var count = ReadUInt16();
                for (var i = 0; i < count; i++) {
                    res.Add(ReadEntity<TReal>());
                }
                return res;
            }
            return null;
        }

        /// <summary>
        /// Pairs with BinaryWriterNullable.WriteNullable(ICollection&lt;object&gt;), which writes
        /// the presence flag; the flagless Write(ICollection&lt;object&gt;) does not produce this
        /// layout. A false flag gives an empty list.
        /// </summary>
        public List<object> ReadListObjects() {
            var res = new List<object>();
            if (ReadBoolean()) {
                var count = ReadUInt16();
                for (var i = 0; i < count; i++) {
                    res.Add(ReadObject());
                }
            }
            return res;
        }
    }
}
