/*
 * Marks an object with a layer state; MyPlayerPhysics treats such parents as deadly.
 */
using UnityEngine;

public class MyStateData : MonoBehaviour {
	
	public MyScene.MyLayerState m_state;

}
