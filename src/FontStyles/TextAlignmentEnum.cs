/*
 * Turns alignment names into the nested TextAlignment enum and registers the same nine names with
 * GameServices under one shared enum key.
 */
using UnityEngine;

namespace FontStyles
{
    public static class TextAlignmentEnum
    {
        /// <summary>
        /// Key passed with every name in Register, so GameServices groups the nine values under it.
        /// </summary>
        public const string TextAlignmentEnumName = "TextAlignmentEnum";
        /// <summary>
        /// Uses exact, case-sensitive matches tested one after another, so "Center" returns 6 while
        /// "center" or " Center" falls through to the throw.
        /// </summary>
        public static TextAlignment Parse(string value)
        {
            if (value == "Left")
            {
                return TextAlignment.Left;
            }
			
            if (value == "Justified")
            {
                return TextAlignment.Justified;
            }
			
            if (value == "Bottom")
            {
                return TextAlignment.Bottom;
            }
			
            if (value == "Top")
            {
                return TextAlignment.Top;
            }
			
            if (value == "TopLeft")
            {
                return TextAlignment.TopLeft;
            }
			
            if (value == "Right")
            {
                return TextAlignment.Right;
            }
			
            if (value == "Center")
            {
                return TextAlignment.Center;
            }
			
            if (value == "MiddleJustified")
            {
                return TextAlignment.MiddleJustified;
            }
			
            if (value == "MiddleLeft")
            {
                return TextAlignment.MiddleLeft;
            }
			
            // Any unmatched input, null included, ends here, because null equals none of the names
            // and concatenates as an empty text.
            throw new EnumValueException("wrong enum value: " + value);
        }

        /// <summary>
        /// Registers the names in the order of their enum numbers, 0 to 8; a new member needs an
        /// enum entry, a Parse branch and a call here.
        /// </summary>
        public static void Register()
        {
            GameServices.RegisterEnumValue(TextAlignmentEnumName, "Left");
            GameServices.RegisterEnumValue(TextAlignmentEnumName, "Justified");
            GameServices.RegisterEnumValue(TextAlignmentEnumName, "Bottom");
            GameServices.RegisterEnumValue(TextAlignmentEnumName, "Top");
            GameServices.RegisterEnumValue(TextAlignmentEnumName, "TopLeft");
            GameServices.RegisterEnumValue(TextAlignmentEnumName, "Right");
            GameServices.RegisterEnumValue(TextAlignmentEnumName, "Center");
            GameServices.RegisterEnumValue(TextAlignmentEnumName, "MiddleJustified");
            GameServices.RegisterEnumValue(TextAlignmentEnumName, "MiddleLeft");
        }

        /// <summary>
        /// Inside this class, TextAlignment means this nested enum and hides UnityEngine's type of
        /// the same name.
        /// </summary>
        public enum TextAlignment
        {
            Left = 0,
            Justified = 1,
            Bottom = 2,
            Top = 3,
            TopLeft = 4,
            Right = 5,
            Center = 6,
            MiddleJustified = 7,
            MiddleLeft = 8,
        }
    }
}
