/*
 * Keeps the player's id and the current location in a persisted globals element that survives
 * scene loads. ReadData takes the active scene as the current location once it is a known
 * location, and after that it always does.
 */
using UnityEngine.SceneManagement;


public abstract class DefaultGlobals : PersistableElement
{
	public string player;
	public string startLocation;
	private bool updateLocation;

	public DefaultGlobalsData Data
	{
		get
		{
			return (DefaultGlobalsData) RawData;
		}
	}


	public override void Initialize(bool runtimeCreation, Data forcedData = null)
	{
		base.Initialize(runtimeCreation, forcedData);

		// An object created in the editor only initializes its data; it is neither kept across
		// loads nor read back.
		if (!runtimeCreation)
		{
			return;
		}

		DontDestroyOnLoad(gameObject);

		ReadData();
	}


	protected override string Key
	{
		get { return "Globals"; }
	}


	protected override void StoreData()
	{
		base.StoreData();

		DefaultGlobalsData data = Data;
		data.player = player;
		data.currentLocation = startLocation;
	}


	protected override void ReadData()
	{
		base.ReadData();

		DefaultGlobalsData data = Data;
		player = data.player;

		string actualSceneName = SceneManager.GetActiveScene().name;
		if (updateLocation || DataControl.DB.GetLocations().Exists(elem => elem.id == actualSceneName))
		{
			data.currentLocation = actualSceneName;
			updateLocation = true;
		}

		startLocation = data.currentLocation;
	}
}
