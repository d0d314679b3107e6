/*
 * Pops up a clickable texture when the player touches this object and freezes play until it is
 * clicked. It unlocks the cursor, saves and disables the gravity controller, makes the ball
 * kinematic and stops the level timer. The image grows over popUpTime while gliding from the
 * object's screen position to the GUI centre, and a click restores all of it.
 */
using UnityEngine;

public class GuidanceGraphic : MonoBehaviour {

	public Texture2D texture;
    public float popUpTime = 0.5f;
    private float popUpTimer = -1;
	public bool showMoreThanOnce;
	public int collisionsUntilShown;
	
	private bool shown = false;
	private Rect currentRect;
	private Ball ball;
	
	private bool hasBeenShown = false;
	private int collisionCounter = 0;
	float coeff;
    private Vector3 screenPos;
    private Vector3 central;

    private bool savedGravityControllerState = true;
	
	void OnCollisionEnter(Collision collision) {
		CollisionOrTriggerEntered(collision.collider);
	}
	
	void OnTriggerEnter(Collider otherCollider) {
		CollisionOrTriggerEntered(otherCollider);
	}
	
	void CollisionOrTriggerEntered(Collider otherCollider) {
		// Unless showMoreThanOnce is set, this object shows its graphic only once.
		if (!showMoreThanOnce && hasBeenShown)
			return;
		
		if (otherCollider.tag == "Player" || (otherCollider.transform.parent && otherCollider.transform.parent.tag == "Player")) {
			// The ball stays cached from entry to exit, so extra enter calls during one contact
			// are ignored. Each exit while hidden clears the cache and counts a contact, so
			// collisionsUntilShown 2 shows the graphic on the third entry.
			if (ball == null) {
				ball = otherCollider.GetComponent<Ball>();
				if (!ball && otherCollider.transform.parent) {
					ball = otherCollider.transform.parent.GetComponent<Ball>();
				}
				
				if (ball && collisionCounter >= collisionsUntilShown) {
					popUpTimer = 0f;

					shown = true;
					hasBeenShown = true;

                    Screen.lockCursor = false;
                    savedGravityControllerState = GravityController.Current.enabled;
					GravityController.Current.enabled = false;
					ball.rigidbody.isKinematic = true;
					Level.Current.timerStopped = true;
					collisionCounter = 0;
				}
			}
		}
	}
	
	void OnCollisionExit(Collision collision) {
		CollisionOrTriggerExited(collision.collider);
	}
	
	void OnTriggerExit(Collider otherCollider) {
		CollisionOrTriggerExited(otherCollider);
	}
	
	void CollisionOrTriggerExited(Collider otherCollider) {
		if (otherCollider.tag == "Player" || (otherCollider.transform.parent && otherCollider.transform.parent.tag == "Player")) {
			if (shown == false) {
				ball = null;
				collisionCounter++;
			}
		}
	}
	
	void Update() {
        coeff = 1f;

        // coeff ramps from 0 to 1 during the pop-up and stays at 1 afterwards; it scales both the
        // size and the blend toward the centre.
        if (popUpTimer >= 0 && popUpTimer < popUpTime)
        {
            popUpTimer += Time.deltaTime;
            coeff = popUpTimer / popUpTime;
            currentRect.width = texture.width * coeff;
            currentRect.height = texture.height * coeff;
        } else {
            currentRect.width = texture.width;
            currentRect.height = texture.height;
            popUpTimer = -1;
        }

        screenPos = Camera.main.WorldToScreenPoint(transform.position);
        // Screen y counts up from the bottom and GUI y from the top, so y is flipped against the
        // GUI resolution height.
        screenPos.y = Game.Singleton.guiResolution.y - screenPos.y;
        central = new Vector3(Game.Singleton.guiResolution.x / 2f, Game.Singleton.guiResolution.y / 2f, screenPos.z);
        screenPos += (central - screenPos) * coeff;
        currentRect.x = screenPos.x - currentRect.width / 2f; 
        currentRect.y = screenPos.y - currentRect.height / 2f; 
	}

	void OnGUI() {
		GUI.matrix = Game.Singleton.GUIMatrix;
		GUI.depth = 5;
		
		if (shown) {
			Screen.lockCursor = false;
			// Clicks are ignored while the game is paused at Game.pauseTimeScale.
			if (GUI.Button(currentRect, texture, GUI.skin.label) && Time.timeScale != Game.pauseTimeScale) {
				shown = false;
                popUpTimer = -1;

                Screen.lockCursor = true;
				ball.rigidbody.isKinematic = false;
				GravityController.Current.enabled = savedGravityControllerState;
				Level.Current.timerStopped = false;
			}
		}
	}
}
