using System.CodeDom.Compiler;

namespace TA
{
    /// <summary>
    /// Класс для передачи информации о результате компиляции скрипта
    /// </summary>
    public class CompilerMessage
    {
        /// <summary>
        /// Содержит информацию об ошибке(из результата компилятора)
        /// </summary>
        public CompilerError Error;
        /// <summary>
        /// Содержит текст сообщения(например, ошибка в нашем методе разбора скрипта)
        /// </summary>
        public string Message;

        /// <summary>
        /// Инициализация объекта ошибкой из компилятора
        /// </summary>
        /// <param name="error">Ошибка из компилятора</param>
        public CompilerMessage(CompilerError error)
        {
            Error = error;
            Message = string.Empty;
        }

        /// <summary>
        /// Инициализация объекта текстовым сообщением
        /// </summary>
        /// <param name="message">Сообщение</param>
        public CompilerMessage(string message)
        {
            Error = null;
            // Line breaks become spaces so the message fits on one line; a null message throws
            // here.
            Message = message.Replace(System.Environment.NewLine, " ");
        }

        /// <summary>
        /// Выдает текст сообщения
        /// </summary>
        /// <returns>Текст ошибки</returns>
        public override string ToString()
        {
            if (Error == null)
                return Message;
            // Compiler errors add the line number and also lose their line breaks.
            return string.Format("{0} в строке {1}", Error.ErrorText, Error.Line).Replace(System.Environment.NewLine, " ");
        }
    }
}
