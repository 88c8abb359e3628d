/*
 * Card versions, numbered implicitly, so St30 is 0 and St37 is 2.
 */
namespace DalneVo.Utils
{
    internal enum CardVersion
    {
        St30,
        St35,
        St37
    }
}
