// Stand-in for the Unity engine's player loop: the host's side of the stand-in engine. Only the example and the tests
// call it: it runs frames, holds the stand-in device's settings, loads scenes for Application.LoadLevel and records
// the log and what OnGUI draws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        // The stand-in device.
        public static string DataFolder = "data";
        public static SystemLanguage Language = SystemLanguage.Japanese;
        public static int ScreenWidth = 720, ScreenHeight = 1280;
        public static float Density = 2f;
        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
        public static System.Random Rng = new System.Random();

        // Builds the named scene's objects, for Application.LoadLevel.
        public static Action<string> SceneLoader;
        // Each log line as it is written (the example prints them).
        public static Action<string> LogEcho;
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> Gui = new List<string>();
        public static int Errors;

        internal static readonly List<GameObject> listScene = new List<GameObject>();
        internal static readonly List<Object> listDestroy = new List<Object>();
        internal static List<Action> listNextFrame = new List<Action>();
        internal static int iFrame;
        internal static HashSet<KeyCode> setKeysBefore = new HashSet<KeyCode>();

        public static IEnumerable<GameObject> Roots
        {
            get { return listScene.Where(g => g.transform.parent == null && !g.bDestroyed).ToList(); }
        }


        // A prefab that stands outside the scene: not found by Find, no life cycle, until instantiated.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false);
        }

        // Runs at the start of the next frame (an SDK's answer).
        public static void NextFrame(Action a) { listNextFrame.Add(a); }

        internal static GameObject Placeholder(string name)
        {
            GameObject go = Prefab(name);
            go.bPlaceholder = true;
            return go;
        }

        // One frame of the given length: Start, Update, coroutines, Invoke, OnGUI, then the destroyed objects go.
        public static void Frame(float deltaTime)
        {
            iFrame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<Action> listNow = listNextFrame;
            listNextFrame = new List<Action>();
            foreach (Action a in listNow) a();
            foreach (MonoBehaviour mb in Live())
                if (!mb.bStarted && Alive(mb)) { mb.bStarted = true; Invoke(mb, "Start"); }
            foreach (MonoBehaviour mb in Live()) if (mb.bStarted && Alive(mb)) Invoke(mb, "Update");
            foreach (MonoBehaviour mb in Live()) mb.RunRoutines();
            foreach (MonoBehaviour mb in Live()) mb.RunInvokes();
            Gui.Clear();
            // Called once a frame here, unlike Unity, which can call OnGUI several times a frame,
            // once for each GUI event such as layout and repaint.
            foreach (MonoBehaviour mb in Live()) if (Alive(mb)) Invoke(mb, "OnGUI");
            setKeysBefore = new HashSet<KeyCode>(KeysHeld);
            Flush();
        }

        static List<MonoBehaviour> Live()
        {
            return listScene.Where(g => g.activeInHierarchy).SelectMany(g => g.listComponent).OfType<MonoBehaviour>().Where(m => m.bAwake).ToList();
        }

        static bool Alive(MonoBehaviour mb) { return !mb.bDestroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        // The end of the frame: what Destroy was given goes, a GameObject with its children.
        public static void Flush()
        {
            while (listDestroy.Count > 0)
            {
                Object o = listDestroy[0];
                listDestroy.RemoveAt(0);
                if (o.bDestroyed) continue;
                if (o is GameObject) DestroyNow((GameObject)o);
                else DestroyNow((Component)o);
            }
        }

        static void DestroyNow(GameObject go)
        {
            foreach (GameObject g in go.Tree().ToList())
            {
                foreach (Component c in g.listComponent.ToList()) DestroyNow(c);
                g.bDestroyed = true;
                listScene.Remove(g);
            }
            go.transform.parent = null;
        }

        static void DestroyNow(Component c)
        {
            if (c.bAwake && c.gameObject.bInScene) Invoke(c, "OnDestroy");
            c.bDestroyed = true;
            c.gameObject.listComponent.Remove(c);
            if (c is MonoBehaviour) ((MonoBehaviour)c).listRoutine.Clear();
        }

        internal static void LoadLevel(string scene)
        {
            foreach (GameObject go in Roots.Where(g => !g.bKeep)) DestroyNow(go);
            Debug.Log("LoadLevel " + scene);
            if (SceneLoader != null) SceneLoader(scene);
        }

        // A new start of the app: every object goes, the clock starts again, saved data is read anew from the file.
        public static void Reset()
        {
            foreach (GameObject go in Roots) DestroyNow(go);
            listDestroy.Clear();
            listNextFrame.Clear();
            Time.time = 0f;
            Log.Clear();
            Gui.Clear();
            KeysHeld.Clear();
            setKeysBefore.Clear();
            Errors = 0;
            PlayerPrefs.dicPrefs = null;
            AudioListener.volume = 1f;
            AdStandIn.Reset();
        }

        internal static void WriteLog(string line)
        {
            Log.Add(line);
            if (LogEcho != null) LogEcho(line);
        }

        internal static void Error(Object where, Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors++;
            WriteLog("Exception in " + where.GetType().Name + ": " + e);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (mi != null) return mi;
            }
            return null;
        }

        internal static void Invoke(Component c, string method)
        {
            MethodInfo mi = FindMethod(c.GetType(), method, 0);
            if (mi != null) Call(c, mi, new object[0]);
        }

        internal static void Call(Component c, MethodInfo mi, object[] args)
        {
            try { mi.Invoke(c, args); }
            catch (Exception e) { Error(c, e); }
        }

        internal static string DataPath(string file)
        {
            Directory.CreateDirectory(DataFolder);
            return Path.Combine(DataFolder, file);
        }
    }
}
