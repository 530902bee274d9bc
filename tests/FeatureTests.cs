/*
 * Plays each feature of the game through Play, which drives the scene with text commands such as
 * press, release, tap, wait, click, drag, hover and leave. It then checks game state, on-screen
 * texts and the log in play.Out. Each test builds its own Play in a using block, so that Play is
 * disposed when the test ends. SaveAndLoad counts on this: it reads the save file left by a first
 * Play and hands that folder to a second one. The helpers read texts, UI slots and inventory slots
 * from whatever is live at the moment of the call.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;
using Object = UnityEngine.Object;

// One short test for each feature of the game, played through the example's scene and commands.
public class FeatureTests
{
    /// <summary>
    /// Looks only among TMP_Text components on active objects, since the stub's FindObjectsOfType
    /// skips inactive ones. So null means the named text is hidden or gone, which is how the tests
    /// check that a tooltip or quest title is closed.
    /// </summary>
    static string Text(string name) => Object.FindObjectsOfType<TMP_Text>().FirstOrDefault(t => t.name == name)?.text;
    /// <summary>
    /// Ordered as the stub's FindObjectsOfType returns them, by the order their GameObjects were
    /// created, so Slots[0] is the first UISlot made in the scene.
    /// </summary>
    static UISlot[] Slots => Object.FindObjectsOfType<UISlot>();
    static InventorySlot Slot(int i) => InventoryManager.Instance.backpackSlots[i];

    [Fact]
    public void Moving()
    {
        using Play play = new Play();
        Transform player = play["Player"].transform, camera = play["Camera"].transform;
        play.Do("press Move 0 1", "wait 10", "release Move");
        Assert.Equal(1.2, player.position.z, 3);
        // Sprint is pressed a frame before Move. The walk ended at 1.2, so reaching 3.0 means the
        // same ten waits of forward input now cover 1.8, which is 1.5 times the walking distance.
        play.Do("press Sprint", "wait 1", "press Move 0 1", "wait 10", "release Move", "release Sprint", "wait 1");
        Assert.Equal(3.0, player.position.z, 3);
        play.Do("press Crouch", "wait 60");
        Assert.Equal(1.0, play["Player"].GetComponent<CharacterController>().height, 2);
        Assert.Equal(0.5, camera.localPosition.y, 2);
        play.Do("release Crouch", "tap Look 45 -50");
        // A Look x of 45 gives a yaw of 90, twice the input. Lockpicking's Look 90 agrees, since
        // it leaves forward pointing along -z.
        Assert.Equal(90.0, player.eulerAngles.y, 2);
        Assert.Equal(85.0, camera.localEulerAngles.x, 2);
        play.Do("tap Look 0 100");
        // localEulerAngles reports angles from 0 to 360, so 275 is a pitch of -85: the Look y of
        // 100 swung the camera from 85 to -85.
        Assert.Equal(275.0, camera.localEulerAngles.x, 2);
        Assert.Equal(0.0, player.position.y, 2);
    }

    [Fact]
    public void Jumping()
    {
        using Play play = new Play();
        Transform player = play["Player"].transform, camera = play["Camera"].transform;
        float top = 0f, cameraTop = 0.9f, cameraLow = 0.9f;
        play.Do("wait 2", "tap Jump");
        // Samples every frame for 200 frames, keeping the highest player y and the camera's
        // highest and lowest local y around its resting 0.9.
        for (int i = 0; i < 200; i++)
        {
            play.Do("wait 1");
            top = Math.Max(top, player.position.y);
            cameraTop = Math.Max(cameraTop, camera.localPosition.y);
            cameraLow = Math.Min(cameraLow, camera.localPosition.y);
        }
        Assert.InRange(top, 7.8f, 8.4f);
        Assert.Equal(0.0, player.position.y, 2);
        Assert.True(play.Out.IndexOf("[sound] jump") < play.Out.IndexOf("[sound] land"));
        // The camera must have dipped below 0.88 and risen above 0.92 somewhere in the jump and
        // landing, and then settled back at 0.9.
        Assert.True(cameraTop > 0.92f && cameraLow < 0.88f);
        Assert.Equal(0.9, camera.localPosition.y, 3);
    }

    [Fact]
    public void Footsteps()
    {
        using Play play = new Play();
        play.Do("press Move 0 1", "wait 60", "release Move");
        // Sixty waits of walking give three footsteps, and sixty more waits standing still must
        // add none.
        Assert.Equal(3, play.Count("[sound] footstep"));
        play.Do("wait 60");
        Assert.Equal(3, play.Count("[sound] footstep"));
    }

    [Fact]
    public void Smoking()
    {
        using Play play = new Play();
        Animator animator = play["Player"].GetComponent<Animator>();
        play.Do("press Smoke", "wait 5");
        // Holding Smoke sets the animator's isSmoking flag and logs the start once over five
        // waits; releasing it clears the flag within a frame.
        Assert.True(animator.GetBool("isSmoking"));
        Assert.Equal(1, play.Count("Started smoking."));
        play.Do("release Smoke", "wait 1");
        Assert.False(animator.GetBool("isSmoking"));
        Assert.Contains("Stopped smoking, now idle.", play.Out);
    }

    [Fact]
    public void Punching()
    {
        using Play play = new Play();
        // Option2 leads into the fight. Of the two Fight taps only one hit is logged, taking Anna
        // from 100 to 85.
        play.Talk().ToOptions().Do("click Option2", "tap Fight", "tap Fight");
        Assert.Equal(1, play.Count("Anna took 15 damage. Current health: 85"));
        for (int i = 0; i < 6; i++) play.Do("wait 50", "tap Fight");
        // Six more hits, 50 waits apart, make seven in all: 100 - 7 × 15 = -5, the health at which
        // the stun line follows.
        Assert.Contains("Current health: -5\nAnna is stunned for 3 seconds!", play.Out);
        play.Do("wait 50", "tap Fight");
        // A Fight during the stun must not land, so the hit count stays at seven.
        Assert.Equal(7, play.Count("Anna took 15"));
        Assert.True(play["Anna"].GetComponent<Animator>().GetBool("Stun"));
        play.Do("wait 100");
        Assert.Contains("Anna has recovered from stun.", play.Out);
        play.Do("tap Fight");
        // Searching only after the recovery line shows that the next hit again leaves 85, so
        // recovery restored Anna's health to 100.
        Assert.Contains("Current health: 85", play.Out.Substring(play.Out.IndexOf("recovered")));
    }

    [Fact]
    public void PickingUp()
    {
        using Play play = new Play();
        // Tooltip shows the first Interact puts three apples in slot 0, and Dragging shows two
        // Interacts leave five there. The other two taps put one item each in slots 1 and 2, with
        // the Key in slot 2.
        play.Do("tap Interact", "tap Interact", "tap Interact", "tap Interact");
        Assert.Equal((5, 1, 1), (Slot(0).quantity, Slot(1).quantity, Slot(2).quantity));
        Assert.Equal("Key", Slot(2).item.itemName);
        Assert.Equal("5", Slots[0].quantityText.text);
        Assert.Equal("1.3/50kg", Text("Weight"));
        // play["Apple"] == null holds once the picked object is destroyed, since the stub makes a
        // destroyed object compare equal to null.
        Assert.True(play["Apple"] == null && play["Key"] == null);
        Assert.True(play["Anvil"] != null && Slot(3).item == null);
    }

    [Fact]
    public void Dragging()
    {
        using Play play = new Play();
        // After two Interacts slot 0 holds five apples, and a plain drag moves the whole stack to
        // slot 3.
        play.Do("tap Interact", "tap Interact", "drag 0 3");
        Assert.Equal((0, 5), (Slot(0).quantity, Slot(3).quantity));
        // With Shift held the drag splits the five: three move to slot 4 and two stay in slot 3.
        play.Do("press Shift", "drag 3 4", "release Shift");
        Assert.Equal((2, 3), (Slot(3).quantity, Slot(4).quantity));
        // Dropping slot 4 back on slot 3 merges the stack to five and clears slot 4's item. One
        // more frame later no Drag Icon object is left.
        play.Do("drag 4 3", "wait 1");
        Assert.Equal((5, 0), (Slot(3).quantity, Slot(4).quantity));
        Assert.Null(Slot(4).item);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Drag Icon");
    }

    [Fact]
    public void Tooltip()
    {
        using Play play = new Play();
        // The tooltip is still hidden after 20 waits of hovering and shown after 10 more, so its
        // delay ends between the two checks.
        play.Do("tap Interact", "hover 0", "wait 20");
        Assert.Null(Text("Tooltip Header"));
        play.Do("wait 10");
        Assert.Equal(("Apple", "A red apple.", "Weight: 0.20 kg\nQuantity: 3"), (Text("Tooltip Header"), Text("Tooltip Description"), Text("Tooltip Stats")));
        play.Do("leave 0");
        Assert.Null(Text("Tooltip Header"));
    }

    [Fact]
    public void Door()
    {
        using Play play = new Play();
        // Look 45 faces yaw 90. One Interact swings the door to 90 degrees, and the next returns
        // it to the identity rotation, each given 200 waits.
        play.Do("tap Look 45", "tap Interact", "wait 200");
        Assert.Equal(90.0, play["Door"].transform.eulerAngles.y, 1);
        play.Do("tap Interact", "wait 200");
        Assert.Equal(0.0, Quaternion.Angle(play["Door"].transform.rotation, Quaternion.identity), 1);
    }

    [Fact]
    public void Lockpicking()
    {
        using Play play = new Play();
        Transform player = play["Player"].transform;
        LockableDoor gate = play["Gate"].GetComponent<LockableDoor>();
        // The target zone's z rotation measured the other way, an angle from 0 to 360 for the pick
        // to reach.
        float Target() => 360f - play["Target Zone"].transform.localEulerAngles.z;
        // Look 90 faces yaw 180, so forward is -z. While the lockpick is open the forward press
        // must leave z at 0.
        play.Do("tap Look 90", "tap Interact", "press Move 0 1", "wait 5", "release Move");
        Assert.True(play["Lockpick"].activeSelf);
        Assert.Equal(0.0, player.position.z, 3);
        // Aims 180 degrees off the target; three Confirms fail and close the lockpick with the
        // gate still locked. The Rotate value is the angle over 20, and the third attempt's
        // success shows this turns the pick that far in ten waits.
        play.Do(FormattableString.Invariant($"press Rotate {(Target() + 180f) / 20f}"), "wait 10", "release Rotate", "tap Confirm", "tap Confirm", "tap Confirm");
        Assert.True(!play["Lockpick"].activeSelf && gate.isLocked);
        Assert.Equal("Lockpicking failed!", play["Feedback"].GetComponent<TMP_Text>().text);
        // The lockpick is still open after 495 waits and closed with the time-out message 10 waits
        // later, so its time limit ends inside that window.
        play.Do("tap Interact", "wait 495");
        Assert.True(play["Lockpick"].activeSelf);
        play.Do("wait 10");
        Assert.True(!play["Lockpick"].activeSelf && gate.isLocked);
        Assert.Equal("Lockpicking timed out!", play["Feedback"].GetComponent<TMP_Text>().text);
        play.Do("tap Interact");
        play.Do(FormattableString.Invariant($"press Rotate {Target() / 20f}"), "wait 10", "release Rotate", "tap Confirm", "wait 200");
        Assert.True(!play["Lockpick"].activeSelf && !gate.isLocked);
        Assert.Equal(90.0, play["Gate"].transform.eulerAngles.y, 1);
        // With the gate swung to 90 degrees, the same forward press that was blocked before now
        // carries the player to z -0.6.
        play.Do("press Move 0 1", "wait 5", "release Move");
        Assert.Equal(-0.6, player.position.z, 3);
    }

    [Fact]
    public void Dialogue()
    {
        // The accepting conversation runs in its own Play, disposed before a second Play declines
        // the quest in a fresh scene.
        using (Play play = new Play())
        {
            Talking(play);
        }
        using Play decline = new Play();
        decline.Talk().ToOptions().Do("click Option1", "tap Advance", "tap Advance", "click Decline");
        Assert.Empty(QuestManager.Instance.activeQuests);
        Assert.Null(Text("Quest Title"));
    }

    static void Talking(Play play)
    {
        Transform player = play["Player"].transform;
        // Walking up to Anna starts the conversation. The player's yaw ends near 330, and forward
        // input no longer moves the player.
        play.Do("tap Look -30", "press Move 0 1", "wait 18", "release Move", "wait 30");
        Assert.InRange(player.eulerAngles.y, 328f, 331f);
        Vector3 stand = player.position;
        play.Do("press Move 0 1", "wait 5", "release Move");
        Assert.Equal(stand, player.position);
        Assert.Equal("Anna", Text("Speaker"));
        // Only the start of the line shows at first. The next Advance completes it, and the one
        // after starts the next line at its first letter.
        Assert.StartsWith("Hel", Text("Line"));
        play.Do("tap Advance");
        Assert.Equal("Hello, stranger.", Text("Line"));
        play.Do("tap Advance");
        Assert.Equal("T", Text("Line"));
        play.Do("tap Advance", "tap Advance");
        Assert.Equal(("Can I help?", "Leave me alone."), (Text("Option1 Text"), Text("Option2 Text")));
        play.Do("click Option1", "tap Advance");
        Assert.Equal(10, ReputationManager.Instance.GetReputation("Anna"));
        Assert.Equal("I lost my book. Will you find it?", Text("Line"));
        play.Do("tap Advance", "click Accept");
        Assert.NotNull(QuestManager.Instance.GetQuestByName("Lost Book"));
        Assert.Equal("Lost Book", Text("Quest Title"));
        // Walking more than 2 units away and back re-enters the talk zone, which only logs the
        // required-quest message while Lost Book is open. Completing the quest from code and
        // re-entering gives the thank-you line.
        play.Do("press Move 0 -1", "wait 20");
        Assert.True((player.position - stand).magnitude > 2f);
        play.Do("press Move 0 1", "wait 20", "release Move", "wait 30");
        Assert.Contains("Wymagany quest 'Lost Book' nie został ukończony.", play.Out);
        QuestManager.Instance.CompleteQuest("Lost Book");
        play.Do("press Move 0 -1", "wait 20", "press Move 0 1", "wait 20", "release Move", "wait 40", "tap Advance");
        Assert.Equal("You found my book! Thank you.", Text("Line"));
    }

    [Fact]
    public void QuestItem()
    {
        using Play play = new Play();
        // Picking up the book after accepting completes the quest. It adds 10 to the 10 reputation
        // that accepting leaves (see SaveAndLoad), closes the quest title, removes the book and
        // writes the quest into savegame.json in the Play's folder.
        play.AcceptQuest().BackToStart().Do("tap Look 45", "tap Interact");
        Assert.True(QuestManager.Instance.IsQuestCompleted("Lost Book"));
        Assert.Equal(20, ReputationManager.Instance.GetReputation("Anna"));
        Assert.Null(Text("Quest Title"));
        Assert.True(play["Book"] == null);
        Assert.Contains("\"Lost Book\"", File.ReadAllText(Path.Combine(play.Folder, "savegame.json")));
    }

    [Fact]
    public void QuestTriggerComplete()
    {
        using Play play = new Play();
        play.AcceptQuest().BackToStart().Do("tap Look 90", "tap Interact");
        Assert.True(QuestManager.Instance.IsQuestCompleted("Lost Book"));
        // Interacting with the letter completes the quest and starts its PlayableDirector; the
        // letter is removed between 45 and 55 waits later.
        Assert.Equal(PlayState.Playing, play["Letter"].GetComponent<PlayableDirector>().state);
        play.Do("wait 45");
        Assert.True(play["Letter"] != null);
        play.Do("wait 10");
        Assert.True(play["Letter"] == null);
    }

    [Fact]
    public void TimelineZone()
    {
        using Play play = new Play();
        // Walking into the zone plays its timeline and completes the quest; once the timeline is
        // over, the zone object is gone.
        play.AcceptQuest().BackToStart().Do("tap Look -45", "press Move 0 1", "wait 25", "release Move");
        Assert.Contains("[timeline] Cutscene Zone plays", play.Out);
        Assert.True(QuestManager.Instance.IsQuestCompleted("Lost Book"));
        // Out of the zone and back in while it plays: the quest was completed once.
        play.Do("press Move 0 -1", "wait 10", "press Move 0 1", "wait 10", "release Move");
        Assert.Equal(1, play.Count("Quest triggered to complete"));
        play.Do("wait 50");
        Assert.True(play["Cutscene Zone"] == null);
    }

    [Fact]
    public void WanderingNpc()
    {
        using Play play = new Play();
        // Seeding Random makes Bob's choices the same each run, so the 1000 frames cover walking,
        // sitting, smoking, a waypoint and the back door every time.
        UnityEngine.Random.InitState(33);
        Transform bob = play["Bob"].transform, door = play["Back Door"].transform;
        Animator animator = play["Bob"].GetComponent<Animator>();
        bool At(string place) => (bob.position - play[place].transform.position).magnitude < 0.01f;
        bool walked = false, sat = false, smoked = false, waypoint = false, doorMoved = false, doorTurnedBack = false;
        float doorAngle = 0f;
        for (int i = 0; i < 1000; i++)
        {
            play.Do("wait 1");
            walked |= animator.GetBool("isWalking") && animator.GetFloat("Speed") > 1.9f;
            sat |= At("Bench") && animator.GetBool("isSitting");
            smoked |= At("Bathroom") && animator.GetBool("isSmoking");
            waypoint |= At("Waypoint North") || At("Waypoint South");
            float angle = Quaternion.Angle(door.rotation, Quaternion.identity);
            doorMoved |= angle > 1f;
            doorTurnedBack |= angle < doorAngle - 0.01f; // Bob only opens the door ahead of him
            doorAngle = angle;
        }
        // The message lists the six flags, so a failure shows which behaviour was missed.
        Assert.True(walked && sat && smoked && waypoint && doorMoved && !doorTurnedBack, $"{walked} {sat} {smoked} {waypoint} {doorMoved} {doorTurnedBack}");
    }

    [Fact]
    public void Crate()
    {
        using Play play = new Play();
        play.Do("tap Look -45", "tap Interact");
        Assert.Contains("[E] Crate - Crate (25kg)", play.Out);
    }

    [Fact]
    public void PauseMenu()
    {
        using Play play = new Play();
        // While paused, the cursor is free and forward input does nothing. Unpausing locks and
        // hides the cursor, and the same held input then moves the player past 0.5.
        play.Do("wait 1", "tap Menu", "press Move 0 1", "wait 5");
        Assert.True(play["Pause Menu"].activeSelf);
        Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None);
        Assert.Equal(0.0, play["Player"].transform.position.z, 3);
        play.Do("tap Menu", "wait 5");
        Assert.False(play["Pause Menu"].activeSelf);
        Assert.True(!Cursor.visible && Cursor.lockState == CursorLockMode.Locked);
        Assert.True(play["Player"].transform.position.z > 0.5f);
    }

    [Fact]
    public void CursorOverButtons()
    {
        using Play play = new Play();
        play.Do("wait 1");
        // Each cursor change is logged, so the end of play.Out shows the current cursor: the arrow
        // after the first frame, the hand over Option1, then the arrow again after leaving it.
        Assert.EndsWith("[cursor] arrow\n", play.Out);
        play.Talk().ToOptions().Do("hover Option1");
        Assert.EndsWith("[cursor] hand\n", play.Out);
        play.Do("leave Option1");
        Assert.EndsWith("[cursor] arrow\n", play.Out);
    }

    [Fact]
    public void SaveAndLoad()
    {
        Vector3 player, bob;
        string folder;
        using (Play first = new Play())
        {
            // The same seed as WanderingNpc, so Bob's 300 frames of wandering repeat from run to
            // run.
            UnityEngine.Random.InitState(33);
            first.AcceptQuest().Do("wait 300");
            (player, bob, folder) = (first["Player"].transform.position, first["Bob"].transform.position, first.Folder);
        }
        // Bob must be more than 1 away from (12, 0, -12), so the equal position checked after
        // loading is not merely that point.
        Assert.True((bob - new Vector3(12f, 0f, -12f)).magnitude > 1f);
        string json = File.ReadAllText(Path.Combine(folder, "savegame.json"));
        Assert.Contains("\"npcID\": \"Bob\"", json);
        using Play second = new Play(folder);
        second.Do("wait 2");
        Assert.Equal(player, second["Player"].transform.position);
        Assert.Equal(bob, second["Bob"].transform.position);
        Assert.Equal(10, ReputationManager.Instance.GetReputation("Anna"));
        Assert.Equal("Lost Book", QuestManager.Instance.activeQuests.Keys.Single());
        Assert.Equal(1, second["Anna Talk Zone"].GetComponent<DialogueTrigger>().currentDialogueIndex);
    }
}
