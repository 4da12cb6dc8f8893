// The host's start and its typed commands (one a line): click PATH, type PATH TEXT (or a slider's
// number), drag PATH PATH, hover PATH, key NAME, scroll DELTA, minimize, frames N, dump [PATH], quit. A PATH name may end with [n],
// and writes a "/" of its own as "\/".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Turns one text command at a time into engine calls through EngineHost and synthetic UI
    /// events, writing errors and dumps to m_out; m_hover carries the hovered object from one hover
    /// command to the next.
    /// </summary>
    public class GameHost
    {
        /// <summary>
        /// Each frame advances time by a thirtieth of a second, so "frames 30" passes 1.0 in steps
        /// summed by EngineHost.Frame.
        /// </summary>
        public const float k_frameStep = 1.0f / 30.0f;

        /// <summary>
        /// Receives error messages and dumps; Start also hands the same writer to EngineHost.Log.
        /// </summary>
        private TextWriter m_out;
        /// <summary>
        /// The object the last hover entered, which gets the exit event at the next hover; null
        /// after a hover whose path was not found.
        /// </summary>
        private GameObject m_hover;

        public GameHost(TextWriter output)
        {
            m_out = output;
        }

        // Data folder, scenes and resources, then the boot scene (its objects wake at once)
        public void Start(string dataFolder)
        {
            EngineHost.Log = m_out;
            // A relative folder is resolved against the current directory now, so the engine gets
            // an absolute path.
            EngineHost.SetDataFolder(Path.GetFullPath(dataFolder));
            Scenes.Register();
            // Scenes are registered before the boot scene is loaded by its name.
            EngineHost.LoadScene(Scenes.k_boot);
        }

        public void Frames(int count)
        {
            // Stops early once a quit is requested; a count of zero or less runs no frame.
            for (int i = 0; i < count && !EngineHost.QuitRequested; ++i)
            {
                EngineHost.Frame(k_frameStep);
            }
        }

        // False once the program has ended (quit command, or the game quit)
        public bool Execute(string line)
        {
            line = line.Trim();
            // Blank lines and "#" lines run nothing but still report whether the program has
            // ended.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return !EngineHost.QuitRequested;
            }
            // Only the first space separates the command, so the argument keeps its spaces: "type
            // /Canvas/Name Ann Lee" gives command "type" and argument "/Canvas/Name Ann Lee".
            string[] parts = line.Split(new char[] { ' ' }, 2);
            string arg = (parts.Length > 1) ? parts[1].Trim() : string.Empty;
            // Command names are matched exactly, so "Click" is unknown; key names below are
            // matched without case.
            switch (parts[0])
            {
                case "click":
                    Click(arg);
                    break;
                case "type":
                    {
                        // The path ends at the first space and the rest, possibly empty, is the
                        // text: "/Canvas/Name Ann Lee" types "Ann Lee" into "/Canvas/Name".
                        int split = arg.IndexOf(' ');
                        Type(split < 0 ? arg : arg.Substring(0, split), split < 0 ? string.Empty : arg.Substring(split + 1));
                    }
                    break;
                case "drag":
                    {
                        // The first path is the longest start of the line that names an active object (names may hold spaces)
                        int split = arg.LastIndexOf(" /");
                        // For "/Canvas/Card A /Canvas/Slot 2" the last " /" is tried first; if
                        // "/Canvas/Card A" is not an active object, the search moves left to an
                        // earlier " /". Lookup prints nothing for the misses.
                        while (split > 0 && Lookup(arg.Substring(0, split)) == null)
                        {
                            split = arg.LastIndexOf(" /", split - 1);
                        }
                        // A split of 0 would leave an empty first path, and -1 means no start of
                        // the line named an object.
                        if (split > 0)
                        {
                            // split + 1 skips the separating space, keeping the target's leading
                            // "/".
                            Drag(arg.Substring(0, split), arg.Substring(split + 1).Trim());
                        }
                        else
                        {
                            m_out.WriteLine("drag needs two paths");
                        }
                    }
                    break;
                case "hover":
                    Hover(arg);
                    break;
                case "key":
                    {
                        KeyCode key;
                        // The true flag ignores case, so "key escape" gives KeyCode.Escape; one
                        // frame follows so the press is processed within this command.
                        if (Enum.TryParse(arg, true, out key))
                        {
                            EngineHost.PressKey(key);
                            Frames(1);
                        }
                        else
                        {
                            m_out.WriteLine("unknown key " + arg);
                        }
                    }
                    break;
                case "scroll":
                    {
                        float delta;
                        // The invariant culture makes "0.5" parse with a dot whatever the
                        // machine's locale.
                        if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out delta))
                        {
                            EngineHost.Scroll(delta);
                            Frames(1);
                        }
                        else
                        {
                            m_out.WriteLine("scroll needs a number");
                        }
                    }
                    break;
                case "minimize":
                    // Pausing and resuming at once stands for minimizing and restoring the window,
                    // with one frame after it.
                    EngineHost.ApplicationPause(true);
                    EngineHost.ApplicationPause(false);
                    Frames(1);
                    break;
                case "frames":
                    {
                        int n;
                        // A missing or non-numeric count runs a single frame.
                        Frames(int.TryParse(arg, out n) ? n : 1);
                    }
                    break;
                case "dump":
                    // Dump ends each line with its own "\n", so Write adds nothing.
                    m_out.Write(Dump(arg));
                    break;
                case "quit":
                    // The window closes: the program quits as by Application.Quit, which saves PlayerPrefs
                    Application.Quit();
                    // Returns at once, without the "Application quit" message the check below
                    // writes.
                    return false;
                default:
                    m_out.WriteLine("unknown command: " + parts[0]);
                    break;
            }
            // Any command, such as a click on a quit button, may have made the game quit; that
            // ends the loop here.
            if (EngineHost.QuitRequested)
            {
                m_out.WriteLine("Application quit");
                return false;
            }
            return true;
        }

        // PATH as GameObject.Find takes it; a name may end with [n]: the n-th (from 0) active object of
        // that name under its parent, for lists of objects of one name (instances of a prefab); a "/" in a
        // name is written "\/"
        public GameObject Find(string path)
        {
            GameObject go = Lookup(path);
            if (go == null)
            {
                m_out.WriteLine("no active object " + path);
            }
            return go;
        }

        private static GameObject Lookup(string path)
        {
            // Only paths with "[" or an escaped "/" take the hand-made walk; others go to
            // GameObject.Find. No message is printed, so drag parsing and Drag's wait can probe
            // freely.
            return (path.Contains("[") || path.Contains("\\/")) ? FindIndexed(path) : GameObject.Find(path);
        }

        // the path's names, split at each "/" that is not escaped
        private static string[] SplitPath(string path)
        {
            // The lookbehind skips a "/" preceded by a backslash: "/Menu/A\/B" splits into "",
            // "Menu" and "A\/B".
            return System.Text.RegularExpressions.Regex.Split(path, @"(?<!\\)/");
        }

        private static GameObject FindIndexed(string path)
        {
            // The leading "/" is trimmed so the first name is matched against EngineHost.Roots().
            string[] parts = SplitPath(path.TrimStart('/'));
            List<GameObject> level = EngineHost.Roots();
            for (int i = 0; i < parts.Length; ++i)
            {
                // The escape is undone only after splitting, so "A\/B" matches an object named
                // "A/B".
                string name = parts[i].Replace("\\/", "/");
                int index = -1;
                int open = name.LastIndexOf('[');
                // "Item[2]" gives name "Item" and index 2; open > 0 keeps a name that starts with
                // "[" whole, and index -1 stands for no index given.
                if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out index))
                {
                    name = name.Substring(0, open);
                }
                // Only objects active themselves (activeSelf) count, and an index counts among
                // these alone.
                List<GameObject> found = level.FindAll(go => go.activeSelf && go.name == name);
                if (index >= 0)
                {
                    // An index past the matches leaves the list empty, so the lookup returns null.
                    found = (index < found.Count) ? found.GetRange(index, 1) : new List<GameObject>();
                }
                // Ends at the last name, taking the first match, or as soon as a name matches
                // nothing.
                if (found.Count == 0 || i == parts.Length - 1)
                {
                    return (found.Count > 0) ? found[0] : null;
                }
                // Without an index, the next name is searched under every match, so a repeated
                // name reaches all of their children.
                level = new List<GameObject>();
                foreach (GameObject go in found)
                {
                    foreach (Transform child in go.transform)
                    {
                        level.Add(child.gameObject);
                    }
                }
            }
            return null;
        }

        public void Click(string path)
        {
            // Events go straight to this object's own handlers in down, up, click order; no
            // raycast, and parents' handlers are not called.
            GameObject go = Find(path);
            if (go == null)
            {
                return;
            }
            PointerEventData data = Pointer(go);
            foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>())
            {
                h.OnPointerDown(data);
            }
            foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>())
            {
                h.OnPointerUp(data);
            }
            foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>())
            {
                h.OnPointerClick(data);
            }
        }

        // The pointer leaves what it was over and enters PATH, as a mouse moved there
        public void Hover(string path)
        {
            GameObject go = Find(path);
            // The exit is sent even when the new path is not found, and m_hover then becomes null.
            if (m_hover != null)
            {
                PointerEventData exit = Pointer(m_hover);
                foreach (IPointerExitHandler h in m_hover.GetComponents<IPointerExitHandler>())
                {
                    h.OnPointerExit(exit);
                }
            }
            m_hover = go;
            if (go == null)
            {
                return;
            }
            PointerEventData data = Pointer(go);
            foreach (IPointerEnterHandler h in go.GetComponents<IPointerEnterHandler>())
            {
                h.OnPointerEnter(data);
            }
        }

        public void Type(string path, string text)
        {
            GameObject go = Find(path);
            InputField field = (go != null) ? go.GetComponent<InputField>() : null;
            Slider slider = (go != null) ? go.GetComponent<Slider>() : null;
            float value;
            // The number goes to a slider only when there is no InputField; "type /Canvas/Volume
            // 0.5" sets it to 0.5, while a non-number falls through to the "no input field"
            // message.
            if (field == null && slider != null && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                // A slider takes the typed number
                slider.value = value;
                return;
            }
            if (field == null)
            {
                m_out.WriteLine("no input field at " + path);
                return;
            }
            field.text = text;
            // After the text is set, onEndEdit runs with it, as when a user finishes editing.
            field.onEndEdit.Invoke(text);
        }

        // The target may show only once the drag has begun (an action banner): frames run until it is active
        public void Drag(string fromPath, string toPath)
        {
            GameObject from = Find(fromPath);
            if (from == null)
            {
                return;
            }
            // One event object serves begin, drag, drop and end, so handlers see the same data.
            PointerEventData data = Pointer(from);
            data.pointerDrag = from;
            foreach (IBeginDragHandler h in from.GetComponents<IBeginDragHandler>())
            {
                h.OnBeginDrag(data);
            }
            // Lookup rather than Find keeps the waiting frames silent; at most 30 frames, one
            // second at k_frameStep.
            GameObject to = Lookup(toPath);
            for (int i = 0; i < 30 && to == null; ++i)
            {
                Frames(1);
                to = Lookup(toPath);
            }
            if (to == null)
            {
                m_out.WriteLine("no active object " + toPath);
            }
            // Handlers of OnDrag see the target (or null) as pointerEnter.
            data.pointerEnter = to;
            foreach (IDragHandler h in from.GetComponents<IDragHandler>())
            {
                h.OnDrag(data);
            }
            if (to != null)
            {
                foreach (IDropHandler h in to.GetComponents<IDropHandler>())
                {
                    h.OnDrop(data);
                }
            }
            // The drag ends even without a target, so the source's end-drag handlers still run.
            foreach (IEndDragHandler h in from.GetComponents<IEndDragHandler>())
            {
                h.OnEndDrag(data);
            }
        }

        private static PointerEventData Pointer(GameObject go)
        {
            // The event belongs to the current EventSystem, with press and enter on the same
            // object and a single click.
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.pointerPress = go;
            data.pointerEnter = go;
            data.clickCount = 1;
            return data;
        }

        // Active objects (under PATH) with their texts, toggles and values, indented
        public string Dump(string path)
        {
            StringBuilder sb = new StringBuilder();
            // With no path every root is dumped, each first line carrying "/" before its name.
            if (string.IsNullOrEmpty(path))
            {
                foreach (GameObject root in EngineHost.Roots())
                {
                    DumpObject(root, "/", 0, sb);
                }
            }
            else
            {
                GameObject go = Find(path);
                if (go != null)
                {
                    string[] names = SplitPath(path.TrimEnd('/'));
                    // The parent prefix is the path without its last name: "/Canvas/List/Item[1]"
                    // gives "/Canvas/List/", and the first line shows "/Canvas/List/Item" because
                    // the object's own name is printed.
                    DumpObject(go, path.Substring(0, path.TrimEnd('/').Length - names[names.Length - 1].Length), 0, sb);
                }
            }
            return sb.ToString();
        }

        private static void DumpObject(GameObject go, string parentPath, int depth, StringBuilder sb)
        {
            // An inactive object is skipped with its whole subtree.
            if (!go.activeSelf)
            {
                return;
            }
            // Two spaces per depth; only depth 0 prints parentPath, so children pass null.
            sb.Append(' ', depth * 2).Append(depth == 0 ? parentPath + go.name : go.name);
            Text text = go.GetComponent<Text>();
            // A disabled Text component is left out, as is a disabled TMP_Text below.
            if (text != null && text.enabled)
            {
                sb.Append(" \"").Append(text.text).Append('"');
            }
            TMPro.TMP_Text tmpText = go.GetComponent<TMPro.TMP_Text>();
            if (tmpText != null && tmpText.enabled)
            {
                sb.Append(" \"").Append(tmpText.text).Append('"');
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                sb.Append(toggle.isOn ? " [x]" : " [ ]");
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                sb.Append(" =").Append(slider.value.ToString(CultureInfo.InvariantCulture));
            }
            InputField input = go.GetComponent<InputField>();
            if (input != null)
            {
                sb.Append(" <").Append(input.text).Append('>');
            }
            Camera camera = go.GetComponent<Camera>();
            if (camera != null && camera.orthographic)
            {
                // "0.##" drops trailing zeros: 5 prints as "5" and 5.5 as "5.5".
                sb.Append(" size=").Append(camera.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture));
            }
            Selectable selectable = go.GetComponent<Selectable>();
            if (selectable != null && !selectable.interactable)
            {
                // Marked only when a Selectable exists and is not interactable.
                sb.Append(" (disabled)");
            }
            // A bare "\n" keeps the dump the same on every platform.
            sb.Append('\n');
            foreach (Transform child in go.transform)
            {
                DumpObject(child.gameObject, null, depth + 1, sb);
            }
        }
    }
}
