/*
 * Drives the game through Example.apply and then reads the scene through GameObject.Find, the
 * "bomb" tag and the example's public fields. xUnit makes a new GameTests instance for each test,
 * so the field below builds a fresh scene and runs its first frame before every test. Because the
 * scene lives in Engine's static lists, each new scene replaces the last one. run fails the test
 * on any message apply returns, while tests that expect a refusal call apply directly.
 */
using System;
using System.IO;
using System.Linq;
using Leap.Unity.FIT3036;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Drives the game through the example's own commands, as a user would, then reads the scene.
public class GameTests {
  Example game = new Example();

  // a child cube spawned in free play, held by the left hand at (6, 4, 6)
  static readonly string[] spawn = { "click FreePlay", "hand L 6 4 3", "pinch L", "hand L 6 4 5.5", "hand L 6 4 6" };
  // then the right hand pulls a copy off it, to (6, 4, 7.5)
  static readonly string[] duplicate = { "hand R 6 4 6.2", "pinch R", "hand R 6 4 7", "hand R 6 4 7.5" };

  /// <summary>
  /// Every command must be accepted; any returned message, such as a refused click, fails the test
  /// with that text.
  /// </summary>
  void run(params string[] commands) {
    foreach (string command in commands) {
      Assert.Null(game.apply(command));
    }
  }

  /// <summary>
  /// CubeMaster is at index 0, since it is in the scene before any clone; clones join the roots as
  /// they are made, so [1] is the first child spawned and [2] the next.
  /// </summary>
  static GameObject[] cubes() { return GameObject.FindGameObjectsWithTag("bomb"); }
  static GameObject find(string name) { return GameObject.Find(name); }
  static Vector3 euler(GameObject go) { return go.transform.rotation.eulerAngles; }
  GameObject selected() { return game.master.getCurrentHoldCube(); }
  static bool tutorialMode() { return find("TutorialController").GetComponent<TutorialController>().isTutorialMode(); }
  /// <summary>
  /// The Line child, the first child of each child cube.
  /// </summary>
  static GameObject line(GameObject cube) { return cube.transform.GetChild(0).gameObject; }

  [Fact]
  public void startsAtTheMenu() {
    Assert.Equal(0, game.game.getLevel());
    Assert.True(game.canvas.enabled);
    // At the menu the camera's yaw is 180; free play turns it to 0.
    Assert.Equal(new Vector3(0, 180, 0), euler(find("Main Camera")));
  }

  [Fact]
  public void freePlayOpensEveryControl() {
    // as the tutorial's step 3 leaves them
    find("SizeSlider").GetComponent<Slider>().interactable = false;
    find("ShapeChange").GetComponent<Dropdown>().interactable = false;
    find("DeleteButton").transform.localScale = new Vector3(0.03f, 0, 0.03f);
    run("click FreePlay");
    Assert.Equal(2, game.game.getLevel());
    Assert.True(find("SizeSlider").GetComponent<Slider>().interactable);
    Assert.True(find("ShapeChange").GetComponent<Dropdown>().interactable);
    // 0.03 is the scale the example gives each control; a y of 0 would read as hidden.
    Assert.All(new[] { "ShapeButton", "ColorButton", "DeleteButton" }, b => Assert.Equal(0.03f, find(b).transform.localScale.y));
    Assert.False(tutorialMode());
    Assert.Equal(new Vector3(0, 0, 0), euler(find("Main Camera")));
  }

  [Fact]
  public void quitAsksToEnd() {
    run("click Quit");
    Assert.True(Engine.quitAsked);
  }

  [Fact]
  public void escapeFromTheTutorialGoesBackToTheMenu() {
    run("click Tutorial", "hand L 6 4 3", "pinch L", "hand L 6 4 5.5", "key U", "key Escape");
    Assert.Equal(0, game.game.getLevel());
    Assert.False(game.hands["L"].GetComponent<PinchCollider>().isHoldingCube());
    Assert.True(game.canvas.enabled);
    // With nothing held, the selection falls back to CubeMaster.
    Assert.Equal(game.master.gameObject, selected());
    Assert.Single(cubes());
    Assert.False(tutorialMode());
    Assert.False(find("Cubic").GetComponent<Renderer>().enabled);
    // Escape in a frame with no physics step
    run("click FreePlay");
    // runFrame(0) runs Update but no FixedUpdate, so the level must change without a physics step.
    Engine.pressKey(KeyCode.Escape);
    Engine.runFrame(0);
    Assert.Equal(0, game.game.getLevel());
  }

