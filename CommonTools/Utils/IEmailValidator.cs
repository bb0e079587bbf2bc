/*
 * Decides whether a given string counts as a valid email address.
 */
namespace Common.Tools.Utils
{
    public interface IEmailValidator
    {
        bool IsEmailValid(string email);
    }
}
