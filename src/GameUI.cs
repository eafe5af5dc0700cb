/*
 * Runs the persistent in-game HUD: a pause menu toggled by Escape or a button, tap feedback that
 * shows floating name labels over nearby TangibleElement objects, a tap-to-skip-time gesture, and
 * a language dropdown that goes through a confirmation popup. Update polls InputControl every
 * frame for taps, the skip gesture and the menu key. Whether the menu is open is stored only in
 * menuAnimator's "Open" bool, which MenuOpen and the Escape handling both read. DisplayMenu saves
 * the camera blur state in blurWasEnabled and HideMenu restores it. A dropdown change is held in
 * changeLanguageTo and applied only by ChangeLanguage; ResetLanguageDropDown reverts it.
 */
using BRADEVIO;
using BRADEVIO.InputManagement;
using BRADEVIO.Localizations;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameUI : MonoBehaviour
{
    public Animator menuAnimator;
    public ConfirmPopUp confirmPopUp;
    public Button openMenuBtn;
    public GameObject floatingLabelPrefab;
    public Button loadBtn;

    public Dropdown languageDropDown;
    public NoInputDots noInputDots;
    public TapEffect tapEffect;

    /// <summary>
    /// Countdown in seconds before a tap may skip time; set to 0.3 whenever interactivity changes,
    /// and it only counts down while skipping is armed and time is skippable.
    /// </summary>
    float skipTimer = 1;
    /// <summary>
    /// Dropdown index of the locale at startup, set only in Start; ResetLanguageDropDown reverts
    /// the dropdown to this value.
    /// </summary>
    int currentLanguage = -1;
    /// <summary>
    /// Pending dropdown index. It stays -1 until the dropdown changes, and ChangeLanguage maps any
    /// value other than 0 or 1 to "EN".
    /// </summary>
    int changeLanguageTo = -1;

    public bool AlwaysShowMenuButton
    {
        get { return alwaysShowMenuButton; }
        // The glow bools are written only when a save exists, so without one they keep their
        // previous values. While this is false, Update forces AlwaysActiveBtn to true and
        // CanRotate to false every frame, overriding what is written here.
        set
        {
            alwaysShowMenuButton = value;
            menuAnimator.SetBool("AlwaysActiveBtn", alwaysShowMenuButton);
            if (gameDataHandler.HasSaveState())
            {
                menuAnimator.SetBool("GlowMenu", alwaysShowMenuButton);
                menuAnimator.SetBool("GlowLoadBtn", alwaysShowMenuButton);
            }
            menuAnimator.SetBool("CanRotate", true);
            SetBtnTrigger(alwaysShowMenuButton ? "ActivateBtn" : "DisableBtn");
        }
    }

    private bool alwaysShowMenuButton = false;
    private GameDataHandler gameDataHandler;
    private bool blurWasEnabled;
    private bool skipEnabled;
    private int skipPhase = 0;
    private const string LABEL_LOCATION_NAME = "LabelLocation";
    private FloatingArticleLabel labelInstance;

    public bool MenuOpen { get { return menuAnimator.GetBool("Open"); } }

    private void Start()
    {
        // The object survives scene loads, so Start runs once and the listeners below are added
        // once. gameDataHandler is found only here, so Save, Load, Reset and the menu use whatever
        // handler exists at this point.
        DontDestroyOnLoad(gameObject);
        gameDataHandler = FindObjectOfType<GameDataHandler>();
        InputManager.RegisterKey("OpenMenu", KeyCode.Escape);
        languageDropDown.value = LangToIndex(Localization.Instance.CurrentLocale);
        currentLanguage = languageDropDown.value;
        languageDropDown.onValueChanged.AddListener(OnLanguageChange);
        // When interactivity turns off, skipping is armed from phase 0 with a 0.3 s delay and the
        // dots are shown. When it turns back on, skipping is disarmed and the dots are hidden.
        InputControl.OnInteractiveChanged += (value) => { skipPhase = 0; skipTimer = 0.3f; skipEnabled = !value; if (!value) { noInputDots.Show(); } else noInputDots.Hide();};
    }

    void Update()
    {
        CameraControl.mainCamera.ScreenToWorldPoint(InputControl.Pointer.GetPosition());

        // Only a press of the first pointer button counts, and only while input is interactive.
        if (InputControl.Interactive && InputControl.Pointer.Buttons[0].CurrentEvent == KeyEvent.Pressed)
        {
            // With nothing under the pointer, every TangibleElement within 1.5 world units of the
            // tap is labelled, and the labels are then spread apart vertically.
            if (InputControl.Overlapping == null)
            {
                var mousePos = CameraControl.mainCamera.ScreenToWorldPoint(InputControl.Pointer.GetPosition());
                // z is zeroed so the overlap test and the tap effect sit on the 2D gameplay plane.
                mousePos.z = 0;
                tapEffect.transform.position = mousePos;
                tapEffect.Show();
                var coll = Physics2D.OverlapCircleAll(mousePos, 1.5f);
                var labels = new List<FloatingArticleLabel>();
                foreach (var c in coll)
                {
                    if (c.GetComponent<TangibleElement>())
                    {
                        labels.Add(SetLabel(c));
                    }
                }
                SeparateLabels(labels);
            }
            else if (InputControl.Overlapping.GetComponent<Character>() == null)
            {
                SetLabel(InputControl.Overlapping.GetComponent<Collider2D>());
            }
        }

        if (skipEnabled && GameplayControl.TimeSkippable)
        {
            // Phase 0 waits until skipTimer reaches 0; phase 1 skips on the next press and disarms
            // until interactivity changes again. At 60 fps the 0.3 s delay lasts about 18 frames.
            switch (skipPhase)
            {
                case 0:
                    {
                        if (skipTimer <= 0)
                            skipPhase = 1;
                    }
                    break;
                case 1:
                    {
                        if (InputControl.Pointer.Buttons[0].CurrentEvent == KeyEvent.Pressed)
                        {
                            GameplayControl.Instance.SkipTime();
                            skipEnabled = false;
                        }
                    }
                    break;
            }
            skipTimer -= Time.deltaTime;
        }

        if (InputControl.Interactive && InputManager.GetKey("OpenMenu").CurrentEvent == KeyEvent.Pressed)
        {
            // Escape closes an open confirm popup first, and only toggles the menu when no popup
            // is open.
            if (confirmPopUp.popUpAnimator.GetBool("Open"))
            {
                confirmPopUp.Cancel();
            }
            else if (menuAnimator.GetBool("Open"))
            {
                HideMenu();
            }
            else
            {
                DisplayMenu();
            }
        }

        openMenuBtn.interactable = InputControl.Interactive;
        noInputDots.Visible = InputControl.PointerVisible;

        if (!AlwaysShowMenuButton)
        {
            menuAnimator.SetBool("AlwaysActiveBtn", true);
            menuAnimator.SetBool("CanRotate", false);
        }
    }

    private FloatingArticleLabel SetLabel(Collider2D element)
    {
        var label = element.GetComponentInChildren<FloatingArticleLabel>();
        if (label == null)
        {
            label = Instantiate(floatingLabelPrefab).GetComponent<FloatingArticleLabel>();
            label.transform.SetParent(element.transform, false);
        }
        // Reuses the label already under the element, or creates one parented without keeping
        // world position. The text is the localized gameplayName.
        label.SetText(Localization.Get(element.GetComponent<TangibleElement>().gameplayName));
        label.Show(2f);
        var pos = new Vector3()
        {
            x = element.bounds.center.x,
            y = element.bounds.center.y,
            z = label.transform.position.z
        };

        // Keeps the label's half-width inside the camera bounds, checking the left edge and then
        // the right, so the right edge wins when the label is wider than the bounds. Example:
        // bounds x 0..10, width 4, centre 1 gives a left edge of -1, which is outside, so x
        // becomes 2.
        if (!CameraControl.Instance.Bounds.Contains(pos + new Vector3(-label.Width * 0.5f, 0), true))
        {
            pos.x = CameraControl.Instance.Bounds.x + label.Width * 0.5f;
        }
        if (!CameraControl.Instance.Bounds.Contains(pos + new Vector3(label.Width * 0.5f, 0), true))
        {
            pos.x = CameraControl.Instance.Bounds.xMax - label.Width * 0.5f;
        }
        // Sets each axis to 2 minus the parent's scale to offset it. A parent at 1 gives 1; a
        // parent at 0.8 gives 1.2, for a net 0.96, so the offset is only approximate.
        label.transform.localScale = Vector3.one + (Vector3.one - label.transform.parent.localScale);
        label.transform.position = pos;
        return label;
    }

    private void SeparateLabels(List<FloatingArticleLabel> labels)
    {
        // Each rect is centred on its label's position and matches labels by index, which the
        // write-back loop below relies on.
        var rects = new List<Rect>();
        foreach (var l in labels)
        {
            rects.Add(new Rect(l.transform.position.x - l.Width * 0.5f, l.transform.position.y - l.Height * 0.5f, l.Width, l.Height));
        }

        int limit = 0;
        bool outOfPlace = true;
        // Up to 400 passes, each pushing every overlapping pair apart vertically and then checking
        // again. x is never changed.
        while (limit < 400 && outOfPlace)
        {
            for (int i = 0; i < rects.Count; i++)
            {
                for (int j = i + 1; j < rects.Count; j++)
                {
                    if (rects[i].Overlaps(rects[j], true))
                    {
                        // Half of the overlap, measured with rects[i]'s height only. Example:
                        // heights 1 and a y gap of 0.4 give fix 0.3; each rect moves 0.3, so the
                        // gap becomes 1.0. If the heights differ, later passes correct what
                        // remains.
                        float fix = (Mathf.Abs(rects[i].height - Mathf.Abs(rects[i].y - rects[j].y))) * 0.5f;
                        if (rects[i].y > rects[j].y)
                        {
                            var r = rects[i];
                            r.y += fix;
                            rects[i] = r;
                            r = rects[j];
                            r.y -= fix;
                            rects[j] = r;
                        }
                        else
                        {

                            // With equal y, rects[i] moves down and rects[j] moves up.
                            var r = rects[i];
                            r.y -= fix;
                            rects[i] = r;
                            r = rects[j];
                            r.y += fix;
                            rects[j] = r;
                        }
                    }
                }
            }
            outOfPlace = false;
            for (int i = 0; i < rects.Count; i++)
            {
                for (int j = i + 1; j < rects.Count; j++)
                {
                    if (rects[i].Overlaps(rects[j], true))
                    {
                        outOfPlace = true;
                        break;
                    }
                }
                if (outOfPlace) break;
            }
            limit++;
        }

        for (int i = 0; i < labels.Count; i++)
        {
            var pos = new Vector3(rects[i].center.x, rects[i].center.y, labels[i].transform.position.z);
            labels[i].transform.position = pos;
        }
    }

    public void Save()
    {
        gameDataHandler.Save();
    }

    public void Load()
    {
        AudioManager.Instance.PostEvent("Gameplay_Pause_Off");
        // The static flag is set before Load; Reset below calls Load without setting it.
        GameDataHandler.LoadFromSaveState = true;
        gameDataHandler.Load(false);
    }

    public void Reset()
    {
        AudioManager.Instance.PostEvent("Gameplay_Pause_Off");
        gameDataHandler.Reset();
        gameDataHandler.Load(false);
    }

    public void Quit()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }

    public void DisplayMenu()
    {
        menuAnimator.SetBool("Open", true);
        SetBtnTrigger("HideBtn");
        // Disabling the open button's EventTrigger, the three interaction flags and the pause keep
        // the game from reacting while the menu is up.
        openMenuBtn.GetComponent<EventTrigger>().enabled = false;
        loadBtn.interactable = gameDataHandler.HasSaveState();
        InputControl.GameElementInteraction = false;
        InputControl.WalkInteraction = false;
        InputControl.UIInteraction = false;
        InputControl.PointerVisible = true;
        GameplayControl.Pause = true;
        // The previous blur state is saved before blur is forced on, so HideMenu can restore it.
        blurWasEnabled = CameraControl.Instance.Blur.enabled;
        CameraControl.Instance.Blur.enabled = true;
        AudioManager.Instance.PostEvent("Gameplay_Pause_On");
    }

    public void HideMenu()
    {
        menuAnimator.SetBool("Open", false);
        SetBtnTrigger("DisableBtn");
        openMenuBtn.GetComponent<EventTrigger>().enabled = true;
        // The interaction flags are set to true whatever they were before DisplayMenu, and
        // PointerVisible stays as DisplayMenu left it.
        InputControl.GameElementInteraction = true;
        InputControl.WalkInteraction = true;
        InputControl.UIInteraction = true;
        GameplayControl.Pause = false;
        CameraControl.Instance.Blur.enabled = blurWasEnabled;
        AudioManager.Instance.PostEvent("Gameplay_Pause_Off");
    }

    public void ActivateBtn()
    {
        SetBtnTrigger("ActivateBtn");
    }

    public void DisableBtn()
    {
        SetBtnTrigger("DisableBtn");
    }

    void SetBtnTrigger(string name)
    {
        // Clearing all three triggers first stops a pending trigger from an earlier call from
        // firing after this one.
        menuAnimator.ResetTrigger("ActivateBtn");
        menuAnimator.ResetTrigger("HideBtn");
        menuAnimator.ResetTrigger("DisableBtn");
        menuAnimator.SetTrigger(name);
    }

    void OnLanguageChange(int index)
    {
        // The locale is not changed here; only the index is stored, and it takes effect only
        // through ChangeLanguage.
        confirmPopUp.Open((int)ConfirmType.CHANGE_LANG);
        changeLanguageTo = index;
    }

    int LangToIndex(string locale)
    {
        switch (locale)
        {
            case "EN":
                return 0;
            case "ES":
                return 1;
            // Unknown locales select index 0, the same as "EN".
            default:
                return 0;
        }
    }

    public void ChangeLanguage()
    {
        AudioManager.Instance.PostEvent("Gameplay_Pause_Off");
        var newLocale = "EN";
        switch (changeLanguageTo)
        {
            case 0:
                newLocale = "EN";
                break;
            case 1:
                newLocale = "ES";
                break;
                
        }
        // The new locale is set before the reload, so the reload runs under it.
        BRADEVIO.Localizations.Localization.Instance.CurrentLocale = newLocale;
        GameDataHandler.LoadFromSaveState = true;
        gameDataHandler.Load(false);
    }

    public void ResetLanguageDropDown()
    {
        // The listener is removed while the value is assigned, so the revert does not call
        // OnLanguageChange and reopen the popup.
        languageDropDown.onValueChanged.RemoveListener(OnLanguageChange);
        languageDropDown.value = currentLanguage;
        languageDropDown.onValueChanged.AddListener(OnLanguageChange);
    }

    void OnDestroy()
    {
        languageDropDown.onValueChanged.RemoveListener(OnLanguageChange);
    }
}
