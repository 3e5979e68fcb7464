namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// Supplies the ThesaurusControl the Thesaurus component shows in its dialog.
	/// </summary>
	public interface IThesaurusControlProvider
	{
		IThesaurusControl GetThesaurusControl();
	}
}
