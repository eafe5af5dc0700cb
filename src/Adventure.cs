using UnityEngine;
using BRADEVIO;

/// <summary>
/// Bootstraps the adventure.
/// </summary>
public class Adventure : MonoBehaviour {

	/// <summary>
	/// On start, initializes the default globals and loads the current location.
	/// </summary>
	void Start () {
		/* Initialize the default globals :D */
		DefaultGlobals defaults = GameElement.Find<DefaultGlobals>();
		defaults.Initialize(true);

		/* Load the default location */
		LocationLoader.Instance.Load(defaults.Data.currentLocation);
	}
}
