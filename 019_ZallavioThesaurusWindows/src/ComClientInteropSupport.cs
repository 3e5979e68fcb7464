namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// This class is a helper class so that you can specify a key using a parameterless
	/// constructor.  This is useful when working with COM interop: IDispatchImpl generates
	/// an error when passing a parameter to default public constructor, so if you want
	/// to use a key with a multi user license, this can be done by calling Key = "yourkey";
	/// </summary>
	public class ComClientInteropSupport
	{
		/// <summary>
		/// One static key shared by every Thesaurus created in the process. It is read by each
		/// Thesaurus when its licence is checked.
		/// </summary>
		internal static string _key = null;
		/// <summary>
		/// Gets or sets the key.  Pass the multi-user key you received to load the Thesaurus 
		/// component with a multiple user license.
		/// </summary>
		public string Key
		{
			// Write-only, so COM clients can supply a key through a parameterless object without
			// reading it back.
			set
			{
				_key = value;
			}
		}
		/// <summary>
		/// Empty constructor. if you want to use a key with a multi user license, this can be done 
		/// by calling Key = "yourkey";
		/// </summary>
		public ComClientInteropSupport()
		{
		}
	}
}
