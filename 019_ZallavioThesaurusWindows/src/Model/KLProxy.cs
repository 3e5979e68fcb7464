using System;

namespace Zallavio.Thesaurus.Model
{
	/// <summary>
	/// Lets the licence provider of the UI tell the model that the Thesaurus component was
	/// granted a design-time licence.
	/// </summary>
	internal class KLProxy
	{
		internal static bool uiGranted = false;

		public static void NotifyUIGrant()
		{
			uiGranted = true;
		}
	}
}
