/*
 * Turns text commands into play for the game. Options.Parse reads the command-line flags. The
 * constructor resets Host and points it and CloudHost at the data and cloud folders, starts a
 * local GameServer when no --server is given, and registers with Scenes. Start then loads the
 * first scene. Command splits each line into words, sets touches, taps, sliders, animator states
 * and delivered messages, and steps Host so the game reacts before the next line. Print reads the
 * live UI, player and saved-prefs objects into a report, and Dispose resets Host and stops the
 * server it started.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CloudOnce;
using Firebase.DynamicLinks;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.UI;

// Does Unity's part for the game's scripts: settings, the scenes' builders, the first scene, frames and
// the player's input, driven by one command a line. The tests use it the same way.
public sealed class GameHost : IDisposable
{
    /// <summary>
    /// Data and Cloud default to absolute paths of folders under the current directory; a null
    /// Server means a local one is started.
    /// </summary>
    public sealed class Options
    {
        public string Data = Path.GetFullPath("game-data");
        public string Cloud = Path.GetFullPath("game-cloud");
        public string Player;
        public bool Offline;
        public string Server;
        public string Scene = "Boot";
        public string Script;

        public static Options Parse(string[] args)
        {
            var o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                // Reading a flag's value through next() also advances i, so the loop skips it:
                // "--scene Menu --offline" sets Scene to Menu, then Offline.
                string next() => args[++i];
                switch (args[i])
                {
                    case "--data": o.Data = Path.GetFullPath(next()); break;
                    case "--cloud": o.Cloud = Path.GetFullPath(next()); break;
                    case "--player": o.Player = next(); break;
                    case "--offline": o.Offline = true; break;
                    case "--server": o.Server = next(); break;
                    case "--scene": o.Scene = next(); break;
                    case "--script": o.Script = next(); break;
                    // Any unrecognised flag stops parsing with an ArgumentException.
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return o;
        }
    }

    public readonly Options Settings;
    public readonly GameServer.GameServer Server;
    public readonly string ServerUrl;
    /// <summary>
    /// Last state the state command played on each animator, keyed by object name; a later command
    /// on the same name replaces the entry, and Print lists them all.
    /// </summary>
    public readonly Dictionary<string, string> AnimatorStates = new Dictionary<string, string>();

    public GameHost(Options options)
    {
        Settings = options;
        // Host is reset before its paths and flags are set, so nothing is left from an earlier
        // GameHost.
        Host.Reset();
        Host.DataPath = options.Data;
        Host.Offline = options.Offline;
        CloudHost.Folder = options.Cloud;
        CloudHost.PlayerId = options.Player;
        // A server is started, and owned here, only when none was named; with --server this stays
        // null and Dispose skips it.
        if (options.Server == null) Server = GameServer.GameServer.Start();
        // A trailing slash is dropped so Boot's appended paths such as /api/ don't produce a
        // double slash.
        ServerUrl = (options.Server ?? Server.Url).TrimEnd('/');
        // Comes after ServerUrl is set, since Boot builds its server addresses from
        // host.ServerUrl.
        Scenes.Register(this);
    }

    public void Start() { Host.LoadNow(Settings.Scene); }

    public void Dispose()
    {
        Host.Reset();
        Server?.Dispose();
    }

    // Runs one command; false once the game has quit.
    public bool Command(string line)
    {
        // At most three words, the third keeping the rest of the line: "state Player Run fast"
        // gives Player and "Run fast". Blank lines and lines starting with # do nothing.
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return !Host.Quit;
        // Invariant culture, so "0.5" parses the same on every locale; a missing word throws
        // IndexOutOfRangeException.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        try
        {
            switch (w[0])
            {
                case "wait": Host.Run(F(1)); break;
                case "touch": Input.SetTouch(new Vector2(F(1), F(2))); Host.Step(); break;
                case "lift": Input.SetTouch(null); Host.Step(); break;
                case "tap": Tap(w[1]); break;
                case "slide": Find<Slider>(w[1]).value = F(2); Host.Step(); break;
                case "swipe": Swipe(w[1], F(2)); break;
                // Always Escape; any words after key are ignored.
                case "key": Input.PressKey(KeyCode.Escape); Host.Step(); break;
                case "state": Find<Animator>(w[1]).Play(w[2]); AnimatorStates[w[1]] = w[2]; break;
                // Substring(5) drops "push " and keeps the rest of the line as the message; a bare
                // "push" throws ArgumentOutOfRangeException, which the handler below catches as an
                // ArgumentException.
                case "push": FirebaseMessaging.Deliver(new Dictionary<string, string> { { "message", line.Trim().Substring(5) } }); Host.Step(2); break;
                case "link": DynamicLinks.Deliver(w[1]); Host.Step(2); break;
                // The touch is lifted first so no finger stays down across the pause.
                case "pause": Input.SetTouch(null); Host.SendToAll("OnApplicationPause", true); Host.Step(); break;
                case "resume": Host.SendToAll("OnApplicationPause", false); Host.Step(); break;
                case "print": Console.WriteLine(Print()); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // A mistyped command says why and the run goes on.
            Console.WriteLine(w[0] + ": " + (e is IndexOutOfRangeException ? "missing argument" : e.Message));
        }
        return !Host.Quit;
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so a hidden one fails the same way as a missing
    /// one, and Command prints the message.
    /// </summary>
    static T Find<T>(string name) where T : Component
    {
        T found = GameObject.Find(name)?.GetComponent<T>();
        if (found == null) throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
        return found;
    }

    // Clicks a button as the event system would, inside a frame; a missing, hidden or locked one says so.
    public bool Tap(string name)
    {
        Button button = GameObject.Find(name)?.GetComponent<Button>();
        if (button == null || !button.interactable)
        {
            Console.WriteLine("tap: " + name + (button == null ? " is not an active button" : " is not interactable"));
            // Returns false without stepping, so the frame count doesn't move on a failed tap.
            return false;
        }
        // Queued before Step, so that one step runs the click.
        Host.Later(() => button.Click());
        Host.Step();
        return true;
    }

    // A finger drags across a scroll list: down on it, moved dx pixels over a few frames, lifted.
    public void Swipe(string name, float dx)
    {
        Transform list = Find<Transform>(name);
        // The finger goes down at the list's screen position as seen by the main camera.
        Vector2 at = Camera.main.WorldToScreenPoint(list.position);
        Input.SetTouch(at);
        Host.Step();
        // The list's own ScrollRect or the first one below it; with none, only the touch moves.
        ScrollRect rect = list.GetComponent<ScrollRect>() ?? list.gameObject.GetComponentsInChildren<ScrollRect>().FirstOrDefault();
        // Five equal moves: with dx = -300 the finger sits at -60, -120, -180, -240 and -300
        // pixels from the start, and each step drags by -60.
        for (int i = 1; i <= 5; i++)
        {
            rect?.Drag(dx / 5);
            Input.SetTouch(at + new Vector2(dx * i / 5, 0));
            Host.Step();
        }
        Input.SetTouch(null);
        Host.Run(1f);
    }

    public string Print()
    {
        // One line per part found; a scene without the UI, player or prefs controller simply
        // leaves those lines out.
        var s = new List<string> { "scenes: " + string.Join(", ", Host.LoadedScenes) };
        var ui = UnityEngine.Object.FindObjectOfType<UIControllerUpgraded>();
        var player = UnityEngine.Object.FindObjectOfType<PlayerControllerUpgraded>();
        var prefs = UnityEngine.Object.FindObjectOfType<PlayerPrefsController>();
        if (ui != null)
            s.Add($"gems: {ui.gems}  tutorial: {ui.tutorialInt}  level: {ui.currentLevelValue}  rushing: {ui.isRushing}  paused: {ui.isPaused}");
        if (player != null)
            s.Add($"lives: {player.playerLife}  pencil: {player.currentPlayer}  player: ({player.transform.position.x:0.##}, {player.transform.position.y:0.##})");
        if (prefs != null)
            s.Add($"saved: gems {prefs.GetAssignmentsFromPrefs()}, checkpoint {prefs.GetCheckpointsFromPrefs()}, progress {prefs.GetLocalProgressIntFromPrefs()}, tutorial {prefs.GettutorialIntFromPrefs()}, " +
                $"pencil {prefs.GetplayerSelectionImageIntFromPrefs()}, mute {prefs.GetmuteSettingsFromPrefs()}, deaths {prefs.GetLifetimeDeathsFromPrefs()}, streak {prefs.GetStreakIntFromPrefs()}, " +
                $"rated {prefs.GetHasRatedFromPrefs()}, doublement {prefs.GetDoubleMentFromPrefs()}, longlaster {prefs.GetLongLasterFromPrefs()}, healthtwinner {prefs.GetHealthTwinnerFromPrefs()}");
        if (AnimatorStates.Count > 0) s.Add("animators: " + string.Join(", ", AnimatorStates.Select(p => p.Key + "=" + p.Value)));
        return string.Join(Environment.NewLine, s);
    }
}