  [Fact]
  public void pullingAwayFromCubeMasterSpawnsOneChild() {
    // The first four steps stop at z 5.5, where the child already exists.
    run(spawn.Take(4).ToArray());
    Assert.Equal(2, cubes().Length);
    // Pulling further keeps the count at two: one pull spawns one child, and that child then
    // follows the hand.
    run("hand L 6 4 6", "hand L 6 4 6.5", "hand L 6 4 7");
    GameObject child = cubes()[1];
    Assert.Equal(2, cubes().Length);
    Assert.Equal(new Vector3(6, 4, 7), child.transform.position);
    // a hand that carries a cube spawns none: back at CubeMaster, pinch it and the cube, pull away
    run("hand L 6 4 6.2", "hand L 6 4 5.4", "hand L 6 4 4.6", "hand L 6 4 3.8", "release L", "hand L 6 4 3.4", "pinch L",
      "hand L 6 4 4.2", "hand L 6 4 5", "hand L 6 4 5.8");
    // Still two cubes, and the child followed to 5.8, so this pull moved the carried cube instead
    // of spawning one.
    Assert.Equal(2, cubes().Length);
    Assert.Equal(new Vector3(6, 4, 5.8f), child.transform.position);
    // a pinch released at CubeMaster leaves it free for the other hand
    run("hand L 6 4 3", "release L", "pinch L", "release L", "hand R 6 4 3", "pinch R", "hand R 6 4 4", "hand R 6 4 5.5");
    // The right hand's pull now spawns a third cube.
    Assert.Equal(3, cubes().Length);
  }

  [Fact]
  public void aHeldCubeFollowsTheHandAndDrops() {
    var log = new StringWriter();
    // print writes to standard error, so this captures the "Holding Time: " line; the writer stays
    // set for the rest of the process.
    Console.SetError(log);
    run(spawn);
    run("hand L 6 4.5 6.5");
    GameObject child = cubes()[1];
    Assert.Equal(new Vector3(6, 4.5f, 6.5f), child.transform.position);
    Assert.False(child.GetComponent<Collider>().enabled);
    Assert.False(child.GetComponent<Rigidbody>().useGravity);
    Assert.Equal(child, selected());
    run("release L", "hand L 6 4 3");
    // With no physics, the dropped cube stays where it was let go even though gravity is back on.
    Assert.Equal(new Vector3(6, 4.5f, 6.5f), child.transform.position);
    Assert.True(child.GetComponent<Collider>().enabled);
    Assert.True(child.GetComponent<Rigidbody>().useGravity);
    Assert.Contains("Holding Time: ", log.ToString());
  }

  [Fact]
  public void theOtherHandPullsACopyOffAHeldCube() {
    run(spawn);
    // Opens the panel, makes the held cube a red sphere, then closes the panel.
    run("key U", "click Shape", "shape 1", "click Color", "color 1", "key U");
    run(duplicate);
    // Five frames of 0.02 seconds each.
    run("wait 0.1");
    GameObject parent = cubes()[1], copy = cubes()[2];
    Assert.Equal(new Vector3(6, 4, 7.5f), copy.transform.position);
    Assert.Equal(parent.transform.position, line(copy).GetComponent<LineRenderer>().GetPosition(0));
    Assert.Equal(copy.transform.position, line(copy).GetComponent<LineRenderer>().GetPosition(1));
    // The disabled Renderer shows the copy kept the sphere shape, and the next check shows it kept
    // the red color too.
    Assert.False(copy.GetComponent<Renderer>().enabled);
    Assert.Equal(Color.red, copy.GetComponent<Renderer>().material.color);
    // The copy, held by the right hand, becomes the selection.
    Assert.Equal(copy, selected());
  }

  [Fact]
  public void theTutorialAllowsNoCopyBeforeStepTwo() {
    run("click Tutorial");
    // Skips "click FreePlay", since the tutorial is already running.
    run(spawn.Skip(1).ToArray());
    run(duplicate);
    // Still only CubeMaster and the one child.
    Assert.Equal(2, cubes().Length);
  }

