/*
 * Each frame, turns the object to match the main camera's forward and up directions.
 */
using UnityEngine;

public class TextToCamera : MonoBehaviour {
    void Update() {
    Camera mainCam = Camera.main;
    transform.LookAt(transform.position + mainCam.transform.rotation * Vector3.forward, mainCam.transform.rotation * Vector3.up);
  }
}
