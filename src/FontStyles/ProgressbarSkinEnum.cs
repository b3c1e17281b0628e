/*
 * Parse throws EnumValueException for any input, and Register adds no names to GameServices, so no
 * ProgressbarSkin string is accepted.
 */
using UnityEngine;

namespace FontStyles
{
    public static partial class ProgressbarSkinEnum
    {
        public const string ProgressbarSkinEnumName = "ProgressbarSkinEnum";
        public static ProgressbarSkin Parse(string value)
        {
            throw new EnumValueException("wrong enum value: " + value);
        }

        public static void Register()
        {
        }
    }
}
