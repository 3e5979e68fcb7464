namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// Supplies the dialog form the Thesaurus component shows.
	/// </summary>
	public interface IDialogFormProvider
	{
		ThesaurusDialog GetDialogForm();
	}
}