  [Fact]
  public void linesRunFromParentToChild() {
    run(spawn);
    run("wait 0.1");
    GameObject child = cubes()[1];
    LineRenderer childLine = line(child).GetComponent<LineRenderer>();
    Assert.True(line(child).activeSelf);
    // From CubeMaster's position (6, 4, 3) to the child's.
    Assert.Equal(new Vector3(6, 4, 3), childLine.GetPosition(0));
    Assert.Equal(new Vector3(6, 4, 6), childLine.GetPosition(1));
    // L hides the line, and a second L shows it again.
    run("key L");
    Assert.False(line(child).activeSelf);
    run("key L");
    Assert.True(line(child).activeSelf);
    // delete the parent of a copy: the copy's line hides
    run(duplicate);
    GameObject copy = cubes()[2];
    run("release R", "key U", "click Delete");
    // Delete removed the parent, leaving only CubeMaster and the copy, in scene order.
    Assert.Equal(new[] { game.master.gameObject, copy }, cubes());
    run("wait 0.1");
    // The copy's line is checked after five more frames.
    Assert.False(line(copy).activeSelf);
  }

  [Fact]
  public void gTogglesGravity() {
    run(spawn);
    run("release L");
    Rigidbody body = cubes()[1].GetComponent<Rigidbody>();
    Assert.True(body.useGravity);
    run("key G");
    Assert.False(body.useGravity);
    run("key G");
    Assert.True(body.useGravity);
  }

  [Fact]
  public void aCubeCarriedOutOfTheBoxComesBack() {
    run(spawn);
    GameObject child = cubes()[1];
    child.transform.rotation = Quaternion.Euler(new Vector3(30, 40, 50));
    run("hand L 6 3.2 6", "hand L 6 2.4 6", "hand L 6 1.6 6", "hand L 6 0.8 6", "hand L 6 0 6");
    // Vector3 equality allows a distance under 1e-5, so the cube must land on these coordinates
    // almost exactly, with its rotation cleared.
    Assert.Equal(new Vector3(6.26f, 6.25f, 3.42f), child.transform.position);
    Assert.Equal(new Vector3(0, 0, 0), euler(child));
  }

  [Fact]
  public void uTogglesThePanelForTheSelectedChild() {
    run("click FreePlay", "key U");
    Assert.False(game.canvas.enabled);
    run(spawn.Skip(1).ToArray());
    GameObject arrow = cubes()[1].transform.FindChild("arrow").gameObject;
    run("key U");
    Assert.True(game.canvas.enabled);
    Assert.True(arrow.activeSelf);
    run("key U");
    Assert.False(game.canvas.enabled);
    Assert.False(arrow.activeSelf);
    // With the GUI disabled, U no longer shows the Canvas.
    game.master.setEnableGUI(false);
    run("key U");
    Assert.False(game.canvas.enabled);
  }

