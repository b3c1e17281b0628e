/*
 * Declares an empty enum for progress bar skins, nested in a partial class.
 */
namespace FontStyles
{
    public static partial class ProgressbarSkinEnum
    {
        public enum ProgressbarSkin
        {
        }
    }
}
