using UnityEngine;

public class SphereShape : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


  //in order to change cube's color, shpere color needed to be changed as well
  void FixedUpdate(){
    // Copies the parent's colour every physics step, so the sphere follows setColor without a
    // direct call.
    Color cubeColour = transform.parent.GetComponent<Renderer>().material.color;
    gameObject.GetComponent<Renderer> ().material.color = cubeColour;
  }
}
