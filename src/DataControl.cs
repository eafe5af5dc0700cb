using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-memory store for all saved state. "Globals" holds the globals, a single segment is a location
/// id, and "location/element" is an element.
/// </summary>
public class DataControl
{
    private static readonly DataControl instance = new DataControl();

    private DataControl() { }

    public static DataControl DB
    { get { return instance; } }

    public const string GLOBALS_KEY = "Globals";
    public const string LOCATIONS_KEY = "Locations";
    public const string ELEMENTS_KEY = "Elements";
    public const string CONVERSATIONS_KEY = "Conversations";

    private Data globalsData;

    private const string INVENTORY_KEY = "inventory";
    private const string ARTICLE_DATAS_KEY = "articleDatas";

    Dictionary<string, Data> locationsData = new Dictionary<string, Data>();
    Dictionary<string, Dictionary<string, Data>> elementsData = new Dictionary<string, Dictionary<string, Data>>();
    Dictionary<string, ConversationData> conversationsData = new Dictionary<string, ConversationData>();

    public T Get<T>(string key = null) where T : Data
    {
        string[] ks = new string[0];

        if (key != null)
            ks = key.Split('/');

        // Globals are matched by type or by key before the path segments are used.
        if (typeof(T) == typeof(DefaultGlobalsData) || typeof(T).IsSubclassOf(typeof(DefaultGlobalsData)) || key == GLOBALS_KEY)
            return (T) globalsData;

        // An element is returned only when its location is also registered in locationsData.
        if (locationsData.ContainsKey(ks[0]))
        {
            if (ks.Length == 1)
                return locationsData[ks[0]] as T;

            if (ks.Length == 2)
            {
                Dictionary<string, Data> allLocationElementsData;

                if (elementsData.TryGetValue(ks[0], out allLocationElementsData) && allLocationElementsData.ContainsKey(ks[1]))
                    return allLocationElementsData[ks[1]] as T;
            }
        }

        // Also returns null when the stored entry is not of type T, because of the "as" casts.
        return null;
    }

