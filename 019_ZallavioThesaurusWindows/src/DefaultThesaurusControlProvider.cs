namespace Zallavio.Thesaurus.Windows
{
    /// <summary>
    /// Creates a new instance of ThesaurusControl each time GetThesaurusControl() is called.
    /// </summary>
    public class DefaultThesaurusControlProvider : IThesaurusControlProvider
    {
        /// <summary>
        /// Returns a new instance of ThesaurusControl.
        /// </summary>
        /// <returns>New instance of ThesaurusControl.</returns>
        public virtual IThesaurusControl GetThesaurusControl()
        {
            // Each call builds a fresh control so callers never share an instance; override to
            // supply another implementation.
            IThesaurusControl control = new ThesaurusControl();            
            return control;
        }
    }
}
