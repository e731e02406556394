using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Leap.Unity.FIT3036{
/// <summary>
/// Runs the tutorial as steps 0 to 4 in tutorialLevel, advancing on selection, panel state, size,
/// cube count and shape.
/// </summary>
public class TutorialController : MonoBehaviour {
    [Header("Configuration")]
    public bool tutorialMode;
    public int tutorialLevel;
    private GameObject masterCube;
    private GameObject cubic;
    private GameObject[] cubes;
    private Vector3 cubeSize;
    private TextMesh cubicText;

  void Start () {

    //Get cube master.
    masterCube = GameObject.Find("CubeMaster");

    //Get cubic and its components.
    cubic = GameObject.Find ("Cubic");
    cubicText = GameObject.Find ("CubicText").GetComponent<TextMesh>();
    	
  }

  void Update () {

    //Actives tutorial helper system.
    tutorialSystem ();

    //If it is not tutorial mode, then unactive cubic
    if (isTutorialMode () == false) {
      cubic.GetComponent<Renderer>().enabled = false;
      cubicText.text = string.Empty;
    } else {
      cubic.GetComponent<Renderer>().enabled = true;
    }

    //rotate cubic
    float spin = 30.0f;
    // Spins at 30 degrees per second regardless of frame rate.
    cubic.transform.Rotate(Vector3.up, spin * Time.deltaTime);
  }

  //Check wether the system is in the tutorial mode.
  public bool isTutorialMode() {
      return tutorialMode;
    }

    //Get the current level of tutorial mode.
    public int getTutorialLevel () {
      return tutorialLevel;
    }

    //update the current tutorial mode's level.
    public void setTutorialLevel(int level) {
      tutorialLevel = level;
    }

    //Set wether tutorial mode is on.
    public void setTutorialMode(bool mode) {
      tutorialMode = mode;
    }

    //Start tutorial system.
    public void tutorialSystem(){
      //grab the Master cube in order to get all the methods we need.
      MasterCube mController = masterCube.GetComponent<MasterCube>();

      if(tutorialMode){ 

      	tutorial (mController);

      }

    }

    //Tutorial mode work flow.
    private void tutorial(MasterCube master){
      //Begin at step 1
      if (getTutorialLevel () == 0 && master.getCurrentHoldCube () == masterCube) {

        //Call cubic to give necessary introduction to users
        if (!cubicText.text.Equals("Try pinching the cube at the center and pull away from it.")){
          // Repeats every frame of step 0 until the delayed text replaces it, keeping the greeting
          // shown.
          cubicText.text = "Hi my name is cubic! I am here to teach you about inheritance.";
          cubicText.gameObject.transform.localPosition = new Vector3 (-3.33f, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);
        }
        
        // A new 3 second coroutine is started every frame of this step, so the text keeps being
        // set after it appears.
        StartCoroutine(changeText (3, -3.6f, "Try pinching the cube at the center and pull away from it."));

        //disable GUI before the cube isn't duplated
        master.setEnableGUI (false);

        //if player duplicating the cube using instructions, then go to the next step.
      } else if (getTutorialLevel () == 0 && master.getCurrentHoldCube () != masterCube) {
        //enable GUI operation.
        master.setEnableGUI (true);
        // Step 0 ends once a spawned child becomes selected, and its scale becomes the baseline
        // for the size check.
        setTutorialLevel (1);

        //get the size of the parent, set as initial size.
        cubeSize = masterCube.GetComponent<MasterCube>().getCurrentHoldCube().transform.localScale;

        //disable buttons system.
        GameObject.Find ("ShapeButton").transform.localScale = new Vector3 (0.03f, 0f, 0.03f);
        GameObject.Find ("ColorButton").transform.localScale = new Vector3 (0.03f, 0f, 0.03f);
        GameObject.Find ("DeleteButton").transform.localScale = new Vector3 (0.03f, 0f, 0.03f);
  
        //give players a hint about how to bring up GUI.
        StartCoroutine(changeText (3, -3.64f, "Now try pressing 'U' on your keyboard to bring up the GUI.")); 

      } else if (getTutorialLevel () == 1 && master.getRenderUI()) {

        //ask user to change size.
        cubicText.text = "Now try changing the size by slding the slider with your index finger.\n In inheritance, we currently inherited the function of sizeChange, this mean as a child, it could also change it's size.";
        cubicText.gameObject.transform.localPosition = new Vector3 (-8.93f, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);

        // Step 1 asks for a larger size only; shrinking does not advance.
        if(master.getCurrentHoldCube ().transform.localScale.x > cubeSize.x) {
          cubicText.gameObject.transform.localPosition = new Vector3 (-1.515f, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);
          cubicText.text = "Press 'U' again to close the GUI.";
        }

      } else if (getTutorialLevel() == 1 && master.getCurrentHoldCube().transform.localScale.x > cubeSize.x) {

        //when users finish changing the size.
        cubicText.text = "Let's try duplicating it.";
        StartCoroutine(changeText (3, -5.45f, "Use your other hand and pinch on the duplicated cube, while holding it in another hand."));

        //when users close the GUI again.
        if(master.getCanvas().enabled == false) {
          cubicText.text = "Great!";
          cubicText.gameObject.transform.localPosition = new Vector3 (-0.227f, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);
          setTutorialLevel(2);
          master.setEnableGUI(false);
        }

      } else if (getTutorialLevel() == 2) {

        //find how many cubes are there now.
        cubes = GameObject.FindGameObjectsWithTag ("bomb");
        // Three objects tagged bomb are needed, typically the root, the first child and its clone.
        if (cubes.Length >= 3) {
          //change text
          cubicText.text = "Now the cube has a child!";
          cubicText.gameObject.transform.localPosition = new Vector3 (-1.465f, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);
          setTutorialLevel(3);
          master.setEnableGUI(true);
          GameObject.Find ("ShapeButton").transform.localScale = new Vector3 (0.03f, 0.03f, 0.03f);
        }

      } else if (getTutorialLevel() == 3) {

        //disable the size's slider.
        GameObject.Find ("SizeSlider").GetComponent<Slider>().interactable = false;

        //Use this to arrange all the texts flow.
        if (!cubicText.text.Equals("Now let's add an attribute to it.") && !cubicText.text.Equals("Press 'U' to bring up the GUI.") && !cubicText.text.Equals("Press 'Shape' button with your index finger.") && !cubicText.text.Equals("Try changing the shape with your index finger.")) {
          StartCoroutine (changeText (3, -1.716f, "Now let's add an attribute to it."));
          print (cubicText.text.Equals ("Now let's add an attribute to it."));
        }

        if (cubicText.text.Equals ("Now let's add an attribute to it.")) {
          StartCoroutine (changeText (4, -1.708f, "Press 'U' to bring up the GUI."));
        }

        if (cubicText.text.Equals ("Press 'U' to bring up the GUI.") && master.getRenderUI () && !master.getCurrentHoldCube ().GetComponent<ChildCube> ().isShapeEnable ()) {
          //texts still due from this step's earlier frames would undo this one.
          StopAllCoroutines ();
          cubicText.text = "Press 'Shape' button with your index finger.";
          cubicText.gameObject.transform.localPosition = new Vector3 (-2.339f, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);
        }

        if (cubicText.text.Equals ("Press 'Shape' button with your index finger.") && master.getCurrentHoldCube ().GetComponent<ChildCube> ().isShapeEnable ()) {
          cubicText.text = "Try changing the shape with your index finger.";
          cubicText.gameObject.transform.localPosition = new Vector3 (-2.55f, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);
        }

        //after finish changing its shape.
        if (master.getCurrentHoldCube ().GetComponent<ChildCube> ().getCurrentShape () == 1 && master.getRenderUI ()) {
          StopAllCoroutines ();
          cubicText.text = "Try picking up the parent cube. \nYou will notice that the parent does not have function to change shapes.\n It is because the ability to change shape is only enable in it's child. \n However, shapes are enabled in both parent and child, this shows the reusing of 'shapes' codes in inheritance. \n Press 'U' to close GUI.";
          cubicText.gameObject.transform.localPosition = new Vector3 (-9.75f, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);

          //disable shape button and shape changer.
          GameObject.Find ("ShapeButton").transform.localScale = new Vector3 (0.03f, 0f, 0.03f);
          GameObject.Find ("ShapeChange").GetComponent<Dropdown> ().interactable = false;
          setTutorialLevel (4);
        }
      } else if (getTutorialLevel() == 4 && master.getRenderUI() == false) {

        //close GUI was called at last step.
          master.setEnableGUI(false);
          cubicText.text = "Great! You now understand how inheritance work! \n 'Esc' to return to menu.";
          cubicText.gameObject.transform.localPosition = new Vector3 (-2.71f, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);
      }

      }

    //change text in coroutine, make cubic looks more receptive.
    IEnumerator changeText(int seconds, float positionX, string text) {
        // Text and position change together after the delay, so they stay matched.
        yield return new WaitForSeconds(seconds);
        cubicText.gameObject.transform.localPosition = new Vector3 (positionX, cubicText.gameObject.transform.localPosition.y, cubicText.gameObject.transform.localPosition.z);
        cubicText.text = text;
      }
    }
  }
