/*
 * Chooses between person and company rules; in Validator, Company lets empty address fields pass.
 */
namespace WelviTia.Enums
{
    public enum ValidateInputTypes
    {
        Person,
        Company
    }
}
