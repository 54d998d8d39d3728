/*
 * Named image store: saves streams, copies existing files and resolves names to paths.
 */
using System.IO;

namespace LordaRex.Infrastructure
{
    public interface IImageDatabase
    {
        string GetFilePath(string name);

        string Save(string name, Stream stream);

        void Copy(string source, string name);
    }
}
