/*
 * Draws a gizmo rectangle spanning -w..w by -h..h on the z=0 plane around the world origin, in the
 * chosen color, with radius-10 spheres at its corners.
 */
using UnityEngine;

public class DebugFrame : MonoBehaviour {
	
	public Color color;
	public float w, h;
	
	private void OnDrawGizmos(){
		Gizmos.color = color;
		Vector3 p1 = new Vector3(-w, -h, 0f); 
		Vector3 p2 = new Vector3(w, -h, 0f); 
		Vector3 p3 = new Vector3(w, h, 0f); 
		Vector3 p4 = new Vector3(-w, h, 0f); 
		
		Gizmos.DrawSphere(p1, 10);
		Gizmos.DrawSphere(p2, 10);
		Gizmos.DrawSphere(p4, 10);
		Gizmos.DrawSphere(p3, 10);
		Gizmos.DrawLine(p1, p2);
		Gizmos.DrawLine(p2, p3);
		Gizmos.DrawLine(p3, p4);
		Gizmos.DrawLine(p4, p1);
	}
}
