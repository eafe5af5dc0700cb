/*
 * Drives the cellar well prop, whose saved data records whether Pickman's introduction has played,
 * whether the lid is broken, and how many later remarks have been given. OnEnter and Break both
 * set the two sprites from the broken flag, and Break also posts the lid-break sound. Interaction
 * picks dialogue by Pickman's state. In WELL_ROOM_0 the first look gets Pickman's exposition and
 * later looks the player's description, WELL_ROOM_1 always gets the description, and WELL_ROOM_2
 * steps through two remark sets before settling on a fixed pair of player lines.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;
using UnityEngine;

[System.Serializable]
public class WellData : ArticleData
{
    public bool seen;
    public bool broken;
    /// <summary>
    /// Counts the WELL_ROOM_2 remark sets already given; 0 and 1 each pick a set, and 2 or more
    /// falls through to the player's lines.
    /// </summary>
    public int lastComments;
}

public class Well : Article
{
    public WellData Data { get; private set; }

    public GameObject unbrokenSprite;
    public GameObject brokenSprite;

    public override void Config(Data forcedData)
    {
        Data = Associate<WellData>();
    }

    public override IEnumerator OnEnter()
    {
        // Rebuilds the visible sprite from the saved flag, so a return visit shows the lid as
        // Break left it.
        unbrokenSprite.SetActive(!Data.broken);
        brokenSprite.SetActive(Data.broken);
        yield break;
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        yield return WaitFor(0.1f, InteractionType.NOT_INTERACTIVE);
        var pickman = Find<Pickman>();
        var player = Find<Character>();
        var pickmanExposition0 = "Como ya te he dicho, este pozo es la razón por la que tomé este lugar.".To("well_0");
        var wellDescription = "Del suelo de la bodega emergía un antiguo pozo de piedra cubierto por una pesadísima tapa de madera.".To("well_1");


        if (pickman.Data.state == PickmanState.WELL_ROOM_0)
        {
            if (!Data.seen)
            {
                // Set before any dialogue, so the exposition plays only once and later
                // interactions in this state get the player's description.
                Data.seen = true;
                // The StartRoom receipt's lookedAt count picks the exposition: 0 or 1 gets two
                // extra lines before the shared opening line, and 2 or more gets the shared line
                // followed by a different one.
                switch (FindData<ReceiptData>("StartRoom").lookedAt)
                {
                    case 0:
                    case 1:
                        yield return WaitFor(pickman.Say("Apostaría a que la mayoría de las casas construídas aquí antes del 1700 cuentan con alguna extrañeza en sus bodegas.".To("well_2")));
                        yield return WaitFor(pickman.Say("Con regularidad hay noticias de trabajadores que encuentran arcos tapiados y pozos sin destino en estos lugares antiguos.".To("well_3")));
                        yield return WaitFor(pickman.Say(pickmanExposition0));
                        break;
                    default:
                        yield return WaitFor(pickman.Say(pickmanExposition0));
                        yield return WaitFor(pickman.Say("La antigua red de túneles que conducía a distintas partes de la ciudad, los extraños relatos de reuniones en el cementerio; esos horrores secretos son mi inspiración.".To("well_4")));
                        break;
                }
            }
            else
            {
                yield return WaitFor(player.Say(wellDescription));
            }
        }

        if (pickman.Data.state == PickmanState.WELL_ROOM_1)
        {
            yield return WaitFor(player.Say(wellDescription));
        }

        if (pickman.Data.state == PickmanState.WELL_ROOM_2)
        {
            // Example: the first interaction (0) plays three lines and sets it to 1, the second
            // plays two lines and sets it to 2, and from the third on no case matches, so the
            // player's two lines play every time.
            switch (Data.lastComments)
            {
                case 0:
                    yield return WaitFor(pickman.Say("¡Quién sabe lo que comen esas ratas, Thurber!".To("well_5")));
                    yield return WaitFor(pickman.Say("Estos viejos túneles se conectan con el cementerio, antiguas guaridas de brujas y la costa.".To("well_6")));
                    yield return WaitFor(pickman.Say("Sea lo que sea debe haberse terminado porque estaban ansiosas por salir.".To("well_7")));
                    Data.lastComments++;
                    yield break;
                case 1:
                    yield return WaitFor(pickman.Say("Tus gritos deben haberlas perturbado.".To("well_8")));
                    yield return WaitFor(pickman.Say("En estos antiguos lugares es aconsejable ser precavido, las alimañas son un problema pero en ocasiones pienso que agregan cierta atmósfera y color.".To("well_9")));
                    Data.lastComments++;
                    yield break;
            }
            yield return WaitFor(player.Say("La tapa del pozo había sido destrozada por lo que parecían las garras de una gran bestia.".To("well_10")));
            yield return WaitFor(player.Say("Un escalofrio recorrió mi espalda.".To("well_11")));
        }
    }

    /// <summary>
    /// Sets the flag and swaps sprites at once, as OnEnter would on entry, then plays the sound
    /// from this object.
    /// </summary>
    public void Break()
    {
        Data.broken = true;
        unbrokenSprite.SetActive(!Data.broken);
        brokenSprite.SetActive(Data.broken);
        AudioManager.Instance.PostEvent("Well_Lid_Break", gameObject);
    }
}
