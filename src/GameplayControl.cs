using UnityEngine;

public class GameplayControl : BRADEVIO.MonoSingleton<GameplayControl>
{
    public GameMode GameMode
    {
        get
        {
            return currentMode;
        }
        private set
        {
            currentMode = value;
            switch (currentMode)
            {
                case GameMode.NONE:
                    break;
                case GameMode.ROAMING:
                    InputControl.GameElementInteraction = true;
                    InputControl.WalkInteraction = true;
                    break;
                case GameMode.CONVERSATION:
                    InputControl.GameElementInteraction = false;
                    InputControl.WalkInteraction = false;
                    break;
            }
        }
    }

    GameMode currentMode = GameMode.NONE;

    public static bool Pause
    {
        get { return Time.timeScale == 0; }
        set { Time.timeScale = (value) ? 0 : 1; }
    }

    static bool timeSkippable = true;

    public static bool TimeSkippable
    {
        get { return timeSkippable; }
        set
        {
            timeSkippable = value;
        }
    }

    public static bool IsTimeSkipping
    {
        get { return Time.timeScale == 100; }
    }

    // Start is called before the first frame update
    void Start()
    {
        InputControl.OnInteractiveChanged += NormalScaleConfig;
        ConversationControl.OnConversationStarted += SetConversationMode;
        ConversationControl.OnConversationEnded += SetRoamingMode;
    }

    public void SkipTime()
    {
        if (!TimeSkippable)
        {
            NormalScaleConfig(true);
            return;
        }

        if (InputControl.Interactive)
        {
            NormalScaleConfig(true);
            return;
        }

        Time.timeScale = 100f;

        CameraControl.Instance.CamerasOff();

        AudioManager.Instance.PostEvent("Kill_SFX");
        AudioManager.Instance.PostEvents = false;
    }

    void NormalScaleConfig(bool uselessArg)
    {
        Time.timeScale = 1f;

        CameraControl.Instance.CamerasOn();

        AudioManager.Instance.PostEvents = true;
    }

    void SetConversationMode()
    {
        GameMode = GameMode.CONVERSATION;
    }

    void SetRoamingMode()
    {
        GameMode = GameMode.ROAMING;
    }

    private void OnDestroy()
    {
        InputControl.OnInteractiveChanged -= NormalScaleConfig;

        ConversationControl.OnConversationStarted -= SetConversationMode;
        ConversationControl.OnConversationEnded -= SetRoamingMode;

    }
}
