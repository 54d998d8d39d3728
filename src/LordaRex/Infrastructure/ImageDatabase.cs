using System.IO;

namespace LordaRex.Infrastructure
{
    /// <summary>
    /// Keeps the chat's pictures as files, by name, in the given folder.
    /// </summary>
    public class ImageDatabase : IImageDatabase
    {
        private readonly string folder;

        public ImageDatabase(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// The stored picture's path, or null when there is none of that name.
        /// </summary>
        public string GetFilePath(string name)
        {
            var path = Path.Combine(folder, name);
            return File.Exists(path) ? path : null;
        }

        public string Save(string name, Stream stream)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            using (var file = File.Create(path))
            {
                stream.CopyTo(file);
            }

            return path;
        }

        public void Copy(string source, string name)
        {
            Directory.CreateDirectory(folder);
            File.Copy(source, Path.Combine(folder, name), true);
        }
    }
}
