// Stands in for the Unity editor: assets, selection and session state in memory; what it shows is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public class CustomEditor : Attribute { public CustomEditor(Type inspectedType) { } }
    public class InitializeOnLoadAttribute : Attribute { }

    public class MenuItem : Attribute { public MenuItem(string itemName, bool isValidateFunction, int priority) { } }

    public class Editor : ScriptableObject
    {
        public Object target;
        public void DrawHeader() => OnHeaderGUI();
        protected virtual void OnHeaderGUI() { }
        public virtual void OnInspectorGUI() { }
    }

    public static class EditorApplication
    {
        public delegate void CallbackFunction();
        public static CallbackFunction delayCall;
    }

    public static class SessionState
    {
        internal static Dictionary<string, bool> bools = new();
        public static bool GetBool(string key, bool defaultValue) => bools.GetValueOrDefault(key, defaultValue);
        public static void SetBool(string key, bool value) => bools[key] = value;
    }

    public static class Selection { public static Object[] objects = { }; }

    public static class EditorUtility { public static void SetDirty(Object target) => Console.WriteLine(target.name + " marked dirty"); }

    public static class AssetDatabase
    {
        internal static Dictionary<string, (string path, Object asset)> assets = new();

        public static void CreateAsset(Object asset, string path)
        {
            asset.name = Path.GetFileNameWithoutExtension(path);
            assets[assets.FirstOrDefault(a => a.Value.path == path).Key ?? Guid.NewGuid().ToString("N")] = (path, asset);
        }

        /// <summary>
        /// Only t:TypeName words and case-insensitive name substrings are matched here, and all
        /// words must hold. Unity's search also knows other forms, such as l: labels.
        /// </summary>
        public static string[] FindAssets(string filter) => assets.Where(a => filter.Split(' ').All(w => w.StartsWith("t:") ? a.Value.asset.GetType().Name == w[2..] : a.Value.asset.name.Contains(w, StringComparison.OrdinalIgnoreCase)))
            .Select(a => a.Key).ToArray();

        public static string GUIDToAssetPath(string guid) => assets[guid].path;

        public static Object LoadMainAssetAtPath(string assetPath) => assets.Values.FirstOrDefault(a => a.path == assetPath).asset;
    }

    public static class WindowLayout { public static void LoadWindowLayout(string path, bool newProjectLayoutWasCreated) => Console.WriteLine("Layout loaded: " + path); }

    public enum MouseCursor { Link }

    public static class EditorGUIUtility
    {
        /// <summary>
        /// Fixed at 400 in this stub, whereas in Unity it reports the width of the current view.
        /// </summary>
        public static float currentViewWidth = 400;
        public static void AddCursorRect(Rect position, MouseCursor mouse) { }
    }

    public static class EditorStyles { public static GUIStyle label; }

    public static class Handles
    {
        public static Color color;
        public static void BeginGUI() { }
        public static void EndGUI() { }
        public static void DrawLine(Vector3 p1, Vector3 p2) { }
    }
}

namespace UnityEditor.SceneManagement
{
    public static class EditorSceneManager
    {
        public static void NewScene() => GameObject.all.ToList().ForEach(Object.Destroy);
    }
}
