/*
 * Shows a localized floating text while the player is near this object, creating it once through
 * Texts.ShowTextAt and reusing it on later entries. Entering floats the text up and can highlight
 * the jump button. Exit and the Update timer decide when it floats down.
 */
using UnityEngine;

public class GuidanceText : MonoBehaviour {
	public string text;
    public float stayUpAfterPlayerLeftSeconds = 1f;
    public bool stayUpWhileInside = true;
    public float charSize = 0.5f;
	public bool stayWithTheBall = false;
	public bool hilightJumpButton = false;
	
	private float stayUpTimer = -1;
	
	private FloatingText theText;
	private Transform ball;
	private TextMesh textMesh;

    private bool inside = false;

	void Start() {
		text = Loc.Str(text);
		ball = Game.Singleton.GetBall().transform;
	}
	
	void OnCollisionEnter(Collision collision) {
		CollisionOrTriggerEntered(collision.collider);
	}
	
	void OnTriggerEnter(Collider otherCollider) {
		CollisionOrTriggerEntered(otherCollider);
	}
	
	void CollisionOrTriggerEntered(Collider otherCollider) {
		Debug.Log("GuidanceText CollisionOrTriggerEntered");
		
		if (otherCollider.tag == "Player" || (otherCollider.transform.parent && otherCollider.transform.parent.tag == "Player")) {
			if (!theText) {
				theText = Texts.ShowTextAt(text, transform.position, 2);
				Debug.Log(text);
                textMesh = theText.GetComponentInChildren<TextMesh>();
                textMesh.characterSize = charSize;
			} else {
				theText.transform.position = transform.position;
			}

            theText.FloatUp();

            // Without stayUpWhileInside, the countdown starts on first entry. A running countdown
            // restarts from zero on re-entry when the delay is positive.
            if ((stayUpTimer < 0 && !stayUpWhileInside) || (stayUpTimer > 0 && stayUpAfterPlayerLeftSeconds > 0))
                stayUpTimer = 0;

			if (hilightJumpButton)
				PowerupSystem.Singleton.HilightJumpButton = true;

            inside = true;
		}
	}
	
	void OnCollisionExit(Collision collision) {
		CollisionOrTriggerExited(collision.collider);
	}
	
	void OnTriggerExit(Collider otherCollider) {
		CollisionOrTriggerExited(otherCollider);
	}
	
	void CollisionOrTriggerExited(Collider otherCollider) {
		Debug.Log("GuidanceText CollisionOrTriggerExited");
        bool isPlayer = otherCollider.tag == "Player" || (otherCollider.transform.parent && otherCollider.transform.parent.tag == "Player");

        // With stayUpWhileInside, leaving starts the linger countdown, or drops the text at once
        // when the delay is zero or less.
        if (stayUpWhileInside)
        {
            if (isPlayer)
            {
                if (theText)
                {
                    if (stayUpAfterPlayerLeftSeconds > 0)
                    {
                        stayUpTimer = 0;
                    }
                    else
                    {
                        theText.FloatDown();
                    }
                }		
            }
        }

        if (isPlayer)
        {
            if (hilightJumpButton)
                PowerupSystem.Singleton.HilightJumpButton = false;

            inside = false;
        }
	}
	
	void Update() {
		if (stayUpTimer >= 0) {
            stayUpTimer += Time.deltaTime;
            if (stayUpTimer > stayUpAfterPlayerLeftSeconds)
            {
                // If the delay runs out while the player must keep the text up and is still
                // inside, the timer keeps running. The text then drops on the first frame after
                // the player leaves.
                if (!stayUpWhileInside || !inside)
                {
                    if (theText)
                        theText.FloatDown();

                    stayUpTimer = -1;
                }
            }
		}

		if (stayWithTheBall && theText)
			theText.transform.position = ball.position;

		// Keeps the mesh showing the current text field, including changes made after the text was
		// created.
		if (textMesh && textMesh.text != text)
			textMesh.text = text;
	}
}
