/*
 * Stores one flag, set and read by callers, marking that this pinch point holds a cube.
 */
using Leap.Unity;
using UnityEngine;

public class PinchCollider : MonoBehaviour {
  public bool holdCube;
  public void setHoldCube(bool hold){
    holdCube = hold;
  }

  public bool isHoldingCube(){
    return holdCube;
  }
}
