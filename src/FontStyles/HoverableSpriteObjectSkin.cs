/*
 * Declares an empty enum for hoverable sprite object skins, nested in a partial class.
 */
namespace FontStyles
{
    public static partial class HoverableSpriteObjectSkinEnum
    {
        public enum HoverableSpriteObjectSkin
        {
        }
    }
}
