/*
 * Holds the lowercase string values used as order status codes.
 */
namespace WelviTia.Enums
{
    public static class OrderStatusTypes
    {
        public readonly static string Sended = "sended";
        public readonly static string Received = "received";
        public readonly static string Printed = "printed";
    }
}
