// The host's part for the game's scripts, in place of the Unity engine and the scene files: builds
// the objects of the menu and game scenes and the particle prefab, runs the stand-in's frames, and
// turns typed commands into button clicks, keys and the physics contacts that the stand-in lacks.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the current scene's objects in static fields, which the scene builders set on each load
/// and which Do and Screen read; the menu field is used only while scene 0 is active, the game
/// fields otherwise.
/// </summary>
public static class Program
{
    /// <summary>
    /// Returned for a word the active scene does not know, a wrong count of numbers, or any
    /// argument that is not a number.
    /// </summary>
    const string usage = "commands: menu: play, help, return, ack, return2, quit; game: wait S, axis H V, space, resume, restart, home, ranks, land C, hit DX DY, press, release, touch";
    static readonly Color white = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Screen names a colour by exact equality with these entries, so a colour not listed gives a
    /// null name, which prints as nothing.
    /// </summary>
    static readonly (Color color, string name)[] colours = { (Color.red, "red"), (new Color32(0, 255, 0, 255), "green"), (new Color32(0, 0, 255, 255), "blue"),
                                                             (new Color32(128, 128, 128, 255), "grey"), (Color.yellow, "yellow"), (Color.black, "black"), (white, "white") };
    static Menu menu;
    static GameController controller;
    static GameObject fighter;
    /// <summary>
    /// Set by the quitting handler from Start; Main's loop stops once the command that raised it
    /// has printed its screen.
    /// </summary>
    static bool quit;

    public static void Main(string[] args)
    {
        // So float parsing in Do and the 0.# format in Screen use a point whatever the machine's
        // settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));      // a seed, so that a run can be repeated
        Start();
        Console.WriteLine(Screen());
        string line;
        // Stops at the end of input, when ReadLine gives null, or after the quit command.
        while (!quit && (line = Console.ReadLine()) != null)
            Console.WriteLine(Do(line));
    }

    public static void Start()      // registers the scenes and the prefab, then loads the menu
    {
        // Only the builders are stored here; LoadScene ends every existing object before it runs
        // one, so each load starts from an empty scene.
        SceneManager.scenes[0] = BuildMenu;
        SceneManager.scenes[1] = BuildGame;
        var item = new GameObject("Item") { tag = "Item" };
        // Added before its components, so the prefab is already inactive and outside the scene:
        // AddComponent does not wake its Item, and frames never run it.
        Resources.Add("Prefabs/Item", item);
        item.AddComponent<SpriteRenderer>();                        // blank art
        item.AddComponent<Rigidbody2D>();
        item.AddComponent<Collider2D>().size = new Vector2(50, 50);
        item.AddComponent<Item>();
        Application.quitting += () => quit = true;
        // Also ends whatever an earlier Start left in the scene, which the tests rely on when they
        // call Start again.
        SceneManager.LoadScene(0);
    }

    static void BuildMenu()
    {
        menu = new GameObject("Menu").AddComponent<Menu>();
        menu.helpPage = Closed("HelpPage");
        menu.ackPage = Closed("AcknowledgementPage");
    }

    static void BuildGame()
    {
        var top = new GameObject("GameController");
        top.transform.position = new Vector3(0, 240, 0);            // the top of the play field
        controller = top.AddComponent<GameController>();
        new GameObject("ObjectPool").AddComponent<ObjectPool>();
        fighter = new GameObject("Fighter");                        // at the centre
        fighter.AddComponent<Rigidbody2D>();
        fighter.AddComponent<FighterController>();
        controller.fighter = fighter;
        controller.timeText = Label("TimeText", "00:00");
        controller.scoreText = Label("ScoreText", "0");
        controller.IPGText = Label("IPGText", "0");
        controller.redText = Label("RedText", "0");
        controller.greenText = Label("GreenText", "0");
        controller.blueText = Label("BlueText", "0");
        controller.DHtext = Label("DHText", "0");
        controller.pausePanel = Closed("PausePanel");
        controller.gameoverPanel = Closed("GameoverPanel");
        controller.gameoverText = Label("GameoverText", "");
        // Starts white; Screen names whatever colour it has whenever the game-over panel is open.
        controller.gameoverText.color = white;
        controller.rankText = Label("RankText", "");
        for (int i = 0; i < 5; i++)                                 // one checkpoint above each column
        {
            var check = new GameObject(i.ToString()) { tag = "Check" };
            // Columns 0 to 4 get checkpoints at x = -120, -60, 0, 60 and 120, all at y = -60, each
            // a 60 by 10 box; land C uses the one at index C.
            check.transform.position = new Vector3(-120 + 60 * i, -60, 0);
            check.AddComponent<Collider2D>().size = new Vector2(60, 10);
            controller.checkPoints[i] = check;
        }
    }

    static GameObject Closed(string name)
    {
        var page = new GameObject(name);
        page.SetActive(false);
        return page;
    }

