using System.Collections.Generic;
using System.IO;
using System.Linq;
using LordaRex.Infrastructure.Dto;
using Newtonsoft.Json;

namespace LordaRex.Infrastructure
{
    /// <summary>
    /// Keeps each user's messages as one JSON file, "user.json", in the given folder; Save
    /// replaces what the user had stored.
    /// </summary>
    public class MessageDatabase : IMessageDatabase
    {
        private readonly string folder;

        public MessageDatabase(string folder)
        {
            this.folder = folder;
        }

        public void Save(IEnumerable<Message> messages, string user)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(GetPath(user), JsonConvert.SerializeObject(messages.ToArray()));
        }

        public IEnumerable<Message> Read(string user)
        {
            var path = GetPath(user);
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Message[]>(File.ReadAllText(path))
                : new Message[0];
        }

        private string GetPath(string user)
        {
            return Path.Combine(folder, user + ".json");
        }
    }
}
