using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LookAtArticleData : ArticleData
{
    public int lookedAt = 0;
}

/// <summary> clase para artículos que muestran diferentes mensajes ante cada interacción del jugador. </summary>
public abstract class LookAtArticle : Article
{
    #region Fields
    protected bool random = false;  // true hará que las frases se muestren de manera completamente aleatoria
    protected string[] frases;
    #endregion

    #region Properties
    public LookAtArticleData Data { get; private set; }
    #endregion

    #region Methods
    public override void Config(Data forcedData)
    {
        Data = Associate<LookAtArticleData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        if (!random)
        {
            yield return WaitFor(Find<Character>().Say(frases[Data.lookedAt]), InteractionType.NOT_INTERACTIVE);
            // Si no ha llegado a su límite, incrementar
            if (Data.lookedAt < frases.Length - 1)
            {
                // Si llega al límite, se quedará en su valor final en lugar de llegar al tamaño del array
                Data.lookedAt++;
            }
        }
        else
        {
            yield return WaitFor(Find<Character>().Say(frases[UnityEngine.Random.Range(0, frases.Length)]),
                                 InteractionType.NOT_INTERACTIVE);
        }
    }
    #endregion
}
