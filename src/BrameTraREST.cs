using System;

using UnityEngine;
using System.Security.Cryptography;

[Serializable]
public class BrameTraREST : MonoBehaviour
{
	public static string brameTraGuid = string.Empty;
	
	/// <summary>
	/// Returns false for null or unparseable input. A missing "message" field reads as an empty
	/// string, which does not match.
	/// </summary>
	public static bool isErrorJson(string str) {
		bool isError = false;
		
		if (null != str) {
			JsonObj errJson = JsonObj.Create(str);
			if (errJson.IsValid())
				isError = errJson.GetString("message").Contains("error");
		}
		
		return isError;
	}
	
	/// <summary>
	/// Hex SHA-1 of the JSON followed by the application id. A 20-byte hash gives a 40-character
	/// lowercase string.
	/// </summary>
	public static string GenerateSignature(string json)
	{
		string dataToSign = json + GetApplicationId();
		
		System.Security.Cryptography.SHA1Managed sha1 = new System.Security.Cryptography.SHA1Managed();
		byte[] hash = sha1.ComputeHash(strToBytes(dataToSign));
		
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		foreach (byte b in hash)
			stringBuilder.Append(b.ToString("x2"));
		
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Keeps only the low byte of each UTF-16 char. Characters above 0xFF lose their high byte, so
	/// the server must hash the same way.
	/// </summary>
	public static byte[] strToBytes(string str)
	{
		byte[] result = new byte[str.Length];
		for(int i = 0; i < str.Length; ++i)
		{
			result[i] = System.BitConverter.GetBytes(str[i])[0];
		}
		return result;
	}
	
	public static int GetTitleId()
	{	
		return 4;
	}

	public static string GetTitleSKU()
	{
		string skuToUse = "mooniacs-free-iphone";
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			skuToUse = "mooniacs-free-iphone";
		else if (Application.platform == RuntimePlatform.Android)
			skuToUse = "mooniacs-free-android";
		return  skuToUse;
	}
	
	public static int GetTitleSKUId()
	{	
		int skuToUse = 0;
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			skuToUse = 1;
		else if (Application.platform == RuntimePlatform.Android)
			skuToUse = 2;
		return  skuToUse;
	}
	
	/// <summary>
	/// Seconds since 1970 in UTC, whatever the device's time zone. One second is 10,000,000 ticks.
	/// </summary>
	public static long GetTimeStamp()
	{
		DateTime oldDate = new DateTime(1970, 1, 1, 0, 0, 0); // or use Jan 1, 1880 for a Macintosh timestamp, or Jan 1, 2001 for a Mac OS X timestamp
		DateTime newDate = DateTime.UtcNow;
		
		TimeSpan ts = new TimeSpan(newDate.Ticks - oldDate.Ticks);
		return  ts.Ticks / TimeSpan.TicksPerSecond;
	}
	
	public static string GetAPIKey()
	{
		return ConfigData.GetRootConfig("brametra").GetString("apiKey");
	}
	
	public static string GetApplicationId()
	{
		return "YOUR_APPLICATION_ID"; //NOTE that hard coded core id is used as a salt when generating the hash
	}
	
	public static string GetDeviceId()
	{
		string dev = string.Empty;
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			dev = "iOS";
		else if (Application.platform == RuntimePlatform.Android)
			dev = "Android_" + brameTraGuid + "_";
		else
			dev = "UnknownDevice";
		// The concatenation binds before "as", so the prefix is always joined to the device
		// identifier.
		return dev+SystemInfo.deviceUniqueIdentifier as string;
	}
	
	public static string GetDeviceType()
	{
		// Quote-wrapped values like this are meant to be embedded directly as JSON string
		// literals.
		return "\"" + SystemInfo.deviceModel + "\"";
	}
	
	public static string GetPlatform()
	{
		string platform = "Unknown";
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			platform = "iOS";
		else if (Application.platform == RuntimePlatform.Android)
			platform = "Android";
		return platform;
	}
	
	public static string GetSoftwareVersion()
	{
		return "\"" + NordeniaSystemUtils.GetOSVersion() + "\"";
	}
	
	public static string GetManufacturer()
	{
		return "\"" + NordeniaSystemUtils.GetManufacturer() + "\"";
	}

	public static string GetModel_Major()
	{
		return "\"" + NordeniaSystemUtils.GetModelMajor() + "\"";
	}

	public static string GetModel_Minor()
	{
		return "\"" + NordeniaSystemUtils.GetModelMinor() + "\"";
	}
	
	public static string GetResolution()
	{
		return Screen.width.ToString() + "x" + Screen.height.ToString();
	}
	
	public static string GetGraphicsAPI()
	{
		return "\"OpenGL ES\"";
	}
	
	public static string GetGraphicsAPIVersion()
	{
		return "\"" + NordeniaSystemUtils.GetOpenGLVersion() + "\"";
	}
	
	public static string GetBaseURL()
	{
		return ConfigData.GetRootConfig("brametra").GetString("url");
	}
	
	/// <summary>
	/// Turns the client's unquoted JSON into real JSON by quoting every bare key and value; quoted
	/// strings, braces, brackets, colons, commas and white space are copied as they are, and a
	/// missing value becomes "".
	/// </summary>
	public static string jsonQuotes(string str)
	{
		System.Text.StringBuilder json = new System.Text.StringBuilder();
		int i = 0;
		while (i < str.Length)
		{
			int start = i;
			if (str[i] == '"')
			{
				for (i++; i < str.Length && str[i] != '"'; i++)
				{
					if (str[i] == '\\') i++;
				}
				i = Math.Min(i + 1, str.Length);
				json.Append(str, start, i - start);
			}
			else if ("{}[]:,".IndexOf(str[i]) >= 0 || char.IsWhiteSpace(str[i]))
			{
				json.Append(str[i++]);
				// A key with no value (the login's unset email or name) gets an empty string.
				if (str[i - 1] == ':' && str.Substring(i).TrimStart().IndexOfAny(new char[] { ',', '}' }) == 0)
					json.Append("\"\"");
			}
			else
			{
				while (i < str.Length && "{}[]:,\"".IndexOf(str[i]) < 0 && !char.IsWhiteSpace(str[i])) i++;
				json.Append('"').Append(str, start, i - start).Append('"');
			}
		}
		return json.ToString();
	}
	
	/// <summary>
	/// Wraps a value that the user typed as a quoted JSON string, which jsonQuotes copies whole, so
	/// a comma, colon, brace or quote in it stays part of the value.
	/// </summary>
	public static string jsonString(string str)
	{
		return "\"" + str.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
	}
}
