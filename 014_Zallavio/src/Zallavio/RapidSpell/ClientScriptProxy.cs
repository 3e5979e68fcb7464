/*
 * Routes client-script registration for a page through one proxy per HTTP request, cached in
 * HttpContext.Current.Items. When there is no request context or no page, it falls back to a
 * do-nothing design-time subclass. Each instance method forwards to the older Page
 * script-registration calls and ignores the control, type, tag and AJAX arguments.
 */
namespace Zallavio.RapidSpell
{
	using System;
	using System.Web;
	using System.Web.UI;

	internal class ClientScriptProxy
	{
		private Page currentPage;
		
		#region Static Methods
		public static ClientScriptProxy GetCurrent(Page page)
		{
            if (System.Web.HttpContext.Current == null || page == null)
                return new Zallavio.RapidSpell.DesignTimeProxy();
			// The first caller in a request decides which page the cached proxy wraps, so later
			// calls that pass another page still get that first proxy.
			if (HttpContext.Current.Items["__ClientScriptProxyRS"] == null)
				HttpContext.Current.Items["__ClientScriptProxyRS"] = new ClientScriptProxy(page);
            return HttpContext.Current.Items["__ClientScriptProxyRS"] as ClientScriptProxy;
		}

		#endregion
		#region Constructor
		protected ClientScriptProxy(Page CurrentPage)
		{
			this.currentPage = CurrentPage;
		}
		#endregion

		#region Instance Methods
		public virtual void RegisterClientScriptBlock(Control control, Type type, string key, string script, bool addScriptTags, bool registerWithAJAX)
		{
			// Guards against the null page that the design-time subclass passes to the base
			// constructor.
			if (currentPage == null)
				return;
			currentPage.RegisterClientScriptBlock(key, script);
		}
		
		public virtual void RegisterStartupScript(Control control, Type type, string key, string script, bool addStartupTags, bool registerWithAJAX)
		{
			if (currentPage == null)
				return;
			currentPage.RegisterStartupScript(key, script);
		}

		public virtual bool IsStartupScriptRegistered(string key, System.Type t)
		{
			if (currentPage == null)
				return false;
			bool result = false;
			result = currentPage.IsStartupScriptRegistered(key);
			return result;	
		}
		public virtual bool IsClientScriptBlockRegistered(string key, System.Type t)
		{
			if (currentPage == null)
				return false;
			bool result = false;
			result = currentPage.IsClientScriptBlockRegistered(key);
			return result;	
		}
		#endregion	
	}
}
