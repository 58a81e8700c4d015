// One run of the game as a device runs it: the commands a user's touches stand for, and a
// report of what each command changed (the active scene and the texts of active objects).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// One run of the game: each command is followed by game time so its effects can finish, and
    /// the reply lists what changed on screen compared with just before the command.
    /// </summary>
    public sealed class Session
    {
        /// <summary>Game seconds run after each command, for its requests and coroutines to finish.</summary>
        public float settleSeconds = 1f;

        public Session(string serverUrl, string dataPath)
        {
            // A slash is added only when missing, so a server url with or without a trailing slash
            // ends in exactly one.
            Request.server = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
            Application.persistentDataPath = dataPath;
        }

        /// <summary>Loads the first scene and runs frames; returns what it shows.</summary>
        public string Boot()
        {
            PlayerLoop.Reset();
            Skeletons.Register();
            return Execute("load Splash");
        }

        public string Execute(string line)
        {
            // Taken before the command runs, so the report covers the command and its settle time
            // together.
            var before = Snapshot();
            // At most two parts: the command word and everything after it, which may itself hold
            // spaces.
            string[] parts = line.Split(new[] { ' ' }, 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            string note = null;
            float seconds = settleSeconds;
            switch (parts[0])
            {
                case "load": SceneManager.LoadScene(rest); break;
                case "call": note = Call(rest); break;
                case "set": note = Set(rest); break;
                case "click": note = Click(rest); break;
                // The text is the answer the next device dialog gets; "cancel" leaves it null
                // instead.
                case "answer": DeviceDialog.NextAnswer = rest == "cancel" ? null : rest; break;
                case "push": note = Push(rest); break;
                case "drag": note = Drag(rest); break;
                case "back":
                    // Escape is down and held for exactly one frame and then released, so code
                    // that polls the key sees a single press.
                    Input.keysDown.Add(KeyCode.Escape);
                    Input.keysHeld.Add(KeyCode.Escape);
                    PlayerLoop.RunFrame();
                    Input.keysDown.Remove(KeyCode.Escape);
                    Input.keysHeld.Remove(KeyCode.Escape);
                    break;
                case "network":
                    Application.internetReachability = rest == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                // Parsed with the invariant culture, so "0.5" means half a second whatever the
                // device's locale is.
                case "wait": seconds = float.Parse(rest, CultureInfo.InvariantCulture); break;
                // Returns at once: no frames run and no changes are reported.
                case "show": return Show();
                default: return "unknown command: " + parts[0] + "\n";
            }
            // Every command but show and unknown ones gets frames run after it, including answer
            // and network, whose effects only appear once the game reacts.
            PlayerLoop.RunSeconds(seconds);
            return (note != null ? note + "\n" : "") + Changes(before, Snapshot());
        }

        // -------- commands

        static GameObject FindObject(string path)
        {
            // The exact path is tried first. The fallback matches a path's tail at a name
            // boundary: "Row0/Sticker0" finds ".../Rows/Row0/Sticker0", but "ow0/Sticker0" finds
            // nothing. Among several matches, the first one Unity returns wins.
            var go = GameObject.Find(path);
            if (go != null) return go;
            // A path below an active object, as the scene names it.
            return UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.gameObject.activeInHierarchy && PathOf(t).EndsWith("/" + path))
                .Select(t => t.gameObject).FirstOrDefault();
        }

        /// <summary>call OBJECT Component.Method [argument]: as a button's OnClick would.</summary>
        string Call(string rest)
        {
            // Three parts at most, so the argument may hold spaces.
            var words = rest.Split(new[] { ' ' }, 3);
            if (words.Length < 2) return "usage: call OBJECT Component.Method [argument]";
            var go = FindObject(words[0]);
            if (go == null) return "no active object " + words[0];
            int dot = words[1].LastIndexOf('.');
            string typeName = words[1].Substring(0, dot), methodName = words[1].Substring(dot + 1);
            // Components are matched by their short type name, and the first match on the object
            // wins.
            var component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName);
            if (component == null) return "no " + typeName + " on " + words[0];
            string arg = words.Length > 2 ? words[2] : null;
            // Only methods with no parameters fit when there is no argument, and only methods with
            // one parameter fit when there is one.
            var methods = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1)).ToArray();
            // Of overloads, the one the argument fits (an OnClick names its target's component).
            var method = methods.FirstOrDefault(m => arg == null || Fits(arg, m.GetParameters()[0].ParameterType)) ?? methods.FirstOrDefault();
            if (method == null) return "no public " + methodName + "(" + (arg == null ? "" : "arg") + ") on " + typeName;
            object[] args;
            // A failed conversion is reported as the command's note, not thrown.
            try { args = arg == null ? new object[0] : new[] { Convert(arg, method.GetParameters()[0].ParameterType) }; }
            catch (Exception e) { return e.Message; }
            // A static method runs with no target. An exception inside the method arrives wrapped,
            // so the inner one is the one reported.
            try { method.Invoke(method.IsStatic ? null : component, args); }
            catch (TargetInvocationException e) { return "exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message; }
            return null;
        }

        /// <summary>
        /// A component parameter fits only when the named object carries that component, since
        /// GetComponent gives null otherwise.
        /// </summary>
        static bool Fits(string arg, Type type)
        {
            try { return Convert(arg, type) != null; }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Primitive types are tried first. Any other type treats the argument as an object path: a
        /// GameObject parameter gets the object itself, and other types get the object's component
        /// of that type.
        /// </summary>
        static object Convert(string arg, Type type)
        {
            if (type == typeof(string)) return arg;
            if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return bool.Parse(arg);
            var go = FindObject(arg);
            if (go == null) throw new ArgumentException("no active object " + arg);
            return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
        }

        /// <summary>click OBJECT: a tap on a button, running the listeners the code gave it. The
        /// finger touches the screen there for a tenth of a second, and the click comes as it lifts.</summary>
        static string Click(string name)
        {
            var go = FindObject(name);
            var button = go == null ? null : go.GetComponent<Button>();
            if (button == null) return "no active button " + name;
            // The finger is down over the button for 0.1 s of frames before the click, so code
            // polling Input.touches sees it, and it is lifted after the click.
            Input.touches.Add(new Touch { position = go.transform.position });
            PlayerLoop.RunSeconds(0.1f);
            button.OnPointerClick(new PointerEventData(EventSystem.current));
            // All touches are cleared, not only the one added here.
            Input.touches.Clear();
            return null;
        }

        /// <summary>set OBJECT VALUE: an input's text, a dropdown's or slider's value, a toggle.</summary>
        string Set(string rest)
        {
            // Two parts, so text typed into an input may hold spaces.
            var words = rest.Split(new[] { ' ' }, 2);
            var go = FindObject(words[0]);
            if (go == null) return "no active object " + words[0];
            string value = words.Length > 1 ? words[1] : "";
            // Checked in this order, and the first control found takes the value.
            var input = go.GetComponent<InputField>();
            if (input != null) { input.TypeText(value); return null; }
            var drop = go.GetComponent<Dropdown>();
            if (drop != null) { drop.value = int.Parse(value); return null; }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) { toggle.isOn = bool.Parse(value); return null; }
            var slider = go.GetComponent<Slider>();
            if (slider != null) { slider.value = float.Parse(value, CultureInfo.InvariantCulture); return null; }
            return "nothing to set on " + words[0];
        }

        /// <summary>drag FROM TO: a finger pressed on FROM and held still, moved onto TO and lifted.
        /// As Unity's EventSystem does, the drag (begin, drag, end) goes to the first object from
        /// FROM up its parents that handles it.</summary>
        static string Drag(string rest)
        {
            // Only the first two words are used.
            var words = rest.Split(' ');
            var from = FindObject(words[0]);
            var to = words.Length > 1 ? FindObject(words[1]) : null;
            if (from == null || to == null) return "usage: drag FROM TO (active objects)";
            // With no handler from FROM up, the target is null. The input is still simulated, but
            // no drag events are sent.
            var target = DragTarget(from);
            var data = new PointerEventData(EventSystem.current) { position = from.transform.position };
            Input.mousePosition = from.transform.position;
            Input.touches.Add(new Touch { position = data.position });
            // The button is down for one frame, then held for 0.5 s, longer than the paste bar's
            // dragHoldTime of 0.3 s, before the drag begins.
            Input.mouseButtonsDown.Add(0);
            Input.mouseButtonsHeld.Add(0);
            PlayerLoop.RunFrame();
            Input.mouseButtonsDown.Remove(0);
            PlayerLoop.RunSeconds(0.5f);
            foreach (var h in Handlers<IBeginDragHandler>(target)) h.OnBeginDrag(data);
            // The whole move is one step: from (0,0) to (120,-50) gives a delta of (120,-50).
            data.delta = (Vector2)to.transform.position - data.position;
            data.position = to.transform.position;
            Input.mousePosition = to.transform.position;
            // This replaces the touch added at the press, so there is still one finger.
            Input.touches[0] = new Touch { position = data.position };
            foreach (var h in Handlers<IDragHandler>(target)) h.OnDrag(data);
            PlayerLoop.RunFrame();
            // The touch is lifted before OnEndDrag, and the button-up state lasts one frame after
            // it.
            Input.mouseButtonsHeld.Remove(0);
            Input.mouseButtonsUp.Add(0);
            Input.touches.Clear();
            foreach (var h in Handlers<IEndDragHandler>(target)) h.OnEndDrag(data);
            PlayerLoop.RunFrame();
            Input.mouseButtonsUp.Remove(0);
            return null;
        }

        /// <summary>The object that takes a drag pressed on go: the first one up from it with an
        /// enabled drag handler.</summary>
        static GameObject DragTarget(GameObject go)
        {
            // The pressed object is checked first, then each parent up to the root.
            for (var t = go.transform; t != null; t = t.parent)
                if (Handlers<IDragHandler>(t.gameObject).Length > 0) return t.gameObject;
            return null;
        }

        /// <summary>The components of go that take the event: active and enabled.</summary>
        static T[] Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            if (go == null) return new T[0];
            // Components that are not Behaviours have no enabled flag and always count.
            return go.GetComponents<Component>().OfType<T>()
                .Where(c => !(c is Behaviour) || ((Behaviour)(object)c).isActiveAndEnabled).ToArray();
        }

        /// <summary>push TITLE | BODY | key=value;key=value</summary>
        static string Push(string rest)
        {
            // The title is required and the body defaults to empty. Pairs without "=" are skipped.
            // A key ends at the first "=", so a value may contain "=", and a repeated key keeps
            // its last value. Values stay strings.
            var fields = rest.Split('|').Select(f => f.Trim()).ToArray();
            var data = new Dictionary<string, object>();
            if (fields.Length > 2)
                foreach (var pair in fields[2].Split(';').Where(p => p.Contains("=")))
                    data[pair.Substring(0, pair.IndexOf('=')).Trim()] = pair.Substring(pair.IndexOf('=') + 1).Trim();
            OneSignal.DeliverPush(fields[0], fields.Length > 1 ? fields[1] : "", data);
            return null;
        }

        // -------- what the screen shows

        public static string PathOf(Transform t)
        {
            var names = new List<string>();
            // Built from the root down, e.g. "Canvas/Panel/Text".
            for (; t != null; t = t.parent) names.Insert(0, t.gameObject.name);
            return string.Join("/", names);
        }

        /// <summary>The texts of active objects, by their path.</summary>
        public static Dictionary<string, string> Texts()
        {
            var texts = new Dictionary<string, string>();
            // FindObjectsOfType returns active objects only. A repeated path gets a quote added
            // each time: "Canvas/Text", "Canvas/Text'", "Canvas/Text''", in the order Unity
            // returns them.
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                string key = PathOf(text.transform);
                while (texts.ContainsKey(key)) key += "'";
                // A null text is stored as empty, so no value here is ever null.
                texts[key] = text.text ?? "";
            }
            return texts;
        }

        sealed class State
        {
            public string scene;
            public Dictionary<string, string> texts;
        }

        static State Snapshot()
        {
            return new State { scene = SceneManager.GetActiveScene().name, texts = Texts() };
        }

        static string Changes(State a, State b)
        {
            var sb = new StringBuilder();
            if (a.scene != b.scene) sb.Append("scene ").Append(a.scene).Append(" -> ").Append(b.scene).Append('\n');
            foreach (var t in b.texts)
            {
                string old;
                if (a.texts.TryGetValue(t.Key, out old) && old == t.Value) continue;
                // A text that appears empty is not reported, but a text that changes to empty is.
                if (t.Value.Length == 0 && old == null) continue;
                sb.Append("  ").Append(t.Key).Append(": \"").Append(t.Value).Append("\"\n");
            }
            // Vanished texts are listed only when the scene stayed the same, and only if they had
            // text, so a scene change does not list the whole old scene.
            foreach (var t in a.texts)
                if (!b.texts.ContainsKey(t.Key) && t.Value.Length > 0 && a.scene == b.scene)
                    sb.Append("  gone ").Append(t.Key).Append('\n');
            return sb.ToString();
        }

        public static string Show()
        {
            var sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
            // Empty texts are left out.
            foreach (var t in Texts().Where(t => t.Value.Length > 0))
                sb.Append("  ").Append(t.Key).Append(": \"").Append(t.Value).Append("\"\n");
            return sb.ToString();
        }
    }
}
