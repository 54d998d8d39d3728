namespace NetProtocol.Converting
{
	/// <summary>
	/// Label depth of a built serializer (ParameterManager.LabelType): 0 no nested entity, 1 a
	/// nested entity, 2 an array of nested entities, which also keeps Start, Index and Length.
	/// </summary>
	internal static class LabelType
	{
		public const int Type3 = 2;
	}
}
