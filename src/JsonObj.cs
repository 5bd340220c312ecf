using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public partial class JsonObj
{
	// Token class for the tokenizer
	[Serializable]
	public class Token
	{
		[Serializable]
		public enum JsonTokenType
		{
			Unknown,
			Str,
			OpenBrace,
			CloseBrace,
			OpenBracket,
			CloseBracket
		}
		
		public JsonTokenType type;
		public string str;
	}
	
	Dictionary<string, string> fields;
	Dictionary<string, string[]> arrayFields;
	Dictionary<string, JsonObj> subfields;
	bool isValid;
	
	// Constructor
	public JsonObj()
	{
		fields = new Dictionary<string, string>();
		arrayFields = new Dictionary<string, string[]>();
		subfields = new Dictionary<string, JsonObj>();
		isValid = true;
	}
	
	/// <summary>
	/// Parses a JSON string into a tree. The result is always non-null, so callers must check
	/// IsValid instead of testing for null.
	/// </summary>
	public static JsonObj Create(string json)
	{
		JsonObj output = new JsonObj();
		JsonObj.ParseObject(Tokenize(json), output);
		return output;
	}
	
	public virtual string GetString(string fieldName)
	{
		return fields.ContainsKey(fieldName) ? fields[fieldName] : string.Empty;
	}
	
	public virtual int GetInt(string fieldName)
	{
		// Int32.Parse throws on a stored value that is not an integer. A missing field returns 0.
		return fields.ContainsKey(fieldName) ? Int32.Parse(fields[fieldName]) : 0;
	}
	
	public virtual string[] GetArray(string fieldName)
	{
		return arrayFields.ContainsKey(fieldName) ? arrayFields[fieldName] : new string[0];
	}
	
	public virtual JsonObj GetObj(string fieldName)
	{
		return subfields.ContainsKey(fieldName) ? subfields[fieldName] : null;
	}
	
	public virtual bool IsValid()
	{
		return isValid;
	}

	public static bool IsIgnoredChar(char c, char[] ignoredChars) {
		return Array.IndexOf(ignoredChars, c) > -1;
	}
	
	/// <summary>
	/// Consumes tokens from the shared queue. On any structural error it clears the queue, so every
	/// enclosing call also stops and is marked invalid.
	/// </summary>
	public static void ParseObject(Queue<Token> tokens, JsonObj jsonObjOut)
	{
		if (tokens.Count > 0)
		{
			Token token = null;
			
			// This should be an open brace
			token = tokens.Dequeue();
			if (token.type == Token.JsonTokenType.OpenBrace)
			{
				// Each field is a name token followed by a value token. No separator tokens are
				// expected between them.
				while (tokens.Count > 0 && tokens.Peek().type != Token.JsonTokenType.CloseBrace)
				{
					// This should be a string
					token = tokens.Dequeue();
					if (token.type == Token.JsonTokenType.Str)
					{
						string fieldName = token.str;
						
						// Parse field contents
						if (tokens.Count > 0)
						{
							// If the next token is a string, store next string under the field name
							if (tokens.Peek().type == Token.JsonTokenType.Str)
							{
								token = tokens.Dequeue();
								jsonObjOut.fields[fieldName] = token.str;
							}
							// If the next token is an open brace, recursively create a new tree node for the remaining content
							else if (tokens.Peek().type == Token.JsonTokenType.OpenBrace)
							{
								JsonObj newNode = new JsonObj();
								// The recursive call dequeues the nested object's own open and
								// close braces.
								ParseObject(tokens, newNode);
								jsonObjOut.subfields[fieldName] = newNode;	
								
								// An invalid child makes the parent invalid too, so the root
								// reports failure anywhere in the tree.
								if(!newNode.isValid) {
									jsonObjOut.isValid = false;
								}
							}
							// If the next token is an open bracket, store all strings in the list into an array
							else if (tokens.Peek().type == Token.JsonTokenType.OpenBracket)
							{
								token = tokens.Dequeue();
								
								List<string> strings = new List<string>();
								while (tokens.Count > 0 && tokens.Peek().type != Token.JsonTokenType.CloseBracket)
								{
									token = tokens.Dequeue();
									if (token.type == Token.JsonTokenType.Str)
										strings.Add(token.str);
									else 
									{
										// Should only contain strings
										tokens.Clear();
										jsonObjOut.isValid = false;
									}
								}
								
								// A missing close bracket means the input ran out. The field is
								// then left unset rather than stored half-filled.
								if (tokens.Count > 0 && tokens.Peek().type == Token.JsonTokenType.CloseBracket)
								{
									tokens.Dequeue();
									jsonObjOut.arrayFields[fieldName] = strings.ToArray();
								}
								else
								{
									// Malformed array
									tokens.Clear();
									jsonObjOut.isValid = false;
								}
							}
							// Invalid JSON
							else
							{
								tokens.Clear();
								jsonObjOut.isValid = false;
							}
						}
						// Invalid JSON
						else
						{
							tokens.Clear();
							jsonObjOut.isValid = false;
						}
					}
					// Bad JSON if field name is not a string
					else
					{
						tokens.Clear();
						jsonObjOut.isValid = false;
					}
				}
				
				// An empty queue here means the object was never closed.
				if (tokens.Count > 0 && tokens.Peek().type == Token.JsonTokenType.CloseBrace)
					tokens.Dequeue();
				else
				{
					// Bad close brace
					tokens.Clear();
					jsonObjOut.isValid = false;
				}
			}
			else
			{
				// Bad JSON if did not start with open brace
				tokens.Clear();
				jsonObjOut.isValid = false;
			}
		}
		else
			jsonObjOut.isValid = false;
	}
}
