/*
 * Wraps an entity in a tab item. As unwraps any object back to that entity and gives null unless
 * the object is an XtraTabItem of exactly T.
 */
namespace GUI.BaseFormControls.ChatControl {

	internal class XtraTabItem< T> {
		public T Entity { get; protected set; }
		public XtraTabItem(T group) {
			this.Entity = group;
		}
	}

	static class XtraTabItemExtention {
		public static T As<T>(this object item) where T : class {
			if (item != null) {
				var tab = item as XtraTabItem<T>;
				if (tab != null) {
					return tab.Entity;
				}
			}
			return default(T);
		}
	}

}
