/*
 * Outcome of a parse: Success is explicitly zero, so Error takes the value one.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.CSharp;
using TA.Script;
using GUI.MAT;

namespace GUI
{
    public enum ParseResult
    {
        Success = 0,
        Error
    }
}
