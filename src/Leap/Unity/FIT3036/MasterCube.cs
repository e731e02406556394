using UnityEngine;
using UnityEngine.UI;

namespace Leap.Unity.FIT3036{
/// <summary>
/// The root cube: pulling a pinch away from it spawns children, and it tracks which cube the panel
/// edits.
/// </summary>
public class MasterCube : MonoBehaviour {
      [Header("Pinch Detector")]
      [SerializeField]
      private PinchDetector pinchDetector_L;

      [SerializeField]
      private PinchDetector pinchDetector_R;

      [Header("Child Prefabs")]
      //child cube
      public GameObject childCube;

      [Header("Canvas")]
      public Canvas canvas;

      //GUI
      private bool renderUI = true;
      private bool enableGUI = true;

      //hold hand
      private PinchDetector currentHoldHand;

      //used to help the replicating cube looks follow the hand.
      private Vector3 prevPosition;

      //master controller of the cubes.
      public GameObject currentHoldCube;

      TutorialController tutorialController;

      //set the current cube and move the arrow to it.
      public void setCurrentHoldCube(GameObject bomb){
        // The old cube's arrow is hidden first, since after the reassignment it can no longer be
        // reached.
        if (currentHoldCube != gameObject) {
          currentArrow (false);
        }
        currentHoldCube = bomb;
        // Only a child cube has panel values and an arrow.
        if (currentHoldCube != gameObject) {
        updateUIValue ();
        // The new arrow is shown only while the panel is visible.
        if(canvas.enabled == true){
        currentArrow (true);
        }
        }
      }

      public void deleteCurrentHoldCube(){
        //destory current cube.
        Destroy (currentHoldCube);
        renderUI = false;
        // The panel is hidden before selection falls back to this object, which has no ChildCube.
        canvas.enabled = renderUI;

        //return the master cube
        setCurrentHoldCube (gameObject);
      }

      public GameObject getCurrentHoldCube(){
        return currentHoldCube;
      }

      public void setEnableGUI(bool value){
        enableGUI = value;
      }

      public bool isEnableGUI(){
        return enableGUI;
      }


      public Canvas getCanvas(){
        return canvas;
      }

      public bool getRenderUI(){
        return renderUI;
      }

      public void setRenderUI(bool value){
        renderUI = value;
      }
      
    /// <summary>
    /// The selection starts as this object, which means nothing is selected.
    /// </summary>
    void Start () {
      //initalize the UI and the current cube is itself.
      canvas.enabled = renderUI;
      currentHoldCube = gameObject;

      //Get tutorlai mode.
      tutorialController = GameObject.Find ("TutorialController").GetComponent<TutorialController>();
    }
    
    void Update () {

      //update the GUI
      enableUI ();

      print ("UI: " + renderUI);
      //Compare wiht the INTERDEFINED distance
      checkPinch(pinchDetector_L);
      checkPinch(pinchDetector_R);


    }

    //press the "U" to update the GUI
    void enableUI(){
      if (Input.GetKeyDown (KeyCode.U) && enableGUI == true) {
        UI ();
      }
    }

    //ui controller
    void UI() {
      //If pointer is not on itself.
      if (currentHoldCube != gameObject) {
        //show or hide under the circumstance
        if (renderUI == true) {
          renderUI = false;
          currentArrow(false);
        } else {
          renderUI = true;
          currentArrow(true);
        }

        //set GUI's state
        canvas.enabled = renderUI;

      }
    }

    private void checkPinch(PinchDetector pinchDetector) {
    Transform pinchTransform = pinchDetector.gameObject.transform;
    float range = Vector3.Distance (pinchTransform.position, gameObject.transform.position);
    if (pinchDetector.DidStartHold && currentHoldHand == null && range < 1) {
      currentHoldHand = pinchDetector;
    }

    //a released pinch gives up its claim.
    if (pinchDetector.DidRelease && currentHoldHand == pinchDetector) {
      currentHoldHand = null;
    }

    //if the holding hand pulls away from this cube, spawn a child cube.
    if (pinchDetector.IsHolding) {
      // Spawn needs the same hand that started the pinch within 1 unit to move over 2 units away
      // while not carrying a cube.
      if (range > 2 && currentHoldHand == pinchDetector && !currentHoldHand.GetComponent<PinchCollider>().isHoldingCube()) {

        //if there is no tutorial mode, or at level 0
        if (!tutorialController.isTutorialMode () || tutorialController.getTutorialLevel () == 0) {
          //the new child cube follows the holding hand.
          GameObject node = (GameObject)Instantiate (childCube, pinchTransform.position, Quaternion.identity);
          // Children get both pinch detectors here since the prefab's own are not shared with the
          // scene hands.
          node.GetComponent<ChildCube> ().setParentBomb (gameObject);
          node.GetComponent<ChildCube> ().setPinchDetector (pinchDetector_L, pinchDetector_R);
          node.GetComponent<ChildCube> ().setCurrentHold (pinchDetector);
          node.GetComponent<Collider> ().enabled = true; 
          node.transform.position = pinchTransform.position;
          // Releasing the claim means one pinch spawns one child; a new pinch is needed for the
          // next.
          currentHoldHand = null;
          }
        }
      }
    }


