/*
 * Checks the game data store, DataControl, and how it meets the live scene. Data is added under
 * keys such as "Hall" for a location and "Hall/Lamp" for an element. A test then either works on
 * the store alone or loads the Hall scene through LoadHall, steps frames, and checks both the
 * scene objects and the stored data. Covered are save and load round trips, LocationLoader
 * switching rooms, and GameElement's static helpers for creating, destroying, finding, giving and
 * moving elements. Room, Hero and Talk are minimal concrete types that tie each element to its
 * data type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Framework
{
    public class GameDataTests : EngineTest
    {
        /// <summary>
        /// A location that only logs entering and leaving by its object name. The loader test reads
        /// this log to check the order of events.
        /// </summary>
        class Room : Location
        {
            /// <summary>
            /// Static and shared by all Room objects, so LocationLoaderLoadsARoomFromTheGameData
            /// clears it first.
            /// </summary>
            public static readonly List<string> Log = new List<string>();

            public override void Config(Data forcedData)
            {
                Associate<LocationData>();
            }

            public override IEnumerator OnEnter()
            {
                Log.Add("enter " + name);
                yield break;
            }

            public override IEnumerator OnLeave()
            {
                Log.Add("leave " + name);
                yield break;
            }
        }

        /// <summary>
        /// A character tied to CharacterData, so the Hero object in the Hall finds its entry
        /// "Hall/Hero".
        /// </summary>
        class Hero : Character
        {
            public override void Config(Data forcedData)
            {
                Associate<CharacterData>();
            }
        }

        /// <summary>
        /// Has no content. It serves only as the type that Chat-style visibility data is kept under
        /// in the save test.
        /// </summary>
        class Talk : Conversation
        {
            protected override void Content()
            {
            }
        }

        static DataControl DB => DataControl.DB;

        /// <summary>
        /// Every scene element built here gets a BoxCollider2D along with its game component, and
        /// the object is named with the id.
        /// </summary>
        static GameObject Element<T>(string id) where T : Component
        {
            var go = new GameObject(id);
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<T>();
            return go;
        }

        /// <summary>
        /// Active and interactive are always set. The location stays null unless one is given, as
        /// in the store-only tests.
        /// </summary>
        static T Item<T>(string id, string location = null) where T : TangibleElementData, new()
        {
            return new T { id = id, location = location, active = true, interactive = true };
        }

        /// <summary>The Hall (Hero, Lamp, the globals) loaded and initialized; the Cellar (Door, Box) only in data.</summary>
        Room LoadHall()
        {
            // Names Hero as the player and the Hall as the current location. GameElement calls
            // without a location argument act on the Hall.
            DB.Add(DataControl.GLOBALS_KEY, new GlobalsData { player = "Hero", currentLocation = "Hall" });
            DB.Add("Hall", new LocationData { id = "Hall", name = "hall_name" });
            DB.Add("Hall/Hero", Item<CharacterData>("Hero", "Hall"));
            DB.Add("Hall/Lamp", Item<LampData>("Lamp", "Hall"));
            // The Cellar is stored as StartRoomData, so FindData<StartRoomData>() with no
            // arguments finds it later.
            DB.Add("Cellar", new StartRoomData { id = "Cellar", dataType = typeof(StartRoomData).ToString() });
            ArticleData door = Item<ArticleData>("Door", "Cellar");
            // ExitTo with "Door" later expects the hero to arrive at this point, (5, 1, 0).
            door.interactionPoint = new InteractionPointData { point = new Vector3(5, 1, 0), direction = Direction.LEFT };
            DB.Add("Cellar/Door", door);
            DB.Add("Cellar/Box", Item<LampData>("Box", "Cellar"));
            // Only Lamp and Ruby have prefabs. Creating a Hero by id therefore fails with "not in
            // Resources".
            EngineHost.RegisterPrefab(EngineHost.MakePrefab(() => Element<Lamp>("Lamp")));
            EngineHost.RegisterPrefab(EngineHost.MakePrefab(() => Element<Ruby>("Ruby")));
            LoadScene("Hall", () =>
            {
                new GameObject("Hall").AddComponent<Room>();
                Element<Hero>("Hero").AddComponent<Animator>();
                Element<Lamp>("Lamp");
                new GameObject("Globals").AddComponent<Globals>();
            });
            // One frame passes before the scene's objects are looked up.
            Step();
            // Globals are initialized before the room.
            Object.FindObjectOfType<Globals>().Initialize(true);
            Room room = Object.FindObjectOfType<Room>();
            room.Initialize(true);
            return room;
        }

        /// <summary>
        /// Looks at the stored data only, not at scene objects.
        /// </summary>
        static bool HasElement(string location, string id)
        {
            return DB.GetElements(location).Exists(e => e.id == id);
        }

        [Fact]
        public void SaveThenLoadGivesBackTheSameGameData()
        {
            DB.Add(DataControl.GLOBALS_KEY, new GlobalsData { player = "Hero", currentLocation = "Hall" });
            DB.Add("Hall", new LocationData { id = "Hall", name = "hall_name" });
            // A StartRoomData flag, so the reload must keep the subclass and not just
            // LocationData.
            DB.Add("Cellar", new StartRoomData { id = "Cellar", receiptChecked = true });
            CharacterData hero = Item<CharacterData>("Hero", "Hall");
            hero.facing = Direction.UP;
            hero.moveSpeed = 2.5f;
            hero.position = new Vector3(1, 2, 3);
            // Two article subclasses with their own fields, checked by exact type after the
            // reload.
            hero.inventory.Add(new RubyData { id = "Ruby", heldBy = "Hero", shines = true });
            hero.inventory.Add(new ArmorData { id = "Armor", heldBy = "Hero", superCharged = true });
            DB.Add("Hall/Hero", hero);
            DB.Add("Cellar/Lamp", Item<LampData>("Lamp", "Cellar"));
            // The list comes from the store and is filled in place, so Save must include it.
            List<StringPair> visibility = DB.GetConversationData<Talk>().nodeVisibility;
            visibility.Clear();
            visibility.Add(new StringPair("secret", "True"));

            string saved = DB.Save();
            // Emptied before Flush and Load, so the entry found after reloading can only come from
            // the saved text.
            visibility.Clear();
            DB.Flush();
            DB.Load(saved);

            // Saving the reloaded data again gives the same text, so nothing is lost or reordered
            // by the round trip.
            Assert.Equal(saved, DB.Save());
            // Asking for the base DefaultGlobalsData returns the stored GlobalsData.
            Assert.Equal("Hall", Assert.IsType<GlobalsData>(DB.Get<DefaultGlobalsData>()).currentLocation);
            // Locations come back in the order they were added.
            Assert.Equal(new[] { "Hall", "Cellar" }, DB.GetLocations().ConvertAll(l => l.id));
            Assert.True(Assert.IsType<StartRoomData>(DB.Get<LocationData>("Cellar")).receiptChecked);
            CharacterData back = DB.Get<CharacterData>("Hall/Hero");
            Assert.Equal(Direction.UP, back.facing);
            Assert.Equal(new Vector3(1, 2, 3), back.position);
            Assert.True(Assert.IsType<RubyData>(back.inventory.Articles[0]).shines);
            Assert.True(Assert.IsType<ArmorData>(back.inventory.Articles[1]).superCharged);
            Assert.IsType<LampData>(DB.Get<TangibleElementData>("Cellar/Lamp"));
            StringPair kept = Assert.Single(DB.GetConversationData<Talk>().nodeVisibility);
            Assert.Equal("secret", kept.Key);
            Assert.Equal("True", kept.Value);

            // A new game begins with no conversation progress.
            DB.Flush();
            Assert.Empty(DB.GetConversationData<Talk>().nodeVisibility);
        }

        [Fact]
        public void LocationLoaderLoadsARoomFromTheGameData()
        {
            Room.Log.Clear();
            DB.Add("Hall", new LocationData { id = "Hall", name = "hall_name" });
            DB.Add("Cellar", new LocationData { id = "Cellar", name = "cellar_name" });
            // Each scene builds just its Room, named after the scene.
            EngineHost.RegisterScene("Hall", () => new GameObject("Hall").AddComponent<Room>());
            EngineHost.RegisterScene("Cellar", () => new GameObject("Cellar").AddComponent<Room>());
            var loader = new GameObject("LocationLoader");
            loader.AddComponent<LocationLoader>();
            // The loader's child Image is the cover. The test later waits for it to be switched
            // off.
            new GameObject("Cover").AddComponent<Image>().transform.SetParent(loader.transform);
            // Keeps the loader and its cover alive across the scene changes.
            Object.DontDestroyOnLoad(loader);

            LocationLoader.Instance.Load("Hall");
            Assert.True(StepUntil(() => Room.Log.Count == 1));
            Room hall = Object.FindObjectOfType<Room>();
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            // The room is tied to the very object stored under "Hall", not to a copy.
            Assert.Same(DB.Get<LocationData>("Hall"), hall.RawData);
            Assert.Equal("hall_name", hall.gameplayName);

            // Leaving cleans the room first; a second load asked for meanwhile is ignored.
            LocationLoader.Instance.Load("Cellar");
            // Asked for while the Cellar is loading, this load adds no fourth log entry.
            LocationLoader.Instance.Load("Hall");
            Assert.True(StepUntil(() => Room.Log.Count == 3));
            // GetComponentInChildren with true also finds the cover after it has been deactivated.
            Assert.True(StepUntil(() => !loader.GetComponentInChildren<Image>(true).gameObject.activeSelf));
            Assert.Equal(new[] { "enter Hall", "leave Hall", "enter Cellar" }, Room.Log);
            Assert.Equal("Cellar", SceneManager.GetActiveScene().name);
            Assert.Equal("cellar_name", Object.FindObjectOfType<Room>().gameplayName);
            // Input is interactive again once the load is done.
            Assert.True(InputControl.Interactive);
        }

        [Fact]
        public void DataControlKeepsDataByLocationAndElement()
        {
            var hall = new LocationData { id = "Hall" };
            DB.Add("Hall", hall);
            // No location is given, so these items differ from the Hall scene's elements only in
            // their keys.
            DB.Add("Hall/Lamp", Item<LampData>("Lamp"));
            DB.Add("Hall/Box", Item<LampData>("Box"));

            Assert.Same(hall, DB.Get<LocationData>("Hall"));
            Assert.Equal("Lamp", DB.Get<LampData>("Hall/Lamp").id);
            // A stored entry of another type gives null rather than an exception, as do the
            // missing keys below.
            Assert.Null(DB.Get<RubyData>("Hall/Lamp"));
            Assert.Null(DB.Get<LampData>("Hall/Nothing"));
            Assert.Null(DB.Get<LocationData>("Nowhere"));

            // Move takes the source location, the target location and the element id.
            DB.Move("Hall", "Cellar", "Lamp");
            Assert.True(HasElement("Cellar", "Lamp"));
            Assert.Equal(new[] { "Box" }, DB.GetElements("Hall").ConvertAll(e => e.id));
            DB.Remove("Hall", "Box");
            Assert.Empty(DB.GetElements("Hall"));
            Assert.Null(DB.Get<LampData>("Hall/Box"));
            DB.Add("Hall/Box", Item<LampData>("Box"));
            Assert.Equal("Box", DB.Get<LampData>("Hall/Box").id);
            // The Cellar holds an element but has no LocationData of its own, so only the Hall is
            // listed.
            Assert.Equal(new[] { "Hall" }, DB.GetLocations().ConvertAll(l => l.id));
        }

        [Fact]
        public void AddingAnElementAgainCarriesItsStoredValuesIntoTheNewData()
        {
            DB.Add("Hall", new LocationData { id = "Hall" });
            TangibleElementData stored = Item<TangibleElementData>("Lamp", "Hall");
            stored.position = new Vector3(1, 2, 0);
            DB.Add("Hall/Lamp", stored);

            // An empty LampData. Adding it under the taken key replaces the stored entry but takes
            // over its values: id "Lamp", position (1, 2, 0) and active.
            var typed = new LampData();
            DB.Add("Hall/Lamp", typed);

            Assert.Same(typed, DB.Get<TangibleElementData>("Hall/Lamp"));
            Assert.Equal("Lamp", typed.id);
            Assert.Equal(new Vector3(1, 2, 0), typed.position);
            Assert.True(typed.active);
        }

        [Fact]
        public void ElementsAreCreatedAndDestroyedHereAndInAnotherLocation()
        {
            Room room = LoadHall();

            // Creating without a location places the element in the current Hall, both as a scene
            // object and in the data.
            Lamp lamp = GameElement.Create<Lamp>("Lamp2");
            Assert.Contains(lamp, room.PresentElements);
            Assert.Same(lamp.RawData, DB.Get<LampData>("Hall/Lamp2"));
            // For another location only data is made, so no object is returned.
            Assert.Null(GameElement.Create<Lamp>("Box2", "Cellar"));
            Assert.True(HasElement("Cellar", "Box2"));

            GameElement.Destroy<Lamp>("Lamp2");
            GameElement.Destroy<Lamp>("Box2", "Cellar");
            // Destruction takes effect over the next frames, after which the destroyed Lamp
            // compares equal to null.
            Step(2);
            Assert.True(lamp == null);
            Assert.DoesNotContain(room.PresentElements, e => e.name == "Lamp2");
            Assert.False(HasElement("Hall", "Lamp2"));
            Assert.False(HasElement("Cellar", "Box2"));
        }

        [Fact]
        public void ElementCallsRefuseTakenAndMissingIds()
        {
            LoadHall();

            // An id already taken fails in the Hall, where it is a scene object, and in the
            // Cellar, where it is only data.
            Assert.Contains("already exists", Assert.Throws<Exception>(() => GameElement.Create<Lamp>("Lamp")).Message);
            Assert.Contains("already exists", Assert.Throws<Exception>(() => GameElement.Create<Lamp>("Box", "Cellar")).Message);
            Assert.Contains("not in Resources", Assert.Throws<Exception>(() => GameElement.Create<Hero>("Hero2")).Message);
            // The error names the location that was searched, here the current Hall by default.
            Assert.Contains("'Hall'", Assert.Throws<Exception>(() => GameElement.Destroy<Lamp>("Ghost")).Message);
            Assert.Contains("'Cellar'", Assert.Throws<Exception>(() => GameElement.Destroy<Lamp>("Lamp", "Cellar")).Message);
            // The failed calls left the existing Lamp untouched.
            Assert.True(HasElement("Hall", "Lamp"));
        }

        [Fact]
        public void FindAndFindDataLocateElementsAndTheirData()
        {
            Room room = LoadHall();

            // Find by type alone returns the first match in the scene. Find with an id also
            // accepts a base type.
            Assert.Same(room, GameElement.Find<Location>());
            Assert.Equal("Hero", GameElement.Find<Character>().name);
            Assert.Equal("Lamp", GameElement.Find<Lamp>().name);
            Assert.Equal("Lamp", GameElement.Find<TangibleElement>("Lamp").name);
            // "Box" exists only in the Cellar's data, so Find, which searches the scene, gives
            // null.
            Assert.Null(GameElement.Find<Lamp>("Box"));

            Assert.Equal("Box", GameElement.FindData<LampData>("Cellar", "Box").id);
            // FindData with a location and no id gives the Door. The Cellar holds no RubyData, so
            // that search gives null.
            Assert.Equal("Door", GameElement.FindData<ArticleData>("Cellar").id);
            Assert.Null(GameElement.FindData<RubyData>("Cellar"));
            // With no arguments, FindData<StartRoomData>() finds location data: the Cellar itself.
            Assert.Equal("Cellar", GameElement.FindData<StartRoomData>().id);
        }

        [Fact]
        public void ArticlesAreGivenToAndDisposedFromCharactersAnywhere()
        {
            LoadHall();
            // The Guard exists only in the Cellar's data, so giving to it works on data alone.
            DB.Add("Cellar/Guard", Item<CharacterData>("Guard", "Cellar"));

            // Returns the new article's data: a RubyData held by the Hero.
            ArticleData given = GameElement.GiveTo<Ruby, CharacterData>("Ruby1", "Hero");
            GameElement.GiveTo<Ruby, CharacterData>("Ruby2", "Guard");
            Step(2);

            Assert.Equal("Hero", Assert.IsType<RubyData>(given).heldBy);
            Assert.True(DB.Get<CharacterData>("Hall/Hero").inventory.Has<RubyData>("Ruby1"));
            Assert.True(DB.Get<CharacterData>("Cellar/Guard").inventory.Has<RubyData>("Ruby2"));
            // Giving an article creates data only, so no Ruby object stays in the scene.
            Assert.Null(Object.FindObjectOfType<Ruby>());

            // DisposeFrom removes the article from the holder's stored inventory.
            GameElement.DisposeFrom<RubyData, CharacterData>("Ruby1", "Hero");
            Assert.Empty(DB.Get<CharacterData>("Hall/Hero").inventory.Articles);
        }

        [Fact]
        public void InventoryMatchesArticlesByIdAndType()
        {
            // RubyData "gem" and plain ArticleData "key". The asserts show a match when the asked
            // type is the article's own type or derives from it.
            var inventory = new InventoryData(new RubyData { id = "gem" }, new ArticleData { id = "key" });

            Assert.True(inventory.Has<RubyData>("gem"));
            Assert.False(inventory.Has<ArmorData>("gem"));
            // A RubyData is not found when asked for as the base ArticleData.
            Assert.False(inventory.Has<ArticleData>("gem"));
            // The plain ArticleData "key" is found when asked for as RubyData.
            Assert.True(inventory.Has<RubyData>("key"));
            Assert.False(inventory.Has<RubyData>("coin"));

            // Remove follows the same matching rule, so asking for ArmorData leaves "gem" in
            // place.
            inventory.Remove<ArmorData>("gem");
            Assert.True(inventory.Has<RubyData>("gem"));
            inventory.Remove<RubyData>("gem");
            Assert.False(inventory.Has<RubyData>("gem"));

            inventory.Add(new ArmorData { id = "plate" });
            Assert.True(inventory.Has<ArmorData>("plate"));
            inventory.Clear();
            Assert.Empty(inventory.Articles);
        }

        [Fact]
        public void ExitToMovesTheCharacterToTheExitOfAnotherLocation()
        {
            Room room = LoadHall();
            Character hero = GameElement.Find<Character>("Hero");

            // The hero's data moves from "Hall/Hero" to "Cellar/Hero" and is placed at the Door's
            // interaction point, (5, 1, 0).
            GameElement.ExitTo("Hero", "Cellar", "Door", false);
            Step();

            CharacterData data = DB.Get<CharacterData>("Cellar/Hero");
            Assert.Equal("Cellar", data.location);
            Assert.Equal(new Vector3(5, 1, 0), data.position);
            Assert.False(HasElement("Hall", "Hero"));
            Assert.DoesNotContain(room.PresentElements, e => e.name == "Hero");
            // After a frame the Hall no longer holds the Hero, and its scene object is destroyed.
            Assert.True(hero == null);
        }
    }
}
