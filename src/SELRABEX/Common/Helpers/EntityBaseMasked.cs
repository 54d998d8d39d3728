namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// One mask bit per field: field n sits in byte n/8 at bit n%8. For example, field 10 is byte 1
    /// with bit value 4.
    /// </summary>
    public abstract class EntityBaseMasked : EntityBase
    {
        /// <summary>
        /// Маска byte-массива, может быть null
        /// при InitializeMask, если количество полей равно нулю, то маска не инициализируется
        /// </summary>
        protected byte[] SerializeMask;

        protected EntityBaseMasked()
        {
            // FieldsCount is read from the base constructor, before derived fields are set, so an
            // override must not depend on instance state.
            InitializeMask(FieldsCount);
        }

        /// <summary>
        /// Количество полей сущности
        /// </summary>
        protected virtual byte FieldsCount { get { return 0; } }

        /// <summary>
        /// Инициализация маски
        /// </summary>
        protected void InitializeMask(int fieldsCount)
        {
            if (fieldsCount == 0) return; // Нет необходимости в создании маски при нулевом числе полей (пример - сущность структура)

            // Rounds up to whole bytes, so 9 fields need 2 bytes.
            var count = fieldsCount >> 3;
            if (count << 3 < fieldsCount)
                count++;

            // On resize, bytes are copied up to the shorter length and any new bytes start at
            // zero.
            var oldMask = SerializeMask;

            SerializeMask = new byte[count];

            if (oldMask == null) return;

            if (count > oldMask.Length)
                count = oldMask.Length;

            for (var j = 0; j < count; j++)
                SerializeMask[j] = oldMask[j];
        }

        /// <summary>
        /// Установить маску сериализации
        /// </summary>
        public void SetSerializeMask(int fieldNumber, bool isSet)
        {
            // fieldNumber must be below 8 times the mask length. With zero fields there is no
            // mask, and this throws.
            int ByteNum = fieldNumber >> 3;
            int BitNum = 1 << (fieldNumber - (ByteNum << 3));

            if (isSet)
                SerializeMask[ByteNum] |= (byte)BitNum;
            else
                SerializeMask[ByteNum] &= (byte)~BitNum;
        }

        /// <summary>
        /// Узнать маску сериализации
        /// </summary>
        public bool GetSerializeMask(int fieldNumber)
        {
            int ByteNum = fieldNumber >> 3;
            int BitNum = 1 << (fieldNumber - (ByteNum << 3));

            return (SerializeMask[ByteNum] & BitNum) != 0;
        }

        /// <summary>
        /// Установка битовой маски сериализации
        /// </summary>
        /// <param name="value">тpue - сериализуются значимые атрибуты, false - новые атрибуты</param>
        public void SetSerializeMask(byte value)
        {
            // Every byte gets the same value, so 0xFF also sets the unused high bits of the last
            // byte.
            for (int i = 0; i < SerializeMask.Length; i++)
                SerializeMask[i] = value;
        }

        /// <summary>
        /// Uses the same round-up as InitializeMask, for example 16 fields give 2 bytes and 17 give
        /// 3.
        /// </summary>
        public static int BytesCount(int fieldsCount)
        {
            var count = fieldsCount >> 3;
            if (count << 3 < fieldsCount) count++;
            return count;
        }
    }
}
