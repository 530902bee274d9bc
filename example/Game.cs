// The example: Unity's part for the game's scripts. It builds the scene as the inspector would, runs the frames,
// and turns typed commands into keyboard, mouse and pointer input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds a small playable scene in code and drives it from standard input, one command per line.
/// The constructor creates every object through Make, which parks each top-level object inactive in
/// roots and records each object by name in Objects. It sets component fields directly, or through
/// Set by reflection, and only at its end activates the roots, leaving the prefab holder off.
/// Action gives each action name one shared InputAction. Main feeds lines to Run, and Do turns them
/// into presses and releases, engine frames, pointer calls on the UISlots now in the scene, button
/// clicks and Show's dump.
/// </summary>
public class Game
{
    /// <summary>
    /// Layer numbers; masks are built as 1 &lt;&lt; layer, so GroundLayer 6 gives 64,
    /// InteractableLayer 7 gives 128 and DoorLayer 8 gives 256.
    /// </summary>
    const int GroundLayer = 6, InteractableLayer = 7, DoorLayer = 8;
    const string Usage = "commands: press ACTION [x [y]] | release ACTION | tap ACTION [x [y]] | wait N | drag FROM TO | hover NAME | leave NAME | click NAME | show | quit";

    /// <summary>
    /// Keyed by object name; Make overwrites the entry, so if two objects share a name only the one
    /// made last is kept.
    /// </summary>
    public readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// One InputAction per name, shared by every component that asked for that name through Action,
    /// so one press of "Interact" reaches both PlayerInteraction and Anna's DialogueTrigger.
    /// </summary>
    public readonly Dictionary<string, InputAction> Actions = new Dictionary<string, InputAction>();
    /// <summary>
    /// Top-level objects in creation order; Make creates them inactive and the constructor's last
    /// loop turns them on.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Kept so hover and leave on a button can report to the cursor manager directly.
    /// </summary>
    readonly CursorManager cursorManager;

    public static void Main()
    {
        Game game = new Game();
        string line;
        // Reads until end of input (ReadLine gives null), then quits once here.
        while ((line = Console.ReadLine()) != null)
        {
            // Run returns false only after it has already called Application.Quit for a bare
            // "quit", so Main returns without quitting a second time.
            if (!game.Run(line)) return;
        }
        Application.Quit();
    }

