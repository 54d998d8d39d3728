using System;

namespace GUI.Withdrawal
{
    /// <summary>
    /// Класс для динамического формирования выпадающего списка
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ComboItem<T>
    {
        public T Entity { get; protected set; }
        public ComboItem(T razdel, Func<T, string> textGetter)
        {
            Entity = razdel;
            m_textGetter = textGetter;
        }

        private Func<T, string> m_textGetter;

        /// <summary>
        /// Drop-down lists display this text. The getter runs on every call, so the text follows
        /// later changes to Entity.
        /// </summary>
        public override string ToString()
        {
            return m_textGetter(Entity);
        }
    }
    internal static class ComboItemExtention
    {
        /// <summary>
        /// as-оператор для базового типа System.Object
        /// Метод расширения привязывающий as-оператор для получения исходного объекта из ComboItem.
        /// При не выполнении условия возвращает null
        /// </summary>
        /// <typeparam name="T">Тип объекта, на который должен ссылаться текущий экземпляр</typeparam>
        /// <param name="item"></param>
        /// <returns>Ссылка на типизированный экземпляр или null, если приведение невозможно</returns>
        public static T As<T>(this object item) where T : class
        {
            // Gives null for null input, for a non-ComboItem, or for a ComboItem of another T,
            // because ComboItem<Derived> is not a ComboItem<Base>.
            return item == null ? null : (item as ComboItem<T>)?.Entity;
        }
    }
}
