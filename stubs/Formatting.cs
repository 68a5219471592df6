// Replaces an outside library (Sage.Formatting) that no registry serves: only what the hub control uses.
using System.Text.RegularExpressions;

namespace Sage.Formatting
{
    /// <summary>
    /// The client's source of token values.
    /// </summary>
    public interface IStringFormatter
    {
        /// <summary>
        /// Gives the value of the named token, or null when the token is unknown.
        /// </summary>
        string GetTokenValue(string tokenName);
    }

    public static class StringFormatHelper
    {
        private static readonly Regex _tokenPattern = new Regex("%(\\w+)%");

        /// <summary>
        /// Replaces each %Name% token whose value the formatter gives and leaves the others as
        /// they are. With a null formatter or text the text comes back unchanged.
        /// </summary>
        public static string ReplaceCustomTokens(string text, IStringFormatter formatter)
        {
            if (formatter == null || text == null)
                return text;

            return _tokenPattern.Replace(text, delegate(Match match)
            {
                string value = formatter.GetTokenValue(match.Groups[1].Value);
                return value ?? match.Value;
            });
        }
    }
}