    public Game()
    {
        // The player stands at the start point (0, 0, 0), facing north (+z).
        GameObject player = Make("Player", null);
        player.tag = "Player";
        player.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
        // Make applies the offset after parenting, so the camera sits 0.9 above the player's
        // origin, at (0, 0.9, 0) in the world while the player is at the start point.
        GameObject camera = Make("Camera", player, 0f, 0.9f, 0f);
        camera.tag = "MainCamera";
        FPSController fps = player.AddComponent<FPSController>();
        fps.moveAction = Action("Move");
        fps.lookAction = Action("Look");
        fps.sprintAction = Action("Sprint");
        fps.crouchAction = Action("Crouch");
        fps.jumpAction = Action("Jump");
        fps.smokeAction = Action("Smoke");
        fps.fightAction = Action("Fight");
        fps.playerCamera = camera.AddComponent<Camera>();
        fps.groundCheck = Make("Ground Check", player).transform;
        // 1 << 6 = 64: only colliders on the Ground layer count as ground.
        fps.groundMask = 1 << GroundLayer;
        fps.animator = player.AddComponent<Animator>();
        fps.footstepAudioSource = player.AddComponent<AudioSource>();
        fps.footstepSounds = new[] { new AudioClip("footstep", 0.4f) };
        fps.jumpSound = new AudioClip("jump", 0.3f);
        fps.landSound = new AudioClip("land", 0.3f);
        fps.punchSound = new AudioClip("punch", 0.3f);
        PlayerInteraction interaction = player.AddComponent<PlayerInteraction>();
        // 128 | 256 = 384: both pickups and doors can be interacted with.
        interaction.interactableLayer = (1 << InteractableLayer) | (1 << DoorLayer);
        interaction.interactAction = Action("Interact");

        GameObject ground = Make("Ground", null, 0f, -0.5f, 0f);
        ground.layer = GroundLayer;
        // 60 by 60 and one unit thick, centred at y -0.5, so its top face lies at y 0 where the
        // player stands.
        Box(ground, Vector3.zero, new Vector3(60f, 1f, 60f), false);

        // Prefabs wait under an inactive holder, like Unity's prefab assets; only their clones are live.
        GameObject prefabs = Make("Prefabs", null);
        // Children of Prefabs are never deactivated themselves; they stay off because their root
        // is skipped in the activation loop.
        GameObject slotPrefab = Make("Slot", prefabs);
        UISlot slot = slotPrefab.AddComponent<UISlot>();
        slot.icon = Make("Icon", slotPrefab).AddComponent<Image>();
        slot.quantityText = Text("Quantity", slotPrefab);
        GameObject tooltipPrefab = Make("Tooltip", prefabs);
        TooltipDisplay tooltip = tooltipPrefab.AddComponent<TooltipDisplay>();
        tooltip.tooltipPanel = Make("Tooltip Panel", tooltipPrefab);
        tooltip.headerText = Text("Tooltip Header", tooltip.tooltipPanel);
        tooltip.descriptionText = Text("Tooltip Description", tooltip.tooltipPanel);
        tooltip.statsText = Text("Tooltip Stats", tooltip.tooltipPanel);
        GameObject questEntry = Make("Quest Entry", prefabs);
        // Text labels start empty, so Show lists them only once some script gives them text.
        Text("Quest Title", questEntry);
        Text("Quest Description", questEntry);

        GameObject canvas = Make("Canvas", null);
        GameObject inventory = Make("Inventory", canvas);
        inventory.AddComponent<InventoryManager>();
        InventoryUI inventoryUI = inventory.AddComponent<InventoryUI>();
        inventoryUI.slotPrefab = slotPrefab;
        inventoryUI.backpackPanel = Make("Backpack", inventory).transform;
        inventoryUI.specialSlotPanel = Make("Special Slot", inventory).transform;
        inventoryUI.weightText = Text("Weight", inventory);
        inventoryUI.tooltipPrefab = tooltipPrefab;

        QuestManager quests = Make("QuestManager", null).AddComponent<QuestManager>();
        quests.questCompleteSound = new AudioClip("quest complete", 1f);
        // questUIPrefab and questUIParent are private fields, so they are written by reflection
        // through Set.
        Set(quests, "questUIPrefab", questEntry);
        Set(quests, "questUIParent", Make("Quest List", canvas).transform);
        ReputationManager reputation = Make("ReputationManager", null).AddComponent<ReputationManager>();
        // These names are the same strings that Anna's dialogue options pass as npcName.
        reputation.npcList.Add(new NpcReputation { npcName = "Anna" });
        reputation.npcList.Add(new NpcReputation { npcName = "Bob" });
        Make("SaveLoadManager", null).AddComponent<SaveLoadManager>();

        DialogueManager dialogue = Make("DialogueManager", null).AddComponent<DialogueManager>();
        // Panel deactivates the panel itself, so it stays hidden when its canvas root goes live.
        dialogue.dialoguePanel = Panel("Dialogue", canvas);
        dialogue.speakerNameText = Text("Speaker", dialogue.dialoguePanel);
        dialogue.dialogueText = Text("Line", dialogue.dialoguePanel);
        dialogue.dialogueOptionsPanel = Panel("Options", canvas);
        dialogue.optionButton1 = Make("Option1", dialogue.dialogueOptionsPanel).AddComponent<Button>();
        dialogue.optionButton1Text = Text("Option1 Text", dialogue.optionButton1.gameObject);
        dialogue.optionButton2 = Make("Option2", dialogue.dialogueOptionsPanel).AddComponent<Button>();
        dialogue.optionButton2Text = Text("Option2 Text", dialogue.optionButton2.gameObject);
        dialogue.questOfferPanel = Panel("Quest Offer", canvas);
        dialogue.questOfferText = Text("Offer", dialogue.questOfferPanel);
        // Clicking these buttons calls the dialogue manager's accept and decline methods directly.
        Make("Accept", dialogue.questOfferPanel).AddComponent<Button>().onClick.AddListener(dialogue.AcceptQuest);
        Make("Decline", dialogue.questOfferPanel).AddComponent<Button>().onClick.AddListener(dialogue.DeclineQuest);

        // North: two stacks of apples, a key and an anvil too heavy to carry, in a row.
        Item apple = NewItem("Apple", "A red apple.", 0.2f, 5);
        // Both stacks share one Item instance; with maxStack 5, the two stacks of 3 make 6, one
        // more than a single stack holds.
        Pickable("Apple", 1.5f, apple, 3);
        Pickable("Apple 2", 2f, apple, 3);
        Pickable("Key", 2.5f, NewItem("Key", "Opens something.", 0.1f, 1), 1);
        Pickable("Anvil", 3f, NewItem("Anvil", "Far too heavy.", 100f, 1), 1);

        // North-west: Anna, who talks and offers the quest "Lost Book".
        GameObject anna = Make("Anna", null, -3f, 0f, 3f);
        // A 2-unit-tall box centred one unit up spans y 0 to 2, standing on the ground.
        Box(anna, new Vector3(0f, 1f, 0f), new Vector3(0.6f, 2f, 0.6f), false);
        anna.AddComponent<NPCHealth>().animator = anna.AddComponent<Animator>();
        GameObject talkZone = Make("Anna Talk Zone", anna);
        // A 3 by 3 trigger around Anna at (-3, 0, 3) covers x -4.5 to -1.5 and z 1.5 to 4.5, so
        // the player at the start point is outside it.
        Box(talkZone, new Vector3(0f, 1f, 0f), new Vector3(3f, 2f, 3f), true);
        DialogueTrigger talk = talkZone.AddComponent<DialogueTrigger>();
        talk.npcID = "Anna";
        talk.interactAction = Action("Interact");
        talk.advanceDialogueAction = Action("Advance");
        Quest lostBook = new Quest { questName = "Lost Book", description = "Find Anna's book.", npcName = "Anna" };
        Dialogue offer = new Dialogue { hasQuest = true, quest = lostBook, lines = Lines("I lost my book. Will you find it?") };
        // The first entry greets with two options; the second carries requiredQuestName "Lost
        // Book".
        talk.dialogues = new List<Dialogue>
        {
            new Dialogue
            {
                lines = Lines("Hello, stranger.", "Times are hard here."),
                options = new List<DialogueOption>
                {
                    new DialogueOption { optionText = "Can I help?", nextDialogue = offer, modifyReputation = true, reputationChange = 10, npcName = "Anna" },
                    new DialogueOption { optionText = "Leave me alone.", modifyReputation = true, reputationChange = -10, npcName = "Anna" }
                }
            },
            new Dialogue { requiredQuestName = "Lost Book", lines = Lines("You found my book! Thank you.") }
        };

        // North-east: the book; south-east: a letter that also ends the quest, with a cutscene; south-west: a cutscene zone.
        Interactable("Book", 1.4f, 1.4f).AddComponent<QuestItem>().questNameToComplete = "Lost Book";
        // The book, this letter and the cutscene zone all name "Lost Book", so each of them is a
        // way to complete that quest.
        GameObject letter = Interactable("Letter", 1.4f, -1.4f);
        QuestTriggerComplete letterTrigger = letter.AddComponent<QuestTriggerComplete>();
        letterTrigger.questNameToComplete = "Lost Book";
        letterTrigger.timelineDirector = letter.AddComponent<PlayableDirector>();
        // The letter removes its own object.
        letterTrigger.objectToRemove = letter;
        GameObject cutscene = Make("Cutscene Zone", null, -3f, 0f, -3f);
        // A 2-unit trigger cube at (-3, 0, -3), south-west of the start point.
        Box(cutscene, new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f), true);
        TimelineTrigger timeline = cutscene.AddComponent<TimelineTrigger>();
        timeline.timeline = cutscene.AddComponent<PlayableDirector>();
        timeline.questNameToComplete = "Lost Book";

