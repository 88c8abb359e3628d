/*
 * Supplies color strings, either hex codes or color names, for view models to bind, such as the
 * required and optional textbox backgrounds.
 */
namespace WelviTia.Utils
{
    public static class Colors
    {
        public static string ActiveButtonBackgroundLightBlue { get { return "#C8E7F1"; } }
        public static string Transparent { get { return "Transparent"; } }
        public static string TextBoxBgRequired { get { return "#FCF3C4"; } }
        public static string TextBoxBgOptional { get { return "White"; } }
    }
}
