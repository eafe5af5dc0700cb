using UnityEngine;
using System;
using System.Collections.Generic;


[System.Serializable]
public class InventoryData
{
    [SerializeField]
    private List<ArticleData> articleDatas = new List<ArticleData>();

    public List<ArticleData> Articles
    {
        get { return articleDatas; }
    }

    public InventoryData(params ArticleData[] articleIds)
    {
        articleDatas = new List<ArticleData>(articleIds);
    }

    public InventoryData(List<ArticleData> articleIds)
    {
        articleDatas = new List<ArticleData>(articleIds);
    }

    public void Add(ArticleData id)
    {
        articleDatas.Add(id);
    }

    /// <summary>
    /// Removes an article by a specific type and id from the inventory.
    /// </summary>
    /// <typeparam name="T">The type of the article (can be a subtype of the actual article type)</typeparam>
    /// <param name="id">The id of the article</param>
    public void Remove<T>(string id) where T : ArticleData
    {
        articleDatas.RemoveAll(elem => (typeof(T) == elem.GetType() || typeof(T).IsSubclassOf(elem.GetType())) && elem.id == id);
    }

    /// <summary>
    /// Checks if an article by a specific type and id exists in the inventory.
    /// </summary>
    /// <typeparam name="T">The type of the article (can be a subtype of the actual article type)</typeparam>
    /// <param name="id">The id of the article</param>
    /// <returns>true if exists, false otherwise</returns>
    public bool Has<T>(string id) where T : ArticleData
    {
        return Has(typeof(T), id);
    }

    public bool Has(Type type, string id)
    {
        return articleDatas.Exists(elem => (type == elem.GetType() || type.IsSubclassOf(elem.GetType())) && elem.id == id);
    }

    public void Clear()
    {
        articleDatas.Clear();
    }

}
