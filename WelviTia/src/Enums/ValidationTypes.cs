/*
 * Lists three validation cases as plain enum values, numbered 0 to 2 in declaration order.
 */
namespace WelviTia.Enums
{
    public enum ValidationTypes
    {
        OnlyNameAndSurname,
        FillPayParentBillingDataNameAndSurname,
        InsertAllDataAboutPerson
    }
}
