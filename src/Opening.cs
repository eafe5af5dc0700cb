/*
 * Drives the opening location. On the first visit it leaves a blurred title screen waiting for
 * StartGame, which fades the title, removes the blur, pans the camera target up to face height and
 * plays the narrator's intro before loading StartRoom. On later visits, with introDone already
 * set, it places the target at face height, plays a shorter monologue and loads StartRoom. While
 * allowFollow is true, Tick moves the camera target up and down with the mouse within plus or
 * minus FACE_Y_POS. Time skipping and interaction are switched off during each monologue and
 * restored before the next location loads.
 */
using System;
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;
using UnityEngine;

/// <summary> Data para Location </summary>
[Serializable]
public class OpeningData : LocationData
{
    public bool introDone = false;
}

/// <summary> Class para la ubicación Opening </summary>
public class Opening : Location
{
    #region Fields
    /// <summary>
    /// Vertical bound for the followed transform: Tick keeps it between -4.3 and 4.3, and
    /// MoveCameraUp stops at 4.0.
    /// </summary>
    private const float FACE_Y_POS = 4.3f;
    #endregion

    #region Properties
    public OpeningData Data { get; private set; }
    #endregion

    #region Editor fields
    /// <summary> Para inspector </summary>
    public Transform cameraFollowed;
    /// <summary> Para inspector </summary>
    public OpeningCanvas openingCanvas;
    #endregion

    #region Private fields
    private Narrator narrator;
    private GameUI gameUI;
    private bool gameStarted = false;
    /// <summary>
    /// Gates the mouse-driven camera movement in Tick; it is true only while a monologue plays.
    /// </summary>
    private bool allowFollow;    // Desactivar al principio y para diálogos
    #endregion

    #region Methods
    public override void Config(Data forcedData)
    {
        Data = Associate<OpeningData>();
    }
    
    public override IEnumerator OnEnter()
    {
        // Configurar la cámara
        CameraControl.Instance.Follow = cameraFollowed;
        // Camera limits are set before CenterOnTarget so that the first centering already respects
        // them.
        CameraControl.Instance.XLimit = new Vector2(-7f, 7.0f);
        CameraControl.Instance.YLimit = new Vector2(-7.83f, 7.83f);
        CameraControl.Instance.CenterOnTarget();
        AudioManager.Instance.PostEvent("Play_Bar_Ambience");

        // Encontrar el GameUI
        gameUI = FindObjectOfType<GameUI>();

        // Encontrar al narrador
        narrator = Find<Narrator>();

        // The first visit stops here with the blur on and the menu button pinned; the intro
        // continues only when StartGame is called.
        if (!Data.introDone)
        {
            CameraControl.Instance.Blur.enabled = true;
            allowFollow = false;
            gameUI.AlwaysShowMenuButton = true;

            // Aquí termina. El usuario deberá tocar el botón para seguir
        }
        else
        {
            // Puts the target at face height so the returning view matches the framing the
            // first-run intro ends on.
            cameraFollowed.position = new Vector3(cameraFollowed.position.x, FACE_Y_POS, 0.0f);
            CameraControl.Instance.Blur.enabled = false;
            
            InputControl.PointerVisible = false;
            openingCanvas.gameObject.SetActive(false);
            allowFollow = true;

            // Bloquear el tiempo y las interacciones para iniciar el dialogo
            GameplayControl.TimeSkippable = false;
            InputControl.Interactive = false;
            yield return WaitFor(1f);
            // These lines run only on revisits, after the one-second pause above.
            yield return WaitFor(narrator.Say(LocaleStringExtension.To("Recordarás que las impactantes obras de Pickman <i>-y eventualmente él mismo-</i> no eran bienvenidas por los caballeros del club de arte.", "opening_0")));
            yield return WaitFor(narrator.Say(LocaleStringExtension.To("También recordarás que el doctor Reid cosechó un rechazo hacia Pickman, susurrando en ocasiones que sus rasgos estaban alejándose de los humanos.", "opening_1")));
            yield return WaitFor(narrator.Say(LocaleStringExtension.To("En ese entonces ignoré sus advertencias como los desvaríos de una mente excitada por las impresiones de su arte.", "opening_2")));
            
            allowFollow = false;
            InputControl.Interactive = true;
            GameplayControl.TimeSkippable = true;

            // Interaction and time skipping are restored before StartRoom loads, so the next
            // location starts unlocked.
            MonoSingleton<LocationLoader>.Instance.Load("StartRoom");
        }
    }

    protected override void Tick()
    {
        base.Tick();
        // The axis is negated, so moving the mouse up gives a negative input, which moves the
        // target down.
        var input = -Input.GetAxis("Mouse Y");
        // Input is zeroed when following is off or time is being skipped, so neither branch below
        // moves the camera.
        if (!allowFollow || GameplayControl.IsTimeSkipping) input = 0f;

        // Seguir los movimientos del mouse/touch, moviendo a la izquierda cuando suba, y viceversa
        if (input < 0f && cameraFollowed.position.y > -FACE_Y_POS)
        {
            // Moves at 7 units per second; at 60 fps that is about 0.117 per frame. The bound is
            // checked before the step, so y can pass the limit by up to one step.
            cameraFollowed.position -= new Vector3(0f, 7f * Time.deltaTime, 0f);
        }
        if (input > 0f && cameraFollowed.position.y < FACE_Y_POS)
        {
            cameraFollowed.position += new Vector3(0f, 7f * Time.deltaTime, 0f);
        }
    }

