// The example: does the engine's part on the stand-ins. It builds the scene in code, runs the
// first frame, then applies one typed command a line (README) and runs a frame after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Leap.Unity;
using Leap.Unity.FIT3036;
using UnityEngine;
using UnityEngine.UI;

public class Example {
  /// <summary>
  /// Buttons that answer only while the level is 0; refuse treats every other name as a panel
  /// control, which answers only at other levels.
  /// </summary>
  static readonly string[] menuButtons = { "TutorialButton", "FreePlayButton", "QuitButton" };
  /// <summary>
  /// Panel controls, in the order show prints them; these and the menu buttons all become Canvas
  /// children at scale 0.03.
  /// </summary>
  static readonly string[] panel = { "SizeSlider", "ShapeChange", "ColorChange", "TextShape", "TextColor", "ShapeButton", "ColorButton", "DeleteButton" };

  public GameController game;
  public MasterCube master;
  public Canvas canvas;
  /// <summary>
  /// Keyed "L" and "R": a key is both the command's argument and the end of the MasterCube field
  /// name set by reflection below.
  /// </summary>
  public Dictionary<string, PinchDetector> hands = new Dictionary<string, PinchDetector>();
  /// <summary>
  /// Maps a click argument to the control that refuse checks and to the action run once that check
  /// passes.
  /// </summary>
  Dictionary<string, (string control, Action press)> clicks;

