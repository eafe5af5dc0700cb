/*
 * Base class for persisted scene elements, plus static helpers that work on the live scene or on
 * DataControl.DB. StoreData and ReadData map the element's type, object name and gameplayName to
 * and from ElementData. Find and Create use the current Location's PresentElements when the target
 * is in the loaded scene; otherwise they read or change only the database. GiveTo, DisposeFrom,
 * Destroy and ExitTo keep the scene and the database in step when articles change hands, elements
 * are removed or a character leaves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public abstract class GameElement : PersistableElement
{
	public string gameplayName;


	public virtual IEnumerator OnEnter()
	{
		yield break;
	}


	public virtual IEnumerator OnLeave()
	{
		yield break;
	}


	protected override void StoreData()
	{
		ElementData data = (ElementData) RawData;
		data.elementType = GetType().ToString();
		data.id = name;
		data.name = gameplayName;
	}


	protected override void ReadData()
	{
		ElementData data = (ElementData) RawData;
		name = data.id;
		gameplayName = data.name;
	}


	protected enum InteractionType
	{
		INTERACTIVE, NOT_INTERACTIVE, INHERIT
	}


	/// <summary>
	/// Passing END_OF_FRAME, or any negative number of seconds, to WaitFor waits only until the end
	/// of the current frame.
	/// </summary>
	public const float END_OF_FRAME = -1f;
	protected static IEnumerator WaitFor(float seconds, InteractionType interactive = InteractionType.NOT_INTERACTIVE)
	{
		// The earlier input state is restored after the wait; INHERIT leaves it untouched
		// throughout.
		bool originalInteraction = InputControl.Interactive;

		if (interactive != InteractionType.INHERIT)
		{
			InputControl.Interactive = interactive == InteractionType.INTERACTIVE;
		}

		if (seconds >= 0.0f)
		{
			yield return new WaitForSeconds(seconds);
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}

		if (interactive != InteractionType.INHERIT)
		{
			InputControl.Interactive = originalInteraction;
		}
	}


	/// <summary>
	/// Finds an element in runtime.
	/// </summary>
	/// <typeparam name="T">The element type</typeparam>
	/// <param name="id">The element id (optional, if left undefined it will return the first element with the T type on the current location)</param>
	/// <returns>The element instance if it is located in the current location, else null</returns>
	public static T Find<T>(string id = null) where T : PersistableElement
	{
		// Locations and globals are found directly as scene objects, without an id or the element
		// list.
		if (typeof(T) == typeof(Location) || typeof(T).IsSubclassOf(typeof(Location)) || typeof(T) == typeof(DefaultGlobals) || typeof(T).IsSubclassOf(typeof(DefaultGlobals)))
		{
			return FindObjectOfType<T>();
		}

		List<TangibleElement> elements = FindObjectOfType<Location>().PresentElements;
		foreach (TangibleElement element in elements)
		{
			if (id != null)
			{
				if (element.Data.id == id)
				{
					return element as T;
				}
			}
			else if (typeof(T) == typeof(Character))
			{
				// With no id, a request for Character returns the player named in the globals;
				// this happens at the first listed element, and an empty list returns null
				// instead.
				return Find<Character>(Find<DefaultGlobals>().Data.player) as T;
			}
			else if (element.GetType() == typeof(T))
			{
				// Only an exact type match counts, so a subclass of T is not found without an id.
				return element as T;
			}
		}

		return null;
	}


	/// <summary>
	/// Finds an element in game data.
	/// </summary>
	/// <typeparam name="T">The element type</typeparam>
	/// <param name="location">The element location (optional, if left undefined will search all the game)</param>
	/// <param name="id">The elmeent id (optional, if left undefined will return the first element with the T type on the provided location)</param>
	/// <returns>The element data.</returns>
	public static T FindData<T>(string location = null, string id = null) where T : ElementData
	{
		if (location == null)
		{
			foreach (LocationData l in DataControl.DB.GetLocations())
			{
				// With no location given, the locations themselves are searched, and the first one
				// whose dataType equals T's full name is returned.
				if (l.dataType == typeof(T).ToString())
				{
					return (T) (ElementData) l;
				}
			}
		}
		else
		{
			if (id != null)
			{
				return DataControl.DB.Get<T>(location + "/" + id);
			}
			else
			{
				// The first element data in that location whose exact type is T is returned, or
				// null if there is none.
				List<TangibleElementData> result = DataControl.DB.GetElements(location).FindAll(elem => elem.GetType() == typeof(T));
				if (result.Count > 0)
				{
					return (T) (ElementData) result[0];
				}
			}
		}

		return null;
	}


	public static TangibleElement Create(string id, Type type, string locationId = null, Data forceData = null)
	{
		Location currentLocation = Find<Location>();
		// A null locationId means the loaded scene; any other location is handled in the database
		// only.
		bool inCurrentLocation = locationId == null || currentLocation.name == locationId;

		// Check if the element already exists
		if (inCurrentLocation)
		{
			if (currentLocation.PresentElements.Exists(elem => elem.name == id))
			{
				throw new Exception("Can't instantiate element " + type.ToString() + " with id '" + id + "' in location '" + (locationId != null ? locationId : currentLocation.name) + "' because the id already exists.");
			}
		}
		else
		{
			if (DataControl.DB.GetElements(locationId).Exists(elem => elem.id == id))
			{
				throw new Exception("Can't instantiate element " + type.ToString() + " with id '" + id + "' in location '" + locationId + "' because the id already exists.");
			}
		}


		// Instantiate it to the world
		TangibleElement result = null;
		try
		{
			// The first Resources asset of the requested type serves as the prefab; if it is
			// missing, the catch rethrows with a clearer message.
			result = Instantiate(((TangibleElement) Resources.LoadAll(string.Empty, type)[0]).gameObject).GetComponent<TangibleElement>();
		}
		catch
		{
			throw new Exception("Can't instantiate element " + type.ToString() + " with id '" + id + "' in location '" + (locationId != null ? locationId : currentLocation.name) + "' because it's not in Resources.");
		}

		if (result != null)
		{
			result.name = id;
			result.Initialize(inCurrentLocation, forceData);
			if (inCurrentLocation)
			{
				currentLocation.PresentElements.Add(result);
			}
			else
			{
				// For another location the object exists only to produce its data, which is moved
				// from the current location to the target in the database before the object is
				// destroyed; the caller gets null.
				DataControl.DB.Move(currentLocation.name, locationId, id);
				Destroy(result.gameObject);

				return null;
			}
		}

		return result;
	}


	public static T Create<T>(string id, string location = null) where T : TangibleElement
	{
		return (T) Create(id, typeof(T), location);
	}


	public static ArticleData GiveTo<T, U>(string articleId, string characterId) where T : Article where U : CharacterData
	{
		return GiveTo(typeof(T), typeof(U), articleId, characterId);
	}


	public static ArticleData GiveTo(Type articleType, Type characterDataType, string articleId, string characterId)
	{
		// A temporary article instance is made only to build its ArticleData, with runtimeCreation
		// set to false.
		Article result = Instantiate(((Article) Resources.LoadAll(string.Empty, articleType)[0]).gameObject).GetComponent<Article>();
		result.name = articleId;
		result.Initialize(false);

		result.Data.heldBy = characterId;

		List<LocationData> locations = DataControl.DB.GetLocations();
		CharacterData characterData = null;
		bool stop = false;

		// The loops search every location's element data for the character id and stop at the
		// first match.
		foreach (LocationData l in locations)
		{
			foreach (TangibleElementData c in DataControl.DB.GetElements(l.id))
			{
				if (c.id == characterId)
				{
					characterData = (CharacterData) c;
					stop = true;
					break;
				}
			}

			if (stop)
			{
				break;
			}
		}

		ArticleData ret = result.Data;
		// The returned data is the same object that joins the character's stored inventory, and
		// the temporary object is then destroyed.
		characterData.inventory.Add(result.Data);
		Destroy(result.gameObject);

		return ret;
	}


	public static void DisposeFrom<T, U>(string articleId, string characterId) where T : ArticleData where U : CharacterData
	{
		List<LocationData> locations = DataControl.DB.GetLocations();
		CharacterData characterData = null;
		bool stop = false;

		foreach (LocationData l in locations)
		{
			foreach (TangibleElementData c in DataControl.DB.GetElements(l.id))
			{
				if (c.id == characterId)
				{
					characterData = (CharacterData) c;
					stop = true;
					break;
				}
			}

			if (stop)
			{
				break;
			}
		}

		// This removes every article with this id whose type matches by InventoryData.Remove's
		// rule.
		characterData.inventory.Remove<T>(articleId);
	}


	public static void Destroy<T>(string id, string locationId = null) where T : TangibleElement
	{
		Location currentLocation = Find<Location>();
		if (locationId == null || currentLocation.name == locationId)
		{
			List<TangibleElement> elements = currentLocation.PresentElements;
			TangibleElement toRemove = elements.Find(elem => elem.Data.id == id);
			if (toRemove != null)
			{
				elements.Remove(toRemove);
				// Clean drops the event subscribers before the data leaves the database.
				toRemove.Clean();

				DataControl.DB.Remove(toRemove.Data.location, id);
				// Destruction is delayed by one frame's deltaTime rather than happening at once.
				Destroy(toRemove.gameObject, Time.deltaTime);
			}
			else
			{
				throw new Exception("Can't destroy element of id '" + id + "' because it's not in location '" + (locationId != null ? locationId : currentLocation.name) + "'.");
			}
		}
		else
		{
			if (DataControl.DB.GetElements(locationId).Find(elem => elem.id == id) != null)
			{
				// Outside the loaded scene, only the database entry is removed.
				DataControl.DB.Remove(locationId, id);
			}
			else
			{
				throw new Exception("Can't destroy element of id '" + id + "' because it's not in location '" + locationId + "'.");
			}
		}
	}


	public static void ExitTo(string characterId, string locationId, string exitId, bool loadLocation = true)
	{
		Character player = Find<Character>(characterId);
		Location currentLocation = Find<Location>();

		// RunUpdate is turned off before the player's object is destroyed below.
		player.RunUpdate = false;

		CharacterData playerData = player.Data;
		// The arrival point is the interaction point of the exit's data in the target location,
		// read as ArticleData.
		playerData.position = FindData<ArticleData>(locationId, exitId).interactionPoint.point;
		playerData.location = locationId;

		// The data moves to the new location and the object leaves this scene; with loadLocation
		// false, the scene itself does not change.
		DataControl.DB.Move(currentLocation.name, locationId, characterId);
		currentLocation.PresentElements.Remove(player);
		Destroy(player.gameObject);

		if (loadLocation)
		{
			LocationLoader.Instance.Load(locationId);
		}
	}
}
