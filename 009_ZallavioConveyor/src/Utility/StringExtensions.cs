namespace Zallavio.Conveyor.Utility
{
    public static class StringExtensions
    {
        /// <summary>The text before the first occurrence of the marker, or all of it when there is none.</summary>
        public static string TextPreceding(this string text, string marker)
        {
            var index = text.IndexOf(marker);
            return index < 0 ? text : text.Substring(0, index);
        }

        /// <summary>The text after the first occurrence of the marker, or null when there is none.</summary>
        public static string TextFollowing(this string text, string marker)
        {
            var index = text.IndexOf(marker);
            return index < 0 ? null : text.Substring(index + marker.Length);
        }
    }
}
