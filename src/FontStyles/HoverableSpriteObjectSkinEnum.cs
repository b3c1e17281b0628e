/*
 * Turns strings into HoverableSpriteObjectSkin values in name only: Parse throws
 * EnumValueException for every input, and Register adds nothing to GameServices.
 */
using UnityEngine;

namespace FontStyles
{
    public static partial class HoverableSpriteObjectSkinEnum
    {
        public const string HoverableSpriteObjectSkinEnumName = "HoverableSpriteObjectSkinEnum";
        public static HoverableSpriteObjectSkin Parse(string value)
        {
            throw new EnumValueException("wrong enum value: " + value);
        }

        public static void Register()
        {
        }
    }
}