  [Fact]
  public void theSliderSetsAndShowsEachCubesSize() {
    run(spawn);
    GameObject first = cubes()[1];
    // A slider value of 5 gives the held cube a scale of 1.5.
    run("key U", "slide 5");
    Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), first.transform.localScale);
    Slider slider = find("SizeSlider").GetComponent<Slider>();
    // The right hand pulls a second child off CubeMaster; that child becomes selected, and the
    // slider shows 0 for it.
    run("release L", "hand R 6 4 3", "pinch R", "hand R 6 4 1", "hand R 6 4 0.5", "wait 0.1");
    Assert.NotEqual(first, selected());
    Assert.Equal(0, slider.value);
    run("release R", "pinch L");
    Assert.Equal(first, selected());
    // Compared to three decimals: pinching the first cube again puts its size back on the slider.
    Assert.Equal(5, slider.value, 3);
  }

  [Fact]
  public void theShapeButtonShowsTheShapeControls() {
    run(spawn);
    run("key U");
    Assert.Equal(0, find("ShapeChange").transform.localScale.y);
    // apply returns refuse's reason, because the shape controls start at a y scale of 0.
    Assert.Equal("ShapeChange is hidden", game.apply("shape 1"));
    run("click Shape");
    Assert.Equal(0.03f, find("ShapeChange").transform.localScale.y);
    Assert.Equal(0.03f, find("TextShape").transform.localScale.y);
    run("shape 1");
    Assert.False(cubes()[1].GetComponent<Renderer>().enabled);
  }

  [Fact]
  public void theColorButtonShowsTheColourControls() {
    run(spawn);
    run("key U", "click Color");
    Assert.Equal(0.03f, find("ColorChange").transform.localScale.y);
    run("color 1", "wait 0.1");
    GameObject child = cubes()[1];
    Assert.Equal(Color.red, child.GetComponent<Renderer>().material.color);
    // The color reaches the line and the sphere as well.
    Assert.Equal(Color.red, line(child).GetComponent<Renderer>().material.color);
    Assert.Equal(Color.red, child.transform.FindChild("Sphere").GetComponent<Renderer>().material.color);
    // CubeMaster stays white.
    Assert.Equal(Color.white, game.master.GetComponent<Renderer>().material.color);
  }

  [Fact]
  public void deleteRemovesTheSelectedCube() {
    run(spawn);
    run("key U", "click Delete");
    Assert.Single(cubes());
    Assert.False(game.hands["L"].GetComponent<PinchCollider>().isHoldingCube());
    // Deleting also closes the panel and frees the hand.
    Assert.False(game.canvas.enabled);
    Assert.Equal(game.master.gameObject, selected());
  }

  /// <summary>
  /// Each step pairs a command with the start of what Cubic must then say, or null for no check;
  /// every spoken step must also find Cubic shown and turned since before the command.
  /// </summary>
  [Fact]
  public void theTutorialRunsThroughTwice() {
    (string command, string says)[] steps = {
      ("click Tutorial", "Hi my name is cubic!"), ("wait 3.1", "Try pinching the cube"),
      ("hand L 6 4 3", null), ("pinch L", null), ("hand L 6 4 5.5", null), ("hand L 6 4 6", null),
      ("wait 3.1", "Now try pressing 'U'"), ("key U", null), ("wait 0.1", "Now try changing the size"),
      ("slide 5", "Press 'U' again to close the GUI."), ("key U", null), ("wait 0.1", "Great!"),
      ("wait 3.1", "Use your other hand"),
      (duplicate[0], null), (duplicate[1], null), (duplicate[2], null), (duplicate[3], null), ("wait 0.1", "Now the cube has a child!"),
      ("wait 3.1", "Now let's add an attribute to it."), ("wait 4.1", "Press 'U' to bring up the GUI."), ("wait 4.1", null),
      ("key U", null), ("wait 0.1", "Press 'Shape' button"), ("click Shape", "Try changing the shape"),
      ("shape 1", "Try picking up the parent cube."), ("key U", null), ("wait 0.1", "Great! You now understand"),
      ("release L", null), ("release R", null), ("key Escape", null) };
    TextMesh text = find("CubicText").GetComponent<TextMesh>();
    Renderer cubic = find("Cubic").GetComponent<Renderer>();
    // Two rounds: the Escape at the end must leave the tutorial able to run again from the start.
    for (int round = 0; round < 2; round++) {
      foreach (var (command, says) in steps) {
        Vector3 turned = euler(cubic.gameObject);
        run(command);
        if (says != null) {
          Assert.StartsWith(says, text.text);
          Assert.True(cubic.enabled);
          Assert.NotEqual(turned, euler(cubic.gameObject));
        }
      }
      // Cubic is hidden after each round.
      Assert.False(cubic.enabled);
    }
  }

  [Fact]
  public void cubicTextTurnsToTheCamera() {
    GameObject text = find("CubicText");
    // The text faces the camera: yaw 180 at the menu, and 0 once free play has turned the camera
    // and five frames have run.
    Assert.Equal(new Vector3(0, 180, 0), euler(text));
    run("click FreePlay", "wait 0.1");
    Assert.Equal(new Vector3(0, 0, 0), euler(text));
  }

  [Fact]
  public void theUiAnswersOnlyWhatTheCameraFaces() {
    Assert.Equal("DeleteButton is out of view", game.apply("click Delete"));
    run("click FreePlay");
    // Once free play hides the Canvas, that check comes first, even for a menu button.
    Assert.Equal("the Canvas is hidden", game.apply("click Quit"));
    Assert.Equal("unknown command: jump", game.apply("jump"));
    Assert.Equal("slide needs a number: slide x", game.apply("slide x"));
  }
}
