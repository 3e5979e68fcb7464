namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Interface of the factory for RapidSpellDialog form objects.  Used in conjuction with 
    /// RapidSpellForWindowsFormsDialog::SetUserInterfaceFormProvider.
    /// </summary>
    public interface IUserInterfaceFormProvider
    {
        /// <summary>
        /// May return any IUserInterfaceForm implementation, not only a Windows Forms dialog.
        /// </summary>
        IUserInterfaceForm CreateUserInterfaceForm();
    }
}