        // East: a door; south: a locked door and the lockpick minigame; west: a crate.
        GameObject door = Make("Door", null, 2f, 0f, 0f);
        // On DoorLayer the door is in both the player's interaction mask (384) and Bob's doorLayer
        // mask (256).
        door.layer = DoorLayer;
        // Thin along x and 1.2 wide along z, so at x 2 it closes the way east.
        Box(door, new Vector3(0f, 1f, 0f), new Vector3(0.2f, 2f, 1.2f), false);
        door.AddComponent<Door>();
        GameObject gate = Interactable("Gate", 0f, -2f);
        // Only the size changes; the centre Interactable set stays at (0, 0.5, 0), so the gate
        // spans y -0.5 to 1.5, x -0.6 to 0.6 and z -2.1 to -1.9.
        gate.GetComponent<BoxCollider>().size = new Vector3(1.2f, 2f, 0.2f);
        gate.AddComponent<LockableDoor>();
        LockpickSystem lockpick = Make("LockpickSystem", null).AddComponent<LockpickSystem>();
        lockpick.lockpickUI = Panel("Lockpick", canvas);
        lockpick.lockDial = Picture("Dial", lockpick.lockpickUI, "dial");
        lockpick.targetZone = Picture("Target Zone", lockpick.lockpickUI, "target");
        lockpick.feedbackText = Text("Feedback", lockpick.lockpickUI);
        lockpick.rotateAction = Action("Rotate");
        lockpick.confirmAction = Action("Confirm");
        GameObject crateObject = Interactable("Crate", -2f, 0f);
        crateObject.AddComponent<Rigidbody>().mass = 25f;
        PhysicsInteractable crate = crateObject.AddComponent<PhysicsInteractable>();
        // The listener logs the crate's interaction text and name each time OnInteract is invoked.
        crate.OnInteract.AddListener(() => Debug.Log($"{crate.GetInteractionText()} - {crate.GetInteractionName()}"));

