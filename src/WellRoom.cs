/*
 * Sets up the cellar location on entry and tears it down on leave. The camera follows the
 * character within fixed bounds, and the overlay intensity and noise effect follow the saved
 * curtain and picture data. House ambience plays under the Cellar audio state, and creature audio
 * starts only with the curtain down. Leaving stops only the house ambience.
 */
using System.Collections;
using UnityEngine;
using BRADEVIO;

[System.Serializable]
public class WellRoomData : LocationData
{
}

public class WellRoom : Location
{
    public WellRoomData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        Data = Associate<WellRoomData>();
    }

    public override IEnumerator OnEnter()
    {
        CameraControl.Instance.Follow = Find<Character>().transform;
        CameraControl.Instance.XLimit = new Vector2(-18f, 18f);
        CameraControl.Instance.YLimit = new Vector2(-3.6f, 3.6f);
        CameraControl.Instance.CenterOnTarget();
        CameraControl.Instance.ScreenOverlay.enabled = true;
        // 0.5 with the curtain up, 0.8 with it down.
        CameraControl.Instance.ScreenOverlay.intensity = !FindData<CurtainData>("WellRoom").isDown ? 0.5f : 0.8f;
        CameraControl.Instance.NoiseAndScratches.enabled = !FindData<PictureData>("WellRoom").active;
        AudioManager.Instance.PostEvent("Play_House_Ambience");
        AudioManager.Instance.SetState("Location", "Cellar");
        // Creature_Level is set to Low before the creature event is posted.
        if (Find<Curtain>().Data.isDown)
        {
            AudioManager.Instance.SetState("Creature_Level", "Low");
            AudioManager.Instance.PostEvent("Play_Creatures");
        }
        yield break;
    }

    public override IEnumerator OnLeave()
    {
        AudioManager.Instance.PostEvent("Stop_House_Ambience");
        yield break;
    }
}
