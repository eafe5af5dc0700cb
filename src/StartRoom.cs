/*
 * Keeps the start room's progress flags and sets up camera, post-effects and ambience on entry.
 * The overlay intensity and noise are taken from saved WellRoom data, so the cellar's look depends
 * on progress made elsewhere. OnLeave stops the ambience event that OnEnter starts.
 */
using BRADEVIO;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class StartRoomData : LocationData
{
  public bool receiptChecked = false;
  public bool stackedPaintingsChecked = false;
  public bool sketchesChecked = false;
}

public class StartRoom : Location
{
  public StartRoomData Data { get; private set; }

  public override void Config(Data forcedData)
  {
    Data = Associate<StartRoomData>();
  }

  public override IEnumerator OnEnter()
  {
    CameraControl.Instance.Follow = Find<Character>().transform;
    // Camera limits of plus or minus 6.4 by 3.6 keep the view inside the room.
    CameraControl.Instance.XLimit = new Vector2(-6.4f, 6.4f);
    CameraControl.Instance.YLimit = new Vector2(-3.6f, 3.6f);
    CameraControl.Instance.CenterOnTarget();

    CameraControl.Instance.ScreenOverlay.enabled = true;
    var curtainData = FindData<CurtainData>("WellRoom");
    // The overlay is 0.5 while the WellRoom curtain is up and 0.8 once it is down.
    CameraControl.Instance.ScreenOverlay.intensity = !curtainData.isDown ? 0.5f : 0.8f;
    // Noise and scratches run only while the WellRoom picture is inactive.
    CameraControl.Instance.NoiseAndScratches.enabled = !FindData<PictureData>("WellRoom").active;

    AudioManager.Instance.PostEvent("Play_House_Ambience");
    AudioManager.Instance.SetState("Location", "Cellar");
    yield break;
  }

  public override IEnumerator OnLeave()
  {
    AudioManager.Instance.PostEvent("Stop_House_Ambience");
    yield break;
  }
}
