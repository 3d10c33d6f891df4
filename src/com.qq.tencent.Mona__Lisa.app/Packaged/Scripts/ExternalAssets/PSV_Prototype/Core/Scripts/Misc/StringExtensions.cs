using System;

namespace OBTAVEL_Prototype
{
    public static class StringExtensions
    {
        public static T ToEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        // The number the text holds, 0 when it holds none (an empty display).
        public static int ParseString(this string value)
        {
            int number;
            int.TryParse(value, out number);
            return number;
        }
    }
}
