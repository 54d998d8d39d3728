using System;

#region Using Directives

#endregion Using Directives

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Byte type tags for parameter values; a reader picks its decoder from the tag, so the numbers
    /// must match on both sides.
    /// </summary>
    public enum ParameterType : byte
    {
        // Summary:
        //     Пусто.
        None = 0,
        //
        // Summary:
        //     32-битное знаковое целое число (Int32).
        Int32 = 1,
        //
        // Summary:
        //     Символьная строка.
        String = 2,
        //
        // Summary:
        //     Структура даты и времени, представляющая дату и время, как правило, в
        //     диапазоне с 00:00:00 12 января 0001 года по 23:59:59 31 декабря 9999 года.
        DateTime = 3,
        //
        // Summary:
        //     Число с плавающей запятой двойной точности, представляющее значения с плавающей
        //     запятой с точностью до 15-16-ти знаков.
        Double = 4,
        //
        // Summary:
        //     32-битное беззнаковое целое число (UInt32).
        UInt32 = 5,
        //
        // Summary:
        //     64-битное знаковое целое число (Int64).
        Int64 = 6,
        //
        // Summary:
        //     64-битное беззнаковое целое число (UInt64).
        UInt64 = 7,
        //
        // Summary:
        //     Тип сущности, доступной через драйвер для обработки.
        EntityType = 8,
        //
        // Summary:
        //     Массив байтов.
        ByteArray = 9,
        //
        // Summary:
        //     Логическое значение, представляющее true или false.
        Boolean = 10,
    }
}
