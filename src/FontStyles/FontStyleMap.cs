/*
 * Registers three FontStyle enum values with the game services, in this order: Normal, Bold and
 * Title.
 */
namespace FontStyles
{
    public static class FontStyleMap
    {
        public static void RegisterFontStyles()
        {
            GameServices.RegisterEnumValue("FontStyle", "Normal");
            GameServices.RegisterEnumValue("FontStyle", "Bold");
            GameServices.RegisterEnumValue("FontStyle", "Title");
        }
    }
}
