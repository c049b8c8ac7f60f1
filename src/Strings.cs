/*
 * Singleton that looks up localized text by key. The first translate call loads Strings/<lang>
 * from Resources for each entry in languages, each a flat JSON object mapping keys to strings. A
 * lookup tries currentLang, then langDefault, and otherwise returns the text "null".
 */
using UnityEngine;
using System.Collections.Generic;

public class Strings : MonoBehaviour
{
	public static Strings	self;
	/// <summary>
	/// Static, so the tables are loaded once and shared by every instance.
	/// </summary>
	public static Dictionary <string, Dictionary <string, string>>	words = null;
	public string[]		languages;
	public string       debugLanguage = "English";
	public string langDefault = "English";
	
	private string osLanguage;
	
	/// <summary>
	/// Needs an Awake to have run first so self is set.
	/// </summary>
	public static string s(string key)
	{
		return (self.translate(key));
	}
	
	public static string s(string key, params object[] args)
	{
		return (self.translate(key, args));
	}
	
	public string currentLang
	{
		get
		{
			// Outside the editor, an Unknown system language falls back to the name
			// Library.GetLanguage gave in Awake.
			if (Application.isEditor)
				return (debugLanguage);
			else if (Application.systemLanguage == SystemLanguage.Unknown)
				return (osLanguage);
			else
				return (Application.systemLanguage.ToString());
		}
	}
	
	void Awake()
	{
		self = this;
		osLanguage = Library.GetLanguage();
		Debug.Log(osLanguage);
		
	}
	
	public string	translate(string key)
	{
		if (words == null)
		{
			words = new Dictionary <string, Dictionary <string, string>>();
			foreach (string lang in languages)
				Localize(lang);
		}
		
		string	ret = "null";
		if (words.ContainsKey(currentLang))
		{
			if (words[currentLang].ContainsKey(key))
				ret = words[currentLang][key];
			else
				if (words[langDefault].ContainsKey(key))
					ret = words[langDefault][key];
		}
		else
			if (words[langDefault].ContainsKey(key))
				ret = words[langDefault][key];
		
		return (ret);
	}
	
	public string	translate(string key, params object [] args)
	{
		// The translated text is the format string, so its {0}-style placeholders are filled from
		// args.
		return (string.Format(translate(key), args));
	}
	
	private void	Localize(string lang)
	{
		TextAsset txt = Resources.Load("Strings/" + lang.ToString()) as TextAsset;
		
		// A language with no resource file gets no table, so its lookups fall back to langDefault.
		if (txt != null)
		{
			words.Add(lang, new Dictionary<string, string>());
			AddWords(lang, txt.text);
		}
	}
	
	public void		AddWords(string lang, string text)
	{
		Dictionary<string, object> dic = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		foreach (KeyValuePair<string,object> key in dic)
		{
			// Values that are not strings are stored as null, and a key already in the table makes
			// Add throw.
			words[lang].Add(key.Key, key.Value as string);
		}
		 
	}	
}
