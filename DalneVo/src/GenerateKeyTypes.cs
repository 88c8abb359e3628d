/*
 * RSA key sizes, numbered 0 to 2 in ascending bit length.
 */
namespace DalneVo
{
    public enum GenerateKeyTypes
    {
        RSA2048 = 0,

        RSA3072 = 1,

        RSA4096 = 2
    }
}