    static Text Label(string name, string text)
    {
        var label = new GameObject(name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static string Do(string line)    // runs one command and returns what the screen shows
    {
        // A blank line gives no words, so command becomes "/0", which no case matches, and usage
        // comes back.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A word that does not parse becomes NaN, so "wait x" is rejected whole rather than run
        // with a default.
        float[] n = words.Skip(1).Select(w => float.TryParse(w, out float f) ? f : float.NaN).ToArray();
        string command = words.FirstOrDefault() + "/" + n.Length;  // the word and its count of numbers
        if (n.Any(float.IsNaN))
            return usage;
        if (SceneManager.GetActiveScene().buildIndex == 0)
            switch (command)
            {
                case "play/0": menu.PlayGame(); break;
                case "help/0": menu.HelpBtn(); break;
                case "return/0": menu.ReturnBtn(); break;
                case "ack/0": menu.ACKBtn(); break;
                case "return2/0": menu.ReturnBtn2(); break;
                case "quit/0": menu.QuitGame(); break;
                default: return usage;
            }
        else
        {
            // Both lists are taken before the command runs: falling holds particles without
            // hasCheck, items those tagged Item, so debris never counts for press, release or
            // touch.
            Item[] falling = Particles(i => !i.hasCheck), items = Particles(i => i.gameObject.tag == "Item");
            switch (command)
            {
                case "wait/1":
                    // Runs round(S / 0.02) frames, so wait 1 runs 50 and wait 0.9 runs 45; a
                    // negative S, or one below 0.01, runs none.
                    for (int i = 0; i < Math.Round(n[0] / Engine.fixedStep); i++)
                        Engine.Frame();
                    break;
                case "axis/2": Input.axes["Horizontal"] = n[0]; Input.axes["Vertical"] = n[1]; break;
                // Frame clears keyDown at its end, so the key is down for exactly this one frame.
                case "space/0": Input.keyDown = "space"; Engine.Frame(); break;
                case "resume/0": controller.ResumeBtn(); break;
                case "restart/0": controller.RestartBtn(); break;
                case "home/0": controller.HomeBtn(); break;
                case "ranks/0": controller.rankTest(); return Screen() + "\n" + controller.rankText.text;
                // The guard lets only columns 0 to 4 through, others give usage; a fraction such
                // as 2.5 is cut to column 2 by the cast.
                case "land/1" when n[0] >= 0 && n[0] < 5:
                    return Contact(falling.FirstOrDefault(), c => c.gameObject.SendMessage("OnTriggerEnter2D", controller.checkPoints[(int)n[0]].GetComponent<Collider2D>()));
                case "hit/2":
                    return Contact(falling.FirstOrDefault(i => i.gameObject.tag == "Debris"), c =>
                    {
                        // Its box's nearest point to the fighter's centre is at the offset.
                        Vector3 f = fighter.transform.position;
                        // With the fighter at (0, 0) and a 50 by 50 box, hit 40 10 puts the centre
                        // at (65, 35), so the box spans 40 to 90 by 10 to 60 and its nearest point
                        // is (40, 10); an offset of 0 leaves that axis centred on the fighter.
                        c.transform.position = new Vector3(f.x + n[0] + Math.Sign(n[0]) * c.size.x / 2, f.y + n[1] + Math.Sign(n[1]) * c.size.y / 2, 0);
                        fighter.SendMessage("OnCollisionEnter2D", new Collision2D { collider = c });
                    });
                // Press and release both go to the fighter with the collider of the first particle
                // tagged Item.
                case "press/0": return Contact(items.FirstOrDefault(), c => fighter.SendMessage("OnCollisionStay2D", new Collision2D { collider = c }));
                case "release/0": return Contact(items.FirstOrDefault(), c => fighter.SendMessage("OnCollisionExit2D", new Collision2D { collider = c }));
                case "touch/0":
                    // Needs at least two particles tagged Item; the second and then the first each
                    // get OnTriggerStay2D with the other's collider.
                    return Contact(items.Skip(1).FirstOrDefault(), c =>
                    {
                        c.gameObject.SendMessage("OnTriggerStay2D", items[0].GetComponent<Collider2D>());
                        items[0].gameObject.SendMessage("OnTriggerStay2D", c);
                    });
                default: return usage;
            }
        }
        return Screen();
    }

    /// <summary>
    /// Entries that compare equal to null, such as objects already ended, are skipped before the
    /// filter runs.
    /// </summary>
    static Item[] Particles(Func<Item, bool> which) => controller.itemList.Where(i => i != null && which(i)).ToArray();

    static string Contact(Item particle, Action<Collider2D> raise)   // raises a contact, then runs a frame
    {
        if (particle == null)
            return "no such particle";
        raise(particle.GetComponent<Collider2D>());
        // The frame lets the scripts respond in their updates, and ends objects destroyed during
        // the contact.
        Engine.Frame();
        return Screen();
    }

    static string Screen()
    {
        if (SceneManager.GetActiveScene().buildIndex == 0)
            return $"menu: help page {Open(menu.helpPage)}, acknowledgement page {Open(menu.ackPage)}";
        GameController c = controller;
        Vector3 p = fighter.transform.position;
        // Positions print with at most one decimal, such as 43.2 or 103; the falling list names
        // each particle's sprite colour through the colours table.
        string screen = $"time {c.timeText.text}  score {c.scoreText.text}  IPG {c.IPGText.text}  red {c.redText.text}  green {c.greenText.text}  blue {c.blueText.text}  debris hits {c.DHtext.text}\n"
            + $"fighter ({p.x:0.#}, {p.y:0.#})  falling: {string.Join(", ", Particles(i => !i.hasCheck).Select(i => Name(i.GetComponent<SpriteRenderer>().color)))}\n"
            + $"pause {Open(c.pausePanel)}  game over {Open(c.gameoverPanel)}";
        if (c.gameoverPanel.activeSelf)
            screen += $": \"{c.gameoverText.text}\" in {Name(c.gameoverText.color)}";
        return screen;
    }

    static string Open(GameObject page) => page.activeSelf ? "open" : "closed";

    static string Name(Color c) => colours.FirstOrDefault(n => n.color.Equals(c)).name;
}
