using System;
using System.IO;
using System.Web.UI;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Shared settings for locating the client-side files, and the check of dictionary paths named by the client.
	/// </summary>
	internal class Globals
	{
		#region Public Static Methods

		public static string resourceURL(Page page, string name, ClientFilesLocation location)
		{
			return clientFilesFolder + name;
		}

		/// <summary>
		/// The full path of a dictionary file named by the client; it must lie inside the web application's folder.
		/// </summary>
		public static string appFilePath(Page page, string path)
		{
			string appFolder = Path.GetFullPath(page.Request.PhysicalApplicationPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			if (!Path.GetFullPath(path).StartsWith(appFolder, StringComparison.Ordinal))
				throw new Exception("The dictionary file must be inside the folder of the web application.");
			return Path.GetFullPath(path);
		}
		#endregion

		public static string clientFilesFolder = "/Zallavio_RapidSpell_Web_Common/";
	}
}
