/*
 * A factory contract whose one method returns an IUserInterfaceForm, so dialog creation can be
 * swapped.
 */
namespace Zallavio.RapidSpell
{
    public interface IUserInterfaceFormProvider
    {
        IUserInterfaceForm CreateUserInterfaceForm();
    }
}
