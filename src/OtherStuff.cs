/*
 * Collectible item placed under a parent object whose name keys its collected state in Level. On
 * start, a collected item hides its parent and fires its linked trigger again so the world
 * matches; otherwise the parent's animation plays. Player contact, by trigger or by collision,
 * collects the item only while this component is enabled. A rigidbody item that falls below the
 * ball's fall limit is put back at its start pose.
 */
using UnityEngine;

public class OtherStuff : MonoBehaviour
{	
	/// <summary>
	/// The lowercased value names the localization key, e.g. Bottle gives "otherstuff_bottle".
	/// </summary>
	public enum Type {
	BatWings = 0,
	Bones,
	Bottle,
	Pumpkin,
	Diamond,
	Worm
	}

	public Type stuffType;
	public float indicatorShowingTime = 5f;
	public string collectionAnimationName;
	public GameObject collectionEffect;
	public GameObject triggerWhenCollected;
	
	Level level;

	Vector3 startingPosition;
	Quaternion startingRotation;
	
	private Rigidbody myRigidbody;
	private Transform myTransform;
	
	void Start () {
		
		myRigidbody = rigidbody;
		myTransform = transform;
		
		startingPosition = transform.position;
		startingRotation = transform.rotation;
		
		level = GameObject.Find ("Level").GetComponent<Level> ();
		if (level.HasOtherStuffBeenCollected(transform.parent.name)) {
			transform.parent.gameObject.SetActive(false);
			if (triggerWhenCollected) {
				// Sending OnTriggerDown again on load restores whatever reacts to it.
				triggerWhenCollected.SendMessage("OnTriggerDown");
			}
		} else if (transform.parent.animation) {
			transform.parent.animation.Play();
		}
	}

	void OnCollisionEnter (Collision collision) {
		// Solid items send contacts through the same collection path as trigger items.
		OnTriggerEnter(collision.collider);
	}

    void OnTriggerEnter(Collider otherCollider)
    {
    	if (otherCollider.tag == "Player") {
    		
    		// Disabled items ignore the player, such as a Bottle's item before its liquid has
    		// finished.
    		if (enabled) {
    			
    			if (collectionAnimationName.Length > 0) {
		    		
			    	// This check stops repeated contacts during the animation from collecting the
			    	// item twice.
			    	if (!transform.parent.animation.IsPlaying(collectionAnimationName)) {
			    		
			    		transform.parent.animation.Play (collectionAnimationName);
			    		
			    		GetCollected ();
			    		
			    		Instantiate(collectionEffect,transform.position,Quaternion.identity);
			    		
			    		Texts.ShowTextAt(Loc.Str("otherstuff_"+stuffType.ToString().ToLower()),transform.position,2);
			    		
			    	}
			    	
			    } else {
			    	
			    	GetCollected();
			    	
			    	// With no collection animation the parent is hidden at once.
			    	transform.parent.gameObject.SetActive(false);
			    	
			    	Instantiate(collectionEffect,transform.position,Quaternion.identity);
			    	
			    	Texts.ShowTextAt(Loc.Str("otherstuff_"+stuffType.ToString().ToLower()),transform.position,2);
			    	
			    }
			    
			 }
    		
    	}
    }
    
    void GetCollected () {
    	
    	if( null != audio )
    	{
    		audio.Play ();
    	}
    	
    	level.OnOtherStuffCollected(this);
    	
    	if (triggerWhenCollected) {
    		
    		EventIndicatorSystem.Singleton.ShowIndicator(triggerWhenCollected.transform.position,indicatorShowingTime,0f,true,true);
    		
    		triggerWhenCollected.SendMessage("OnTriggerDown");
    		
    	}
    	
    }
    
    void Update ()
	{	
		if (myRigidbody) {
			
			// The fall limit is read from the ball every frame.
			if (myTransform.position.y < Game.Singleton.GetBall().fallLimit)
			{
				myTransform.position = startingPosition;
				
				myTransform.rotation = startingRotation;
				
				myRigidbody.velocity = Vector3.zero;
				
				myRigidbody.angularVelocity = Vector3.zero;
			}
			
		}
		
	}
    
}
