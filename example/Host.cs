using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The engine's part and the person's: loads scenes, runs frames, presses keys, points the mouse at
    /// objects through the camera and clicks, and reads what the screen shows.
    /// </summary>
    public static class GameHost
    {
        public static void Setup(int seed = 1)
        {
            EngineLoop.Reset();
            UnityEngine.Random.InitState(seed);
            Assets.Create();
            Scenes.Register();
        }

        public static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            EngineLoop.Step();
        }

        public static void Wait(float seconds) => EngineLoop.Run(seconds);

        public static void Press(string key)
        {
            Keyboard.current.Press(key);
            EngineLoop.Step();
        }

        /// <summary>
        /// Moves the mouse over the object, as seen by the main camera, and lets a frame pass. On the
        /// computer's screen the mouse moves the screen's cursor instead, by as much as lies between them.
        /// </summary>
        public static bool Point(string path)
        {
            var go = Find(path);
            if (go == null)
                return false;
            if (go.GetComponentInParent<PC.PCItemsWindow>() != null)
            {
                var cursor = Find("Computer/Cursor").transform;
                Mouse.current.Move((Vector2)(cursor.parent.InverseTransformPoint(go.transform.position) - cursor.localPosition));
            }
            else
            {
                var box = go.GetComponent<BoxCollider>();
                Vector3 center = box != null ? go.transform.TransformPoint(box.center) : go.transform.position;
                Mouse.current.WarpCursorPosition(Camera.main.WorldToScreenPoint(center));
            }
            EngineLoop.Step();
            return true;
        }

        public static bool Click(string path)
        {
            if (!Point(path))
                return false;
            Mouse.current.Click();
            EngineLoop.Step();
            return true;
        }

        /// <summary>Clicks a UI button, as the event system delivers a click on it.</summary>
        public static bool Button(string path)
        {
            var button = Find(path)?.GetComponent<Button>();
            if (button == null)
                return false;
            button.OnPointerClick(new PointerEventData(EventSystem.current));
            EngineLoop.Step();
            return true;
        }

        /// <summary>
        /// An active object by name or path; a path segment may be a child index, and "#n" picks the
        /// n-th match, e.g. "PlayerHand/0" or "TestItem#1".
        /// </summary>
        public static GameObject Find(string path)
        {
            int nth = 0;
            int hash = path.LastIndexOf('#');
            if (hash >= 0)
            {
                nth = int.Parse(path.Substring(hash + 1), CultureInfo.InvariantCulture);
                path = path.Substring(0, hash);
            }
            var parts = path.Split('/');
            return EngineLoop.LiveObjects().Where(go => go.activeInHierarchy && Matches(go.transform, parts, parts.Length - 1)).Skip(nth).FirstOrDefault();
        }

        private static bool Matches(Transform t, string[] parts, int index)
        {
            if (index < 0)
                return true;
            if (t == null)
                return false;
            string part = parts[index];
            bool match = int.TryParse(part, out int sibling) ? t.parent != null && t.GetSiblingIndex() == sibling : t.name == part;
            return match && Matches(t.parent, parts, index - 1);
        }

        /// <summary>The object's path; siblings that share a name are told apart by their index.</summary>
        public static string PathOf(Transform t)
        {
            if (t.parent == null)
            {
                var roots = EngineLoop.LiveObjects().Where(x => x.transform.parent == null && x.activeInHierarchy && x.name == t.name).ToList();
                return roots.Count > 1 ? $"{t.name}#{roots.IndexOf(t.gameObject)}" : t.name;
            }
            int same = 0;
            foreach (Transform sibling in t.parent)
            {
                if (sibling.name == t.name)
                    same++;
            }
            return PathOf(t.parent) + "/" + (same > 1 ? t.GetSiblingIndex().ToString(CultureInfo.InvariantCulture) : t.name);
        }

        /// <summary>What is on screen: visible texts and images by the object they belong to, and buttons.</summary>
        public static string Show()
        {
            var lines = new List<(string path, List<string> items)>();
            void Add(string path, string item)
            {
                int index = lines.FindIndex(x => x.path == path);
                if (index < 0)
                    lines.Add((path, new List<string> { item }));
                else
                    lines[index].items.Add(item);
            }
            foreach (var go in EngineLoop.LiveObjects().Where(x => x.activeInHierarchy))
            {
                if (go.GetComponent<Button>()?.interactable == true)
                    Add(PathOf(go.transform), "(button)");
                foreach (var graphic in go.GetComponents<Graphic>())
                {
                    if (graphic.color.a < 0.01f)
                        continue;
                    string path = PathOf(go.transform.parent ?? go.transform);
                    if (graphic is TMP_Text label && label.text.Length > 0)
                        Add(path, label.text.Replace("\n", " "));
                    else if (graphic is Image image && image.sprite != null)
                        Add(path, $"[{image.sprite.name}]");
                }
            }
            var text = new StringBuilder($"scene {EngineLoop.ActiveSceneName}\n");
            foreach (var (path, items) in lines)
                text.AppendLine($"{path}: {string.Join(" ", items)}");
            var rig = Find("Player")?.GetComponent<Animator>();
            if (rig != null)
            {
                text.AppendLine($"camera: {(CamState)rig.GetInteger("StatePos")}");
                var lamps = EngineLoop.LiveObjects().Where(x => x.name == "Lamp").Select(x => $"[{x.GetComponent<Renderer>().material.name}]");
                text.AppendLine($"lamps: {string.Join(" ", lamps)}");
            }
            return text.ToString();
        }
    }
}
