using System;

namespace App.Licensing
{
	/// <summary>
	/// The library hides its own strings behind these ids. The encoded table is not part of these
	/// sources, so nothing is decoded: every lookup answers String.Empty.
	/// </summary>
	internal static class StringTable
	{
		internal static class StringLookup
		{
			internal static string GetString(int id)
			{
				return String.Empty;
			}

			internal static object ResolveValue(object value)
			{
				return String.Empty;
			}
		}
	}
}
