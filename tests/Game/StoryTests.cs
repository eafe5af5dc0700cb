/*
 * Plays the story through in stages and checks the printed output of each. Each test builds one
 * string by appending the text returned by each step in the order the steps run. It then checks
 * that the expected lines appear in that order. Later stages begin from a set position through
 * StartInWellRoom, which can take a callback that edits records in the save data first.
 * StartInCellarLit uses that callback to set up the lamp-lit cellar.
 */
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>The story from the splash to Ending, each part started from a saved game where it begins.</summary>
    public class StoryTests : GameTest
    {
        [Fact]
        public void TheIntroNarrationLeadsToStartRoom()
        {
            // StartButton is clicked only after the start message has printed. The 120-second
            // limit covers the whole intro, up to Pickman's first subtitle.
            string printed = game.Start() + Until("StartMessage: Click to start", 15f) + Idle() + Play("click StartButton")
                + Until("PickmanSubtitle", 120f);

            InOrder(printed, "scene: Splash", "scene: GameStart", "scene: Opening", "TitleText: Pickman's Model",
                "NarratorSubs: I told you I don't like taking the subway anymore!",
                "NarratorSubs: What I'm about to tell you happened in Pickman's studio", "scene: StartRoom",
                "PickmanSubtitle: As I promised you, Thurber, this is my place of work.");
            // The Menu label is checked with Contains rather than listed in InOrder, so its
            // position relative to the narration is not fixed.
            Assert.Contains("MenuButtonLabel: Menu", printed);
        }

        [Fact]
        public void TheInvestigationOpensTheCellarThroughTheBarInterlude()
        {
            // Clicking PaintingsStack leads back through Opening before StartRoom returns. The run
            // waits up to 90 seconds for StartRoom before clicking DoorToWell a second time to
            // reach WellRoom.
            string printed = StartInStartRoom() + Play("click DoorToWell") + Said("separated the entrance from the cellar")
                + Play("click Receipt") + Said("What sort of motives") + Play("click Sketches") + Said("monstrosities")
                + Play("click PaintingsStack") + Until("scene: StartRoom", 90f) + Idle() + Play("click DoorToWell")
                + Until("scene: WellRoom", 20f);

            InOrder(printed, "ThurberSubtitle: A thick wooden door", "ThurberSubtitle: On a piece of furniture",
                "PickmanSubtitle: What sort of motives", "ThurberSubtitle: Those sketches...!",
                "ThurberSubtitle: Looking over the half-finished paintings",
                "PickmanSubtitle: This is nothing but a waste of good canvas", "sound: Door_Opening (DoorToWell)",
                "PickmanSubtitle: Needless to say", "scene: Opening", "NarratorSubs: You'll remember that Pickman's",
                "NarratorSubs: Back then I dismissed", "scene: StartRoom", "scene: WellRoom");
            // The interlude passes through Opening again, but the title must not be printed a
            // second time.
            Assert.DoesNotContain("TitleText", printed);
        }

        [Fact]
        public void TheLampLightsUpTheCellar()
        {
            // Darkness is clicked twice in a row because each click prints a different line.
            // Thurber then fetches the lamp from StartRoom and re-enters WellRoom, and only then
            // does a third Darkness click give Pickman's workshop line.
            string printed = StartInWellRoom(16f, -2.4f, PickmanState.WELL_ROOM_0, 10.275f, -2.7f)
                + Play("click PlateCamera") + Said("I use that camera") + Play("click Darkness")
                + Said("That was what Pickman told me") + Play("click Darkness") + Said("was impenetrable")
                + Play("click WallLamp") + Said("I thought of freeing the lamp") + Play("click Door")
                + Until("scene: StartRoom") + Idle() + Play("click Lamp") + Said("I took the lamp")
                + Play("click DoorToWell") + Until("scene: WellRoom") + Idle() + Play("click Darkness")
                + Said("This is my private workshop") + Play("click WitchPainting") + Said("She was hanged");

            InOrder(printed, "PickmanSubtitle: I use that camera", "PickmanSubtitle: Come with me, Thurber.",
                "ThurberSubtitle: The darkness that shrouded", "ThurberSubtitle: I thought of freeing the lamp",
                "scene: StartRoom", "ThurberSubtitle: I took the lamp", "sound: Pick_Oil_Lamp (Lamp)", "scene: WellRoom",
                "ThurberSubtitle: The kerosene lamp let me light up", "sound: Light_Oil_Lamp",
                "PickmanSubtitle: I'm sorry, Thurber", "ThurberSubtitle: One of the paintings showed a witch",
                "PickmanSubtitle: You'll think the Salem witchcraft");
            // GameObject.Find returns null when no active object has that name. Unity's bool
            // conversion turns that into false, so this passes once FullDarkness is gone or
            // inactive.
            Assert.False(GameObject.Find("FullDarkness"));
        }

        [Fact]
        public void TheCurtainFallsOnTheFinalPainting()
        {
            // With the curtain still up, the Curtain is clickable and the FinalPainting is not.
            string printed = StartInCellarLit(false);
            int finished = 0;
            // Both handlers are attached before the clicks, so every animation end during the
            // scene is counted.
            GameElement.Find<Curtain>().OnAnimationFinished += () => finished++;
            GameElement.Find<Thurber>().OnAnimationFinished += () => finished++;
            printed += Play("click Curtain") + Said("could not resist the urge")
                + Play("click FinalPainting") + Said("It was not the scene");

            InOrder(printed, "PickmanSubtitle: This is my latest painting.", "ThurberSubtitle: The way Pickman said",
                "sound: Curtain_Drop (Curtain)", "sound: Shock", "sound: Play_Creatures",
                "ThurberSubtitle: On beholding the picture", "ThurberSubtitle: It was not the scene");
            Assert.Equal(2, finished); // the curtain's fall and Thurber's shock, each once when it ends
        }

        [Fact]
        public void ThePictureBreaksTheWellAndShotsFollow()
        {
            // With the curtain already down, the Picture is clickable. The run waits up to 40
            // seconds for the six shots before it clicks the Well.
            string printed = StartInCellarLit(true) + Play("click Picture") + Until("sound: Pickman_Six_Shots", 40f) + Idle()
                + Play("click Well") + Said("eager to get out");

            InOrder(printed, "ThurberSubtitle: I found a crumpled paper", "sound: Well_Lid_Break (Well)",
                "ThurberSubtitle: Suddenly, a thunderous sound", "PickmanSubtitle: ¡Shh!",
                "PickmanSubtitle: Quiet. Wait here.", "sound: Pickman_Six_Shots (Well)",
                "PickmanSubtitle: Who knows what those rats eat", "PickmanSubtitle: Whatever it was");
            // StartInCellarLit begins Pickman at WELL_ROOM_1, so this checks that the shots moved
            // him on to WELL_ROOM_2.
            Assert.Equal(PickmanState.WELL_ROOM_2, GameElement.Find<Pickman>().Data.state);
        }

        [Fact]
        public void TheDoorLeadsOutToEnding()
        {
            // The callback sets the curtain down and the well broken, which together with
            // WELL_ROOM_2 match the state the previous test ends in.
            string printed = StartInWellRoom(14f, -2.4f, PickmanState.WELL_ROOM_2, 5.6f, -2.9f, db =>
            {
                db.Get<CurtainData>("WellRoom/Curtain").isDown = true;
                db.Get<WellData>("WellRoom/Well").broken = true;
            }) + Play("click Door") + Until("scene: Ending", 60f) + Idle() + Play("click QuitButton");

            InOrder(printed, "PickmanSubtitle: You're right, Thurber, it's time to go.", "sound: Stop_Creatures",
                "scene: Ending", "EndingMessage: The End.", "quit");
            // The QuitButton click must both print "quit" last and leave the game over.
            Assert.True(game.Over);
        }

        /// <summary>WellRoom lit by the lamp, Thurber and Pickman by the curtain, the curtain down or not.</summary>
        string StartInCellarLit(bool curtainDown)
        {
            return StartInWellRoom(-2.8f, -2.5f, PickmanState.WELL_ROOM_1, -9.6f, -2.3f, db =>
            {
                // The darkness is lifted and can no longer be clicked, so none of its lines can
                // print.
                var darkness = db.Get<WellRoomDarknessData>("WellRoom/Darkness");
                darkness.lifted = true;
                darkness.interactive = false;
                // The lamp is switched off in StartRoom while Thurber is marked as holding it, as
                // if he had already carried it down.
                db.Get<LampData>("StartRoom/Lamp").active = false;
                var thurber = db.Get<ThurberData>("WellRoom/Thurber");
                thurber.hasLamp = thurber.seenDarkness = true;
                db.Get<CurtainData>("WellRoom/Curtain").isDown = curtainDown;
                // The Curtain and the FinalPainting are set to opposite interactivity, so exactly
                // one of them can be clicked. For curtainDown true, only the FinalPainting is
                // clickable.
                db.Get<CurtainData>("WellRoom/Curtain").interactive = !curtainDown;
                db.Get<FinalPaintingData>("WellRoom/FinalPainting").interactive = curtainDown;
            });
        }
    }
}
