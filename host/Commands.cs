// The player's input, one command a line, as mouse and keyboard: click PATH, type PATH TEXT (\n enter, \b backspace), drag PATH X Y [X Y ...]
// (through the points in turn), drop PATH TARGETPATH, swipe PATH PATH..., key KEYCODE, mouse X Y, wait SECONDS, show [PATH], quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Commands
    {
        private const float AfterCommand = 0.1f;

        public static int Run(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                output.WriteLine("> " + line);
                if (line == "quit") break;
                try
                {
                    Execute(line, output);
                }
                catch (Exception e)
                {
                    output.WriteLine("! " + e.Message);
                }
            }
            Application.Quit();
            return 0;
        }

        public static void Execute(string line, TextWriter output)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var arg = parts.Length > 1 ? parts[1] : null;
            // Input reaches the game in a frame's update, after the objects shown last frame have started.
            if (parts[0] != "wait" && parts[0] != "show") Engine.Frame();
            switch (parts[0])
            {
                case "wait":
                    Engine.Run(Number(arg));
                    return;
                case "show":
                    output.Write(Show(arg));
                    return;
                case "click":
                    Click(Find(arg));
                    break;
                case "type":
                    var field = Find(arg).GetComponent<TMP_InputField>() ?? throw new ArgumentException($"{arg} is no input field");
                    field.SimulateTyping((parts.Length > 2 ? parts[2] : "").Replace("\\n", "\n").Replace("\\b", "\b"));
                    break;
                case "key":
                    var key = Enum.Parse<KeyCode>(arg, true);
                    Input.Press(key);
                    Engine.Frame();
                    Input.Release(key);
                    break;
                case "mouse":
                    var xy = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Input.mousePosition = new Vector3(Number(xy[1]), Number(xy[2]));
                    break;
                case "drag":
                    var d = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Drag(Find(d[1]), Enumerable.Range(0, (d.Length - 2) / 2).Select(i => new Vector2(Number(d[2 + 2 * i]), Number(d[3 + 2 * i]))).ToArray());
                    break;
                case "drop":
                    var target = Find(parts[2]);
                    Drag(Find(arg), target.transform.position);
                    break;
                case "swipe":
                    Swipe(line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(Find).ToList());
                    break;
                default:
                    throw new ArgumentException($"unknown command '{parts[0]}'");
            }
            Engine.Run(AfterCommand);
        }

        private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>A GameObject by its path from a scene root, among the active objects of the loaded scenes.</summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("a path is needed");
            var first = path.Split('/')[0];
            var rest = path.Length > first.Length ? path.Substring(first.Length + 1) : null;
            foreach (var root in Engine.Roots().Where(r => r.name == first && Shown(r.transform)))
            {
                var t = rest is null ? root.transform : Find(root.transform, rest.Split('/'), 0);
                if (t != null) return t.gameObject;
            }
            throw new ArgumentException($"no active object at {path}");
        }

        /// <summary>
        /// Among shown children of the same name, the path goes on in the first that holds the rest of it; a part
        /// "Name[N]" is the Nth shown child of that name (from 1), as clones of one prefab are.
        /// </summary>
        private static Transform Find(Transform parent, string[] names, int i)
        {
            if (i == names.Length) return parent;
            var indexed = Regex.Match(names[i], @"^(.+)\[(\d+)\]$");
            var name = indexed.Success ? indexed.Groups[1].Value : names[i];
            var shown = parent.Cast<Transform>().Where(c => c.name == name && Shown(c));
            if (indexed.Success) shown = shown.Skip(int.Parse(indexed.Groups[2].Value) - 1).Take(1);
            foreach (var child in shown)
                if (Find(child, names, i + 1) is Transform found)
                    return found;
            return null;
        }

        /// <summary>Active and under no switched-off canvas, which draws nothing.</summary>
        private static bool Shown(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return false;
            for (; t != null; t = t.parent)
                if (t.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled) return false;
            return true;
        }

        private static PointerEventData Pointer(Vector2 position) =>
            new PointerEventData(EventSystem.current) { position = position };

        /// <summary>
        /// As Unity's player: the mouse goes to the object (a world object: over it, where it is if it is over it already), is
        /// pressed and released. A click on UI (an object with pointer handlers, or a graphic), or on a point that a shown UI
        /// graphic taking raycasts above the object covers, is made with the pointer over UI, and the pointer's events go to
        /// that UI object's handlers, or its parents', as Unity's event system sends them; else the world gets the click.
        /// </summary>
        private static void Click(GameObject target)
        {
            var ui = target.GetComponents<IEventSystemHandler>().Any(Enabled) || target.GetComponent<Graphic>();
            var bounds = target.GetComponent<Collider>()?.bounds ?? target.GetComponent<Collider2D>()?.bounds;
            var mouse = Input.mousePosition;
            var over = !ui && bounds.HasValue && mouse.x >= bounds.Value.min.x && mouse.x <= bounds.Value.max.x && mouse.y >= bounds.Value.min.y && mouse.y <= bounds.Value.max.y;
            if (!over) Input.mousePosition = target.transform.position;
            var position = (Vector2) Input.mousePosition;
            var pressed = Raycast(position, ui ? target.transform : null) ?? (ui ? target : null);
            EventSystem.PointerOverUI = pressed != null;
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            Send<IPointerDownHandler>(pressed, h => h.OnPointerDown(Pointer(position)));
            Input.Release(KeyCode.Mouse0);
            Engine.Frame();
            Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(Pointer(position)));
            EventSystem.PointerOverUI = false;
        }

        /// <summary>To the object's enabled handlers of the event, else to the nearest parent's that has some.</summary>
        private static void Send<T>(GameObject receiver, Action<T> send)
        {
            for (var t = receiver?.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<T>().Where(h => Enabled(h)).ToArray();
                foreach (var h in handlers) send(h);
                if (handlers.Length > 0) return;
            }
        }

        /// <summary>
        /// The topmost shown UI graphic taking raycasts at the point, above the given object (not in it) if one is given: a
        /// graphic with raycastTarget on, on a canvas whose GraphicRaycaster is on, under no CanvasGroup letting rays through.
        /// Drawn in the order of the canvases' sorting orders, then of the hierarchy.
        /// </summary>
        private static GameObject Raycast(Vector2 point, Transform above)
        {
            var drawn = Engine.Roots().Where(r => Shown(r.transform)).SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(Shown).ToList();
            (int, int) Order(Transform t) => (t.GetComponentInParent<Canvas>()?.sortingOrder ?? 0, drawn.IndexOf(t));
            var least = above == null ? (int.MinValue, -1) : Order(above);
            var corners = new Vector3[4];
            return drawn.Where(t => above == null || !t.IsChildOf(above) && Order(t).CompareTo(least) > 0)
                .Where(t => t.GetComponent<Graphic>() is Graphic g && g.enabled && g.raycastTarget && g.canvas is Canvas c
                    && c.GetComponent<GraphicRaycaster>() is GraphicRaycaster r && r.enabled
                    && t.GetComponentsInParent<CanvasGroup>().All(group => !group.enabled || group.blocksRaycasts))
                .Where(t =>
                {
                    ((RectTransform) t).GetWorldCorners(corners);
                    return point.x >= corners.Min(p => p.x) && point.x <= corners.Max(p => p.x) && point.y >= corners.Min(p => p.y) && point.y <= corners.Max(p => p.y);
                })
                .OrderBy(Order).LastOrDefault()?.gameObject;
        }

        private static bool Enabled(object handler) => !(handler is Behaviour behaviour) || behaviour.isActiveAndEnabled;

        /// <summary>A drag through the points in turn, released at the last.</summary>
        private static void Drag(GameObject target, params Vector2[] path)
        {
            var to = path.Last();
            // A slider's handle: X is where it goes, from 0 (left) to 1 (right).
            if (target.GetComponent<Slider>() is Slider slider)
            {
                slider.normalizedValue = to.x;
                return;
            }
            var from = (Vector2) target.transform.position;
            foreach (var h in target.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(Pointer(from));
            Engine.Frame();
            const int steps = 5;
            foreach (var point in path)
            {
                for (var i = 1; i <= steps; i++)
                {
                    var p = Vector2.Lerp(from, point, i / (float) steps);
                    var delta = (point - from) / steps;
                    foreach (var h in target.GetComponents<IDragHandler>()) h.OnDrag(new PointerEventData(EventSystem.current) { position = p, delta = delta });
                    Engine.Frame();
                }
                from = point;
            }
            foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(Pointer(to));
        }

        /// <summary>A press on the first object, the pointer over the others in turn, the release: down, enter and up as the event system sends them.</summary>
        private static void Swipe(List<GameObject> over)
        {
            foreach (var h in over[0].GetComponents<IPointerDownHandler>()) h.OnPointerDown(Pointer(over[0].transform.position));
            foreach (var target in over.Skip(1))
            {
                Engine.Frame();
                foreach (var h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(Pointer(target.transform.position));
            }
            Engine.Frame();
            foreach (var h in over[0].GetComponents<IPointerUpHandler>()) h.OnPointerUp(Pointer(over.Last().transform.position));
        }

        /// <summary>The screen: the active objects with their texts, images and states.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            if (path != null) Describe(Find(path).transform, 0, sb);
            else
                foreach (var scene in Engine.SceneNames())
                {
                    var roots = Engine.Roots(scene).Where(r => r.activeInHierarchy && r.hideFlags == HideFlags.None).ToList();
                    if (roots.Count == 0 && scene == "DontDestroyOnLoad") continue;
                    sb.AppendLine($"[{scene}]");
                    foreach (var root in roots) Describe(root.transform, 1, sb);
                }
            return sb.ToString();
        }

        /// <summary>A character's skin: the skins it is made of.</summary>
        private static string Skin(Spine.Skin skin) => $" [skin {string.Join(" ", skin.Names.Skip(1).DefaultIfEmpty(skin.Name))}]";

        private static void Describe(Transform t, int indent, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy || t.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled) return;
            sb.Append(' ', indent * 2).Append(t.name);
            // A world object: where it stands.
            if (t.GetComponent<Collider>() || t.GetComponent<Collider2D>() || t.GetComponent<Renderer>() || t.GetComponent<Spine.Unity.SkeletonRenderer>())
                sb.Append($" @({t.position.x:0.##}, {t.position.y:0.##})");
            foreach (var c in t.GetComponents<Component>())
            {
                switch (c)
                {
                    case TMP_InputField f:
                        var shown = f.contentType == TMP_InputField.ContentType.Password ? new string('*', f.text.Length) : f.text;
                        sb.Append($" [input \"{shown}\"]");
                        break;
                    case TMP_Text x when x.enabled && !string.IsNullOrEmpty(x.text): sb.Append($" \"{x.text}\""); break;
                    case Text x when x.enabled && !string.IsNullOrEmpty(x.text): sb.Append($" \"{x.text}\""); break;
                    case Image i when i.enabled && i.sprite != null: sb.Append($" [image {i.sprite.name}]"); break;
                    case SpriteRenderer r when r.enabled && r.sprite != null: sb.Append($" [image {r.sprite.name}]"); break;
                    case Toggle g: sb.Append(g.isOn ? " [x]" : " [ ]"); break;
                    case Animator a when a.GetCurrentAnimatorStateInfo(0).normalizedTime < 1:
                        sb.Append($" [animation {a.runtimeAnimatorController.animationClips.First(clip => a.GetCurrentAnimatorStateInfo(0).IsName(clip.name)).name}]");
                        break;
                    case Slider s: sb.Append($" [slider {s.value:0.##}]"); break;
                    case Button b: sb.Append(b.IsInteractable() ? " [button]" : " [button, off]"); break;
                    case AudioSource a when a.isPlaying: sb.Append($" [playing {a.clip.name}]"); break;
                    case Spine.Unity.SkeletonRenderer r when r.Skeleton?.Skin != null: sb.Append(Skin(r.Skeleton.Skin)); break;
                    case Spine.Unity.SkeletonGraphic g when g.Skeleton?.Skin != null: sb.Append(Skin(g.Skeleton.Skin)); break;
                }
            }
            sb.AppendLine();
            foreach (Transform child in t) Describe(child, indent + 1, sb);
        }
    }
}