    /// <summary>
    /// A one-segment key stores a location and a two-segment key stores an element; keys with more
    /// segments are ignored.
    /// </summary>
    public void Add(string key, Data data)
    {
        if (key == GLOBALS_KEY)
        {
            globalsData = data;
            return;
        }

        string[] ks = key.Split('/');

        if (ks.Length == 1)
        {
            locationsData[key] = data;

            // Gives every location an element container, even when it has no elements.
            if (!elementsData.ContainsKey(key))
                elementsData[key] = new Dictionary<string, Data>();
        }

        if (ks.Length == 2)
        {
            if (!elementsData.ContainsKey(ks[0]))
                elementsData[ks[0]] = new Dictionary<string, Data>();

            if(elementsData[ks[0]].ContainsKey(ks[1]))
                JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(elementsData[ks[0]][ks[1]]), data);

            elementsData[ks[0]][ks[1]] = data;
        }
    }

    /// <summary>
    /// The location must already have an element container. Removing its last element drops the
    /// whole container.
    /// </summary>
    public void Remove(string locationId, string elementId)
    {
        elementsData[locationId].Remove(elementId);

        if (elementsData[locationId].Count == 0)
            elementsData.Remove(locationId);
    }

    /// <summary>
    /// The element must exist under originalLocationId. A container emptied by the move is dropped.
    /// </summary>
    public void Move(string originalLocationId, string newLocationId, string elementId)
    {
        if (!elementsData.ContainsKey(newLocationId))
            elementsData[newLocationId] = new Dictionary<string, Data>();

        elementsData[newLocationId][elementId] = elementsData[originalLocationId][elementId];

        elementsData[originalLocationId].Remove(elementId);

        if (elementsData[originalLocationId].Count == 0)
            elementsData.Remove(originalLocationId);
    }

    public List<LocationData> GetLocations()
    {
        List<LocationData> locationDatas = new List<LocationData>();

        foreach (Data location in locationsData.Values)
            locationDatas.Add((LocationData)location);

        return locationDatas;
    }

    public List<TangibleElementData> GetElements(string location)
    {
        List<TangibleElementData> tangibleElementsData = new List<TangibleElementData>();

        if (!elementsData.ContainsKey(location))
            return tangibleElementsData;

        foreach (Data element in elementsData[location].Values)
            tangibleElementsData.Add((TangibleElementData)element);

        return tangibleElementsData;
    }

    /// <summary>
    /// Creates and registers an empty record on the first request, so a later Save includes it.
    /// </summary>
    public ConversationData GetConversationData<T>() where T : Conversation
    {
        ConversationData conversationData;

        // Keyed by the type's full name, namespace included.
        conversationsData.TryGetValue(typeof(T).ToString(), out conversationData);

        if (conversationData == null)
        {
            conversationData = new ConversationData();
            conversationData.conversationType = typeof(T).ToString();

            conversationsData[conversationData.conversationType] = conversationData;
        }

        return conversationData;
    }

    public void Load(string fileData)
    {
        JSONObject jSonFile = new JSONObject(fileData);

        string globalsData = jSonFile[GLOBALS_KEY].ToString();

        // Parses twice: first as the base Data only to read dataType, then again as that concrete
        // type.
        this.globalsData = JsonUtility.FromJson(globalsData, Type.GetType(JsonUtility.FromJson<Data>(globalsData).dataType)) as Data;

        JSONObject locationsJSON = jSonFile[LOCATIONS_KEY];
        foreach (string k in locationsJSON.keys)
            locationsData[k] = JsonUtility.FromJson(locationsJSON[k].ToString(), Type.GetType(JsonUtility.FromJson<Data>(locationsJSON[k].ToString()).dataType)) as Data;

        JSONObject elementsJSON = jSonFile[ELEMENTS_KEY];
        foreach (string k in elementsJSON.keys)
        {
            Dictionary<string, Data> currentElementsData = new Dictionary<string, Data>();
            // Replaces the container for each location in the file. Locations absent from the file
            // keep their previous entries unless Flush ran first.
            elementsData[k] = currentElementsData;

            foreach (string l in elementsJSON[k].keys)
                currentElementsData[l] = JsonUtility.FromJson(elementsJSON[k][l].ToString(), Type.GetType(JsonUtility.FromJson<Data>(elementsJSON[k][l].ToString()).dataType)) as Data;

            foreach (var element in currentElementsData)
            {
                CharacterData character = element.Value as CharacterData;

                if (character != null)
                {
                    // JsonUtility does not keep subtypes in a list, so each article is re-parsed
                    // from the raw JSON using the dataType recovered in the first pass. The lookup
                    // assumes that character.location and character.id match k and l.
                    JSONObject articles = elementsJSON[character.location][character.id][INVENTORY_KEY][ARTICLE_DATAS_KEY];
                    InventoryData inventoryData = character.inventory;
                    character.inventory = new InventoryData();

                    for (int i = 0; i < articles.Count; i++)
                        character.inventory.Add(JsonUtility.FromJson(articles[i].ToString(), Type.GetType(inventoryData.Articles[i].dataType)) as ArticleData);
                }
            }
        }

        JSONObject conversationsJSON = jSonFile[CONVERSATIONS_KEY];

        // The conversations section may be empty, and then keys is null.
        if (conversationsJSON.keys != null)
        {
            foreach (string k in conversationsJSON.keys)
                conversationsData[k] = JsonUtility.FromJson(conversationsJSON[k].ToString(), typeof(ConversationData)) as ConversationData;
        }
    }

    public string Save()
    {
        JSONObject jSonFile = new JSONObject();

        // Stamped before serializing so that Load can rebuild the concrete type.
        globalsData.dataType = globalsData.GetType().ToString();

        jSonFile.AddField(GLOBALS_KEY, new JSONObject(JsonUtility.ToJson(globalsData, true)));

        JSONObject locationsJSON = new JSONObject();

        foreach (KeyValuePair<string, Data> location in locationsData)
        {
            location.Value.dataType = location.Value.GetType().ToString();
            locationsJSON.AddField(location.Key, new JSONObject(JsonUtility.ToJson(location.Value)));
        }

        jSonFile.AddField(LOCATIONS_KEY, locationsJSON);

        JSONObject elementsJSON = new JSONObject();


        foreach (KeyValuePair<string, Dictionary<string, Data>> localizedElement in elementsData)
        {
            JSONObject localJSON = new JSONObject();

            foreach (KeyValuePair<string, Data> elem in localizedElement.Value)
            {
                elem.Value.dataType = elem.Value.GetType().ToString();

                JSONObject elemDataJSON = new JSONObject(JsonUtility.ToJson(elem.Value));
                CharacterData character = elem.Value as CharacterData;

                if (character != null)
                {
                    for (int i = 0; i < character.inventory.Articles.Count; i++)
                    {
                        character.inventory.Articles[i].dataType = character.inventory.Articles[i].GetType().ToString();
                        // Replaces each article slot with its concrete-type JSON. The index order
                        // must match the order Load uses to rebuild the inventory.
                        elemDataJSON[INVENTORY_KEY][ARTICLE_DATAS_KEY][i] = new JSONObject(JsonUtility.ToJson(character.inventory.Articles[i]));
                    }
                }

                localJSON.AddField(elem.Key, elemDataJSON);
            }
            
            // Locations without elements are left out of the file.
            if(localJSON.Count > 0)
                elementsJSON.AddField(localizedElement.Key, localJSON);
        }

        jSonFile.AddField(ELEMENTS_KEY, elementsJSON);


        JSONObject conversationsJSON = new JSONObject();


        foreach (KeyValuePair<string, ConversationData> conversation in conversationsData)
        {
            conversation.Value.dataType = conversation.Value.GetType().ToString();
            conversationsJSON.AddField(conversation.Key, new JSONObject(JsonUtility.ToJson(conversation.Value)));
        }

        jSonFile.AddField(CONVERSATIONS_KEY, conversationsJSON);

        return jSonFile.Print(true);
    }

    public void Flush()
    {
        globalsData = null;

        locationsData.Clear();
        elementsData.Clear();
        conversationsData.Clear();
    }
}