    public override IEnumerator OnLeave()
    {
        AudioManager.Instance.PostEvent("Stop_Bar_Ambience");
        yield break;
    }

    /// <summary>
    /// Runs the first-visit intro; the order locks input, fades the title, pans the camera, plays
    /// the monologue, then unlocks and loads StartRoom.
    /// </summary>
    private IEnumerator StartGameHandler()
    {
        gameUI.AlwaysShowMenuButton = false;
        InputControl.PointerVisible = false;
        gameStarted = true;

        // Bloquear el tiempo y las interacciones para iniciar el dialogo
        GameplayControl.TimeSkippable = false;
        InputControl.Interactive = false;

        // Desvanecer titulo y desenfocar
        yield return StartCoroutine(FadeOutTitleScreen());

        // Mover la cámara hacia arriba
        yield return StartCoroutine(MoveCameraUp());

        allowFollow = true;
        yield return WaitFor(narrator.Say(LocaleStringExtension.To("¡Te dije que ya no me gusta tomar el tren subterráneo!", "opening_3")));
        yield return WaitFor(narrator.Say(LocaleStringExtension.To("Y llegamos más rápidamente en el taxi de todas maneras.", "opening_4")));
        yield return WaitFor(1f);
        yield return WaitFor(narrator.Say(LocaleStringExtension.To("Sí, sé que me encuentras más nervioso que la última vez que nos vimos pero un doctor no podría solucionarlo.", "opening_5")));
        yield return WaitFor(1f);
        yield return WaitFor(narrator.Say(LocaleStringExtension.To("No estoy al tanto de qué fue de Pickman y prefiero no intentar adivinarlo.", "opening_6")));
        yield return WaitFor(narrator.Say(LocaleStringExtension.To("No creas que le di la espalda por la misma razón que aquellos cobardes del club de arte.", "opening_7")));
        yield return WaitFor(1f);
        yield return WaitFor(narrator.Say(LocaleStringExtension.To("Acompáñame con un trago antes de que te relate lo que pasó aquella noche, lo necesitaré.", "opening_8")));
        // The fade to cover is started but not awaited, so it runs for 2.5 s while the last line
        // is spoken.
        openingCanvas.FadeOutScene(2.5f);
        yield return WaitFor(narrator.Say(LocaleStringExtension.To("Lo que voy a contarte sucedió en el estudio de Pickman, fui guiado hasta allí por un laberinto de derruídas y oscuras calles del barrio North End de Boston...", "opening_9")));
        // Marks the intro as done, so the next OnEnter takes the short revisit path.
        Data.introDone = true;
        allowFollow = false;
        GameplayControl.TimeSkippable = true;
        InputControl.Interactive = true;

        MonoSingleton<LocationLoader>.Instance.Load("StartRoom");
    }

    private IEnumerator FadeOutTitleScreen()
    {
        // The title fades for 1 s and is awaited, then the 2 s unblur is awaited through
        // WaitFor(2f) rather than through its own coroutine.
        openingCanvas.FadeOutTitle(1f);
        yield return WaitFor(1f);

        StartCoroutine(UnBlur(2f));
        yield return WaitFor(2f);
    }

    private IEnumerator UnBlur(float time)
    {
        var count = 0f;
        var originalValue = CameraControl.Instance.Blur.blurSize;
        while (count < 1f)
        {
            // count rises by deltaTime/time per frame; with time 2 at 60 fps that is about 0.0083
            // per frame, so roughly 120 frames from the original size to zero.
            CameraControl.Instance.Blur.blurSize = Mathf.Lerp(originalValue, 0f, count);
            count += Time.deltaTime / time;
            yield return new WaitForEndOfFrame();
        }
        // The loop exits before count equals 1 exactly, so the final size is set explicitly before
        // the blur component is disabled.
        CameraControl.Instance.Blur.blurSize = 0f;
        CameraControl.Instance.Blur.enabled = false;
    }

    private IEnumerator MoveCameraUp()
    {
        float velocity = 0f;
        float duration = 1.5f;
        // SmoothDamp only approaches 4.3 asymptotically, so the loop stops at 4.0 to end in finite
        // time.
        while (cameraFollowed.position.y < FACE_Y_POS - 0.3f)
        {
            cameraFollowed.position = new Vector3(cameraFollowed.position.x, 
                                                  Mathf.SmoothDamp(cameraFollowed.position.y, FACE_Y_POS, ref velocity, duration), 
                                                  0f);
            yield return new WaitForEndOfFrame();
        }
    }
    #endregion

    #region Public methods
    public void StartGame()
    {
        // Ignored while the menu is open; otherwise the canvas is made non-interactive first, so a
        // second click cannot start the intro twice.
        if (!gameUI.MenuOpen)
        {
            openingCanvas.GetComponent<CanvasGroup>().interactable = false;
            StartCoroutine(StartGameHandler());
        }
    }
    #endregion
}