  // builds the scene and runs its first frame
  public Example() {
    // Makes float.TryParse read "5.5" and makes interpolated floats print with a dot whatever the
    // machine's locale, so commands and output don't depend on it.
    CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    // Engine keeps the scene in static lists, so each new Example, such as one per test, must
    // clear the previous scene first.
    Engine.reset();
    game = new GameObject("GameController").AddComponent<GameController>();
    new GameObject("TutorialController").AddComponent<TutorialController>();
    // The tag is what lets Camera.main find this camera.
    GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
    camera.AddComponent<Camera>();
    camera.transform.position = new Vector3(6, 5, -8);
    // The hands start three units to either side of CubeMaster, which sits at (6, 4, 3).
    hands["L"] = hand("LeftPinch", new Vector3(3, 4, 3));
    hands["R"] = hand("RightPinch", new Vector3(9, 4, 3));

    canvas = new GameObject("Canvas").AddComponent<Canvas>();
    foreach (string name in menuButtons.Concat(panel)) {
      // refuse and show read a y scale of 0 as hidden, so every control starts shown.
      child(canvas.gameObject, name).transform.localScale = new Vector3(0.03f, 0.03f, 0.03f);
    }
    GameObject.Find("SizeSlider").AddComponent<Slider>();
    GameObject.Find("ShapeChange").AddComponent<Dropdown>();
    GameObject.Find("ColorChange").AddComponent<Dropdown>();

    // cube tags the prefab "bomb", so every clone of it is counted by show and by the tests.
    GameObject prefab = cube("ChildCube");
    prefab.AddComponent<Rigidbody>();
    prefab.AddComponent<Collider>();
    prefab.AddComponent<ChildCube>();
    // Line must be the first child, because show and the tests reach it with GetChild(0).
    child(prefab, "Line").AddComponent<LineRenderer>();
    child(prefab, "arrow").SetActive(false);
    GameObject sphere = child(prefab, "Sphere");
    sphere.AddComponent<Renderer>();
    sphere.AddComponent<SphereShape>();
    // Once out of the roots, its scripts never run and Find and FindGameObjectsWithTag skip it;
    // only its instantiated copies join the scene.
    Engine.makePrefab(prefab);

    GameObject cubeMaster = cube("CubeMaster");
    cubeMaster.transform.position = new Vector3(6, 4, 3);
    master = cubeMaster.AddComponent<MasterCube>();
    // the serialized fields, as the scene file sets them
    foreach (string side in hands.Keys) {
      // Builds the names pinchDetector_L and pinchDetector_R; if MasterCube has no such field,
      // GetField gives null and SetValue throws.
      typeof(MasterCube).GetField("pinchDetector_" + side, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(master, hands[side]);
    }
    master.childCube = prefab;
    master.canvas = canvas;

    GameObject cubic = new GameObject("Cubic");
    cubic.AddComponent<Renderer>();
    cubic.transform.position = new Vector3(6, 8, 6);
    GameObject text = child(cubic, "CubicText");
    text.AddComponent<TextMesh>();
    text.AddComponent<TextToCamera>();

    clicks = new Dictionary<string, (string, Action)> {
      ["Tutorial"] = ("TutorialButton", game.startTutorial),
      ["FreePlay"] = ("FreePlayButton", game.startFreePlay),
      ["Quit"] = ("QuitButton", game.quitGame),
      ["Shape"] = ("ShapeButton", master.shapeUnlockSystem),
      ["Color"] = ("ColorButton", master.colorUnlockSystem),
      ["Delete"] = ("DeleteButton", master.deleteCurrentHoldCube),
    };
    // This first frame calls Start on every active, enabled script, so the menu state can be read
    // right after construction.
    Engine.runFrame();
  }

  static PinchDetector hand(string name, Vector3 position) {
    GameObject pinchPoint = new GameObject(name);
    pinchPoint.transform.position = position;
    pinchPoint.AddComponent<PinchCollider>();
    // The PinchCollider sits on the same object, where show and the tests look it up through the
    // detector.
    return pinchPoint.AddComponent<PinchDetector>();
  }

  static GameObject cube(string name) {
    GameObject cube = new GameObject(name) { tag = "bomb" };
    cube.AddComponent<Renderer>();
    return cube;
  }

  static GameObject child(GameObject parent, string name) {
    GameObject child = new GameObject(name);
    child.transform.parent = parent.transform;
    return child;
  }

  // applies one command and runs its frames; returns what to print, if anything
  public string apply(string line) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string arg = words.Length > 1 ? words[1] : "";
    // The hand command has a side before its numbers, so it skips two words and the others skip
    // one. A word that doesn't parse becomes NaN: "hand L 1 x 3" gives [1, NaN, 3] and "pinch L"
    // gives [NaN].
    float[] numbers = words.Skip(words.Length > 0 && words[0] == "hand" ? 2 : 1).Select(w => float.TryParse(w, out float v) ? v : float.NaN).ToArray();
    // good(3) holds only for exactly three parsed numbers, so "hand L 1 2" and "hand L 1 2 3 4"
    // are both rejected.
    bool good(int count) { return numbers.Length == count && !numbers.Any(float.IsNaN); }
    // Null unless the argument is "L" or "R"; then the hand, pinch and release cases don't match
    // and the line falls to the default message.
    PinchDetector pinch = hands.GetValueOrDefault(arg);
    switch (words.FirstOrDefault()) {
      // A blank line has no words, so it prints nothing and runs no frame.
      case null:
        return null;
      case "show":
        return show();
      case "wait":
        if (!good(1)) return "wait needs a number of seconds: " + line;
        // The frame count is the seconds divided by the fixed 0.02 deltaTime, rounded: "wait 0.1"
        // runs 5 frames, "wait 3.1" runs 155, and zero or negative seconds run none.
        for (int i = 0; i < Math.Round(numbers[0] / Time.deltaTime); i++) {
          Engine.runFrame();
        }
        return null;
      case "hand" when pinch != null:
        if (!good(3)) return "hand needs three numbers: " + line;
        pinch.transform.position = new Vector3(numbers[0], numbers[1], numbers[2]);
        break;
      case "pinch" when pinch != null:
        pinch.startPinch();
        break;
      case "release" when pinch != null:
        pinch.endPinch();
        break;
      // TryParse is case-sensitive and also accepts numbers, so "u" fails while "1" parses;
      // IsDefined then rejects numbers outside the enum.
      case "key" when Enum.TryParse(arg, out KeyCode key) && Enum.IsDefined(key):
        Engine.pressKey(key);
        break;
      case "click" when clicks.ContainsKey(arg):
        // A refused click returns its reason and, like every error here, runs no frame.
        string refused = refuse(clicks[arg].control);
        if (refused != null) return refused;
        clicks[arg].press();
        break;
      case "slide":
        if (!good(1)) return "slide needs a number: " + line;
        refused = refuse("SizeSlider");
        if (refused != null) return refused;
        GameObject.Find("SizeSlider").GetComponent<Slider>().value = numbers[0];
        // Setting value fires no handler, so the method the UI would call is called directly
        // afterwards.
        master.sizeSystem();
        break;
      case "shape":
      case "color":
        string name = words[0] == "shape" ? "ShapeChange" : "ColorChange";
        // Shape takes 0 or 1 and color takes 0 to 4, whole numbers only: "shape 1.5" fails on its
        // remainder of 0.5. This check comes before refuse, so a bad option is reported even on a
        // hidden control.
        if (!good(1) || numbers[0] % 1 != 0 || numbers[0] < 0 || numbers[0] > (name == "ShapeChange" ? 1 : 4)) return name + " has no option " + arg;
        refused = refuse(name);
        if (refused != null) return refused;
        GameObject.Find(name).GetComponent<Dropdown>().value = (int)numbers[0];
        if (name == "ShapeChange") master.shapeSystem(); else master.colorSystem();
        break;
      default:
        return "unknown command: " + line;
    }
    // Every accepted command other than show and wait ends with exactly one frame, so anything
    // Update does is in place before the next command.
    Engine.runFrame();
    return null;
  }

