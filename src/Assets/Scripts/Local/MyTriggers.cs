/*
 * A behaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class MyTriggers : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

}
