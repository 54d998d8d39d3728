namespace GUI.MAT.OptimizationChart
{
	// Делегат для события смены цветовой схемы 
	public delegate void ColorSchemaChangedEventHandler(object sender, ColorSchemaChangedEventArgs e);
}
