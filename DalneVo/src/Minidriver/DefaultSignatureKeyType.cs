/*
 * Default signature key choices; a zero-initialised value means AskUser.
 */
namespace DalneVo.Minidriver
{
    public enum DefaultSignatureKeyType
    {
        AskUser = 0x00000000,

        DortelorApp = 0x00000001,

        ESign = 0x00000002
    }
}
