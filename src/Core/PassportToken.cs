/*
 * Immutable pair of a token string and its PassportTokenType, both set once at construction.
 */
namespace Core {
	using SELRABEX.Common.DataStructures;
	using System;

	class PassportToken {
		public PassportToken(string value, PassportTokenType type) {
			this.Value = value;
			this.Type = type;
		}

		public string Value {
			get;
		}

		public PassportTokenType Type {
			get;
		}
	}
}