        // Far to the south-east: Bob's yard, where he wanders between two waypoints through a back door.
        GameObject bob = Make("Bob", null, 12f, 0f, -12f);
        // Same 0.6 by 2 body as Anna, standing on the ground.
        Box(bob, new Vector3(0f, 1f, 0f), new Vector3(0.6f, 2f, 0.6f), false);
        bob.AddComponent<NavMeshAgent>().speed = 2f;
        NavMeshAIBehavior wander = bob.AddComponent<NavMeshAIBehavior>();
        // The yard centre is Bob's own spawn point, so he wanders within 4 units of (12, 0, -12).
        wander.wanderArea = Make("Yard", null, 12f, 0f, -12f).transform;
        wander.wanderRadius = 4f;
        // North at z -7 and south at z -16; the back door at z -9.5 lies between Bob's start and
        // the north waypoint.
        wander.waypoints = new[] { Make("Waypoint North", null, 12f, 0f, -7f).transform, Make("Waypoint South", null, 12f, 0f, -16f).transform };
        // The bench lies 3 units east of the yard centre and the bathroom 3 units west.
        wander.seatTransform = Make("Bench", null, 15f, 0f, -12f).transform;
        wander.bathroomArea = Make("Bathroom", null, 9f, 0f, -12f).transform;
        wander.doorLayer = 1 << DoorLayer;
        // With a bathroom, Sit gets what Idle, Walk and Smoke leave: the defaults (0.4, 0.3, 0.3) leave nothing.
        wander.idleChance = 0.3f;
        wander.smokeChance = 0.2f;
        wander.sitChance = 0.2f;
        wander.animator = bob.AddComponent<Animator>();
        // NPCHealth and the wandering behaviour drive the same Animator.
        bob.AddComponent<NPCHealth>().animator = wander.animator;
        GameObject backDoor = Make("Back Door", null, 12f, 0f, -9.5f);
        backDoor.layer = DoorLayer;
        // Wide along x and thin along z: a wall across the north-south path between the waypoints.
        Box(backDoor, new Vector3(0f, 1f, 0f), new Vector3(1.2f, 2f, 0.2f), false);
        backDoor.AddComponent<Door>();

        GameObject pauseMenu = Panel("Pause Menu", canvas);
        // The only text given at build time; it shows only while the pause menu is active.
        Text("Paused", pauseMenu, "PAUSED");
        ToggleOnEsc toggle = Make("PauseMenuToggle", null).AddComponent<ToggleOnEsc>();
        toggle.targetObject = pauseMenu;
        toggle.toggleAction = Action("Menu");
        cursorManager = Make("CursorManager", null).AddComponent<CursorManager>();
        // defaultCursor and hoverCursor are private, so Set writes them; the texture names are
        // what tell them apart.
        Set(cursorManager, "defaultCursor", new Texture2D(32, 32) { name = "arrow" });
        Set(cursorManager, "hoverCursor", new Texture2D(32, 32) { name = "hand" });

