using UnityEngine;
using UnityEngine.UI;

namespace Leap.Unity.FIT3036{
/// <summary>
/// Holds the game level: 0 menu, 1 tutorial, 2 free play; other scripts poll it each frame.
/// </summary>
public class GameController : MonoBehaviour {
    //game level
    public int level;

	void Start () {
    //start at the menu
    level = 0;
	}
	
	void Update () {
    //return to menu by hitting escape, read once a frame.
    returnMenu ();
	}

	void FixedUpdate () {
    //if it is not at the menu, face the camera forward.
    if (level > 0) {
        // Camera rotation is forced every physics step, so anything else rotating the camera is
        // overridden.
        Camera.main.transform.rotation = Quaternion.identity;
      } 
      //if it is at the menu, turn the camera around.
      else {
        Camera.main.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
      }
	}

  //get the current level.
  public int getLevel(){
    return level;
  }

  //start tutorial
  public void startTutorial() {
    level = 1;

    //Make sure all the masterCube's attributes are corrected. 
    GameObject.Find ("CubeMaster").GetComponent<MasterCube> ().setRenderUI(false);
    // Hiding the menu canvas also hides the cube panel, since MasterCube uses it as its panel.
    GameObject.Find ("Canvas").GetComponent<Canvas> ().enabled = false; 
    GameObject.Find ("SizeSlider").GetComponent<Slider> ().interactable = true;
    GameObject.Find ("ShapeChange").GetComponent<Dropdown> ().interactable = true;

    //Set the tutorial mode.
    GameObject.Find ("TutorialController").GetComponent<TutorialController>().setTutorialMode(true);
    GameObject.Find ("TutorialController").GetComponent<TutorialController>().setTutorialLevel(0);
    // Called now so tutorial step 0 text starts this frame rather than next Update.
    GameObject.Find ("TutorialController").GetComponent<TutorialController>().tutorialSystem ();
  }

  //start freeplay mod
  public void startFreePlay (){
    level = 2;
    
    //Enable GUI, waiting for player controller
    GameObject.Find ("CubeMaster").GetComponent<MasterCube> ().setEnableGUI(true);
    GameObject.Find ("CubeMaster").GetComponent<MasterCube> ().setRenderUI(false);
    GameObject.Find ("Canvas").GetComponent<Canvas> ().enabled = false;

    //allow user to interact with all the GUI.
    GameObject.Find ("SizeSlider").GetComponent<Slider> ().interactable = true;
    GameObject.Find ("TutorialController").GetComponent<TutorialController> ().setTutorialMode (false);
    GameObject.Find ("ShapeChange").GetComponent<Dropdown> ().interactable = true;
    // Scale 0.03 in all axes shows a button; elsewhere a zero y-scale is used to hide it.
    GameObject.Find ("ShapeButton").transform.localScale = new Vector3 (0.03f, 0.03f, 0.03f);
    GameObject.Find ("ColorButton").transform.localScale = new Vector3 (0.03f, 0.03f, 0.03f);
    GameObject.Find ("DeleteButton").transform.localScale = new Vector3 (0.03f, 0.03f, 0.03f);
  }

  //quit the application
  public void quitGame() {
    //if the game is running, then quit the game.
    Application.Quit();
  }

  //return to the menu
  void returnMenu() {
    //if the user hits escape, restart the masterCube hold nothing
    if (Input.GetKeyDown (KeyCode.Escape) && level > 0) {
      //bring menu back
      level = 0;
      // Pointing the selection back at CubeMaster means no child cube is selected after leaving to
      // the menu.
      GameObject.Find ("Canvas").GetComponent<Canvas> ().enabled = true;

      //changes the pointer to itself
      GameObject.Find ("CubeMaster").GetComponent<MasterCube>().setCurrentHoldCube(GameObject.Find ("CubeMaster"));
      GameObject.Find ("TutorialController").GetComponent<TutorialController> ().setTutorialMode (false);
    }
  }
}
}
