/*
 * Serializable save state for a conversation, storing node visibility as string key/value pairs
 * with booleans written as text.
 */
using System.Collections.Generic;


[System.Serializable]
public class StringPair
{
    public string Key;
    public string Value;

    public StringPair(string key, string value)
    {
        Key = key;
        Value = value;
    }
}

[System.Serializable]
public class ConversationData : Data
{
    public string conversationType;
    public List<StringPair> nodeVisibility = new List<StringPair>();

};
