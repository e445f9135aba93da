/*
 * Parses a localization XML asset from Resources into a static list of rows, one for each child of
 * the document's first node, each holding a string ID and a text for every supported language. An
 * attribute whose name contains StringID gives the ID, and any other attribute fills the first
 * language whose name it contains. Languages without an attribute keep an empty string. Load
 * replaces SavedItems, so only the last loaded file is searched.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Xml;
using System.Linq;

public class XMLColumns
{
    public string stringID;
    public List<LanguageInfo> languageInfo = new List<LanguageInfo>();

    public string GetTextFromLanguage(SuportedLanguages lang)
    {
        // First throws if no entry matches, but rows built by Load hold one entry per enum value.
        return languageInfo.First(cond => cond.language == lang).text;
    }
}

public class LanguageInfo
{
    public SuportedLanguages language;
    public string text;

    public LanguageInfo(SuportedLanguages _language, string _text)
    {
        language = _language;
        text = _text;
    }
}



public class LanguageXMLManager
{

    public static List<XMLColumns> SavedItems = new List<XMLColumns>();

    // Load the language XML from resources into SavedItems
    public static void Load(string xmlName)
    {
        // If no asset exists at XML/ plus xmlName, this returns null and reading its text below
        // throws.
        TextAsset languageXml = (TextAsset)Resources.Load("XML/" + xmlName, typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver the parser does not fetch external resources such as DTDs referenced by
        // the XML.
        xmlDoc.XmlResolver = null;

        SavedItems = new List<XMLColumns>();
        xmlDoc.LoadXml(languageXml.text);

        XmlNode child = xmlDoc.FirstChild;

        var names = Enum.GetNames(typeof(SuportedLanguages));
        for (int i = 0; i < child.ChildNodes.Count; i++)
        {
            XmlAttributeCollection xmlAttributeCollection = child.ChildNodes[i].Attributes;

            XMLColumns newItem = new XMLColumns();

            // Filling in enum name order makes languageInfo index k match names[k], which the
            // attribute loop relies on.
            for (int j = 0; j < names.Length; j++)
            {
                newItem.languageInfo.Add(new LanguageInfo((SuportedLanguages)
                                        Enum.Parse(typeof(SuportedLanguages), names[j]),
                                        string.Empty));
            }

            for (int j = 0; j < xmlAttributeCollection.Count; j++)
            {
                // The ID check comes before language matching, so an attribute named StringID
                // never fills a language.
                if (xmlAttributeCollection[j].LocalName.Contains("StringID"))
                {
                    newItem.stringID = xmlAttributeCollection[j].Value;
                }
                else
                {
                    for (int k = 0; k < names.Length; k++)
                    {
                        // Matching is by substring, so an attribute named Text_FR fills FR;
                        // setting k to names.Length stops after the first match.
                        if (xmlAttributeCollection[j].LocalName.Contains(names[k]))
                        {
                            newItem.languageInfo[k].text = xmlAttributeCollection[j].Value;
                            k = names.Length;
                        }
                    }
                }
            }

            CheckIfMissingSomeLanguage(newItem);
            SavedItems.Add(newItem);

        }
    }

    static void CheckIfMissingSomeLanguage(XMLColumns col)
    {
        for (int i = 0; i < col.languageInfo.Count; i++)
        {
            if (col.languageInfo[i].text == string.Empty)
            {
            }
        }
    }

}
