using System;
using System.Collections.Generic;
using System.Text;

public partial class JsonObj
{
	/// <summary>
	/// Splits JSON into the tokens ParseObject reads: quoted strings (without their quotes) and bare
	/// words are Str tokens, braces and brackets their own types; white space, ':' and ',' are skipped.
	/// </summary>
	public static Queue<Token> Tokenize(string json)
	{
		Queue<Token> tokens = new Queue<Token>();
		char[] ignoredChars = new char[] { ' ', '\t', '\r', '\n', ':', ',' };
		int i = 0;
		while (i < json.Length)
		{
			char c = json[i];
			if (IsIgnoredChar(c, ignoredChars))
			{
				i++;
				continue;
			}
			Token token = new Token();
			token.type = Token.JsonTokenType.Str;
			if (c == '{') token.type = Token.JsonTokenType.OpenBrace;
			else if (c == '}') token.type = Token.JsonTokenType.CloseBrace;
			else if (c == '[') token.type = Token.JsonTokenType.OpenBracket;
			else if (c == ']') token.type = Token.JsonTokenType.CloseBracket;
			if (token.type != Token.JsonTokenType.Str)
			{
				i++;
			}
			else if (c == '"')
			{
				// A backslash keeps the character after it, so \" does not end the string.
				StringBuilder str = new StringBuilder();
				for (i++; i < json.Length && json[i] != '"'; i++)
				{
					if (json[i] == '\\' && i + 1 < json.Length) i++;
					str.Append(json[i]);
				}
				i++;
				token.str = str.ToString();
			}
			else
			{
				int start = i;
				while (i < json.Length && !IsIgnoredChar(json[i], ignoredChars) && "{}[]\"".IndexOf(json[i]) < 0) i++;
				token.str = json.Substring(start, i - start);
			}
			tokens.Enqueue(token);
		}
		return tokens;
	}
}
