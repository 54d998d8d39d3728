/*
 * Exception that carries only a message text, passed to Exception.
 */
using System;

namespace Templates
{
    public class TemplateException : Exception
    {
        public TemplateException(string errorText) : base(errorText) { }
    }
}
