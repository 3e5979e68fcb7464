/*
 * Stands in for ClientScriptProxy when no request or page exists. Registrations are dropped, and
 * both checks report true, so a caller that checks first treats every key as already registered.
 */
namespace Zallavio.RapidSpell
{
	using System;
	using System.Web;
	using System.Web.UI;

	internal class DesignTimeProxy : ClientScriptProxy
	{
		internal DesignTimeProxy() : base(null)
		{
		}

		#region Instance Methods
		public string GetWebResourceUrl(Type type, string resourceName)
		{
			// Gives a fixed marker string in place of a real resource URL.
			return "DESIGN TIME";
		}
		public override void RegisterClientScriptBlock(Control control, Type type, string key, string script, bool addScriptTags, bool registerWithAJAX)
		{
		}

		public override void RegisterStartupScript(Control control, Type type, string key, string script, bool addStartupTags, bool registerWithAJAX)
		{
		}

		public override bool IsStartupScriptRegistered(string key, System.Type t)
		{
			return true;
		}
		public override bool IsClientScriptBlockRegistered(string key, System.Type t)
		{
			return true;
		}
		#endregion	
	}
}
