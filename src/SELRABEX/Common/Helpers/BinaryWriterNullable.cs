/*
 * Writes values to a stream in the nullable binary layout that BinaryReaderNullable reads. Each
 * nullable value or list is prefixed by a Boolean presence flag from WriteNullableImpl, and the
 * payload follows only when that flag is true. Variable-length data carries a UInt16 count or byte
 * length ahead of it. Tagged objects go through WriteObject, which writes a one-byte ParameterType
 * tag before the value.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

#endregion

namespace SELRABEX.Common.Helpers {
    public class BinaryWriterNullable : BinaryWriter {
        #region Constructors

        /// <summary>
        /// Passing UTF-8 sets the encoding that BinaryWriter uses for its own string and char
        /// writes.
        /// </summary>
        public BinaryWriterNullable(Stream output)
            : base(output, Encoding.UTF8) {}

        #endregion

        /// <summary>
        /// Both overloads write the presence flag and return it, so the caller writes the payload
        /// only when it is true. Reference types, lists included, go through the object overload.
        /// </summary>
        private bool WriteNullableImpl<T>(T? value) where T : struct {
            var hasValue = value.HasValue;
            Write(hasValue);
            return hasValue;
        }

        private bool WriteNullableImpl(object value) {
            var hasValue = value != null;
            Write(hasValue);
            return hasValue;
        }

        /// <summary>
        /// Checking the length before WriteNullableImpl means an oversize buffer throws without
        /// leaving a stray presence flag in the stream. An empty array writes true followed by a
        /// zero length.
        /// </summary>
        public virtual void WriteNullable(byte[] buffer) {
            if (buffer != null && buffer.Length > ushort.MaxValue)
                throw new ArgumentException("Length exceeds " + ushort.MaxValue + " bytes", "buffer");
            if (WriteNullableImpl(buffer)) {
                // Lengths above 65,535 do not fit the UInt16 length, so they are rejected above
                // before anything is written.
                Write((ushort) buffer.Length);
                Write(buffer);
            }
        }

        public virtual void WriteNullable(string value) {
            // Encoding here keeps null distinct from an empty string. The 65,535 limit applies to
            // the UTF-8 byte count, so a string of 30,000 three-byte characters (90,000 bytes)
            // throws.
            WriteNullable(value != null ? Encoding.UTF8.GetBytes(value) : null);
        }

        public virtual void Write(DateTime value) {
            // Only Ticks is written, so the Kind of value does not reach the reader.
            Write(value.Ticks);
        }

        public virtual void WriteNullable(DateTime? value) {
            if (WriteNullableImpl(value)) {
                Write(value.Value);
            }
        }

        public virtual void WriteObject(object value) {
            ParameterType parameterType;
            try {
                // An enum member cannot be named "Byte[]", so byte arrays get their tag
                // explicitly. Every other type is looked up by its CLR type name; for example, a
                // boxed int has Name "Int32" and parses to ParameterType.Int32. A null value, or a
                // type with no matching member, ends in the catch below.
                if (value.GetType().Name == "Byte[]")
                    parameterType = ParameterType.ByteArray;
                else
                    parameterType = (ParameterType) Enum.Parse(typeof (ParameterType), value.GetType().Name);
            } catch (Exception e) {
                // The message carries the type name, or "null", and the original parse or
                // null-reference exception is kept as the inner exception.
                throw new Exception("WriteNullableListelement="+ (value != null ? value.GetType().Name : "null"), e);
            }
            // The tag is written before the value so that ReadObject can choose how to read what
            // follows.
            Write((byte) parameterType);
            switch (parameterType) {
                case ParameterType.ByteArray:
                    WriteNullable((byte[]) value);
                    break;
                case ParameterType.Int32:
                    Write((int) value);
                    break;
                case ParameterType.String:
                    WriteNullable((string) value);
                    break;
                case ParameterType.DateTime:
                    Write((DateTime) value);
                    break;
                case ParameterType.Double:
                    Write((double) value);
                    break;
                case ParameterType.UInt32:
                    Write((uint) value);
                    break;
                case ParameterType.UInt64:
                    Write((ulong) value);
                    break;
                case ParameterType.Int64:
                    Write((long) value);
                    break;
                case ParameterType.EntityType:
                    Write((EntityType) value);
                    break;
                case ParameterType.Boolean:
                    Write((bool) value);
                    break;
                default:
                    throw new NotImplementedException("Write unknown parameter type " + parameterType);
            }
        }

        public virtual void Write(IADSerializable entity) {}

        public virtual void WriteNullable(List<int> objects) {
            if (WriteNullableImpl(objects)) {
                Write((ushort) objects.Count);
                foreach (var obj in objects) {
                    Write(obj);
                }
            }
        }

        public virtual void WriteNullable(List<float> list) {
            if (WriteNullableImpl(list)) {
                Write((ushort) list.Count);
                foreach (var fl in list) {
                    Write(fl);
                }
            }
        }

        public virtual void WriteNullable(List<double> list) {
            if (WriteNullableImpl(list)) {
                Write((ushort) list.Count);
                foreach (var fl in list) {
                    Write(fl);
                }
            }
        }

        /// <summary>
        /// The header holds count, not the number of items in list, and only the first count items
        /// are written. For example, count 2 over a list of 5 writes a header of 2 and then the
        /// first two entities.
        /// </summary>
        public virtual void WriteNullable<T>(IEnumerable<T> list, int count) where T : IADSerializable {
            if (WriteNullableImpl(list)) {
                Write((ushort) count);
                foreach (var serializable in list) {
                    if (0 < count)
                        Write(serializable);
                    count--;
                }
            }
        }

        /// <summary>
        /// The type ID is written ahead of each entity so that
        /// BinaryReaderNullable.ReadNullablePolyList can pass it to its factory.
        /// </summary>
        public virtual void WriteNullablePolyList(ICollection<IADSerializable> list) {
            if (WriteNullableImpl(list)) {
                Write((ushort) list.Count);
                foreach (var serializable in list) {
                    var entityType = serializable.TypeID;
                    Write(entityType);
                    Write(serializable);
                }
            }
        }

        public virtual void WriteEntities(ICollection<IADSerializable> list) {
            if (WriteNullableImpl(list)) {
                Write((ushort) list.Count);
                foreach (var entity in list) {
                    // The type ID is cast to UInt16 and followed by a zero UInt16 mask. These are
                    // the two header values that BinaryReaderNullable.ReadEntities consumes before
                    // each element.
                    var entityType = (ushort) entity.TypeID;
                    Write(entityType);
                    ushort typeIDMask = 0;
                    Write(typeIDMask);
                    Write(entity);
                }
            }
        }

        public virtual void WriteNullable<T>(ICollection<T> list) where T : IADSerializable {
            if (WriteNullableImpl(list)) {
                Write((ushort) list.Count);
                foreach (var serializable in list) {
                    Write(serializable);
                }
            }
        }

        /// <summary>
        /// Writes the count with no presence flag, so objects must not be null here. Each element
        /// carries its own type tag from WriteObject.
        /// </summary>
        public virtual void Write(ICollection<object> objects) {
            Write((ushort) objects.Count);
            foreach (var obj in objects) {
                WriteObject(obj);
            }
        }

        /// <summary>
        /// The flag comes first, then the flagless Write supplies the count and the tagged
        /// elements. This is the layout BinaryReaderNullable.ReadListObjects expects.
        /// </summary>
        public virtual void WriteNullable(ICollection<object> objects) {
            if (WriteNullableImpl(objects))
                Write(objects);
        }

        /// <summary>
        /// Stored as UInt16, matching the reader's ReadUInt16 cast back to EntityType.
        /// </summary>
        public virtual void Write(EntityType value) {
            Write((ushort) value);
        }
    }
}
