/*
 * Splits a chat message into TEXT, SPACE and SMILE fragments by matching smile codes from the
 * shared static _splitters list one character at a time. The implicit string conversion runs a
 * small state machine. In TEXT state it looks for the first character of a splitter. In SMILE
 * state it keeps extending the candidate until a character no longer fits, then emits the
 * candidate if its length equals a whole splitter. ToString renders the fragments for inspection.
 */
using System.Collections.Generic;
using System.Linq;

namespace GUI.BaseFormControls.ChatControl {
	struct ChatTextScanner {
		public KeyValuePair<StateType, string>[] textFragments;
		/// <summary>
		/// Must be assigned before any conversion, since IsSmile indexes it directly.
		/// </summary>
		public static string[] _splitters;
		public enum StateType {
			TEXT, SMILE, SPACE, NEXT
		}

		public override string ToString() {
			return string.Join(" ", this.textFragments.Select(t => "[" + t.Key + "] " + t.Value));
		}

		/// <summary>
		/// Returns the first splitter at or after index whose character at pos equals c, so the
		/// search never moves back to earlier splitters.
		/// </summary>
		public static bool IsSmile(char c, int pos, ref int index) {
			for (int i = index; i < _splitters.Length; i++) {
				if (_splitters[i].Length > pos && _splitters[i][pos] == c) {
					index = i;
					return true;
				}
			}
			return false;
		}

		public static implicit operator ChatTextScanner(string text) {
			List<KeyValuePair<StateType, string>> list = new List<KeyValuePair<StateType, string>>();
			StateType stateType = StateType.TEXT;
			int splitterFinded = 0;
			int substringStartIndex = 0;
			int tempIndex = 0;
			for (int i = 0; i < text.Length; i++) {
				char c = text[i];
				switch (stateType) {
					case StateType.TEXT:
						if (IsSmile(c, 0, ref splitterFinded)) {
							stateType = StateType.SMILE;
							tempIndex = i;
							goto ENDMARK;
						}
						break;
					case StateType.SMILE:
						bool finded = false;
						// Rechecks the whole candidate on each character so the match can move
						// forward to a later splitter that shares the same first character.
						for (int j = tempIndex; j <= i; j++) {
							int index = splitterFinded;
							if (!(finded = IsSmile(text[j], j - tempIndex, ref index) && _splitters[index][0] == text[tempIndex])) {
								break;
							}
							else {
								splitterFinded = index;
							}
						}
						if (finded) {
							goto ENDMARK;
						}
						stateType = StateType.TEXT;
						// Example with splitter ":)": in "a:)b", at 'b' i - tempIndex is 2, so "a"
						// and ":)" are emitted and 'b' is rescanned as text.
						if (i - tempIndex == _splitters[splitterFinded].Length) {
							if (substringStartIndex < tempIndex) {
								list.Add(new KeyValuePair<StateType, string>(StateType.TEXT, text.Substring(substringStartIndex, tempIndex - substringStartIndex)));
							}
							list.Add(new KeyValuePair<StateType, string>(StateType.SMILE, _splitters[splitterFinded]));
							substringStartIndex = i;
							splitterFinded = 0;
							goto case StateType.TEXT;
						}
						splitterFinded = 0;
						break;
				}

				if (c == ' ') {
					if (substringStartIndex < i) {
						list.Add(new KeyValuePair<StateType, string>(StateType.TEXT, text.Substring(substringStartIndex, i - substringStartIndex)));
					}
					list.Add(new KeyValuePair<StateType, string>(StateType.SPACE, " "));
					substringStartIndex = i + 1;
					continue;
				}

			ENDMARK:;
			}
			// Handles a smile that ends the text, since no following character triggered its
			// emission.
			if (stateType == StateType.SMILE && (text.Length - tempIndex == _splitters[splitterFinded].Length)) {
				if (substringStartIndex < tempIndex) {
					list.Add(new KeyValuePair<StateType, string>(StateType.TEXT, text.Substring(substringStartIndex, tempIndex - substringStartIndex)));
				}
				list.Add(new KeyValuePair<StateType, string>(StateType.SMILE, _splitters[splitterFinded]));
			}
			else if (stateType != StateType.NEXT) {
				list.Add(new KeyValuePair<StateType, string>(StateType.TEXT, substringStartIndex == 0 ? text : text.Substring(substringStartIndex)));
			}
			return new ChatTextScanner() {
				textFragments = list.ToArray()
			};
		}
	}
}
