/*
 * Holds two fixed GUID values as internal static fields, named for summary information property
 * sets.
 */
using System;

namespace SELRABEX.Common.Helpers
{
	static class FormatId
	{
		internal static Guid SummaryInformation= new Guid("{F29F85E0-4FF9-1068-AB91-08002B27B3D9}");

		internal static Guid DocumentSummaryInformation = new Guid("{D5CDD502-2E9C-101B-9397-08002B2CF9AE}");
	}
}
