namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Объект с полями класса могут копироваться в другой объект
    /// с полями данногоже класса или с полями наследуемых классов
    /// </summary>
    /// <typeparam name="T">тип объекта назначения</typeparam>
    public interface ICopyable<in T>
    {
        /// <summary>
        /// Копирует поля объекта в объект назначения согласно маске
        /// </summary>
        bool CopyWithMask(T from);
    }
}
