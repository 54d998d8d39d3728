/*
 * Stores message batches per user string and reads them back by that string.
 */
using System.Collections.Generic;
using LordaRex.Infrastructure.Dto;

namespace LordaRex.Infrastructure
{
    public interface IMessageDatabase
    {
        void Save(IEnumerable<Message> messages, string user);

        IEnumerable<Message> Read(string user);
    }
}
