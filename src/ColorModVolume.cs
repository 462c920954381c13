/*
 * Holds colour-modifier settings for a box-shaped volume and draws that box in the editor: a green
 * wireframe when ShowInSceneView is on, and a translucent filled green box while the object is
 * selected.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ColorModVolume : MonoBehaviour {
	// Volume Values
	public Vector3 RGBModifier = new Vector3( 0,0,0 );
	public Vector3 BSCModifier = new Vector3( 1,1,1 );
	
	public float BlendTime = 1.0f;
	
	public bool ShowInSceneView = true;
	
	// Debug View
	void OnDrawGizmos () {
		if ( ShowInSceneView && GetComponent<BoxCollider>() != null ) {
			BoxCollider coll = GetComponent<BoxCollider>();
			Gizmos.color = Color.green;
			// The local-to-world matrix lets the collider's local center and size be drawn with
			// the object's position, rotation and scale.
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.DrawWireCube( coll.center, coll.size );
		}
	}
	
	void OnDrawGizmosSelected () {
		if ( GetComponent<BoxCollider>() != null ) {
			BoxCollider coll = GetComponent<BoxCollider>();
			Color col = Color.green;
			col.a = 0.2f;
			Gizmos.color = col;
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.DrawCube( coll.center, coll.size );
		}
	}
}
