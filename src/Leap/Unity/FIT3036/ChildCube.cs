using UnityEngine;
using UnityEngine.UI;
using Leap.Unity;

namespace Leap.Unity.FIT3036{
  /// <summary>
  /// A held cube that the other hand pinches and pulls away from is cloned as its child, copying
  /// shape and colour and linked back by a drawn line.
  /// </summary>
  public class ChildCube : MonoBehaviour {
    
    //A script for the moveable transparent cube that is spawned from a parent cube.

      [Header("Pinch Detector")]

      [SerializeField]
      private PinchDetector pinchDetector_L;

      [SerializeField]
      private PinchDetector pinchDetector_R;

      [Header("UI Checker")]
      public bool shapeEnable = false;
      public bool colorEnable = false;

      //liner renderer
      private GameObject lineRen;

      //show or hide line
      private bool showLine = true;

      private bool gravity = true;

      //parent cube
      private GameObject parentBomb;

      [Header("Bomb Attributes")]
      //cube size
      public float size = 1f;
      //element
      public string element = string.Empty;

      //current color
      private Color currentColor;

      //hold hand
      private PinchDetector currentHoldHand;

      //used to help the replicating cube looks follow the hand.
      private Vector3 prevPosition;

      //how long the user hold the cube.
      private float holdDuration;

      //cube shapes
      private int currentShape;

      //cube colors
      private int colorNum;

    
    /// <summary>
    /// Assumes the first child is the line object; its colour matches the cube at spawn and is kept
    /// in step by setColor.
    /// </summary>
    void Start () {
      //Connect the line renderer to make it more easier to track the cube's parent.
      lineRen = transform.GetChild (0).gameObject;
      //set the line's color
      lineRen.GetComponent<Renderer> ().material.color = gameObject.GetComponent<Renderer> ().material.color;
     
    }
    
    void Update () {
      //If there is a parent, then linerenderer is activate.
      if (parentBomb != null) {
        // The L toggle state is reapplied every frame, so the line reappears as soon as a parent
        // is set.
        lineRen.SetActive(showLine);

        LineRenderer lRen = lineRen.GetComponent<LineRenderer> ();

        //set the value of position or the width of the line.
        lRen.SetWidth(0.1f, 0.1f);

        //line starting from parent's position, end with this cube position.
        lRen.SetPosition(0, parentBomb.transform.position);
        lRen.SetPosition(1, transform.position);

        //Hide and show the line by pressing "L".
        hideLine ();
      } else {
        lineRen.SetActive(false);
      }


      //gravity function.
      enableGravity();

      //determine whether we pick up or drop the cube.
      checkPinch(pinchDetector_L);
      // Both hands are checked each frame; currentHoldHand makes only the first hand to start a
      // pinch within 1 unit the holder.
      checkPinch(pinchDetector_R);

      //make sure it doesn't fall out of the range.
      outOfRange ();

      //GameController will be the gamemaster.
      GameObject gameMaster = GameObject.Find ("GameController");

      // Looked up by name every frame, so a scene without a GameController object throws here.
      GameController gController = gameMaster.GetComponent<GameController> ();

      //at the menu, all cubes will be destroyed.
      if(gController.getLevel() == 0){
        // Level 0 is the menu, so every spawned cube removes itself when the player returns to it.
        Destroy (gameObject);
      }

  }

    //Hide and show the line by pressing "L".
    void hideLine(){
      if (Input.GetKeyDown (KeyCode.L)) {
        if (showLine == true) {
          showLine = false;
          lineRen.SetActive(false);
        } else {
          showLine = true;
          lineRen.SetActive(true);
        }
      }
    }

    //Enable gravity by hitting "G".
    void enableGravity(){
      
      if (Input.GetKeyDown (KeyCode.G)) {
        if (gravity == true) {
          gravity = false;
          gameObject.GetComponent<Rigidbody> ().useGravity = false;
        } else {
          gravity = true;
          gameObject.GetComponent<Rigidbody> ().useGravity = true;
        }
      }
    }

