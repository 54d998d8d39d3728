/*
 * Delegate shape for turning bytes into a string; position is passed by reference so the callee
 * can move it.
 */
namespace NetProtocol.Delegates
{
    public delegate string AnalyzeEntity(byte[] bytes, ref int position);
}
