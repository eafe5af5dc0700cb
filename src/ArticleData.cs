/// <summary>
/// This is the ArticleData. It holds the basic information about an article.
/// </summary>
[System.Serializable]
public class ArticleData : TangibleElementData
{
    /// <summary>
    /// GiveTo sets this to the receiving character's id.
    /// </summary>
    public string heldBy;   // which character currently holds this article

}
