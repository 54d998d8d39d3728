namespace NetProtocol.Converting
{
	/// <summary>
	/// How a recall leaves its case (compared with the label depth in ParameterManager.AddReCall):
	/// JumpOnNull builds the known types once, while Types is null.
	/// </summary>
	internal enum ExitCaseType
	{
		JumpOnNull = 2
	}
}
