using Facebook.Unity;
using Photon;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static manager, who handles the text from the language XML
/// </summary>
public static class TextLoaderManager
{
    /// <summary>
    /// Holds the enum's default value until SetCurrentLanguage is called.
    /// </summary>
    static SuportedLanguages currentLanguage;

    /// <summary>
    /// Read language XML
    /// </summary>
    /// <param name="xmlName"></param>
    public static void ReadXML(string xmlName = "GameTextXML")
    {
        // The default name loads Resources/XML/GameTextXML.
        LanguageXMLManager.Load(xmlName);
    }//end ReadXML

    /// <summary>
    /// Return current language
    /// </summary>
    /// <returns></returns>
    public static SuportedLanguages GetCurrentLanguage()
    {
        return currentLanguage;
    }//end GetCurrentLanguage()

    /// <summary>
    /// Set current language
    /// </summary>
    /// <param name="currentLang"></param>
    public static void SetCurrentLanguage(SuportedLanguages currentLang)
    {
        currentLanguage = currentLang;
    }//end SetCurrentLanguage

    /// <summary>
    /// Return found text
    /// </summary>
    /// <param name="stringId">String id</param>
    /// <param name="upperCase">If should be upper case</param>
    /// <returns></returns>
    public static string GetText(string stringId, bool upperCase = true)
    {
        upperCase = true;

        string result;

        // Linear scan. A row whose text is empty for this language is passed over, and later rows
        // with the same id are still tried.
        for (int i = 0; i < LanguageXMLManager.SavedItems.Count; i++)
        {
            if (LanguageXMLManager.SavedItems[i].stringID == stringId)
            {
                result = LanguageXMLManager.SavedItems[i].GetTextFromLanguage(currentLanguage);
                if (result != string.Empty)
                {
                    if (upperCase)
                        return result.ToUpper();
                    else
                        return result;
                    
                }              
            }
        }

        // Null when no row has non-empty text for the id in the current language.
        return null;

    }//end GetText()


}//end class TextLoaderManager