        // The scene was built inactive with its fields set; now it goes live, the player first.
        foreach (GameObject root in roots)
        {
            // Roots go live in creation order, so the player, made first, comes first; the prefab
            // holder stays inactive.
            if (root != prefabs) root.SetActive(true);
        }
    }

    // One typed command; false once the game has quit.
    public bool Run(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless; a blank line gives command "",
        // which Do rejects and the usage is printed.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = word.Length > 0 ? word[0] : "";
        // "quit" with arguments falls through to Do, which has no quit case, so it only prints the
        // usage.
        if (command == "quit" && word.Length == 1)
        {
            Application.Quit();
            return false;
        }
        // The command word is stripped; Do sees only its arguments.
        if (!Do(command, word.Skip(1).ToArray()))
        {
            Console.WriteLine(Usage);
        }
        return true;
    }

    bool Do(string command, string[] args)
    {
        // Every argument after the first, parsed with the invariant culture so "0.5" works in any
        // locale; an unparsable one becomes NaN, which press and tap reject. For "press Move 0 1",
        // value is [0, 1].
        float[] value = args.Skip(1).Select(a => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        // Looked up again on each command, so slot indices follow the current result order of
        // FindObjectsOfType.
        UISlot[] slots = Object.FindObjectsOfType<UISlot>();
        int from = -1, to = -1;
        // True only when the first argument is an index into slots; from is also the source index
        // for drag and the slot for hover and leave.
        bool slotArgs = args.Length > 0 && int.TryParse(args[0], out from) && from >= 0 && from < slots.Length;
        switch (command)
        {
            case "press":
            case "tap":
                // The action name plus at most two numbers; Hold fails on a name that is neither
                // "Shift" nor a known action.
                if (args.Length < 1 || args.Length > 3 || value.Any(float.IsNaN) || !Hold(args[0], value)) return false;
                if (command == "tap")
                {
                    // Press schedules the press for the next frame, so this one frame sees it as
                    // just pressed, and then it is released; a plain press stays held until
                    // release, with frames advancing only through wait or tap.
                    Engine.RunFrame();
                    Release(args[0]);
                }
                return true;
            case "release":
                return args.Length == 1 && Release(args[0]);
            case "wait":
                if (args.Length != 1 || !int.TryParse(args[0], out int frames) || frames < 0) return false;
                // wait 0 is accepted and runs no frame.
                for (int i = 0; i < frames; i++) Engine.RunFrame();
                return true;
            case "drag":
                if (args.Length != 2 || !slotArgs || !int.TryParse(args[1], out to) || to < 0 || to >= slots.Length) return false;
                // The events run in the UI's order on one shared event object, so the target's
                // OnDrop sees the source slot in pointerDrag.
                PointerEventData drag = new PointerEventData { pointerDrag = slots[from].gameObject };
                slots[from].OnBeginDrag(drag);
                slots[from].OnDrag(drag);
                slots[to].OnDrop(drag);
                slots[from].OnEndDrag(drag);
                return true;
            case "hover":
            case "leave":
                if (args.Length != 1) return false;
                // A valid slot index goes to the slot; otherwise the argument must name an enabled
                // button, and then only the cursor manager is told, the button itself gets no
                // event.
                if (slotArgs && command == "hover") slots[from].OnPointerEnter(new PointerEventData());
                else if (slotArgs) slots[from].OnPointerExit(new PointerEventData());
                else if (FindButton(args[0]) == null) return false;
                else if (command == "hover") cursorManager.OnPointerEnterButton();
                else cursorManager.OnPointerExitButton();
                return true;
            case "click":
                // Exactly one argument, naming an enabled button; anything else prints the usage.
                Button button = args.Length == 1 ? FindButton(args[0]) : null;
                button?.onClick.Invoke();
                return button != null;
            case "show":
                if (args.Length != 0) return false;
                Show(slots);
                return true;
        }
        return false;
    }

    bool Hold(string name, float[] value)
    {
        // "Shift" sets the keyboard key and ignores any numbers; an action gets (1, 0) with no
        // numbers, (x, 0) with one and (x, y) with two, so "press Move 0 1" holds (0, 1).
        if (name == "Shift") Keyboard.current.leftShiftKey.isPressed = true;
        else if (Actions.TryGetValue(name, out InputAction action)) action.Press(value.Length > 0 ? value[0] : 1f, value.Length > 1 ? value[1] : 0f);
        else return false;
        return true;
    }

    bool Release(string name)
    {
        // Only names Hold accepts can be released; an unknown name prints the usage.
        if (name == "Shift") Keyboard.current.leftShiftKey.isPressed = false;
        else if (Actions.TryGetValue(name, out InputAction action)) action.Release();
        else return false;
        return true;
    }

    /// <summary>
    /// The first enabled Button with that exact name in FindObjectsOfType order; with several of
    /// the same name, only that one is used.
    /// </summary>
    static Button FindButton(string name) => Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.enabled && b.name == name);

    // The screen as text.
    void Show(UISlot[] slots)
    {
        Console.WriteLine($"cursor: {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")}");
        // Triggers are listed too; heading is the world yaw rounded to whole degrees.
        foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled))
            Console.WriteLine($"{c.name} at {c.transform.position}, heading {c.transform.eulerAngles.y:F0}");
        foreach (TMP_Text text in Object.FindObjectsOfType<TMP_Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
            Console.WriteLine($"{Label(text, slots)}: {text.text.Replace("\n", " / ")}");
        foreach (Image image in Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite != null))
            Console.WriteLine($"{Label(image, slots)}: {image.sprite.name}, turned {image.transform.localEulerAngles.z:F0}");
    }

    static string Label(Component c, UISlot[] slots)
    {
        // Only a direct child of a slot gets the prefix, so a slot's Icon shows as "slot 2 Icon"
        // and anything nested deeper keeps its bare name.
        int slot = Array.FindIndex(slots, s => s.transform == c.transform.parent);
        return slot < 0 ? c.name : $"slot {slot} {c.name}";
    }

    GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            // Top-level objects start inactive; children are left active and follow their root.
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.SetParent(parent.transform);
        }
        // Set after SetParent, which keeps the world position, so x, y and z end up relative to
        // the parent.
        go.transform.localPosition = new Vector3(x, y, z);
        Objects[name] = go;
        return go;
    }

    GameObject Panel(string name, GameObject parent)
    {
        GameObject panel = Make(name, parent);
        // Deactivated on itself, so the panel stays hidden after its root goes live, until a
        // script shows it.
        panel.SetActive(false);
        return panel;
    }

    TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        TextMeshProUGUI label = Make(name, parent).AddComponent<TextMeshProUGUI>();
        // The default "" keeps the label out of Show.
        label.text = text;
        return label;
    }

    Image Picture(string name, GameObject parent, string sprite)
    {
        Image image = Make(name, parent).AddComponent<Image>();
        // Show prints this name for each image that has a sprite.
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    GameObject Interactable(string name, float x, float z)
    {
        GameObject go = Make(name, null, x, 0f, z);
        go.layer = InteractableLayer;
        // A 0.4 by 1 by 0.4 box centred half a unit up, so it spans y 0 to 1 on the ground.
        Box(go, new Vector3(0f, 0.5f, 0f), new Vector3(0.4f, 1f, 0.4f), false);
        return go;
    }

    void Pickable(string name, float z, Item item, int quantity)
    {
        // Pickups all stand on x 0, spaced along z.
        PickableItem pickable = Interactable(name, 0f, z).AddComponent<PickableItem>();
        pickable.item = item;
        pickable.quantity = quantity;
    }

    static Item NewItem(string name, string description, float weight, int maxStack)
    {
        Item item = ScriptableObject.CreateInstance<Item>();
        // Object name and item name match, and the icon's sprite is the lower-case name, "apple"
        // for "Apple".
        item.name = item.itemName = name;
        item.description = description;
        item.weight = weight;
        item.maxStack = maxStack;
        item.icon = new Sprite { name = name.ToLowerInvariant() };
        return item;
    }

    /// <summary>
    /// Every line's speaker is "Anna".
    /// </summary>
    static List<DialogueLine> Lines(params string[] sentences) => sentences.Select(s => new DialogueLine { speaker = "Anna", sentence = s }).ToList();

    InputActionProperty Action(string name)
    {
        // Created on the first request for a name; later calls wrap the same action in a new
        // InputActionProperty.
        if (!Actions.ContainsKey(name)) Actions[name] = new InputAction(name);
        return new InputActionProperty(Actions[name]);
    }

    // As the inspector sets a private [SerializeField] field.
    static void Set(object target, string field, object value)
    {
        // Finds only private instance fields declared on the target's own runtime type; a wrong
        // name makes GetField return null, so SetValue throws NullReferenceException.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
