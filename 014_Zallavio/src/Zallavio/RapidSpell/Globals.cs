using System.Web.UI;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Shared settings for locating the client-side files.
	/// </summary>
	internal class Globals
	{
		#region Public Static Methods

		/// <summary>
		/// page and location are ignored. The result is clientFilesFolder with name appended and no
		/// separator added.
		/// </summary>
		public static string resourceURL(Page page, string name, ClientFilesLocation location)
		{
			return clientFilesFolder + name;
		}
		#endregion

		/// <summary>
		/// Must end with "/" because file names are appended directly.
		/// </summary>
		public static string clientFilesFolder = "/Zallavio_RapidSpell_Web_Common/";
	}
}
