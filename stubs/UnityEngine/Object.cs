// Stand-in for the Unity engine: the object model. Object (names, Instantiate, Destroy, the "destroyed
// equals null" test), GameObject (hierarchy, activity, components, Find), Component, Behaviour,
// MonoBehaviour (Invoke) and Transform (local and world placement through the parents).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public HideFlags hideFlags { get; set; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		// Same object, or null for a destroyed one.
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return id; }

		// Destroy happens at the end of the frame (after the delay); the object is alive until then.
		public static void Destroy(Object obj) { EngineHost.DestroyLater(obj, 0f); }
		public static void Destroy(Object obj, float t) { EngineHost.DestroyLater(obj, t); }
		public static void DestroyObject(Object obj) { EngineHost.DestroyLater(obj, 0f); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

		// Keeps the object's root through scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.kept = true;
		}

		// Live objects of active GameObjects, prefab assets left out, in creation order.
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in EngineHost.LiveObjects(typeof(T))) return (T)o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var res = new List<T>();
			foreach (Object o in EngineHost.LiveObjects(typeof(T))) res.Add((T)o);
			return res.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, true, false, default(Vector3), default(Quaternion)); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Clone(original, parent, worldPositionStays, false, default(Vector3), default(Quaternion));
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, true, true, position, rotation);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, true, true, position, rotation);
		}

		// Copies a GameObject (or a component's GameObject) with its children and components. Fields are
		// copied through the class hierarchy; references to objects of the original hierarchy are pointed at
		// their copies, arrays, lists and [Serializable] class values are copied, not shared. Awake and
		// OnEnable run once the whole copy is made (not for a copy under a prefab asset or inactive).
		static Object Clone(Object original, Transform parent, bool worldStays, bool place, Vector3 pos, Quaternion rot)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object plain = (Object)original.MemberwiseClone();
				plain.id = ++lastId;
				plain.name = original.name + "(Clone)";
				return plain;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
			Transform t = copy.transform, st = src.transform;
			if (parent != null) t.Attach(parent);
			if (place) { t.position = pos; t.rotation = rot; }
			else if (parent == null || worldStays) { t.position = st.position; t.rotation = st.rotation; }
			EngineHost.RefreshTree(copy);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.selfActive = src.selfActive;
			if (src.transform.GetType() != typeof(Transform)) go.AddComponent(src.transform.GetType());
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.lp = src.transform.lp;
			go.transform.lr = src.transform.lr;
			go.transform.ls = src.transform.ls;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				EngineHost.Attach(go, nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, map).transform.Attach(go.transform);
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		// The instance fields of a type and its bases, down to (not including) the engine's base classes.
		static List<FieldInfo> CopyableFields(Type type)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			// Unity's Instantiate carries over only serialized fields (public or marked
			// SerializeField, of serializable types); this list takes every instance field,
			// private ones and auto-property backing fields included, so apart from what
			// CopyFields skips, values Unity would leave at their initialisers are copied here.
			for (Type k = type; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component)
				&& k != typeof(Behaviour) && k != typeof(MonoBehaviour) && k != typeof(Transform); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					list.Add(f);
			fieldCache[type] = list;
			return list;
		}

		// Dictionaries, sets, queues and delegates are not copied (Unity does not keep them): the copy
		// keeps what its own constructor made.
		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
			foreach (FieldInfo f in CopyableFields(from.GetType()))
			{
				object v = f.GetValue(from);
				if (v is Delegate || (v is IEnumerable && !(v is string) && !(v is Object) && !(v is Array) && !IsList(v.GetType()))) continue;
				f.SetValue(to, Remap(v, map, depth));
			}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static object Remap(object v, Dictionary<object, object> map, int depth)
		{
			// A null reference to a [Serializable] class stays null in the copy here; Unity's
			// serializer does not keep null for such fields and gives the copy a new instance.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array na = (Array)a.Clone();
				if (!t.GetElementType().IsValueType)
					for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map, depth), i);
				return na;
			}
			if (IsList(t))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(Remap(e, map, depth));
				return nl;
			}
			// A [Serializable] class of the game is copied as a value.
			if (depth < 8 && t.Assembly == typeof(Object).Assembly && t.IsDefined(typeof(SerializableAttribute), false))
			{
				if (map.TryGetValue(v, out m)) return m;
				object copy = JsonUtility.New(t);
				map[v] = copy;
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		Transform tr;
		internal bool selfActive = true, assetRoot, kept;

		/// <summary>
		/// Any string is accepted here; Unity throws when a tag that is not defined in its tag
		/// manager is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is accepted here; Unity only takes layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = new Transform();
			EngineHost.Register(this);
			EngineHost.Attach(this, tr);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get { return selfActive && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); }
		}
		// Under a prefab asset (EngineHost.Prefab): no messages, not found.
		internal bool inAsset { get { return tr.root.gameObject.assetRoot; } }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			EngineHost.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Required components first; Awake and OnEnable at once on an active object. A Transform type
		// (RectTransform) replaces the object's Transform.
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform nt)
			{
				if (tr.GetType() == type) return tr;
				nt.lp = tr.lp; nt.lr = tr.lr; nt.ls = tr.ls;
				Transform old = tr, p = tr.parentT;
				int at = p != null ? p.children.IndexOf(old) : -1;
				foreach (Transform ch in old.children) { ch.parentT = nt; nt.children.Add(ch); }
				old.children.Clear();
				if (p != null) { p.children[at] = nt; nt.parentT = p; }
				components.Remove(old);
				old.destroyed = true;
				tr = nt;
				nt.go = this;
				components.Insert(0, nt);
				return nt;
			}
			EngineHost.Attach(this, c);
			if (c is MonoBehaviour mb) EngineHost.Refresh(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var res = new List<T>();
			foreach (Component c in components) if (c is T t) res.Add(t);
			return res.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		// Depth first, the object itself first, children in order; inactive objects only when asked.
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var res = new List<T>();
			Collect(this, includeInactive, res);
			return res.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> res)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T t) res.Add(t);
			foreach (Transform ch in go.tr.children) Collect(ch.gameObject, includeInactive, res);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parentT)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// Calls the method on every MonoBehaviour of this (active) object that has it.
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			bool found = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour && !c.destroyed)
						found |= value == null ? EngineHost.Call(c, methodName) : EngineHost.Call(c, methodName, value);
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		// By name, or by path "a/b" ("/a/b" from a root); active live objects only.
		public static GameObject Find(string name)
		{
			var parts = new List<string>(name.Split('/'));
			bool rooted = parts.Count > 1 && parts[0] == "";
			if (rooted) parts.RemoveAt(0);
			foreach (GameObject go in EngineHost.objects)
			{
				if (go.destroyed || go.inAsset || !go.activeInHierarchy) continue;
				Transform t = go.tr;
				int i = parts.Count - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parentT; i--; }
				if (i < 0 && (!rooted || t == null)) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined just finds nothing here; Unity throws for it.
			var res = new List<GameObject>();
			foreach (GameObject go in EngineHost.objects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy && !go.inAsset) res.Add(go);
			return res.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		// A disabled MonoBehaviour gets no Start/Update/LateUpdate; OnEnable/OnDisable on change.
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb) EngineHost.Refresh(mb);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn;

		// Calls the method by name (private too) after that many seconds of game time, in the frame
		// phase after LateUpdate.
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
				return parentT == null ? m : parentT.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lr * Vector3.Scale(ls, p) + lp;
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(lr) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		// Setting the parent keeps the world position and rotation (SetParent(p, false) keeps the local ones).
		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			for (Transform t = p; t != null; t = t.parentT) if (t == this) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			Attach(p);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			EngineHost.RefreshTree(gameObject);
		}
		// Moves under p without messages or placement changes.
		internal void Attach(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here; Unity
		/// throws its own exception with a "Transform child out of bounds" message.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		// A child by name, or by path "a/b"; inactive children too.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray()) c.SetParent(null, true);
		}

		/// <summary>
		/// Walks a snapshot of the children taken when the loop starts, so children added or moved
		/// away during the loop are not seen; Unity's enumerator reads the live children by index
		/// at each step.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
