using System.Text.RegularExpressions;

namespace ralbeVia.Utils.Zip
{
    /// <summary>
    /// A regular expression made from a file pattern with * and ?
    /// </summary>
    public class Wildcard : Regex
    {
        public Wildcard(string pattern, RegexOptions options)
            : base(WildcardToRegex(pattern), options)
        {
        }

        public static string WildcardToRegex(string pattern)
        {
            return "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
        }
    }
}
