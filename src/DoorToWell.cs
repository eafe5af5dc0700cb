using System;
using System.Collections;
using BRADEVIO.Localizations;
using UnityEngine;

[Serializable]
public class DoorToWellData : ArticleData
{
    public bool opened = false;
}

public class DoorToWell : Article
{
    #region Editor fields
    public GameObject openedDoorSprite = null;
    /// <summary> ID de la ubicación a la que lleva </summary>
    public string location;
    /// <summary> ID de la puerta en la ubicación a la que lleva </summary>
    public string doorId;
    /// <summary> Dirección a la que tiene que caminar el personaje </summary>
    public Direction exitDirection;
    /// <summary> Transform del sitio al que camina el personaje antes de cambiar de ubicación </summary>
    public Transform exitPosition;
    #endregion

    #region Properties
    public DoorToWellData Data { get; private set; }
    #endregion

    #region Methods
    public override void Config(Data forcedData)
    {
        Data = Associate<DoorToWellData>();
    }

    public override IEnumerator OnEnter()
    {
        openedDoorSprite.SetActive(Data.opened);
        GetComponent<SpriteRenderer>().enabled = !Data.opened;
        yield break;
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        var startRoomData = Find<StartRoom>().Data;
        if (startRoomData.receiptChecked &&
            startRoomData.sketchesChecked &&
            startRoomData.stackedPaintingsChecked)
        {
            var player = Find<Character>();
            yield return WaitFor(player.Move(exitPosition.position, Direction.IGNORE, true), InteractionType.NOT_INTERACTIVE);
            GameElement.ExitTo(player.Data.id, location, doorId, true);
        }
        else
        {
            yield return WaitFor(Find<Character>().Say(LocaleStringExtension.To("Una gruesa puerta de madera separaba la entrada de la bodega.", "doorToWell_0")), InteractionType.NOT_INTERACTIVE);
        }
    }

    public void ToggleState()
    {
        Data.opened = !Data.opened;
        openedDoorSprite.SetActive(Data.opened);
        GetComponent<SpriteRenderer>().enabled = !Data.opened;
    }
    #endregion
}
