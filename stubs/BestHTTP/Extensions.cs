// Stand-ins for the BestHTTP.Extensions helpers that WWWAuthenticateHeaderParser builds on: a
// list of header values and the string readers it parses with.
using System;
using System.Collections.Generic;

namespace BestHTTP.Extensions
{
	public class HeaderValue
	{
		public string Key { get; set; }
		public string Value { get; set; }

		public HeaderValue(string key)
		{
			Key = key;
		}
	}

	public class KeyValuePairList
	{
		public List<HeaderValue> Values { get; protected set; }
	}

	public static class Extensions
	{
		public static string TrimAndLower(string str)
		{
			return str == null ? null : str.Trim().ToLowerInvariant();
		}

		/// <summary>Reads up to the block character, and moves past it.</summary>
		public static string Read(this string str, ref int pos, char block)
		{
			int end = str.IndexOf(block, pos);
			if (end < 0)
			{
				end = str.Length;
			}
			string result = str.Substring(pos, end - pos);
			pos = Math.Min(end + 1, str.Length);
			return result;
		}

		/// <summary>Reads while the predicate holds.</summary>
		public static string Read(this string str, ref int pos, Func<char, bool> block)
		{
			int start = pos;
			while (pos < str.Length && block(str[pos]))
			{
				pos++;
			}
			return str.Substring(start, pos - start);
		}

		public static void SkipWhiteSpace(this string str, ref int pos)
		{
			while (pos < str.Length && char.IsWhiteSpace(str[pos]))
			{
				pos++;
			}
		}

		/// <summary>Reads a value up to the next comma, without its quotes if it has them.</summary>
		public static string ReadPossibleQuotedText(this string str, ref int pos)
		{
			if (pos < str.Length && str[pos] == '"')
			{
				pos++;
				string quoted = str.Read(ref pos, '"');
				str.Read(ref pos, ',');
				return quoted;
			}
			return str.Read(ref pos, ',').Trim();
		}
	}
}
