/*
 * Builds a word game's scene in code, then plays it from console input. The scene holds a
 * letter-value map, six story sections, the UI objects, and inactive templates under Prefabs, and
 * the scripts are wired to one another. Main reads one line at a time, and Command turns each line
 * into a click, scroll or key event, a wait or a restart. Each command ends with one Host.Frame,
 * after which the screen text is printed. All objects live in Host's static scene, so the
 * constructor clears it first and builds everything before running its first frame.
 */
using System;
using System.IO;
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the scene and its assets hold, and plays it with the commands of Main.
/// </summary>
public class Game
{
    /// <summary>
    /// Kept public so a caller can reach the built scripts afterwards; Command relies on swapper,
    /// storyScroller and the story array.
    /// </summary>
    public LetterSwapper swapper;
    public WordTracker wordTracker;
    public AchievementTracker achievements;
    public SmoothScroller storyScroller;
    public SmoothScroller listScroller;
    public CoverReveal cover;
    public FontAssetLoader fontLoader;
    public LetterContainer title;
    public Transform popUps;
    /// <summary>
    /// start, sea, island, home, wander, and the global section.
    /// </summary>
    public Section[] story;

    /// <summary>
    /// The constructor has already run one frame, and Main runs a second before printing the first
    /// screen. Each later line is run, echoed after '---- ', then followed by the screen text,
    /// until input ends.
    /// </summary>
    public static void Main(string[] args)
    {
        var game = new Game(args);
        Host.Frame();
        Host.Write(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            game.Command(line);
            Console.WriteLine(string.Format("---- {0}", line));
            Host.Write(Console.Out);
        }
    }

