// The example host: it plays the Unity engine's part for the game's three scenes. It builds each
// scene in code as its scene file would hold it, runs the frames, takes clicks and keys from
// standard input and prints what the screen shows and plays.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the game the way the engine would. It registers a builder per scene, sends input as
/// commands and renders the visible state as text.
/// </summary>
public class Host
{
    /// <summary>
    /// Each frame advances 1/32 second, 32 frames a second. This is a power of two, so
    /// Engine.Seconds adds up exactly.
    /// </summary>
    public const float Step = 1f / 32;

    public Host()
    {
        Engine.Scenes["menu"] = BuildMenu;
        Engine.Scenes["scene1"] = BuildGame;
        Engine.Scenes["scoreboard"] = BuildScoreboard;
        // Engine is static and shared by every Host in the process, so a quit from an earlier Host
        // would otherwise end this one at once.
        Engine.Quitting = false;
        Engine.Load("menu");
        // This first frame calls Start on each menu behaviour, so the opening screen already shows
        // the state after Start.
        Engine.Frame(Step);
    }

    public static void Main()
    {
        Host host = new Host();
        Console.Write(host.Screen());
        string line;
        // Quitting is checked before reading, so no more input is read once the game has quit.
        while (!Engine.Quitting && (line = Console.ReadLine()) != null)
        {
            host.Run(line);
            Console.Write(host.Screen());
        }
    }

    /// <summary>
    /// Takes the first object with that name in the loaded scene, then its first component
    /// assignable to T. Returns null when no object has the name.
    /// </summary>
    public static T Get<T>(string name) where T : Component
    {
        GameObject o = GameObject.Find(name);
        return o == null ? null : o.GetComponent(typeof(T)) as T;
    }

