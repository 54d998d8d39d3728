/*
 * Satisfies the strategies view and dialog view interfaces with empty bodies, so code that drives
 * the view can run without showing any window.
 */
using System.Collections.Generic;
using GUI.MAT;

namespace GUI.MAT.Objects {
	public class FakeUpdateStrategiesView : IUpdateStrategiesView, IDialogView {
		public event System.Action<int> RequestSiteStrategyEvent;
		
		public event System.Action RefreshStrategyListEvent; 
		
		public void SetStrategiesDataSource(List<StrategyRow> newDataSource) {
			
		}

		public void ViewShowDialog(string filterText, bool strategy) {


		}

		public event System.Action ViewClosed;


		public void ShowErrorMessage(string errorText, string errorCaption = null) {
			
		}

		/// <summary>
		/// The only member that acts: passes the id to RequestSiteStrategyEvent subscribers, and
		/// does nothing when none are attached.
		/// </summary>
		public void RequestStrategy(int id) {
			if(RequestSiteStrategyEvent != null)
				RequestSiteStrategyEvent.Invoke(id);
		}
	}
}
