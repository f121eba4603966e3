using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GenerativeDesign.AssemblyInspector.Extensions
{
    public static class StringExtensions
    {
        public static bool EqualsIgnoreCase(this string input, string compare)
        {
            return input?.Equals(compare, StringComparison.InvariantCultureIgnoreCase) ?? false;
        }

        /// <summary>
        /// Returns collection of all text occurence found between
        /// provided start and end arguments. Text will be captured regardless
        /// of collection size or line separator.
        /// </summary>
        public static ICollection<string> GetAllTextBetweenValues(this string text, string start, string end)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new string[] { };
            }

            // Start and end are escaped, so they are matched literally, and '.' matches line breaks
            // too. For example, "[a][b]" with "[" and "]" gives "a" and "b".
            var regex = new Regex(Regex.Escape(start) + "(.*?)" + Regex.Escape(end), RegexOptions.Singleline);
            MatchCollection matches = regex.Matches(text);

            if (matches.Count == 0)
            {
                return new string[] { };
            }

            var foundValues = new List<string>();

            foreach (Match match in matches)
            {
                foundValues.Add(match.Groups[1].Value);
            }
            
            return foundValues;
        }   
    }
}
