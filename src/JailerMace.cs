using UnityEngine;

public class JailerMace : MonoBehaviour {
	void OnTriggerEnter( Collider col ) {
		Wall wall = null;
		if ( col.transform.tag == "WallCollider" ) {
			if ( col.transform.parent.tag == "Wall" ) {
				wall = col.transform.parent.GetComponent<Wall>();
			} 
		} else if ( col.transform.tag == "Wall" ) {
			wall = col.transform.GetComponent<Wall>();
		} 
		
		if ( wall != null ) {
			// place the model piece and crush effect at the wall's location
			GameObject brokenPiece = Instantiate( wall.brokenVersion, wall.transform.position, wall.transform.rotation ) as GameObject;
			brokenPiece.transform.parent = wall.transform.parent;
			if ( wall.crushEffect )
				Instantiate( wall.crushEffect, wall.transform.position, wall.transform.rotation );
			
			// destroy the wall
			Destroy( wall.transform.gameObject );
		}
	}
}
