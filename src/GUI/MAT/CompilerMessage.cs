/*
 * Holds either a compiler error or a plain text message for display; ToString prefers the error,
 * showing its text and line number, and both paths replace line breaks with spaces so each entry
 * fits on one line.
 */
using System;
using System.CodeDom.Compiler;

// ReSharper disable once CheckNamespace
namespace GUI.MAT
{
    public class CompilerMessage
    {
        public CompilerError Error;
        public String Message;

        public CompilerMessage(CompilerError error)
        {
            Error = error;
            Message = string.Empty;
        }

        public CompilerMessage(String message)
        {
            Error = null;
            Message = message.Replace(Environment.NewLine, " ");
        }

        public override String ToString()
        {
            if (Error == null)
            {
                return Message;
            }
            return String.Format("{0} в строке {1}", Error.ErrorText, Error.Line.ToString()).Replace(Environment.NewLine, " ");
        }
    }
}