    //grab the cube
    private void checkPinch(PinchDetector pinchDetector) {
        //grab the transform of the thumb from the right hand.
        // Distances below are in world units from the pinch point to the cube centre, not from its
        // surface.
        Transform pinchTransform = pinchDetector.gameObject.transform;
       
        //find the distance between the cube and the thumb.
        float range = Vector3.Distance (pinchTransform.position, gameObject.transform.position);

        //if the thumb is holding the cube within the cube, then it will be held and kept moving with the hand.
        if (pinchDetector.DidStartHold && currentHoldHand == null && range < 1) {
          // Claimed only when no hand holds it yet, so a second hand cannot steal a cube already
          // being held.
          currentHoldHand = pinchDetector;
        }

      //if the thumb release the cube, it will drop with the gravity.
      if(pinchDetector.DidRelease && currentHoldHand == pinchDetector) {

        //update that the cube is not holding.
        currentHoldHand.gameObject.GetComponent<PinchCollider>().setHoldCube(false);

        //empty
        currentHoldHand = null;

        //set the back the ability to collide with amount.
        gameObject.GetComponent<Collider>().enabled = true; 

        //enables gravity.
        gameObject.GetComponent<Rigidbody>().useGravity = true;

        //update the holding duration.
        setHoldDuration(Time.time - pinchDetector.LastHoldTime);
        // Duration runs from the detector's last hold start to now, e.g. started at 12.0 and
        // released at 14.5 gives 2.5.
        print("Holding Time: " + holdDuration);
      }


        //If the cube is being held.
        if (pinchDetector.IsHolding){
          
          // While held, collider and gravity stay off so the cube follows the hand without being
          // pushed or dropping.
          if (range < 1 && currentHoldHand == pinchDetector) {

            //get the current master cube and set this cube as the current hold cube.
            GameObject.Find ("CubeMaster").GetComponent<MasterCube> ().setCurrentHoldCube(gameObject);

            //disables the cube and gravity function and make it looks more real.
            gameObject.GetComponent<Collider>().enabled = false;
            gameObject.GetComponent<Rigidbody>().useGravity = false;

            //update that it is holding.
            currentHoldHand.gameObject.GetComponent<PinchCollider>().setHoldCube(true);

            //transform the cube with the hand.
            Transform handTransform = currentHoldHand.gameObject.transform;
            // The cube snaps to the pinch point each frame rather than keeping its offset from the
            // hand.
            transform.position = handTransform.position;
          }

          //if the cube is not of the thumb that holding the cube.
          else if (range < 1 && currentHoldHand != pinchDetector) {

            //this is because the thumb and index finger are two different hands, it is not allowed to choose what you want.
            //Thus, I use the previous position of the hand(thumb).
            prevPosition = pinchTransform.position;
          }

          //do the duplication system, similarly to the way how the cube moves with the hand.
          else if (range > 1 && currentHoldHand != pinchDetector){
            //Check which hand is holding.
            PinchDetector otherHand = pinchDetector_L;
            // The hand checked here is the duplicating hand; the other hand must be the one
            // flagged as holding a cube.
            if (pinchDetector == pinchDetector_L) {
              otherHand = pinchDetector_R;
            }
         
            //Get the tutorial mode.
            TutorialController tutorial = GameObject.Find ("TutorialController").GetComponent<TutorialController> ();
            
            //Make sure it is not at the 1st and 2nd step of tutorial mode.
            if (!(tutorial.isTutorialMode () && tutorial.getTutorialLevel () != 2)) {

              //Use the previous position to make sure what i wanted.
              if (prevPosition != Vector3.zero && otherHand.GetComponent<PinchCollider>().isHoldingCube() && !pinchDetector.GetComponent<PinchCollider>().isHoldingCube()) {

                
                //make sure that the other hand simulates correctly that the cube is held.
                float dist = Vector3.Distance (prevPosition, pinchTransform.position);
                // A clone needs the second pinch to move more than 0.5 units from where it started
                // near the cube; resetting prevPosition stops repeat spawns from one pull.
                if (dist > 0.5) {
                  prevPosition = Vector3.zero;

                  //instantiate the cube, and remember it's parent
                  GameObject node = (GameObject)Instantiate (gameObject, pinchTransform.position, Quaternion.identity);
                  // The clone copies this whole object, including its pinch detectors, but its
                  // parent link and hold hand are reset here.
                  node.GetComponent<ChildCube> ().setParentBomb(gameObject);

                  //what hand is holding, registar in Childcube
                  node.GetComponent<ChildCube> ().setCurrentHold(pinchDetector);
                  node.GetComponent<Collider>().enabled = true; 

                  //same attributes as the parent
                  node.GetComponent<ChildCube>().setShape(currentShape);
                  // Shape and colour are copied from the parent; size comes through the copied
                  // scale, while the enable flags copy as serialized fields.
                  node.GetComponent<ChildCube>().setColor(colorNum);

                  //transform position.
                  node.transform.position = pinchTransform.position;
              }
            } 
          }       
        }
      }
    }

