/*
 * Drives the Pickman character: Config binds persistent PickmanData, OnEnter plays a one-time
 * greeting and may switch to the nervous animation, and OnInteraction picks its dialogue from
 * Data.state. Tick keeps the subtitle UI in step with TalkTranscript every frame and moves the
 * child objects of both Pickman and Thurber between the "Invisible" and "Interactive" layers while
 * anyone is talking. GoToWellRoom runs a scripted sequence: Pickman walks to the cellar door,
 * opens it through DoorToWell.ToggleState, speaks, leaves, and is moved to "WellRoom" with state
 * WELL_ROOM_0.
 */
using System;
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PickmanData : CharacterData
{
    /// <summary>
    /// Set on the first OnEnter so the greeting line plays only once for this saved data.
    /// </summary>
    public bool firstDialog = false;
    /// <summary>
    /// Selects the dialogue branch in OnInteraction; GoToWellRoomHandler advances it to
    /// WELL_ROOM_0.
    /// </summary>
    public PickmanState state;
}

public class Pickman : Character
{
    #region Editor fields
    /// <summary>
    /// These three stay null until Tick finds them by name, so lookups happen lazily instead of in
    /// Config.
    /// </summary>
    private Text subs = null;
    private Animator talkAnimator = null;
    private Thurber thurber = null;
    public AnimatorOverrideController nervousOverride;
    #endregion

    #region Properties
    public PickmanData Data { get; private set; }
    #endregion

    #region Methods
    public override void Config(Data forcedData)
    {
        Data = Associate<PickmanData>();
    }

    public override IEnumerator OnEnter()
    {
        yield return WaitFor(END_OF_FRAME, InteractionType.NOT_INTERACTIVE);
        if (!Data.firstDialog)
        {
            // The flag is set before waiting on Say, so the greeting is already marked as played
            // while it is still being spoken.
            Data.firstDialog = true;
            yield return WaitFor(Say(LocaleStringExtension.To("Como te había prometido, Thurber, este es mi lugar de trabajo.", "pickman_0")), InteractionType.NOT_INTERACTIVE);
        }

        // Reads the curtain data stored under the "WellRoom" location by name, so the check works
        // whichever location is being entered.
        if (FindData<CurtainData>("WellRoom").isDown == true)
        {
            BecomeNervous();
        }
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        var player = Find<Character>();
        // The player is stopped first so they do not keep walking while Pickman talks.
        player.Stop();

        // Comportamiento según escena
        switch (Data.state)
        {
            case PickmanState.INITIAL_ROOM:
                // Obligar al jugador a explorar el cuarto
                yield return WaitFor(Say(LocaleStringExtension.To("Tómate el tiempo que necesites, luego pasaremos a mi taller.", "pickman_1")), InteractionType.NOT_INTERACTIVE);
                break;

            case PickmanState.WELL_ROOM_0:
                yield return WaitFor(Say(LocaleStringExtension.To("Estamos en la bodega de la casa.", "pickman_2")), InteractionType.NOT_INTERACTIVE);
                yield return WaitFor(Say(LocaleStringExtension.To("Más adelante se encuentra mi espacio de trabajo.", "pickman_3")), InteractionType.NOT_INTERACTIVE);
                break;

            // Here the curtain of the current location decides the branch: raised gives Pickman's
            // lines, lowered gives narration spoken by the player.
            case PickmanState.WELL_ROOM_1:
                var curtain = Find<Curtain>();
                if (!curtain.Data.isDown)
                {
                    yield return WaitFor(Say(LocaleStringExtension.To("Aquí es donde me detengo a pintar, en donde encuentro mi verdadera inspiración.", "pickman_4")), InteractionType.NOT_INTERACTIVE);
                    yield return WaitFor(Say(LocaleStringExtension.To("Este lugar es uno de tantos en el North End que esconden los terribles, maravillosos y extraños sucesos del pasado.", "pickman_5")), InteractionType.NOT_INTERACTIVE);
                }
                else
                {
                    yield return WaitFor(player.Say(LocaleStringExtension.To("Pickman aguzaba el oído, podía palpar su temor.", "pickman_6")), InteractionType.NOT_INTERACTIVE);
                    yield return WaitFor(player.Say(LocaleStringExtension.To("Pude percibir con esfuerzo el lejano sonido de algo deslizándose por el suelo, como inquietos roedores.", "pickman_7")), InteractionType.NOT_INTERACTIVE);
                }

                break;

            case PickmanState.WELL_ROOM_2:
                yield return WaitFor(Say(LocaleStringExtension.To("Lamento que nuestra visita haya terminado en esta nota amarga.", "pickman_8")), InteractionType.NOT_INTERACTIVE);
                break;
        }
    }

