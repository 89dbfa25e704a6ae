// The console of the start: one command a line (screen, tap, swipe, gui, wait, quit). Mistakes are reported, not thrown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.LorriTra.Core.Scripts.Router.View;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace FootballClub.Host
{
    /// <summary>
    /// Turns one text command into input on the running game, running engine frames between the
    /// input steps so the game reacts to each one. Name lookups work on the open MainView screens
    /// and on the debug GUI as drawn in the last frame.
    /// </summary>
    public sealed class GameConsole
    {
        private readonly GameBoot m_Game;

        public GameConsole(GameBoot game)
        {
            m_Game = game;
        }

        /// <summary>
        /// Set only by the quit command; Program's loop stops once it is true.
        /// </summary>
        public bool QuitRequested { get; private set; }

        public const string Help = "commands: screen | tap NAME | swipe NAME | gui LABEL | type FIELD TEXT | wait SECONDS | quit   (NAME is an object's name or its shown text; Parent/Child and NAME#2 pick among several, as LABEL#2 does)";

        /// <summary>Runs one command line and returns what it prints.</summary>
        public string Execute(string line)
        {
            // A null line counts as empty, and a line starting with '#' is a comment in a command
            // script; both print nothing.
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return "";
            int space = line.IndexOf(' ');
            // The command word is matched case-insensitively, but the argument keeps its case
            // because names are compared exactly; "TAP  Play#2" gives command "tap" and argument
            // "Play#2".
            string command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "screen": return Screen();
                case "tap": return Tap(argument);
                case "swipe": return Swipe(argument);
                case "gui": return Gui(argument);
                case "type": return Type(argument);
                case "wait": return Wait(argument);
                case "quit":
                    QuitRequested = true;
                    m_Game.Quit();
                    return "bye";
                case "help": return Help;
                default: return "unknown command '" + command + "'; " + Help;
            }
        }

        private string Wait(string argument)
        {
            // Parsed with the invariant culture, so the decimal mark is '.' (wait 2.5). Negative
            // or unreadable values are refused, and 0 is accepted.
            if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                return "wait needs a number of seconds, e.g. wait 2";
            m_Game.Wait(seconds);
            return "";
        }

        private string Tap(string name)
        {
            GameObject target = FindTarget(name, out string error);
            if (target == null) return error;
            // The press and the release each get their own frame, so the game sees the touch go
            // down and come up on separate frames.
            Pointer.Press(target);
            Engine.RunFrame();
            Pointer.Release(target);
            Engine.RunFrame();
            // A touch reaches a pointer handler through the EventSystem, or a 2D collider under the finger that the game tests.
            bool underCollider = UnityEngine.Object.FindObjectsOfType<Collider2D>().Any(c => c.isActiveAndEnabled && c.OverlapPoint(target.transform.position));
            // The tap counts if Pointer reports the press was taken or an active 2D collider
            // covers the target's position; otherwise the reply adds a note when there is no
            // current EventSystem.
            if (!Pointer.LastPressTaken && !underCollider)
                return "nothing takes a tap on '" + name + "'" + (EventSystem.current == null ? " (the EventSystem is disabled)" : "");
            return "tapped " + name;
        }

        private string Swipe(string name)
        {
            GameObject target = FindTarget(name, out string error);
            if (target == null) return error;
            // The drag starts on the target's parent, or on the target itself at the root, and
            // ends on the target: "swipe Slot" under "Grid" presses on Grid, moves onto Slot and
            // releases there, one frame for each step.
            GameObject start = target.transform.parent != null ? target.transform.parent.gameObject : target;
            Pointer.Press(start);
            Engine.RunFrame();
            Pointer.MoveTo(target);
            Engine.RunFrame();
            Pointer.Release(target);
            Engine.RunFrame();
            return "swiped onto " + name;
        }

        private string Gui(string argument)
        {
            // With buttons Add, Remove, Add, "gui Add#2" matches indexes 0 and 2 and picks index
            // 2.
            string label = SplitPick(argument, out int pick);
            // Labels are compared as shown, so a two-line label is typed with a space where its
            // line break was.
            List<int> matches = Enumerable.Range(0, GUI.LastFrameButtons.Count).Where(i => Shown(GUI.LastFrameButtons[i]) == label).ToList();
            if (matches.Count == 0) return "no GUI button '" + label + "' on screen";
            if (pick > matches.Count) return "only " + matches.Count + " GUI button(s) '" + label + "'";
            int button = matches[pick - 1];
            // LastFrameButtonsEnabled runs parallel to LastFrameButtons, so the same index gives
            // the button's state.
            if (!GUI.LastFrameButtonsEnabled[button]) return "GUI button '" + argument + "' is disabled";
            GUI.QueuePress(button);
            Engine.RunFrame();
            // The next frame draws what the press changed.
            Engine.RunFrame();
            // When LastPressDone is false, the queued press did not land on that button.
            return GUI.LastPressDone ? "pressed " + argument : "GUI button '" + argument + "' was not pressed: the GUI changed";
        }

        /// <summary>A debug GUI label as the screen shows it: on one line, without surrounding whitespace.</summary>
        private static string Shown(string label) => label.Replace("\n", " ").Trim();

        /// <summary>Splits NAME#N into NAME and N (1 when there is no #N).</summary>
        private static string SplitPick(string name, out int pick)
        {
            pick = 1;
            int hash = name.LastIndexOf('#');
            // Only a trailing integer after a '#' that is not the first character splits: "Play#2"
            // gives Play and 2, "Score#x" and "#3" stay whole.
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n)) { pick = n; name = name.Substring(0, hash); }
            return name;
        }

        private static string Type(string argument)
        {
            int space = argument.IndexOf(' ');
            // Fields are numbered from 1, as Screen lists them. The text is everything after the
            // first space, inner spaces kept.
            if (space < 0 || !int.TryParse(argument.Substring(0, space), out int field) || field < 1 || field > GUI.LastFrameTextFields.Count)
                return "type needs a debug GUI text field's number (1 to " + GUI.LastFrameTextFields.Count + ") and a text, e.g. type 1 1000";
            GUI.QueueText(field, argument.Substring(space + 1));
            Engine.RunFrame();
            return "typed into field " + field;
        }

        /// <summary>Active objects with that name on the open screens, the top screen's first.</summary>
        private static GameObject FindTarget(string name, out string error)
        {
            // Exact names and path suffixes are tried first, and shown texts only when none match;
            // the #N pick applies to whichever list matched.
            error = null;
            name = SplitPick(name, out int pick);
            if (name.Length == 0) { error = "tap/swipe needs the name of an object on the screen"; return null; }

            // Objects are gathered screen by screen in OpenViews order, parent before children, so
            // #1 is the first match on the topmost screen.
            List<GameObject> objects = OpenViews().SelectMany(v => Walk(v.transform)).Select(t => t.gameObject).ToList();
            List<GameObject> matches = objects
                .Where(go => go.name == name || (name.Contains("/") && Path(go.transform).EndsWith("/" + name)))
                .ToList();
            if (matches.Count == 0)
                matches = objects.Where(go => TextOf(go) == name).ToList();
            if (matches.Count == 0) { error = "nothing named '" + name + "' on the screen"; return null; }
            if (pick > matches.Count) { error = "only " + matches.Count + " object(s) named '" + name + "'"; return null; }
            GameObject target = matches[pick - 1];
            MainView view = target.GetComponentInParent<MainView>();
            if (view != null && !view.Interactive) { error = "'" + name + "' is behind another screen"; return null; }
            if (!Pointer.IsReachable(target)) { error = "'" + name + "' does not take touches"; return null; }
            return target;
        }

        /// <summary>The open views, top first (by sorting layer, then order, then the later in the hierarchy).</summary>
        private static IEnumerable<MainView> OpenViews() =>
            UnityEngine.Object.FindObjectsOfType<MainView>()
                .Where(v => v.gameObject.activeInHierarchy)
                .OrderByDescending(v => LayerOf(v))
                .ThenByDescending(v => v.SortingOrderStart)
                .ThenByDescending(v => v.transform.GetSiblingIndex());

        /// <summary>
        /// A numeric sorting layer ranks by its value; a layer that does not parse as a number
        /// ranks as -1, below layer 0.
        /// </summary>
        private static int LayerOf(MainView view) => int.TryParse(view.SortingLayer, out int layer) ? layer : -1;

        private static IEnumerable<Transform> Walk(Transform root)
        {
            // An inactive object hides its whole subtree; each object is yielded before its
            // children.
            if (!root.gameObject.activeInHierarchy) yield break;
            yield return root;
            for (int i = 0; i < root.childCount; i++)
                foreach (Transform t in Walk(root.GetChild(i)))
                    yield return t;
        }

        /// <summary>
        /// TextMeshPro text is read first, then uGUI Text, and null when the object has neither.
        /// </summary>
        private static string TextOf(GameObject go) => go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;

        /// <summary>
        /// The path starts at the scene root with a leading '/', as /Canvas/Footer/Play.
        /// </summary>
        private static string Path(Transform t) => t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name;

        /// <summary>
        /// Lists each open screen top first with its sub views, texts, animator flags, toggles and
        /// buttons, then the debug GUI buttons and text fields from the last frame.
        /// </summary>
        public static string Screen()
        {
            StringBuilder text = new StringBuilder();
            foreach (MainView view in OpenViews())
            {
                text.Append("== ").Append(view.AssetID ?? view.GetType().Name).Append(" (").Append(view.GetType().Name).Append(")")
                    .AppendLine(view.Interactive ? "" : " [behind]");
                foreach (Transform t in Walk(view.transform))
                {
                    GameObject go = t.gameObject;
                    // The screen's own root and objects that are MainViews themselves are left
                    // out.
                    if (t != view.transform && go.GetComponent<MainView>() == null
                        && go.GetComponent<Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour.SubView>() is Component sub)
                        text.Append(" -- ").Append(go.name).Append(" (").Append(sub.GetType().Name).AppendLine(")");
                    string label = TextOf(go);
                    if (!string.IsNullOrWhiteSpace(label))
                        text.Append("  text   ").Append(go.name).Append(": ").AppendLine(label.Replace("\n", " | "));
                    Animator animator = go.GetComponent<Animator>();
                    // Lists the parameter names for which GetBool returns true, and nothing when
                    // none do.
                    if (animator != null && animator.parameters.Any(p => animator.GetBool(p.name)))
                        text.Append("  state  ").Append(go.name).Append(": ")
                            .AppendLine(string.Join(", ", animator.parameters.Where(p => animator.GetBool(p.name)).Select(p => p.name)));
                    Toggle toggle = go.GetComponent<Toggle>();
                    // An object with a Toggle is listed as a toggle and never also as a button.
                    if (toggle != null)
                        text.Append("  toggle ").Append(go.name).AppendLine(toggle.isOn ? " [on]" : " [off]");
                    else if (go.GetComponent<Button>() is Button button)
                        text.Append("  button ").Append(go.name).AppendLine(button.IsInteractable() ? "" : " (disabled)");
                }
            }
            if (GUI.LastFrameButtons.Count > 0)
                text.Append("== debug GUI: ").AppendLine(string.Join(" | ", GUI.LastFrameButtons.Select((l, i) => Shown(l) + (GUI.LastFrameButtonsEnabled[i] ? "" : " (disabled)"))));
            if (GUI.LastFrameTextFields.Count > 0)
                text.Append("== debug GUI fields: ").AppendLine(string.Join(" | ", GUI.LastFrameTextFields.Select((t, i) => (i + 1) + ": " + t)));
            // The final line break is trimmed.
            return text.Length == 0 ? "(nothing on screen)" : text.ToString().TrimEnd();
        }
    }
}