    //a cube deleted or left at the menu while held frees its hand, and CubeMaster is selected again.
    void OnDestroy () {
      if (currentHoldHand != null) {
        currentHoldHand.gameObject.GetComponent<PinchCollider>().setHoldCube(false);
      }
      GameObject master = GameObject.Find ("CubeMaster");
      if (master != null && master.GetComponent<MasterCube> ().getCurrentHoldCube () == gameObject) {
        master.GetComponent<MasterCube> ().setCurrentHoldCube (master);
      }
    }

    public void setCurrentHold(PinchDetector pinch){
      currentHoldHand = pinch;
    }

    //set the cube's parent in the child.
    public void setParentBomb(GameObject cube){
      parentBomb = cube;
    }

    //set the pinchs for each of the cubes.
    public void setPinchDetector(PinchDetector left, PinchDetector right){
      pinchDetector_L = left;
      pinchDetector_R = right;
    }

    //change size of the cube.
    public void setSize(float sizeValue){
      // Slider value maps to scale as 1 + value/10, e.g. 5 gives 1.5; MasterCube.updateUIValue
      // reverses this.
      size = sizeValue / 10;
      transform.localScale = new Vector3 (1 + size, 1 + size, 1 + size);
    }

    //change shape of the cube.
    public void setShape(int shapeValue){
     
      // Values other than 0 or 1 leave the shape unchanged; shape 1 hides the cube's own renderer
      // so a sphere child can show.
      switch (shapeValue) {
      case 0:
        //if it is cube
        gameObject.GetComponent<Renderer> ().enabled = true;
        currentShape = 0;
        break;
      case 1:
        //if it is a sphere
        gameObject.GetComponent<Renderer> ().enabled = false;
        currentShape = 1;
        break;
      }
    }

    //change color of the cube.
    public void setColor(int colorValue){
      // Values outside 0 to 4 keep colorNum but reapply whatever currentColor was, white-default
      // if never set.
      switch (colorValue) {
      case 0:
        colorNum = 0;
        currentColor = Color.white;
        break;
      case 1:
        colorNum = 1;
        currentColor = Color.red;
        break;
      case 2:
        colorNum = 2;
        currentColor = Color.blue;
        break;
      case 3:
        colorNum = 3;
        currentColor = Color.green;
        break;
      case 4:
        colorNum = 4;
        currentColor = Color.yellow;
        break;
      }

      //set the color's value.
      gameObject.GetComponent<Renderer> ().material.color = currentColor;

      //Change the line's color as well (a new copy's Start, which sets lineRen, has not run yet).
      transform.GetChild (0).GetComponent<Renderer> ().material.color = currentColor;
    }

    //update how long the user hold the cube.
    private void setHoldDuration(float time){
      holdDuration = time;
    }

    public int getColour(){
      return colorNum;
    }

    public int getCurrentShape (){
      return currentShape;
    }

    public bool isShapeEnable(){
      return shapeEnable;
    }

    public bool isColorEnable(){
      return colorEnable;
    }

    public void setShapeEnable(bool enable){
      shapeEnable = enable;
    }

    public void setColorEnable(bool enable){
      colorEnable = enable;
    }

    //make sure the cube doesn't fall to far.
    void outOfRange(){
      
      // Any position outside the play box, on any axis, teleports the cube back to a fixed spawn
      // point.
      if(transform.position.y < 0.2 || transform.position.y > 10.09 || transform.position.x < -1.08 || transform.position.x > 14.02 || transform.position.z < -6.10 || transform.position.z > 13.92){
        //return back to the starting position if the cube is out of range.
        transform.position = new Vector3 (6.26f, 6.25f, 3.42f);
        transform.rotation = Quaternion.identity;
      }
    }
  }
}