    /// <summary>
    /// Runs one command: "click NAME", "key K..." or "wait SECONDS". Returns false once the game has quit.
    /// </summary>
    public bool Run(string command)
    {
        // Repeated spaces are ignored. A blank line has no words, so it matches no branch and runs
        // no frame.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "click")
        {
            // NGUI's part: the click reaches the button only while its collider is enabled.
            BoxCollider collider = Get<BoxCollider>(words[1]);
            if (collider != null && collider.enabled)
            {
                collider.gameObject.SendMessage("OnClick");
            }
            // The frame runs even when the click hits nothing.
            Engine.Frame(Step);
        }
        else if (words.Length > 1 && words[0] == "key")
        {
            foreach (string word in words.Skip(1))
            {
                KeyCode key;
                // Names that are not a KeyCode are skipped without a message.
                if (Enum.TryParse(word, out key))
                {
                    Engine.KeysDown.Add(key);
                }
            }
            // Engine.Frame clears KeysDown after the Updates, so these keys are down in this one
            // frame only.
            Engine.Frame(Step);
        }
        else if (words.Length == 2 && words[0] == "wait")
        {
            // Seconds become a rounded frame count. For example, "wait 0.1" is 3.2 frames, which
            // rounds to 3, and "wait 10.1" is 323.2, which rounds to 323. A word that is not a
            // number makes float.Parse throw.
            for (int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Step); frames > 0 && !Engine.Quitting; frames--)
            {
                Engine.Frame(Step);
            }
        }
        else if (words.Length > 0)
        {
            Console.WriteLine("commands: click NAME | key K... | wait SECONDS");
        }
        return !Engine.Quitting;
    }

    /// <summary>
    /// The loaded scene, then each label's text, sprite's name, widget's and panel's alpha, and the clip that plays.
    /// </summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder("== " + Engine.LoadedLevel + "\n");
        foreach (GameObject o in Engine.Objects)
        {
            UILabel label = o.GetComponent(typeof(UILabel)) as UILabel;
            UISprite sprite = o.GetComponent(typeof(UISprite)) as UISprite;
            // GetComponent matches subclasses, so this finds panels and every widget, and labels
            // and sprites also print their alpha.
            UIRect rect = o.GetComponent(typeof(UIRect)) as UIRect;
            AudioSource audio = o.GetComponent(typeof(AudioSource)) as AudioSource;
            string line = label != null ? " \"" + label.text + "\"" : "";
            line += sprite != null ? " " + sprite.spriteName : "";
            line += rect != null ? " alpha " + Format(rect.alpha) : "";
            line += audio != null && audio.isPlaying && audio.clip != null ? " plays " + audio.clip.name + " volume " + Format(audio.volume) : "";
            // Objects with nothing to show are left out. A menu button prints as btn_Play: "Play"
            // alpha 1.00.
            if (line != "")
            {
                screen.AppendLine(o.name + ":" + line);
            }
        }
        return screen.ToString();
    }

    static string Format(float value)
    {
        // The invariant culture keeps the decimal point a dot whatever the machine's locale.
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    static GameObject Add(string name, params Type[] types)
    {
        GameObject o = new GameObject(name);
        foreach (Type type in types)
        {
            o.AddComponent(type);
        }
        return o;
    }

    /// <summary>
    /// DeclaredOnly leaves out inherited fields such as Component.gameObject. Wire would otherwise
    /// overwrite that field with the result of looking up an object named "gameObject".
    /// </summary>
    const BindingFlags ScriptFields = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Points each public GameObject field of the scene's behaviours at the object of that name.
    /// </summary>
    static void Wire()
    {
        // A field gets null when no object has its name. Each builder calls this last, after every
        // object exists, and before the first frame runs any Start.
        foreach (Component c in Engine.Objects.SelectMany(o => o.GetComponents(typeof(Component))))
        {
            foreach (FieldInfo field in c.GetType().GetFields(ScriptFields).Where(f => f.FieldType == typeof(GameObject)))
            {
                field.SetValue(c, GameObject.Find(field.Name));
            }
        }
    }

    static void BuildMenu()
    {
        Add("Main_Panel", typeof(UIPanel));
        Add("Round_Panel", typeof(UIPanel));
        Add("Credits_Panel", typeof(UIPanel));
        // Only the main panel starts visible.
        Get<UIPanel>("Round_Panel").alpha = 0;
        Get<UIPanel>("Credits_Panel").alpha = 0;
        foreach (string caption in new[] { "Play", "Credits", "Quit", "Back", "Five", "Ten", "Fifteen" })
        {
            GameObject button = Add("btn_" + caption, typeof(UILabel), typeof(AudioSource), typeof(BoxCollider), typeof(MenuButton));
            Get<UILabel>(button.name).text = caption;
            // Only Play, Credits and Quit accept clicks at first. Back and the three round buttons
            // wait for the scripts to enable them.
            Get<BoxCollider>(button.name).enabled = caption == "Play" || caption == "Credits" || caption == "Quit";
        }
    }

    static void BuildGame()
    {
        // Row i−1 gives Player i's four keys in order. For example, Player2 gets Q, W, E and R as
        // key1 to key4.
        string[] keys = { "Alpha1 Alpha2 Alpha3 Alpha4", "Q W E R", "A S D F", "Z X C V" };
        for (int i = 1; i <= 4; i++)
        {
            Player player = Add("Player" + i, typeof(Player)).GetComponent(typeof(Player)) as Player;
            string[] playerKeys = keys[i - 1].Split(' ');
            player.key1 = Enum.Parse<KeyCode>(playerKeys[0]);
            player.key2 = Enum.Parse<KeyCode>(playerKeys[1]);
            player.key3 = Enum.Parse<KeyCode>(playerKeys[2]);
            player.key4 = Enum.Parse<KeyCode>(playerKeys[3]);
            Add("Image" + i, typeof(UISprite));
        }
        foreach (string link in new[] { "LinkTopLeft", "LinkTopRight", "LinkBotLeft", "LinkBotRight", "LinkMidHor", "LinkMidVert" })
        {
            Add(link, typeof(UI2DSprite));
            Get<UI2DSprite>(link).alpha = 0;
        }
        MusicManager music = Add("MusicStreamer", typeof(AudioSource), typeof(MusicManager)).GetComponent(typeof(MusicManager)) as MusicManager;
        // Fifteen clips, named clip1 to clip15.
        music.MusicList = Enumerable.Range(1, 15).Select(i => new AudioClip("clip" + i)).ToList();
        Add("lbl_listen", typeof(UILabel));
        Add("Game", typeof(Game));
        Wire();
    }

    static void BuildScoreboard()
    {
        // One labelled object for each public field declared by Scoreboard, named after the field,
        // so that Wire can find it.
        foreach (FieldInfo field in typeof(Scoreboard).GetFields(ScriptFields))
        {
            Add(field.Name, typeof(UILabel));
        }
        Add("Scoreboard", typeof(Scoreboard));
        Wire();
    }
}