    /// <summary>
    /// Each argument name=value sets a public bool field of the game object's scripts, as the
    /// inspector would. The first frame has run when this returns.
    /// </summary>
    public Game(params string[] args)
    {
        // Clears the root list, pending destroys, coroutines and clock, since every new GameObject
        // created below registers itself as a root in Host's static scene.
        Host.Reset();
        var letterMap = ScriptableObject.CreateInstance<LetterMap>();
        // Points per letter in alphabet order: index i becomes the letter 'A' + i, so values[0]
        // gives A = 1 and values[16] gives Q = 10.
        var values = new[] { 1, 3, 3, 2, 1, 4, 2, 4, 1, 8, 5, 1, 3, 1, 1, 3, 10, 1, 1, 1, 1, 4, 4, 8, 4, 10 };
        for (int i = 0; i < values.Length; ++i)
        {
            letterMap.letters.Add(new LetterData { letter = ((char)('A' + i)).ToString(), value = values[i] });
        }
        // Built before the scene because the swapper takes story[0] as its first section and
        // story[5] as its global section.
        story = Story();

        var game = Node("Game", null);
        swapper = game.AddComponent<LetterSwapper>();
        wordTracker = game.AddComponent<WordTracker>();
        var storyView = Node("Story", null);
        storyView.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 400f);
        var content = Node("Content", storyView.transform).GetComponent<RectTransform>();
        // With a 400-high viewport and 8000-high content, 7600 units lie below the view, so a
        // ScrollRect position of 0 lifts the content by 7600.
        content.sizeDelta = new Vector2(0f, 8000f);
        storyScroller = Scroller(storyView, content);
        var coverObject = Node("Cover", null);
        cover = coverObject.AddComponent<CoverReveal>();
        cover.image = coverObject.AddComponent<Image>();
        cover.scroller = storyScroller;
        cover.opacityCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        cover.heightRange = new Vector2(0f, 4000f);
        var titleObject = Node("Title", null);
        var titleSet = titleObject.AddComponent<InitialLetterSet>();
        titleSet.initialText = "WORDS";
        var tray = Node("Tray", null);
        var score = Text("Score", null, "");
        var wordList = Text("Words", null, "");
        fontLoader = score.gameObject.AddComponent<FontAssetLoader>();
        fontLoader.fontAsset = ScriptableObject.CreateInstance<FontAssetReference>();
        fontLoader.fontAsset.font = ScriptableObject.CreateInstance<TMP_FontAsset>();
        fontLoader.fontAsset.font.name = "Serif";
        var achievementsObject = Node("Achievements", null);
        var view = Node("View", achievementsObject.transform);
        var list = Node("List", view.transform);
        list.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 100f);
        var entries = Node("Entries", list.transform).GetComponent<RectTransform>();
        // The list shows 100 of the entries' 300 units, leaving 200 to scroll.
        entries.sizeDelta = new Vector2(0f, 300f);
        popUps = Node("PopUps", null).transform;

        var prefabs = Node("Prefabs", null);
        // Inactive, so Host.Frame never calls Awake, Start or Update on the templates below, and
        // Host.Write leaves them off the screen text.
        prefabs.SetActive(false);
        var tile = Node("Tile", prefabs.transform).AddComponent<Letter>();
        tile.gameObject.AddComponent<Button>();
        tile.letterText = Text("Letter", tile.transform, "");
        tile.valueText = Text("Value", tile.transform, "");
        var section = Node("Section", prefabs.transform).AddComponent<SectionRenderer>();
        section.text = Text("Text", section.transform, "");
        // The row sits on the template's Input child. In the instantiated copy, input and the
        // placeholder's container are remapped to the copy's own row, which is why wordInput is
        // read from the live renderer rather than from this template.
        section.input = Row(Node("Input", section.transform), tile, letterMap);
        section.baseColor = Color.white;
        section.committedColor = new Color(0.6f, 0.6f, 0.6f, 0.5f);
        var placeholder = Node("Placeholder", section.transform).AddComponent<ShowIfEmpty>();
        placeholder.letterContainer = section.input;
        placeholder.target = Text("Hint", placeholder.transform, "Type a word").transform;
        var entry = Node("Entry", prefabs.transform).AddComponent<AchievementRenderer>();
        entry.letter = Text("Badge", entry.transform, "");
        entry.title = Text("Title", entry.transform, "");
        entry.description = Text("Description", entry.transform, "");
        entry.sprite = Node("Sprite", entry.transform).AddComponent<Image>();
        entry.lockedVisual = Text("Locked", entry.transform, "locked").transform;
        entry.unlockedVisual = Text("Unlocked", entry.transform, "unlocked").transform;

        var sections = Node("Sections", content.transform).AddComponent<SectionContainer>();
        sections.sectionParent = sections.transform;
        // The clone lands under the active Sections node, so its scripts run. The tile template
        // lives outside the cloned hierarchy, so the copy's row still points at the shared prefab
        // tile.
        swapper.sectionRenderer = UnityEngine.Object.Instantiate(section.gameObject, sections.transform).GetComponent<SectionRenderer>();
        swapper.sectionRendererTemplate = section;
        swapper.sectionContainer = sections;
        swapper.wordInput = swapper.sectionRenderer.input;
        swapper.availableSet = Row(tray, tile, letterMap);
        // Linear from 0 at time 0 to 1 at time 5, so 2.5 evaluates to 0.5 and anything past 5
        // stays at 1.
        swapper.availableSet.hintCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(5f, 1f));
        swapper.initialSection = story[0];
        swapper.globalSections.Add(story[5]);
        swapper.sectionScroller = storyScroller;
        swapper.wordTracker = wordTracker;
        wordTracker.scoreText = score;
        wordTracker.wordList = wordList;
        // words.txt must sit in the program's base directory; File.ReadAllText throws if it is
        // missing, and the constructor then fails before its first frame.
        wordTracker.wordListAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "words.txt")));
        title = Row(titleObject, tile, letterMap);
        titleSet.container = title;

        achievements = achievementsObject.AddComponent<AchievementTracker>();
        swapper.achievementTracker = achievements;
        achievements.achievementList = ScriptableObject.CreateInstance<AchievementList>();
        achievements.achievementList.achievements.Add(Mapping("sailor", "Sailor", "Rowed out to sea.", true));
        achievements.achievementList.achievements.Add(Mapping("castaway", "Castaway", "Swam to the island.", true));
        achievements.achievementList.achievements.Add(Mapping("home", "Homebody", "Came home.", false));
        achievements.rendererTemplate = entry;
        // A copy of the entry template, parented under Prefabs so it stays inactive like the other
        // templates, and renamed so the two can be told apart.
        achievements.popUpRendererTemplate = UnityEngine.Object.Instantiate(entry.gameObject, prefabs.transform).GetComponent<AchievementRenderer>();
        achievements.popUpRendererTemplate.gameObject.name = "PopUp";
        achievements.popUpContainer = popUps;
        achievements.achievementContainer = entries;
        achievements.achievementView = view.transform;
        achievements.scroller = listScroller = Scroller(list, entries);

        foreach (var arg in args)
        {
            // A name that matches no public bool field of either script is ignored, and a matching
            // name is set on each script that has it. An argument with no '=' whose name matches
            // then fails on pair[1]. bool.Parse takes true or false in any case and throws on
            // other text.
            var pair = arg.Split('=');
            foreach (var script in new MonoBehaviour[] { swapper, wordTracker })
            {
                var field = script.GetType().GetField(pair[0]);
                if (field != null && field.FieldType == typeof(bool))
                {
                    field.SetValue(script, bool.Parse(pair[1]));
                }
            }
        }
        // Runs after the arguments are applied, so the scripts' Awake and Start already see those
        // flags.
        Host.Frame();
    }

    /// <summary>
    /// A KeyCode name, in any case; a word, as its letters; click tray N or click input N; wheel D;
    /// wait S; restart. One frame runs after it.
    /// </summary>
    public void Command(string line)
    {
        // Trim and RemoveEmptyEntries let extra spaces pass. Only the first word is used, plus
        // whatever arguments the click, wheel and wait forms read.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        KeyCode key;
        if (words.Length == 0)
        {
            // An empty line only runs the frame below.
        }
        else if (words[0] == "click")
        {
            // Any word but 'tray' selects the word input row; a missing word or a non-numeric
            // index throws.
            var row = words[1] == "tray" ? swapper.availableSet : swapper.wordInput;
            // Indexes the active Letter components under the row in depth-first order.
            // ElementAtOrDefault gives null past the end, so an out-of-range click does nothing.
            var tile = row.GetComponentsInChildren<Letter>().ElementAtOrDefault(int.Parse(words[2]));
            if (tile)
            {
                tile.GetComponent<Button>().onClick.Invoke();
            }
        }
        else if (words[0] == "wheel")
        {
            // The scroller is told the pointer is over it, then the wheel event is handed to the
            // OnGUI of every active object.
            storyScroller.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData());
            Host.Send(new Event { type = EventType.ScrollWheel, delta = new Vector2(0f, float.Parse(words[1])) });
        }
        else if (words[0] == "wait")
        {
            // With Time.deltaTime at 1/64, 'wait 1' runs 64 frames, and the frame at the end of
            // Command adds one more.
            Host.Run(float.Parse(words[1]));
        }
        else if (words[0] == "restart")
        {
            swapper.SetInitialSection(story[0]);
        }
        else if (Enum.TryParse(words[0], true, out key))
        {
            Press(key);
        }
        else
        {
            foreach (var c in words[0])
            {
                // Characters with no KeyCode of their own, such as punctuation, are skipped; a
                // digit becomes the KeyCode with that number, as above.
                if (Enum.TryParse(c.ToString(), true, out key))
                {
                    Press(key);
                }
            }
        }
        // Every command, an empty one included, ends with exactly one frame so scripts can react
        // to the events just sent.
        Host.Frame();
    }

    public static void Press(KeyCode key)
    {
        // Delivered at once to every active OnGUI; no key-up event follows.
        Host.Send(new Event { type = EventType.KeyDown, keyCode = key });
    }

    /// <summary>
    /// Uses every rule of a move: a local transition, an achievement key, a global keyword and a
    /// global default transition, fixed letters and an ending.
    /// </summary>
    static Section[] Story()
    {
        var start = Section("The tide is out. A boat rests on the sand.", "BOATRW", "");
        var sea = Section("You row out to sea. An island lies to the west.", "SWIMET", "sailor");
        var island = Section("You reach the island. A path leads to a hut.", "MEHO", "castaway");
        island.fixedLetters = true;
        island.letters = "HOME";
        var home = Section("You are home. The end.", "", "home");
        // 'lost' matches none of the three achievement keys mapped in the constructor.
        var wander = Section("You wander the beach, lost in thought.", "BOATRW", "lost");
        var global = Section("", "", "");
        start.transitions.Add(Transition("ROW", sea, "SE", "B"));
        sea.transitions.Add(Transition("WEST", island, "HO", "T"));
        island.transitions.Add(Transition("HOME", home, "", ""));
        wander.transitions.Add(Transition("BOAT", start, "", ""));
        global.transitions.Add(Transition("SWIM", island, "", ""));
        global.transitions.Add(Transition("", wander, "", ""));
        // The order matters: story[0] starts and restarts the game, and story[5] is added as the
        // global section.
        return new[] { start, sea, island, home, wander, global };
    }

    static Section Section(string text, string requiredLetters, string achievementKey)
    {
        var section = ScriptableObject.CreateInstance<Section>();
        section.text = text;
        section.requiredLetters = requiredLetters;
        section.achievementKey = achievementKey;
        return section;
    }

    static SectionTransitionData Transition(string keyword, Section section, string newLetters, string deletedLetters)
    {
        return new SectionTransitionData { keyword = keyword, section = section, newLetters = newLetters, deletedLetters = deletedLetters };
    }

    static AchievementMapping Mapping(string key, string title, string description, bool enabled)
    {
        var achievement = ScriptableObject.CreateInstance<Achievement>();
        achievement.title = title;
        achievement.description = description;
        return new AchievementMapping { key = key, achievement = achievement, enabled = enabled };
    }

    static GameObject Node(string name, Transform parent)
    {
        // Each new object starts as a scene root, and SetParent moves it under parent when one is
        // given. Creation order therefore fixes the order in which Host.Frame visits the roots and
        // Host.Write prints them.
        var node = new GameObject(name);
        node.transform.SetParent(parent);
        return node;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var label = Node(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static LetterContainer Row(GameObject node, Letter tile, LetterMap letterMap)
    {
        var row = node.AddComponent<LetterContainer>();
        row.letterTemplate = tile;
        row.letterMap = letterMap;
        row.parent = node.transform;
        return row;
    }

    static SmoothScroller Scroller(GameObject viewport, RectTransform content)
    {
        // The ScrollRect goes on the viewport itself, whose RectTransform height is taken as the
        // visible height when the content is positioned.
        var scroller = viewport.AddComponent<SmoothScroller>();
        scroller.scrollRect = viewport.AddComponent<ScrollRect>();
        scroller.scrollRect.content = content;
        return scroller;
    }
}
