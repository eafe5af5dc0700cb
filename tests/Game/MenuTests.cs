/*
 * Drives the in-game menu through GameTest's text commands. Escape opens the menu, and each action
 * asks for confirmation before it runs. The tests check printed lines, Time.timeScale, Thurber's
 * position, the save file and game.Over to show that nothing happens before Confirm, and that the
 * expected scenes follow it in order.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>The menu: pause, and save, load, restart, quit and language, each after its confirmation.</summary>
    public class MenuTests : GameTest
    {
        [Fact]
        public void EscapeOpensTheMenuAndStopsTime()
        {
            StartInStartRoom();
            // Thurber starts walking toward (4, -3), so the pause can be seen to freeze him
            // mid-walk.
            Play("click 4 -3", "wait 0.5");

            string opened = Play("key Escape");
            Vector3 stopped = GameElement.Find<Thurber>().transform.position;
            Play("wait 2");

            Assert.Contains("sound: Gameplay_Pause_On", opened);
            Assert.Contains("SaveLabel: Save", opened);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(stopped, GameElement.Find<Thurber>().transform.position);

            string closed = Play("key Escape", "wait 4");
            Assert.Contains("sound: Gameplay_Pause_Off", closed);
            Assert.Equal(1f, Time.timeScale);
            // After the menu closes, four seconds at a time scale of 1 let him finish the walk at
            // x 4.
            Assert.Equal(4f, GameElement.Find<Thurber>().transform.position.x, 0.001f);
        }

        [Fact]
        public void SaveAndLoadAfterConfirmation()
        {
            StartInStartRoom();
            // The save written by StartFrom is deleted, so the file's existence shows whether
            // Confirm saved.
            File.Delete(SaveStatePath);

            string asked = Play("key Escape", "click Save");
            Assert.Contains("ConfirmMessage: Overwrite the saved game?", asked);
            Assert.False(File.Exists(SaveStatePath));
            Play("click Confirm", "wait 0.5");
            Assert.True(File.Exists(SaveStatePath));
            Assert.Equal(1f, Time.timeScale);

            // Clicking Leak after saving advances its lines; after loading, its first line comes
            // out again, which shows that the saved state was restored.
            Play("click Leak");
            Said("The old house seemed about to fall down.");
            string loaded = Play("key Escape", "click Load", "click Confirm") + Until("scene: StartRoom", 20f) + Idle()
                + Play("click Leak") + Until("ThurberSubtitle");

            InOrder(loaded, "ConfirmMessage: Load the last saved game?", "scene: GameStart", "scene: StartRoom",
                "ThurberSubtitle: The old house seemed about to fall down.");
        }

        [Fact]
        public void RestartAfterConfirmationDropsTheSaveAndStartsAgain()
        {
            StartInStartRoom();

            string printed = Play("key Escape", "click Restart", "click Confirm") + Until("StartMessage: Click to start", 20f);

            InOrder(printed, "ConfirmMessage: Restart the game?", "scene: GameStart", "scene: Opening",
                "TitleText: Pickman's Model");
            // Confirming a restart also deletes the save file.
            Assert.False(File.Exists(SaveStatePath));
        }

        [Fact]
        public void QuitAfterConfirmationOnly()
        {
            StartInStartRoom();

            string cancelled = Play("key Escape", "click Quit", "click Cancel", "wait 0.5");
            Assert.Contains("ConfirmMessage: Quit the game?", cancelled);
            Assert.False(game.Over);

            string quit = Play("click Quit", "click Confirm");
            // Carriage returns are removed, so the check for a final "quit" line holds with either
            // line ending.
            Assert.EndsWith("quit\n", quit.Replace("\r", ""));
            Assert.True(game.Over);
        }

        [Fact]
        public void ChangingLanguageReloadsTheSavedGameInSpanish()
        {
            StartInStartRoom();
            GameDataHandler.LoadFromSaveState = false; // as in a game begun from the splash
            Play("click Leak");
            Said("The old house");

            // Language 1 is the second choice. After confirmation the game goes through GameStart,
            // and the Leak line that was already spoken comes out first again, now in Spanish.
            string printed = Play("key Escape", "choose Language 1", "click Confirm") + Until("scene: StartRoom", 20f) + Idle()
                + Play("click Leak") + Until("ThurberSubtitle");

            InOrder(printed, "ConfirmMessage: Change language?", "scene: GameStart", "MenuButtonLabel: Menú", "scene: StartRoom",
                "ThurberSubtitle: La vieja casa parecía a punto de derrumbarse.");
        }
    }
}
