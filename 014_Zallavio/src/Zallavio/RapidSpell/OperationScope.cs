namespace Zallavio.RapidSpell
{
    /// <summary>
    /// An enumeration defining the scope of various operations in RapidSpell, such as which textboxes to check for spelling
    /// </summary>
    public enum OperationScope
    {
        /// <summary>
        /// To check all textboxes that you have assigned RapidSpell to in your form.
        /// </summary>
        AllAssignedTextBoxes,

        /// <summary>
        /// To check only the current textbox.
        /// </summary>
        CurrentTextBox
    }
}
