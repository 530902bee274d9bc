/*
 * Checks the inventory, quest, reputation, dialogue, save and cursor rules against a fresh Play
 * scene per test, reaching the managers through their static Instance once the Play is built.
 * Results are read from slot fields, manager lists and the console text Play captures. WalkIn and
 * Offering set up Anna's trigger with chosen dialogues before the player walks into her zone, so
 * each dialogue gate is reached by real movement rather than by a direct call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules the features rest on, and their error paths.
public class RuleTests
{
    static Item NewItem(float weight, int maxStack)
    {
        // Items are ScriptableObjects, so they are made with CreateInstance and their fields are
        // set afterwards.
        Item item = ScriptableObject.CreateInstance<Item>();
        item.weight = weight;
        item.maxStack = maxStack;
        return item;
    }

    static InventorySlot Slot(int i) => InventoryManager.Instance.backpackSlots[i];

    [Fact]
    public void AddItemStacksAcrossSlotsWithinTheWeightAndTheBackpack()
    {
        using Play play = new Play();
        InventoryManager inventory = InventoryManager.Instance;
        Item apple = NewItem(1f, 5), feather = NewItem(0f, 1);
        // With weight 1 and a stack of 5, adding 3 and then 4 apples fills slot 0 to 5 and puts
        // the other 2 in slot 1, for a weight of 7.
        Assert.True(inventory.AddItem(apple, 3) && inventory.AddItem(apple, 4));
        Assert.Equal((5, 2, 7f), (Slot(0).quantity, Slot(1).quantity, inventory.CurrentWeight));
        // A refused add must leave no partial stack, which the still-empty slot 2 shows.
        Assert.False(inventory.AddItem(NewItem(2f, 1), 22));
        Assert.Null(Slot(2).item);
        // Weightless feathers stacking one per slot take the 18 slots left after the two apple
        // stacks, so the next feather is refused.
        Assert.True(inventory.AddItem(feather, 18));
        Assert.False(inventory.AddItem(feather));
        // Slot 1 has room for only 3 of the 4 apples and no slot is free, so the whole add is
        // refused and slot 1 and the weight stay unchanged.
        Assert.False(inventory.AddItem(apple, 4));
        Assert.Equal((2, 7f), (Slot(1).quantity, inventory.CurrentWeight));
    }

    [Fact]
    public void MoveItemSplitsOverflowsAndRefusesOtherItemsAndNothing()
    {
        using Play play = new Play();
        InventoryManager inventory = InventoryManager.Instance;
        Item apple = NewItem(1f, 5);
        inventory.AddItem(apple, 5);
        inventory.MoveItem(Slot(0), Slot(1), 2);
        Assert.Equal((3, 2), (Slot(0).quantity, Slot(1).quantity));
        inventory.AddItem(apple, 1);
        // The apple added above gives 6 in total; moving all of slot 1 into slot 0 stops at the
        // stack of 5, and the overflow of 1 stays in slot 1.
        inventory.MoveItem(Slot(1), Slot(0));
        Assert.Equal((5, 1), (Slot(0).quantity, Slot(1).quantity));
        inventory.AddItem(NewItem(1f, 1));
        // A move onto a slot holding a different item is refused, so both slots keep their
        // contents.
        inventory.MoveItem(Slot(1), Slot(2));
        Assert.Equal((apple, 1, 1), (Slot(1).item, Slot(1).quantity, Slot(2).quantity));
        // A move of zero places nothing in the empty target.
        inventory.MoveItem(Slot(1), Slot(3), 0);
        Assert.Equal((1, null), (Slot(1).quantity, Slot(3).item));
    }

    [Fact]
    public void QuestManagerRefusesNullRepeatedAndUnknownQuests()
    {
        using Play play = new Play();
        QuestManager quests = QuestManager.Instance;
        Quest quest = new Quest { questName = "Q" };
        quests.AddQuest(null);
        Assert.Contains("Warning: Attempted to add a null quest!", play.Out);
        quests.AddQuest(quest);
        quests.AddQuest(new Quest { questName = "Q" });
        Assert.Same(quest, quests.GetQuestByName("Q"));
        quests.CompleteQuest("Q");
        quests.AddQuest(quest);
        // Both the second quest named "Q" and the re-add after completion are refused with the
        // same warning.
        Assert.Equal(2, play.Count("Warning: Quest 'Q' is already active or completed."));
        Assert.Empty(quests.activeQuests);
        quests.CompleteQuest("Nope");
        Assert.Contains("Warning: Quest 'Nope' not found in active quests!", play.Out);
        Assert.Equal("Q", quests.completedQuestNames.Single());
    }

    [Fact]
    public void ReputationStartsAtTheDefaultAddsSubtractsAndKeepsTheListInStep()
    {
        using Play play = new Play();
        ReputationManager reputation = ReputationManager.Instance;
        reputation.defaultReputation = 50;
        Assert.Equal(50, reputation.GetReputation("Carl"));
        reputation.AddReputation("Dora", 5);
        Assert.Equal(55, reputation.GetReputation("Dora"));
        // Anna ends at 5 after +7 and -2, so her listed entry starts at 0, while Dora, who is not
        // listed, starts from the default: 50 + 5 = 55.
        reputation.AddReputation("Anna", 7);
        reputation.SubtractReputation("Anna", 2);
        Assert.Equal(5, reputation.npcList.Single(n => n.npcName == "Anna").reputation);
    }

    static Play WalkIn(int index, params Dialogue[] dialogues)
    {
        Play play = new Play();
        DialogueTrigger trigger = play["Anna Talk Zone"].GetComponent<DialogueTrigger>();
        trigger.dialogues = dialogues.ToList();
        trigger.currentDialogueIndex = index;
        // The collider is handed to the trigger so the tests can see it turned off on a blocked
        // dialogue and on again once the dialogue opens.
        trigger.toggleCollider = play["Anna"].GetComponent<Collider>();
        return play.Talk();
    }

    static Dialogue Offering(string quest) => new Dialogue { hasQuest = true, quest = new Quest { questName = quest }, requiresQuestCompletion = true, lines = new List<DialogueLine> { new DialogueLine { speaker = "Anna", sentence = "Hi." } } };

    [Fact]
    public void DialogueGatesOnQuestsAndItsEnd()
    {
        // Dialogue 1 is gated by the quest of dialogue 0, which was never completed.
        using (Play play = WalkIn(1, Offering("Q"), new Dialogue()))
        {
            Assert.Contains("Nie można rozpocząć dialogu 1. Quest 'Q' nie został ukończony.", play.Out);
            Assert.False(play["Dialogue"].activeSelf);
        }
        // An index past the last dialogue reports the end instead of opening anything.
        using (Play play = WalkIn(2, new Dialogue(), new Dialogue()))
        {
            Assert.Contains("All dialogues have been completed.", play.Out);
        }
        using Play own = WalkIn(0, Offering("Q"));
        Assert.Contains("Quest 'Q' nie jest ukończony. Dialog zablokowany.", own.Out);
        Assert.False(own["Dialogue"].activeSelf || own["Anna"].GetComponent<Collider>().enabled);
        QuestManager.Instance.AddQuest(new Quest { questName = "Q" });
        QuestManager.Instance.CompleteQuest("Q");
        // Walking out and back in repeats the check, which now finds Q completed.
        own.Do("press Move 0 -1", "wait 20", "press Move 0 1", "wait 20", "release Move", "wait 30");
        Assert.True(own["Dialogue"].activeSelf && own["Anna"].GetComponent<Collider>().enabled);
    }

    [Fact]
    public void NoDialogueStartsOverTheOneUnderWay()
    {
        using Play play = new Play();
        DialogueTrigger trigger = play["Anna Talk Zone"].GetComponent<DialogueTrigger>();
        List<DialogueLine> hi = Offering("Q").lines;
        trigger.dialogues = new List<Dialogue> { new Dialogue { lines = hi, options = new List<DialogueOption> { new DialogueOption(), new DialogueOption() } }, new Dialogue { lines = hi } };
        // Out of her zone and back in while she turns the player to her.
        play.Do("tap Look -22.5", "press Move 0 1", "wait 13", "press Move 0 -1", "wait 3", "press Move 0 1", "wait 4", "release Move", "wait 40");
        // Index 1 shows that only the first dialogue started, although the player left and
        // re-entered the zone while it was opening.
        Assert.True(play["Dialogue"].activeSelf && trigger.currentDialogueIndex == 1);
        // Interact pressed during her line and during the options.
        trigger.requireKeyPress = true;
        // Interact pressed during a line and again on the options does not start dialogue 1 over
        // them.
        play.Do("tap Interact", "tap Advance", "tap Interact");
        Assert.True(play["Options"].activeSelf && trigger.currentDialogueIndex == 1);
    }

    [Fact]
    public void LoadingWithoutASaveFileOnlyLogsAnError()
    {
        using Play play = new Play();
        // Two frames let startup run, and with no save file it loads nothing.
        play.Do("wait 2");
        Assert.DoesNotContain("Game loaded", play.Out);
        SaveLoadManager.Instance.LoadGame();
        Assert.Contains("Error: Save file not found: ", play.Out);
    }

    [Fact]
    public void AnUnsetCursorTextureIsReportedAndTheCursorStays()
    {
        using Play play = new Play();
        CursorManager cursor = play["CursorManager"].GetComponent<CursorManager>();
        // The private hover texture is cleared by reflection, since the field is not public.
        typeof(CursorManager).GetField("hoverCursor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cursor, null);
        play.Talk().ToOptions().Do("hover Option1");
        // EndsWith makes the error the last thing printed, and no hand cursor is set after it.
        Assert.EndsWith("Error: Cursor texture is not assigned!\n", play.Out);
        Assert.DoesNotContain("[cursor] hand", play.Out);
    }
}
