/*
 * Checks what clicks in a room do, starting from GameTest's saved-game setups and reading the
 * printed lines. The tests cover walking paths and camera movement, walking to an interaction
 * point before a line, labels of nearby elements, how article lines advance, talk objects during
 * subtitles, skipping while busy, and cursor changes. Positions come from Thurber's transform and
 * are compared within 0.001.
 */
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>What a click does in a room: walking, interacting, labels, lines, skipping and the cursor.</summary>
    public class PlayTests : GameTest
    {
        /// <summary>
        /// Finds Thurber again on each read, so every assertion sees his current position.
        /// </summary>
        static Vector3 Thurber => GameElement.Find<Thurber>().transform.position;

        [Fact]
        public void WalkingGoesAroundTheWellAndTheCameraFollows()
        {
            StartInWellRoom(7f, -3.2f, PickmanState.WELL_ROOM_0, 10.275f, -2.7f);
            float cameraBefore = CameraControl.mainCamera.transform.position.x;

            // The straight line to (1, -3.2) crosses the floor's notch before the well (x 3..5, below y -2.7).
            Play("click 1 -3.2");
            float highest = Thurber.y;
            // Eighty waits of 0.1 give eight seconds of game time while the highest y is tracked;
            // a path around the notch must rise above -2.75.
            for (int i = 0; i < 80; i++)
            {
                Play("wait 0.1");
                highest = System.Math.Max(highest, Thurber.y);
            }

            Assert.Equal(1f, Thurber.x, 0.001f);
            Assert.Equal(-3.2f, Thurber.y, 0.001f);
            Assert.True(highest > -2.75f, "walked through the well's notch, highest y " + highest);
            float cameraAfter = CameraControl.mainCamera.transform.position.x;
            Assert.True(cameraBefore > 6f && cameraAfter < 2f, "camera from " + cameraBefore + " to " + cameraAfter);
        }

        [Fact]
        public void ClickingAnElementWalksToItsPointThenPlaysItsLine()
        {
            StartInStartRoom();

            string printed = Play("click Lamp") + Until("ThurberSubtitle");

            Assert.Contains("ThurberSubtitle: A kerosene lamp rested on a small table.", printed);
            // Thurber stops at the Lamp's interaction point, (-1.8, -1.8), before its line plays.
            Assert.Equal(-1.8f, Thurber.x, 0.001f);
            Assert.Equal(-1.8f, Thurber.y, 0.001f);

            // In a scene without an EventSystem clicks still reach the world.
            Idle();
            Object.Destroy(GameObject.Find("EventSystem"));
            Assert.Contains("ThurberSubtitle: The old house", Play("click Leak") + Until("ThurberSubtitle"));
        }

        [Fact]
        public void ClickingACloseRangeElementWalksToTheNearestSideOfItsBoxThenPlaysItsLine()
        {
            // The Lamp's box: x -2.8..-0.8, y -2.8..1.2 (the lamp at its centre, the interaction point a corner).
            StartInStartRoom(db => db.Get<LampData>("StartRoom/Lamp").interactionPoint =
                new InteractionPointData { point = new Vector3(-0.8f, -2.8f), direction = Direction.CLOSE });

            // From (-4.6, -2.6) the left side (from the last corner back to the first) is the nearest.
            Play("click Lamp");
            Said("A kerosene lamp", 10f);
            // The left side of the box is x -2.8; he keeps y -2.6, which is the nearest point on
            // that side to where he started.
            Assert.Equal(-2.8f, Thurber.x, 0.001f);
            Assert.Equal(-2.6f, Thurber.y, 0.001f);

            // From the right the right side is the nearest, not the last one looked at.
            Play("click 1 -2.6", "wait 2", "click Lamp");
            Said("A kerosene lamp", 10f);
            Assert.Equal(-0.8f, Thurber.x, 0.001f);
            Assert.Equal(-2.6f, Thurber.y, 0.001f);
        }

        [Fact]
        public void ClickingNearElementsShowsTheirLocalizedNames()
        {
            StartInStartRoom();

            // The point (-2.4, -0.4) is near the receipt, the lamp and the mural but not the
            // cellar door, and no untranslated name key may appear in the labels.
            string printed = Play("click -2.4 -0.4", "wait 1");

            Assert.Contains("Label: Receipt", printed);
            Assert.Contains("Label: Kerosene lamp", printed);
            Assert.Contains("Label: Mural", printed);
            Assert.DoesNotContain("Label: Cellar door", printed);
            Assert.DoesNotContain("_name_", printed);
        }

        [Fact]
        public void LookAtArticlesAdvanceAndStayOnTheLastLine()
        {
            StartInStartRoom();

            // The first click gives Leak's first line and the second click its second line; a
            // third click repeats the second line instead of starting over.
            string printed = Play("click Leak") + Said("ThurberSubtitle") + Play("click Leak") + Said("walls")
                + Play("click Leak") + Said("ThurberSubtitle");

            InOrder(printed, "ThurberSubtitle: The old house seemed about to fall down.",
                "ThurberSubtitle: A huge leak stained the ceiling and the walls.",
                "ThurberSubtitle: A huge leak stained the ceiling and the walls.");
        }

        [Fact]
        public void SubtitlesShowWhileTheCharacterTalks()
        {
            StartInStartRoom();

            Play("click Pickman");
            Until("PickmanSubtitle: Take all the time you need");

            // GameObject.Find returns only active objects, so these checks show which talk objects
            // are visible.
            Assert.True(GameObject.Find("PickmanTalk"));
            Assert.False(GameObject.Find("ThurberTalk"));
            Assert.True(GameObject.Find("TalkUI").GetComponent<Animator>().GetBool("Talk"));
            // Once the game takes clicks again, the talk has ended and the talk UI's Talk
            // parameter is cleared.
            Idle();
            Assert.False(GameObject.Find("PickmanTalk"));
            Assert.False(GameObject.Find("TalkUI").GetComponent<Animator>().GetBool("Talk"));
        }

        [Fact]
        public void ClickingWhileBusySkipsToTheNextLine()
        {
            StartInStartRoom();
            Play("click Receipt");
            Until("ThurberSubtitle: On a piece of furniture");

            // A click half a second into the receipt's first line kills the playing sound and
            // moves on to the next line.
            string printed = Play("wait 0.5", "click 0 -3", "wait 0.2");

            InOrder(printed, "sound: Kill_SFX", "ThurberSubtitle: Pickman had rented the place");
            // Skipping leaves the time scale at 1.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheCursorShowsIdleInteractionAndBusy()
        {
            StartInStartRoom();

            string printed = Play("click Leak") + Said("ThurberSubtitle") + Play("click -3 -3", "wait 1");

            // The cursor goes from interaction over Leak, to busy while the line plays, back to
            // interaction, and then to normal over an empty spot.
            InOrder(printed, "cursor: interaction", "cursor: busy", "cursor: interaction", "cursor: normal");
        }
    }
}
