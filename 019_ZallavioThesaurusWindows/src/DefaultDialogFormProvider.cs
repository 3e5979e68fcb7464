namespace Zallavio.Thesaurus.Windows
{
    /// <summary>
    /// Creates a new instance of ThesaurusDialog each time GetDialogForm() is called.
    /// </summary>
    public class DefaultDialogFormProvider : IDialogFormProvider
    {
        /// <summary>
        /// Returns a new instance of ThesaurusDialog.
        /// </summary>
        /// <returns>New instance of ThesaurusDialog.</returns>
        public virtual ThesaurusDialog GetDialogForm()
        {
            // Virtual so a subclass can supply its own dialog; each call returns a separate form,
            // never a shared one.
            return new ThesaurusDialog();
        }
    }
}
