/*
 * Satisfies the indicators view and dialog view interfaces with empty bodies, so code that drives
 * the view can run without showing any window.
 */
using System.Collections.Generic;

namespace GUI.MAT.Objects {
	public class FakeUpdateIndicatorsView : IUpdateIndicatorsView, IDialogView {
		public event System.Action<int> RequestSiteIndicatorEvent; 
		
		public event System.Action RefreshIndicatorsListEvent; 
		
		public void SetIndicatorsDataSource(List<IndicatorRow> newDataSource) {
			
		}

		public void ViewShowDialog(string filterText, bool strategy) {

		}

		public event System.Action ViewClosed;


		public void ShowErrorMessage(string errorText, string errorCaption = null) {
			
		}

		/// <summary>
		/// The only member that acts: passes the id to RequestSiteIndicatorEvent subscribers, and
		/// does nothing when none are attached.
		/// </summary>
		public void RequestIndicator(int id) {
			if (RequestSiteIndicatorEvent != null)
				RequestSiteIndicatorEvent.Invoke(id);
		}
	}
}
