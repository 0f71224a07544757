/*
 * Filters a list of strings down to those that a case-insensitive Wildcard pattern matches,
 * keeping input order and only reading the input list.
 */
using System.Collections.Generic;

namespace ralbeVia.Utils.Zip
{
    /// <summary>
    /// gives a function to return a list with matching pattern
    /// </summary>
    public static class WildcardUse
    {
        public static IList<string> ReturnMatching(string wildcardPattern, IList<string> List)
        {
            IList<string> matchingList = new List<string>();
            // Built once and reused for every entry; IgnoreCase makes the match independent of
            // letter case.
            Wildcard wildcardPatternSearch = new Wildcard(wildcardPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            foreach (string thisSingleMember in List)
            {
                if (wildcardPatternSearch.IsMatch(thisSingleMember))
                    matchingList.Add(thisSingleMember);
            }
            // An empty input or no match gives an empty list, not null.
            return matchingList;
        }
    }
}
