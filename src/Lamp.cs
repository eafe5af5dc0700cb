/*
 * Kerosene lamp that only describes itself until the Thurber character has seenDarkness set; after
 * that, interacting with it hands the lamp to that character and deactivates the article.
 */
using System;
using System.Collections;
using BRADEVIO.Localizations;
using UnityEngine;

[Serializable]
public class LampData : ArticleData
{
    
}

public class Lamp : Article
{
    #region Properties
    public LampData Data { get; private set; }
    #endregion

    #region Methods
    public override void Config(Data forcedData)
    {
        Data = Associate<LampData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        // Reads the Thurber character's data, so seenDarkness and hasLamp live on that character
        // and not on the lamp.
        var player = Find<Thurber>();

        // Si todavía no ha visto la bodega
        if (!player.Data.seenDarkness)
        {
            yield return WaitFor(player.Say(LocaleStringExtension.To("Sobre una pequeña mesa reposaba una lámpara de queroseno.", "lamp_0")), InteractionType.NOT_INTERACTIVE);
        }
        else
        {
            // Tomar la lámpara
            yield return WaitFor(player.Say(LocaleStringExtension.To("Tomé la lámpara de la entrada para llevarla conmigo a la bodega.", "lamp_1")), InteractionType.NOT_INTERACTIVE);
            // Each WaitFor is awaited in turn, so the speech finishes before the grab animation
            // starts.
            yield return WaitFor(player.PlayAnimation("GrabLamp"), InteractionType.NOT_INTERACTIVE);
            AudioManager.Instance.PostEvent("Pick_Oil_Lamp", gameObject);
            // Both flags are written only after the speech and animation have completed.
            player.Data.hasLamp = true;
            Data.active = false;
        }
    }
    #endregion
}
