/*
 * A pressure button whose parent's animation plays forward when the player touches it and backward
 * on release or after a timeout. OnAnimationReachedBottom and OnAnimationReachedTop send
 * OnTriggerDown or OnTriggerUp to triggered, or else to each multiTriggered entry, and they show
 * event indicators. pressed records that the bottom was reached. With staysPressed set, the button
 * resets only through resetAfterSeconds.
 */
using UnityEngine;

public class Button : MonoBehaviour {

	public GameObject triggered;
	public MultiTriggered[] multiTriggered;
	public bool staysPressed;
	public float resetAfterSeconds = 0;
	public AudioClip pressSound;
	public bool showIndicator = true;
	public float indicatorShowingTime = 4;
	public bool allowReset = true;
	public bool playCountdown = true;
	public bool showArrow = true;
	private float resetTimer = 0;
	private bool pressed = false;
	private Animation anim;
	
	// Use this for initialization
	void Start () {
		anim = transform.parent.gameObject.animation;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The timer runs only while the button is held down and a reset delay is set. With
		// resetAfterSeconds 3, the animation reverses once more than 3 seconds have passed.
		if (resetAfterSeconds > 0 && staysPressed && pressed)
		{
			resetTimer += Time.deltaTime;
			if (resetTimer > resetAfterSeconds)
			{
				PlayResetAnim();
				pressed = false;
				resetTimer = 0;
			}
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.transform.tag == "Player" || (collision.collider.transform.parent && collision.collider.transform.parent.tag == "Player"))
		{
			// A press is ignored while the triggered object's own animation is still playing.
			if (triggered == null || !triggered.gameObject.animation || !triggered.gameObject.animation.isPlaying)
				PlayPushAnim();
		}
	}
	
	void OnCollisionExit(Collision collision)
	{
		if (collision.collider.transform.tag == "Player" || (collision.collider.transform.parent && collision.collider.transform.parent.tag == "Player"))
		{
			if (!staysPressed)
				PlayResetAnim();
		}
	}
	
	void PlayPushAnim()
	{
		if (anim.isPlaying)
			return;
		// Making every state's speed positive plays the clip forward. An idle clip that is not yet
		// pressed is rewound to just after its start.
		foreach(AnimationState state in anim)
		{
			state.speed = Mathf.Abs(state.speed);
			if (!anim.isPlaying && !pressed)
				state.time = 0.00001f;
		}
		if (!anim.isPlaying && !pressed)
		{
			anim.Play();
			audio.PlayOneShot(pressSound, AudioListener.pause?0f:AudioListener.volume);
		}
	}
	
	void PlayResetAnim()
	{
		foreach(AnimationState state in anim)
		{
			// A negative speed runs the clip backward, and an idle clip starts just before its
			// end.
			state.speed = -Mathf.Abs(state.speed);
			if (!anim.isPlaying)
				state.time = state.length - 0.00001f;
		}
		if (!anim.isPlaying)
		{
			anim.Play();
			audio.PlayOneShot(pressSound, AudioListener.pause?0f:AudioListener.volume);
		}
	}
	
	void OnAnimationReachedBottom()
	{
		if (triggered != null)
		{
			triggered.SendMessage("OnTriggerDown", SendMessageOptions.DontRequireReceiver);
		} else if (multiTriggered.Length>0) {
			foreach (MultiTriggered mt in multiTriggered)
			{
				mt.triggered.SendMessage("OnTriggerDown", SendMessageOptions.DontRequireReceiver);
			}
		}
		pressed = true;
		float afterAnimReset = 0;
		// With resetAfterSeconds 3 and a 0.5 s clip, afterAnimReset is 3.5 and the indicator shows
		// for max(4, 3.5) = 4 s. With resetAfterSeconds 0, afterAnimReset stays 0.
		if (resetAfterSeconds != 0)
			afterAnimReset = resetAfterSeconds + anim.clip.length;
		if (triggered != null)
		{
			if (showIndicator)
				EventIndicatorSystem.Singleton.ShowIndicator(triggered.transform.position, Mathf.Max(indicatorShowingTime, afterAnimReset), afterAnimReset, allowReset, showArrow);
		} else if (multiTriggered.Length > 0) {
			foreach (MultiTriggered mt in multiTriggered)
			{
				if (mt.showIndicator)
					EventIndicatorSystem.Singleton.ShowIndicator(mt.triggered.transform.position, Mathf.Max(indicatorShowingTime, afterAnimReset), afterAnimReset, allowReset, showArrow);
			}
		}
	}
	
	void OnAnimationReachedTop()
	{
		// With allowReset false, OnTriggerUp is never sent and pressed stays true.
		if (!allowReset)
			return;
		if (triggered != null)
		{
			triggered.SendMessage("OnTriggerUp", SendMessageOptions.DontRequireReceiver);
		}
		else if (multiTriggered.Length > 0)
		{
			foreach (MultiTriggered mt in multiTriggered)
			{
				mt.triggered.SendMessage("OnTriggerUp", SendMessageOptions.DontRequireReceiver);
			}
		}
		pressed = false;
		audio.loop = false;
		audio.Stop();
	}
	
	[System.Serializable]
	public class MultiTriggered
	{
		public GameObject triggered;
		public bool showIndicator = true;
	}
}
