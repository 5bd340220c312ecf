using System.Xml;
using UnityEngine;

/// <summary>
/// One element of the game's config (Resources/config.xml). A missing element is an empty node,
/// never null: its strings read as "" and its booleans as false.
/// </summary>
[System.Serializable]
public class ConfigNode
{
	protected XmlElement element;

	public ConfigNode(XmlElement element)
	{
		this.element = element;
	}

	public virtual bool IsEmpty
	{
		get { return element == null; }
	}

	// Text of the child element named key.
	public virtual string GetString(string key)
	{
		XmlElement child = element != null ? element[key] : null;
		return child != null ? child.InnerText.Trim() : string.Empty;
	}

	public virtual bool GetBoolean(string key)
	{
		string value = GetString(key);
		return value == "1" || value.ToLowerInvariant() == "true";
	}
}

[System.Serializable]
public class ConfigData : ConfigNode
{
	private static XmlElement root;

	public ConfigData(XmlElement element) : base(element)
	{
	}

	// The child of the root <config> element with this name.
	public static ConfigData GetRootConfig(string name)
	{
		if (root == null)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(Utils.LoadTextFromResources("config"));
			root = doc.DocumentElement;
		}
		return new ConfigData(root).GetSubConfig(name);
	}

	public virtual ConfigData GetSubConfig(string name)
	{
		return new ConfigData(element != null ? element[name] : null);
	}

	// The child of this name whose id attribute matches.
	public virtual ConfigData GetSubConfig(string name, string id)
	{
		if (element != null)
		{
			foreach (XmlNode child in element.ChildNodes)
			{
				XmlElement e = child as XmlElement;
				if (e != null && e.Name == name && e.GetAttribute("id") == id)
					return new ConfigData(e);
			}
		}
		return new ConfigData(null);
	}

	// The child for the running platform: <iphone>, <android>, else <default>.
	public virtual ConfigData GetPlatform()
	{
		string name = "default";
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			name = "iphone";
		else if (Application.platform == RuntimePlatform.Android)
			name = "android";
		return GetSubConfig(name);
	}
}