  // as the real UI: the camera faces the menu at level 0 and the panel above it
  string refuse(string name) {
    // The checks run in this order, so the first one that fails gives the reason: at level 0,
    // "click Delete" passes the Canvas check and stops at the view check.
    GameObject control = GameObject.Find(name);
    if (!canvas.enabled) return "the Canvas is hidden";
    // True when exactly one side holds, that is, a menu button away from level 0 or a panel
    // control at level 0.
    if (menuButtons.Contains(name) != (game.getLevel() == 0)) return name + " is out of view";
    if (control.transform.localScale.y == 0) return name + " is hidden";
    // Buttons have neither component; the null from ?. is not false, so buttons pass.
    if (control.GetComponent<Slider>()?.interactable == false || control.GetComponent<Dropdown>()?.interactable == false) return name + " is not interactable";
    return null;
  }

  static string shown(bool on) { return on ? "shown" : "hidden"; }
  static string onOff(bool on) { return on ? "on" : "off"; }

  // what the scene shows
  public string show() {
    var view = new StringBuilder();
    view.AppendLine($"level {game.getLevel()}, camera {Camera.main.transform.rotation.eulerAngles}, Canvas {shown(canvas.enabled)}");
    foreach (string name in panel) {
      GameObject control = GameObject.Find(name);
      Slider slider = control.GetComponent<Slider>();
      Dropdown dropdown = control.GetComponent<Dropdown>();
      string value = slider != null ? $" {slider.value}, {(slider.interactable ? "" : "not ")}interactable"
        : dropdown != null ? $" {dropdown.value}, {(dropdown.interactable ? "" : "not ")}interactable" : "";
      view.AppendLine($"  {name}{value}, {shown(control.transform.localScale.y != 0)}");
    }
    GameObject cubic = GameObject.Find("Cubic");
    // FindChild also sees inactive children, which Find skips.
    Transform text = cubic.transform.FindChild("CubicText");
    // Cubic counts as talking while its Renderer is enabled, and only then is its text printed.
    bool talking = cubic.GetComponent<Renderer>().enabled;
    view.AppendLine($"Cubic {shown(talking)}, rotation {cubic.transform.rotation.eulerAngles}; CubicText rotation {text.rotation.eulerAngles}");
    if (talking) view.AppendLine("Cubic says: " + text.GetComponent<TextMesh>().text);
    foreach (var (side, pinch) in hands) {
      view.AppendLine($"hand {side} at {pinch.transform.position}{(pinch.IsHolding ? ", pinching" : "")}{(pinch.GetComponent<PinchCollider>().isHoldingCube() ? ", holding a cube" : "")}");
    }
    int number = 0;
    // Numbering follows scene order, roots first and then depth first, so CubeMaster is cube 1 and
    // clones follow in the order they were made.
    foreach (GameObject cube in GameObject.FindGameObjectsWithTag("bomb")) {
      Transform t = cube.transform;
      Renderer renderer = cube.GetComponent<Renderer>();
      view.Append($"cube {++number} {cube.name} at {t.position}, scale {t.localScale}, {renderer.material.color}, ");
      // A disabled cube Renderer means the sphere shape is showing, so the Sphere child's color is
      // printed instead.
      view.Append(renderer.enabled ? "cube" : "sphere " + t.FindChild("Sphere").GetComponent<Renderer>().material.color);
      // Only child cubes carry a Line and an arrow; CubeMaster has no ChildCube, so it gets none
      // of these fields.
      if (cube.GetComponent<ChildCube>() != null) {
        LineRenderer line = t.GetChild(0).GetComponent<LineRenderer>();
        view.Append(line.gameObject.activeSelf ? $", line {line.GetPosition(0)} to {line.GetPosition(1)}" : ", line hidden");
        view.Append($", arrow {shown(t.FindChild("arrow").gameObject.activeSelf)}, gravity {onOff(cube.GetComponent<Rigidbody>().useGravity)}, collider {onOff(cube.GetComponent<Collider>().enabled)}");
      }
      view.AppendLine(master.getCurrentHoldCube() == cube ? ", selected" : "");
    }
    // Drops the newline after the last line.
    return view.ToString().TrimEnd();
  }

  static void Main() {
    var example = new Example();
    string line;
    // Stops at the end of input, or as soon as a command leaves quitAsked set.
    while (!Engine.quitAsked && (line = Console.ReadLine()) != null) {
      string output = example.apply(line);
      if (output != null) Console.WriteLine(output);
    }
  }
}