    protected override void Tick()
    {
        base.Tick();
        // Actualizar el componente de subtítulos
        if (subs == null)
        {
            // Takes the first Text under "TalkHolder", inactive ones included; talkAnimator is
            // found in the same step because both are null together.
            subs = GameObject.Find("TalkHolder").GetComponentsInChildren<Text>(true)[0];
            talkAnimator = GameObject.Find("TalkUI").GetComponent<Animator>();
        }
        subs.text = TalkTranscript;
        // The grandparent of the subtitle text is the panel shown only while TalkTranscript is
        // non-empty.
        subs.transform.parent.parent.gameObject.SetActive(TalkTranscript.Length > 0);
        talkAnimator.SetBool("Talk", TalkTranscript.Length > 0);

        // Si no existe, busco a Thurber
        if (thurber == null)
        {
            thurber = Find<Thurber>();
            // Returning here skips the layer update on the frame Thurber is first looked up, and
            // on every frame he is not found.
            return;
        }

        // Pickman y Thurber deben tener el layer desactivado cuando se hablan
        if (TalkTranscript.Length > 0)
        {
            int layer = LayerMask.NameToLayer("Invisible");
            // Only the children of each character's first child change layer, on both characters
            // alike.
            foreach (Transform t in thurber.transform.GetChild(0)) t.gameObject.layer = layer;
            foreach (Transform t in gameObject.transform.GetChild(0)) t.gameObject.layer = layer;
        }
        else
        {
            int layer = LayerMask.NameToLayer("Interactive");
            foreach (Transform t in thurber.transform.GetChild(0)) t.gameObject.layer = layer;
            foreach (Transform t in gameObject.transform.GetChild(0)) t.gameObject.layer = layer;
        }
    }

    #endregion

    #region Public methods
    public void GoToWellRoom(bool moveThurber)
    {
        StartCoroutine(GoToWellRoomHandler(moveThurber));
    }

    IEnumerator GoToWellRoomHandler(bool moveThurber)
    {
        var player = Find<Character>();
        // Skipping is turned off for the walk and door opening, allowed only around the spoken
        // line, then turned off again until the end.
        GameplayControl.TimeSkippable = false;

        // Mover a Thurber si es necesario
        if (moveThurber)
        {
            // This move is not awaited, so Thurber walks at the same time as Pickman.
            player.Move(GameObject.Find("ThurberOpenDoorPosition").transform.position, Direction.LEFT, false);
        }

        // Mover a Pickman
        GetComponentInChildren<AnimationController>().orderInLayer = 10;
        // The camera follows Pickman during the sequence and is handed back to the player before
        // the location change.
        CameraControl.Instance.Follow = transform;
        yield return WaitFor(Move(Find<DoorToWell>().Data.interactionPoint.point, Direction.RIGHT, false), InteractionType.NOT_INTERACTIVE);
        player.Face(Direction.LEFT);
        yield return WaitFor(0.5f, InteractionType.NOT_INTERACTIVE);
        yield return WaitFor(PlayAnimation("Open"), InteractionType.NOT_INTERACTIVE);

        // Abrir la puerta a la bodega
        var doorToWell = Find<DoorToWell>();
        // Flips the door's opened flag, activating the opened sprite and hiding the closed
        // SpriteRenderer.
        doorToWell.ToggleState();
        AudioManager.Instance.PostEvent("Door_Opening", doorToWell.gameObject);

        yield return WaitFor(0.5f, InteractionType.NOT_INTERACTIVE);
        GameplayControl.TimeSkippable = true;

        yield return WaitFor(Say(LocaleStringExtension.To("De más está decir que no le mostraría los trabajos que hago aquí a esos <i>puritanos</i> del club.", "pickman_9")), InteractionType.NOT_INTERACTIVE);
        yield return WaitFor(1f, InteractionType.NOT_INTERACTIVE);
        GameplayControl.TimeSkippable = false;

        // Mover a Pickman hasta la salida
        yield return WaitFor(Move(GameObject.Find("ExitPosition").transform.position, Direction.IGNORE, true), InteractionType.NOT_INTERACTIVE);

        CameraControl.Instance.Follow = Find<Character>().transform;
        yield return WaitFor(1f, InteractionType.NOT_INTERACTIVE);
        // Input is disabled before the "Opening" load and the exit to "WellRoom".
        InputControl.Interactive = false;

        // Ir a la habitación del pozo
        MonoSingleton<LocationLoader>.Instance.Load("Opening");
        // Set before leaving so the next interaction in the well room uses the WELL_ROOM_0 lines.
        Data.state = PickmanState.WELL_ROOM_0;

        GameElement.ExitTo(gameObject.name, "WellRoom", "Door", false);
        // Written after ExitTo, so these fixed position and facing values are what Data holds
        // afterwards.
        Data.position = new Vector3(10.275f, -2.7f, 0f);
        Data.facing = Direction.RIGHT;
        GameplayControl.TimeSkippable = true;
    }

    /// <summary>
    /// Pickman se pone nervioso.
    /// </summary>
    public void BecomeNervous()
    {
        // Aplicar un override swap en el componente Animator
        GetComponentInChildren<Animator>().runtimeAnimatorController = nervousOverride;
        // Turned right after the controller swap so he faces the same way each time this runs.
        Face(Direction.RIGHT);
    }
    #endregion
}
