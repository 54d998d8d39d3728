/*
 * Immutable pair of group and user ids used as a key, where two keys are equal only when both ids
 * match.
 */
using System;

namespace Core.Managers.ChatManager
{
	public struct ChatGroupUserKey : IEquatable<ChatGroupUserKey>
	{
		public readonly int Group;
		public readonly int User;

		public ChatGroupUserKey(int group, int user)
		{
			Group = group;
			User = user;
		}

		public override bool Equals(object obj)
		{
			return obj is ChatGroupUserKey gu && gu.Group == Group && gu.User == User;
		}

		public override int GetHashCode()
		{
			// Hashes by Group when it is non-zero, else by User; e.g. (5, 7) and (5, 9) both hash
			// to 5 but stay unequal.
			return Group != 0 ? Group : User;
		}

		public bool Equals(ChatGroupUserKey other)
		{
			return other.Group == Group && other.User == User;
		}
	}
}
