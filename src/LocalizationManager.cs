using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class LocalizationManager
{
	/**
	 * Variable used for the singleton presence
	 */
	public static LocalizationManager instance;
	 
	/**
	 * The dictionary containing all the localized string.
	 */
	Dictionary<string, Dictionary<string, string>> localizedContent;
	 
	/**
	 * Container for the languages supported
	 */
	string[] languages = new string[] { "en", "de", "fr", "es", "pt", "it" };
	 
	/**
	 * Container for the conversion of Unity language configuration into the localized string manager.
	 */
	Dictionary<string, string> unityLanguages = new Dictionary<string, string>();
	 
	/**
	 * The current language used.
	 */
	string _currentLanguage = "en";
	 
	/**
	 * Constructor of the LocalizationManager class
	 */
	public LocalizationManager ()
	{
		unityLanguages.Add("English", "en");
		unityLanguages.Add("German", "de");
		unityLanguages.Add("French", "fr");
		unityLanguages.Add("Spanish", "es");
		unityLanguages.Add("Portuguese", "pt");
		unityLanguages.Add("Italian", "it");
	}

	/**
     * i is the instance of the LocalizationManager class
	 */
	public static LocalizationManager i {
		get {
			if (instance == null)
			{
				instance = new LocalizationManager();
			}
			return instance;
		}
	}
	
	/**
	 * Returns the string asserted to the ID requested
	 * 
	 * @param ID The string ID
	 * @return The string attributed to it
	 */
	public string GetText (string ID) {
		// An unknown id, or a language with no table, gives an empty string instead of throwing.
		try {
			return localizedContent[_currentLanguage][ID];
		}
		catch (KeyNotFoundException)
		{
			return string.Empty;
		}
	}
 
	/**
	 * Load the languages strings into the dictionary.
	 */
	public void initStrings () {
		// Expects localized_texts/LStrings in Resources; each node must have a public field named
		// after every language code.
		XmlSerializer serializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));
		
		TextAsset textAsset = Resources.Load ("localized_texts/LStrings") as TextAsset;
		Stream stream = new MemoryStream (textAsset.bytes, false);
		
		XMLLocalizedStringContainer translationsContainer = serializer.Deserialize (stream) as XMLLocalizedStringContainer;
		stream.Close ();
		 
		// fill the dictionary
		for (int i=0; i<languages.Length; i++) {
			Dictionary<string, string> tempLocalizedString = new Dictionary<string, string> ();
			string language = languages [i];
			 
			for (int j=0; j<translationsContainer.xmlLocalizedStringNodes.Count; j++) {
				System.Type type = translationsContainer.xmlLocalizedStringNodes [j].GetType ();
				System.Reflection.FieldInfo fieldInfo = type.GetField (language);
				string str = (string)fieldInfo.GetValue (translationsContainer.xmlLocalizedStringNodes [j]);
				 
				// A duplicate id throws from Add; calling this twice without init would also throw
				// on the language keys.
				tempLocalizedString.Add (translationsContainer.xmlLocalizedStringNodes [j].id, str);
			}
			 
			localizedContent.Add (language, tempLocalizedString);
		}
	}
	
	/// <summary>
	/// On Android it reads the default locale's language name in English, e.g. "German", and parses
	/// it as SystemLanguage. Where the Java call fails, Unity's own value is used, and an unparsed
	/// name gives Unknown.
	/// </summary>
	public static SystemLanguage GetApplicationSystemLanguage () {
		string systemLanguage = "English";
		
		try {
			AndroidJavaClass cls_Locale = new AndroidJavaClass("java/util/Locale");
				
			AndroidJavaObject Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
			AndroidJavaObject currentLocale = cls_Locale.GetStatic<AndroidJavaObject>("US");
				
			systemLanguage = Locale.Call<string>("getDisplayLanguage",currentLocale);
		}
		catch {
			return Application.systemLanguage;
		}
				
		SystemLanguage sys;

      	try {
        	sys = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), systemLanguage);
      	}
		catch {
			sys = SystemLanguage.Unknown;
		}
		
		return sys;
		
	}
	
	/**
	 * 
	 * Initialize the system.
	 * 
	 * 
	 * The current Language defines which the default language to take.
	 * 
	 * For now we are taking the Unity language system, but we still have the opportunity to change to use another system.
	 *
	 *
	 */
	public void init (string currentLanguage) {
 
		// Instantiate the container to receive all the content
		localizedContent = new Dictionary<string, Dictionary<string, string>>();
		 
		// initializes the strings
		initStrings ();
		 
		string tmp = string.Empty;
		// currentLanguage is a Unity language name such as "French"; names not in the table fall
		// back to "en".
		if (unityLanguages.TryGetValue (currentLanguage, out tmp)) {
			_currentLanguage = tmp;
		}
		else {
			// Default language if we don't have
			_currentLanguage = "en";
		}
	}
}