    //update UI's value to let users know which cube is selected.
    void updateUIValue(){
      //Cube Size
      GameObject.Find ("SizeSlider").GetComponent<Slider>().value = (currentHoldCube.transform.localScale.x - 1) * 10;

      //Cube Shape
      GameObject.Find ("ShapeChange").GetComponent<Dropdown>().value = currentHoldCube.GetComponent<ChildCube> ().getCurrentShape();

      //Cube Color
      GameObject.Find ("ColorChange").GetComponent<Dropdown>().value = currentHoldCube.GetComponent<ChildCube> ().getColour();

      //set the attribute to show what you enable.
      if (currentHoldCube.GetComponent<ChildCube> ().isColorEnable () == true) {
        GameObject.Find ("TextColor").transform.localScale = new Vector3 (0.03f, 0.03f, 0.03f);
        GameObject.Find ("ColorChange").transform.localScale = new Vector3 (0.03f, 0.03f, 0.03f);
      } else {
        // Zero y-scale flattens the control to hide it while keeping it in the layout.
        GameObject.Find ("TextColor").transform.localScale = new Vector3 (0.03f, 0f, 0.03f);
        GameObject.Find ("ColorChange").transform.localScale = new Vector3 (0.03f, 0f, 0.03f);
      }

      if (currentHoldCube.GetComponent<ChildCube> ().isShapeEnable () == true) {
        GameObject.Find ("TextShape").transform.localScale = new Vector3 (0.03f, 0.03f, 0.03f);
        GameObject.Find ("ShapeChange").transform.localScale = new Vector3 (0.03f, 0.03f, 0.03f);
      } else {
        GameObject.Find ("TextShape").transform.localScale = new Vector3 (0.03f, 0f, 0.03f);
        GameObject.Find ("ShapeChange").transform.localScale = new Vector3 (0.03f, 0f, 0.03f);
      }
    }

    //size's button
    public void sizeSystem(){
      float size = GameObject.Find ("SizeSlider").GetComponent<Slider> ().value;
      currentHoldCube.GetComponent<ChildCube> ().setSize (size);
    }

    //shape's button
    public void shapeSystem(){
      int value = GameObject.Find ("ShapeChange").GetComponent<Dropdown> ().value;
      currentHoldCube.GetComponent<ChildCube> ().setShape (value);
    }

    //color's button
    public void colorSystem(){
      int value = GameObject.Find ("ColorChange").GetComponent<Dropdown> ().value;
      currentHoldCube.GetComponent<ChildCube> ().setColor (value);
    }


    //Inheritance's button
    public void shapeUnlockSystem(){
      if (currentHoldCube.GetComponent<ChildCube> ().isShapeEnable () == true) {
        currentHoldCube.GetComponent<ChildCube> ().setShapeEnable (false);
      } else {
        currentHoldCube.GetComponent<ChildCube> ().setShapeEnable (true);
      }
      updateUIValue ();
    }

    /// <summary>
    /// Toggles the selected cube's colour flag and refreshes the panel so the colour controls
    /// appear or vanish.
    /// </summary>
    public void colorUnlockSystem(){
      if (currentHoldCube.GetComponent<ChildCube> ().isColorEnable () == true) {
        currentHoldCube.GetComponent<ChildCube> ().setColorEnable(false);
      } else {
        currentHoldCube.GetComponent<ChildCube> ().setColorEnable(true);
      }
      updateUIValue ();
    }

    //update the red triangle to show the current held cube.
    private void currentArrow(bool show){
      // Each selectable cube needs a child named arrow or this throws.
      GameObject arrow = currentHoldCube.transform.FindChild ("arrow").gameObject;
      arrow.SetActive (show);
    }
  }

}
