namespace GUI.Controls.Browser
{
	/// <summary>
	/// Фабрика браузерных контролов
	/// </summary>
	internal interface IBrowserFactory
	{
		/// <summary>
		/// The caller drives the returned browser through IBrowser.Initialize and Deinitialize.
		/// </summary>
		IBrowser CreateBrowser();
	}
}
