// Stand-in for the Unity engine (UnityEngine): the scene, its objects and components, input, time
// and a frame loop of its own (Engine) that the example and the tests call. Only the members that
// the scripts and the example call; no physics and no rendering. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    public string name;
    internal bool destroyed;

    internal virtual bool isDestroyed { get { return destroyed; } }

    // as in Unity, a destroyed object compares equal to null
    static bool dead(Object o) { return o is null || o.isDestroyed; }
    public static bool operator ==(Object a, Object b) {
      return dead(a) || dead(b) ? dead(a) && dead(b) : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public override bool Equals(object other) { return ReferenceEquals(this, other); }
    public override int GetHashCode() { return base.GetHashCode(); }
    internal Object clone() { return (Object)MemberwiseClone(); }

    // leaves the scene at the end of the frame
    public static void Destroy(Object obj) {
      Engine.toDestroy.Add((GameObject)obj);
    }

    // a copy of the whole hierarchy, in the scene; references inside it point at the copies
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
      var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      GameObject copy = original.copy(null, copies);
      copy.name = original.name + "(Clone)";
      foreach (MonoBehaviour script in copies.Values.OfType<MonoBehaviour>()) {
        // as in Unity, a field that isn't serialized starts as in a new script
        object fresh = Activator.CreateInstance(script.GetType());
        for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
          foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
            object value = f.GetValue(f.IsPublic || f.IsDefined(typeof(SerializeField)) ? script : fresh);
            f.SetValue(script, value != null && copies.TryGetValue(value, out object mapped) ? mapped : value);
          }
        }
      }
      Engine.roots.Add(copy);
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      return copy;
    }
  }

  public class GameObject : Object {
    public string tag = "Untagged";
    public Transform transform;
    public bool activeSelf = true;
    internal List<Component> components = new List<Component>();

    // a new object at the scene's root
    public GameObject(string name) {
      this.name = name;
      transform = new Transform();
      transform.gameObject = this;
      Engine.roots.Add(this);
    }

    public void SetActive(bool value) {
      activeSelf = value;
    }

    public T GetComponent<T>() where T : Component {
      return components.OfType<T>().FirstOrDefault();
    }

    public T AddComponent<T>() where T : Component, new() {
      T component = new T();
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    // an active object in the scene, else null
    public static GameObject Find(string name) {
      return Engine.activeObjects().FirstOrDefault(o => o.name == name);
    }

    public static GameObject[] FindGameObjectsWithTag(string tag) {
      return Engine.activeObjects().Where(o => o.tag == tag).ToArray();
    }

    internal GameObject copy(Transform parent, Dictionary<object, object> copies) {
      var go = (GameObject)clone();
      copies[this] = go;
      go.components = new List<Component>();
      foreach (Component c in components) {
        var cc = (Component)c.clone();
        cc.gameObject = go;
        if (cc is Renderer r) {
          r.material = new Material { color = r.material.color };
        }
        if (cc is MonoBehaviour m) {
          m.started = false;
        }
        copies[c] = cc;
        go.components.Add(cc);
      }
      go.transform = (Transform)transform.clone();
      copies[transform] = go.transform;
      go.transform.gameObject = go;
      go.transform.parentTransform = parent;
      go.transform.children = transform.children.Select(child => child.gameObject.copy(go.transform, copies).transform).ToList();
      return go;
    }

    internal void markDestroyed() {
      components.OfType<MonoBehaviour>().ToList().ForEach(s => s.call("OnDestroy"));
      destroyed = true;
      transform.children.ForEach(child => child.gameObject.markDestroyed());
    }
  }

  public class Component : Object {
    public GameObject gameObject;

    internal override bool isDestroyed { get { return gameObject.isDestroyed; } }

    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() where T : Component {
      return gameObject.GetComponent<T>();
    }
  }

  public class Transform : Component {
    internal Transform parentTransform;
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Quaternion rotation = Quaternion.identity;

    // a child's position is its parent's plus its localPosition
    public Vector3 position {
      get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
      set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
    }

    public Transform parent {
      get { return parentTransform; }
      set {
        detach();
        parentTransform = value;
        if (value is null) {
          Engine.roots.Add(gameObject);
        } else {
          value.children.Add(this);
        }
      }
    }

    // out of its parent's children, or out of the scene's roots
    internal void detach() {
      if (parentTransform is null) {
        Engine.roots.Remove(gameObject);
      } else {
        parentTransform.children.Remove(this);
      }
    }

    public Transform GetChild(int index) {
      return children[index];
    }

    // a direct child, active or not
    public Transform FindChild(string name) {
      return children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public void LookAt(Vector3 target, Vector3 up) {
      rotation = Quaternion.lookRotation(target - position, up);
    }

    // about the object's own axes
    public void Rotate(Vector3 axis, float degrees) {
      rotation = rotation * Quaternion.angleAxis(degrees, axis);
    }
  }

  public class Behaviour : Component {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour {
    internal bool started;

    // one line to standard error, the player log
    public static void print(object message) {
      Console.Error.WriteLine(message);
    }

    // runs at once to its first yield
    public void StartCoroutine(IEnumerator routine) {
      Engine.resume(this, routine);
    }

    public void StopAllCoroutines() {
      Engine.coroutines.RemoveAll(c => c.owner == this);
    }

    internal void call(string method) {
      MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
      if (m != null) {
        m.CreateDelegate<Action>(this)();
      }
    }
  }

  public class WaitForSeconds {
    internal float seconds;

    public WaitForSeconds(float seconds) {
      this.seconds = seconds;
    }
  }

  public class Material : Object {
    public Color color = Color.white;
  }

  public class Renderer : Component {
    public bool enabled = true;
    public Material material = new Material();
  }

  public class LineRenderer : Renderer {
    Vector3 start, end;

    // nothing is drawn
    public void SetWidth(float start, float end) {
    }

    public void SetPosition(int index, Vector3 position) {
      if (index == 0) start = position; else end = position;
    }

    public Vector3 GetPosition(int index) {
      return index == 0 ? start : end;
    }
  }

  public class Rigidbody : Component {
    public bool useGravity = true;
  }

  public class Collider : Component {
    public bool enabled = true;
  }

  public class Canvas : Behaviour {
  }

  public class TextMesh : Component {
    public string text = string.Empty;
  }

  public class Camera : Behaviour {
    // the camera on the object tagged "MainCamera"
    public static Camera main {
      get { return GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>(); }
    }
  }

  public enum KeyCode { L, G, U, Escape }

  public static class Input {
    // true for the one frame after the key was pressed
    public static bool GetKeyDown(KeyCode key) {
      return Engine.keysDown.Contains(key);
    }
  }

  public static class Time {
    public static float deltaTime { get { return 0.02f; } }
    public static float time { get { return Engine.frame * deltaTime; } }
  }

  public static class Application {
    public static void Quit() {
      Engine.quitAsked = true;
    }
  }

  public class HeaderAttribute : Attribute {
    public HeaderAttribute(string header) {
    }
  }

  public class SerializeField : Attribute {
  }

  // The stand-in's own frame loop, for the example and the tests.
  public static class Engine {
    internal static List<GameObject> roots = new List<GameObject>();
    internal static List<GameObject> toDestroy = new List<GameObject>();
    internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
    internal static List<(MonoBehaviour owner, IEnumerator routine, float due)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();

    // the frame that runs next, or is running
    public static int frame { get; private set; }
    public static bool quitAsked { get; internal set; }

    // an empty scene at time 0
    public static void reset() {
      roots.Clear();
      toDestroy.Clear();
      keysPressed.Clear();
      keysDown.Clear();
      coroutines.Clear();
      frame = 0;
      quitAsked = false;
    }

    // takes the object out of the scene: its scripts never run and Find doesn't see it
    public static void makePrefab(GameObject go) {
      roots.Remove(go);
    }

    // Input.GetKeyDown sees it during the next frame
    public static void pressKey(KeyCode key) {
      keysPressed.Add(key);
    }

    internal static IEnumerable<GameObject> activeObjects() {
      var found = new List<GameObject>();
      void visit(GameObject go) {
        if (go.activeSelf) {
          found.Add(go);
          go.transform.children.ForEach(child => visit(child.gameObject));
        }
      }
      roots.ToList().ForEach(visit);
      return found;
    }

    internal static void resume(MonoBehaviour owner, IEnumerator routine) {
      if (routine.MoveNext()) {
        float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
        coroutines.Add((owner, routine, Time.time + wait));
      }
    }

    // one frame: Start, FixedUpdate once a physics step (as in Unity, a frame may have none or
    // several), Update, due coroutines, then the frame's Destroy calls
    public static void runFrame(int physicsSteps = 1) {
      keysDown = keysPressed;
      keysPressed = new HashSet<KeyCode>();
      List<MonoBehaviour> scripts = activeObjects().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();
      foreach (MonoBehaviour s in scripts.Where(s => !s.started)) {
        s.started = true;
        s.call("Start");
      }
      for (int step = 0; step < physicsSteps; step++) {
        scripts.ForEach(s => s.call("FixedUpdate"));
      }
      scripts.ForEach(s => s.call("Update"));
      Predicate<(MonoBehaviour, IEnumerator, float due)> isDue = c => c.due <= Time.time + 0.001f;
      var due = coroutines.FindAll(isDue);
      coroutines.RemoveAll(isDue);
      foreach (var c in due.Where(c => c.owner != null)) {
        resume(c.owner, c.routine);
      }
      foreach (GameObject go in toDestroy.Where(go => !go.destroyed)) {
        go.transform.detach();
        go.markDestroyed();
      }
      toDestroy.Clear();
      keysDown.Clear();
      frame++;
    }
  }
}
