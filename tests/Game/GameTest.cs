using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// A fresh game for each test: a clean engine, a temporary persistent data folder, English texts, and the static
    /// flags that the game keeps between runs put back.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// A folder of its own per test, so saves never leak between tests or runs.
        /// </summary>
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// global:: is needed because inside Tests.Game the name Game resolves to the namespace.
        /// </summary>
        protected readonly global::Game game = new global::Game();

        protected GameTest()
        {
            // These statics outlive a test, so each one is set here to the value a fresh game
            // expects.
            EngineHost.Reset();
            EngineHost.PersistentDataPath = dataPath;
            DataControl.DB.Flush();
            GameDataHandler.LoadFromSaveState = false;
            GameplayControl.TimeSkippable = true;
            InputControl.PointerVisible = true;
            InputControl.CursorType = CursorType.IDLE;
            // The game reads its language from this preference, so texts are English unless a test
            // changes it.
            PlayerPrefs.SetString("Localization", "EN");
        }

        public void Dispose()
        {
            EngineHost.Reset();
            DataControl.DB.Flush();
            // Directory.Delete throws on a folder that doesn't exist, and a test may never have
            // written one.
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        protected string SaveStatePath => Path.Combine(dataPath, "SaveStates", "SaveState.json");

        /// <summary>Runs the commands; returns what was printed.</summary>
        protected string Play(params string[] commands)
        {
            var printed = new StringBuilder();
            foreach (string command in commands)
            {
                printed.Append(game.Execute(command));
            }
            return printed.ToString();
        }

        /// <summary>Lets the game run until it prints text (at most seconds of game time); returns what it printed.</summary>
        protected string Until(string text, float seconds = 60f)
        {
            var printed = new StringBuilder();
            // The check runs before each half-second wait, so it stops as soon as the text
            // appears. 60 s is at most 120 waits. The assertion after the loop makes a timeout
            // fail with everything printed.
            for (float t = 0; t < seconds && !printed.ToString().Contains(text); t += 0.5f)
            {
                printed.Append(game.Execute("wait 0.5"));
            }
            string all = printed.ToString();
            Assert.Contains(text, all);
            return all;
        }

        /// <summary>Lets the game run until it prints text and then until it takes clicks again.</summary>
        protected string Said(string text, float seconds = 60f)
        {
            return Until(text, seconds) + Idle();
        }

        /// <summary>Lets the game run until it has taken clicks for a second.</summary>
        protected string Idle()
        {
            var printed = new StringBuilder();
            // steady counts consecutive interactive quarter-seconds: 4 of them make 1 s, and any
            // busy step resets the count. i stops the loop after 400 waits (100 s) without
            // failing.
            for (int steady = 0, i = 0; steady < 4 && i < 400; i++)
            {
                printed.Append(game.Execute("wait 0.25"));
                steady = InputControl.Interactive ? steady + 1 : 0;
            }
            return printed.ToString();
        }

        /// <summary>Asserts that the parts were printed in this order.</summary>
        protected static void InOrder(string printed, params string[] parts)
        {
            int at = 0;
            foreach (string part in parts)
            {
                // Ordinal search from the end of the last match, so a part given twice must be
                // printed twice.
                int found = printed.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "not printed (in order): " + part + "\n" + printed);
                at = found + part.Length;
            }
        }

        /// <summary>
        /// Starts the game from a saved game: the new-game data changed by change, saved where GameDataHandler loads
        /// it, then the splash (sped up by a click) and the saved location.
        /// </summary>
        protected string StartFrom(string location, Action<DataControl> change)
        {
            DataControl.DB.Load(StreamingAccess.GetText(Path.Combine("Data", "NewGameData.json")));
            DataControl.DB.Get<DefaultGlobalsData>().currentLocation = location;
            change(DataControl.DB);
            Directory.CreateDirectory(Path.GetDirectoryName(SaveStatePath));
            // Saved where GameDataHandler loads from, then the database is flushed, so the game
            // can only get this state from the file.
            File.WriteAllText(SaveStatePath, DataControl.DB.Save());
            DataControl.DB.Flush();
            GameDataHandler.LoadFromSaveState = true;
            // A click on the logo shortens the splash. The location must then appear within 20 s.
            return game.Start() + Play("click Logo") + Until("scene: " + location, 20f) + Idle();
        }

        /// <summary>Starts in StartRoom after the intro and Pickman's welcome; change makes further changes.</summary>
        protected string StartInStartRoom(Action<DataControl> change = null)
        {
            return StartFrom("StartRoom", db =>
            {
                AfterIntro(db);
                change?.Invoke(db);
            });
        }

        /// <summary>
        /// Starts in WellRoom after the way to the cellar, Thurber at (x, y), Pickman in state at (px, py); change makes
        /// further changes.
        /// </summary>
        protected string StartInWellRoom(float x, float y, PickmanState state, float px, float py,
            Action<DataControl> change = null)
        {
            return StartFrom("WellRoom", db =>
            {
                AfterIntro(db);
                var room = db.Get<StartRoomData>("StartRoom");
                // The three checks done and the door opened make the state at the start of the way
                // to the cellar.
                room.receiptChecked = room.sketchesChecked = room.stackedPaintingsChecked = true;
                db.Get<DoorToWellData>("StartRoom/DoorToWell").opened = true;
                db.Get<PickmanData>("StartRoom/Pickman").state = state;
                Place(db, "Thurber", x, y);
                Place(db, "Pickman", px, py);
                change?.Invoke(db);
            });
        }

        static void AfterIntro(DataControl db)
        {
            db.Get<OpeningData>("Opening").introDone = true;
            db.Get<PickmanData>("StartRoom/Pickman").firstDialog = true;
        }

        /// <summary>Puts a character of the new-game data in WellRoom at (x, y).</summary>
        static void Place(DataControl db, string id, float x, float y)
        {
            // The data is taken before the move and changed through the same reference afterwards.
            // Characters start in StartRoom in the new-game data.
            var data = db.Get<CharacterData>("StartRoom/" + id);
            db.Move("StartRoom", "WellRoom", id);
            data.location = "WellRoom";
            data.position = new Vector3(x, y, 0.5f);
        }
    }
}
