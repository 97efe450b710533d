// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and the life cycle of scripts.
// Not the engine: only the members that the game's scripts call, with Unity's own semantics, run by Host.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool bDestroyed;
        string strName = string.Empty;

        public virtual string name { get { return strName; } set { strName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.bDestroyed, bNull = (object)b == null || b.bDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Destroyed at the end of the frame, a GameObject with its children.
        public static void Destroy(Object o)
        {
            if (o != null && !Host.listDestroy.Contains(o)) Host.listDestroy.Add(o);
        }

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject can be instantiated here: a component original fails this cast.
            // Unity instead copies the component's whole GameObject and returns the copied
            // component.
            GameObject copy = GameObject.Clone((GameObject)original, null, true);
            copy.name = original.name + "(Clone)";
            copy.AwakeTree();
            return copy;
        }

        /// <summary>
        /// A component argument fails the cast in this stub, while Unity accepts it and keeps that
        /// component's GameObject across loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            ((GameObject)o).bKeep = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> listComponent = new List<Component>();
        internal bool bActive = true, bInScene, bPlaceholder, bKeep;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            bInScene = inScene;
            transform = new Transform();
            Attach(transform);
            if (inScene) Host.listScene.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return bActive; } }
        public bool activeInHierarchy
        {
            get { return bActive && !bDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool b)
        {
            bool bWas = activeInHierarchy;
            bActive = b;
            if (!bWas && activeInHierarchy) AwakeTree();
            if (bWas && !activeInHierarchy)
                foreach (MonoBehaviour mb in Tree().SelectMany(g => g.listComponent).OfType<MonoBehaviour>()) mb.listRoutine.Clear();
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform t in transform.listChild.ToList())
                foreach (GameObject g in t.gameObject.Tree()) yield return g;
        }

        internal void AwakeTree()
        {
            if (!bInScene || !activeInHierarchy) return;
            foreach (GameObject g in Tree().ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.listComponent.ToList()) c.WakeUp();
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            listComponent.Add(c);
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        // A placeholder prefab, and what is instantiated from it, hands out a blank component for what it lacks.
        public Component GetComponent(Type type)
        {
            Component c = listComponent.FirstOrDefault(x => type.IsInstanceOfType(x) && !x.bDestroyed);
            // Unity gives null here, whatever the object.
            if (c == null && bPlaceholder && !type.IsAbstract) c = AddComponent(type);
            return c;
        }

        public Component GetComponent(string type)
        {
            return listComponent.FirstOrDefault(x => x.GetType().Name == type && !x.bDestroyed);
        }

        public T[] GetComponents<T>() where T : Component
        {
            return listComponent.OfType<T>().Where(x => !x.bDestroyed).ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (bInScene && activeInHierarchy) c.WakeUp();
            return c;
        }

        public void SendMessage(string method) { Send(method, new object[0]); }
        public void SendMessage(string method, object value) { Send(method, new[] { value }); }

        // To every component's method of that name, private ones too, with the value or with none.
        void Send(string method, object[] args)
        {
            if (!activeInHierarchy) return;
            bool bReceived = false;
            foreach (Component c in listComponent.ToList())
            {
                MethodInfo mi = Host.FindMethod(c.GetType(), method, args.Length) ?? Host.FindMethod(c.GetType(), method, 0);
                if (mi == null || c.bDestroyed) continue;
                bReceived = true;
                Host.Call(c, mi, mi.GetParameters().Length == 0 ? new object[0] : args);
            }
            if (!bReceived) Debug.Log("SendMessage " + method + " has no receiver! (" + name + ")");
        }

        public static GameObject Find(string name)
        {
            // Only an exact name matches here, while Unity also reads a name containing '/' as a
            // path down the hierarchy.
            return Host.listScene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Host.listScene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.listScene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        internal static GameObject Clone(GameObject src, Transform parent, bool inScene)
        {
            GameObject g = new GameObject(src.name, inScene);
            g.tag = src.tag;
            g.bActive = src.bActive;
            g.bPlaceholder = src.bPlaceholder;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            g.transform.localEulerAngles = src.transform.localEulerAngles;
            g.transform.parent = parent;
            foreach (Component c in src.listComponent.Where(x => !(x is Transform) && !x.bDestroyed))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                // Every field is copied, private ones that are not serialized too, and references
                // to objects inside the copied tree still point at the originals. Unity copies
                // only serialized fields and remaps such references to the copies.
                for (Type t = c.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        fi.SetValue(copy, fi.GetValue(c));
                if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                g.Attach(copy);
            }
            foreach (Transform t in src.transform.listChild) Clone(t.gameObject, g.transform, inScene);
            return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool bAwake;

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        internal void WakeUp()
        {
            if (bAwake) return;
            bAwake = true;
            Host.Invoke(this, "Awake");
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        Transform trParent;
        internal readonly List<Transform> listChild = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles = Vector3.zero;

        public Transform parent
        {
            get { return trParent; }
            // Setting the parent leaves localPosition, localScale and localEulerAngles as they
            // were, while Unity keeps the world position and recomputes the local values.
            set
            {
                if (trParent != null) trParent.listChild.Remove(this);
                trParent = value;
                if (value != null) value.listChild.Add(this);
            }
        }

        public int childCount { get { return listChild.Count; } }
        public Transform GetChild(int i) { return listChild[i]; }

        // A placeholder hands out a blank child for what its missing prefab content would hold.
        public Transform FindChild(string name)
        {
            // Only direct children match, by exact name, while Unity's FindChild also takes a '/'
            // path to a deeper child.
            Transform t = listChild.FirstOrDefault(x => x.gameObject.name == name && !x.gameObject.bDestroyed);
            if (t == null && gameObject.bPlaceholder)
            {
                GameObject g = new GameObject(name, gameObject.bInScene);
                g.bPlaceholder = true;
                g.transform.parent = this;
                t = g.transform;
            }
            return t;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float fSeconds;
        public WaitForSeconds(float seconds) { fSeconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string strName;
        internal bool bDone;
        internal int iResumeFrame;
        internal float fResumeTime;
        internal Coroutine coWaitFor;

        internal bool Ready
        {
            get { return !bDone && Host.iFrame >= iResumeFrame && Time.time >= fResumeTime && (coWaitFor == null || coWaitFor.bDone); }
        }

        // Runs until the next yield: null and WaitForSeconds resume in a later frame, a Coroutine when it ends.
        internal void Step(MonoBehaviour owner)
        {
            coWaitFor = null;
            while (!bDone)
            {
                IEnumerator top = stack.Peek();
                bool bMore;
                try { bMore = top.MoveNext(); }
                catch (Exception e) { Host.Error(owner, e); bMore = false; stack.Clear(); }
                if (!bMore)
                {
                    if (stack.Count > 0) stack.Pop();
                    bDone = stack.Count == 0;
                    continue;
                }
                iResumeFrame = Host.iFrame + 1;
                if (top.Current is WaitForSeconds) fResumeTime = Time.time + ((WaitForSeconds)top.Current).fSeconds;
                else if (top.Current is Coroutine) coWaitFor = (Coroutine)top.Current;
                else if (top.Current is IEnumerator) { stack.Push((IEnumerator)top.Current); continue; }
                return;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool bStarted;
        internal readonly List<Coroutine> listRoutine = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float[]>> listInvoke = new List<KeyValuePair<string, float[]>>();
        public bool useGUILayout = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        public Coroutine StartCoroutine(string method, object value = null)
        {
            MethodInfo mi = Host.FindMethod(GetType(), method, value == null ? 0 : 1) ?? Host.FindMethod(GetType(), method, 1);
            object[] args = mi.GetParameters().Length == 0 ? new object[0] : new[] { value };
            return StartCoroutine((IEnumerator)mi.Invoke(this, args), method);
        }

        Coroutine StartCoroutine(IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { strName = name };
            co.stack.Push(routine);
            listRoutine.Add(co);
            co.Step(this);
            return co;
        }

        public void StopCoroutine(string method)
        {
            foreach (Coroutine co in listRoutine.Where(c => c.strName == method)) co.bDone = true;
        }

        public void Invoke(string method, float time) { InvokeRepeating(method, time, -1f); }

        public void InvokeRepeating(string method, float time, float repeatRate)
        {
            listInvoke.Add(new KeyValuePair<string, float[]>(method, new[] { Time.time + time, repeatRate }));
        }

        public void CancelInvoke() { listInvoke.Clear(); }
        public void CancelInvoke(string method) { listInvoke.RemoveAll(x => x.Key == method); }

        internal void RunRoutines()
        {
            foreach (Coroutine co in listRoutine.ToList())
                if (co.Ready && gameObject.activeInHierarchy && !bDestroyed) co.Step(this);
            listRoutine.RemoveAll(c => c.bDone);
        }

        internal void RunInvokes()
        {
            foreach (KeyValuePair<string, float[]> inv in listInvoke.ToList())
            {
                if (Time.time < inv.Value[0] || !listInvoke.Contains(inv) || !gameObject.activeInHierarchy) continue;
                if (inv.Value[1] < 0) listInvoke.Remove(inv);
                else inv.Value[0] += Math.Max(inv.Value[1], 0.0001f);
                Host.Invoke(this, inv.Key);
            }
        }
    }
}
