/*
 * Turns a WWW-Authenticate header value into an ordered list of HeaderValue entries, stored in
 * Values by the constructor. The first entry holds the lowercased scheme; each later entry holds a
 * lowercased parameter name and its value, which may be quoted.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// WWW-Authenticate header parser as per https://tools.ietf.org/html/rfc7235#section-4.1
    /// </summary>
    public sealed class WWWAuthenticateHeaderParser : KeyValuePairList
    {
        /// <summary>
        /// Base contructor that takes the content of the header.
        /// </summary>
        public WWWAuthenticateHeaderParser(string headerValue)
        {
            this.Values = ParseQuotedHeader(headerValue);
        }

        private List<HeaderValue> ParseQuotedHeader(string str)
        {
            var list = new List<HeaderValue>();

            // A null header gives an empty list, with no scheme entry.
            if (str != null)
            {
                int pos = 0;

                // The scheme is the leading run of characters that are neither whitespace nor
                // control characters.
                string type = Extensions.TrimAndLower(str.Read(ref pos, ch => !Char.IsWhiteSpace(ch) && !Char.IsControl(ch)));
                list.Add(new HeaderValue(type));

                // Each pass takes one key up to '=' and then its value. The loop ends only when
                // the read helpers move pos to the end of the string.
                while (pos < str.Length)
                {
                    string key = Extensions.TrimAndLower(str.Read(ref pos, '='));

                    var kvp = new HeaderValue(key);

                    str.SkipWhiteSpace(ref pos);

                    kvp.Value = str.ReadPossibleQuotedText(ref pos);

                    list.Add(kvp);
                }
            }

            return list;
        }
    }
}
