/*
 * Drives a gate the ball passes through to reach another level or to finish this one. Start
 * respawns the ball at this gate, hidden and frozen, when the game returns from changesToLevel,
 * and EnableBallAfterEnter later launches it out. OnTriggerDown opens a closed gate. The trigger
 * callbacks fade the ball mesh by how far it has crossed. A full crossing, or
 * BallTriedToSlipThrough, starts a timer that fades the audio, waits for the portal particles to
 * die out, and then loads the next level or reports the exit.
 */
using UnityEngine;

public class Portal : MonoBehaviour {

	public GameObject twirl;
	public ParticleSystem gateBurstEffect;
	public Collider passTrigger;
	
	private float savedAlpha = 0f;
	
	private float levelChangeTimer = -1;
	public string changesToLevel = string.Empty;
	public float levelChangeDelay = 1f;
	public float ballExitSpeed = 4;
	public Level level;
	public int loadingGuidancePictureIndex = -1;
	public bool exitOpenAtStart = true;
	public ParticleEmitter portalEffect;
	
	private float enterProjection = 0;
	private Transform entered = null;
	
	private Shader savedShader = null;
	private AudioSource levelAudio;
	private GameObject joystick;

	/// <summary>
	/// Listener volume captured when the ball goes through, used for the fade and handed to
	/// LoadingScreen.
	/// </summary>
	private float originalSoundVolume = 1f;
	
	// Use this for initialization
	void Start () 
	{
		level = GameObject.Find("Level").GetComponent<Level>();
		joystick = GameObject.Find("Single Joystick");
		levelAudio = level.audio;
		
		Ball ball = Game.Singleton.GetBall();
		if (changesToLevel != string.Empty && changesToLevel == Game.Singleton.PreviousLevelName)
		{
			ball.GetComponent<BallDontGoThrough>().enabled = false;
			ball.transform.position = transform.position;
			ball.SetCheckpoint(transform, Vector3.zero);
			ball.SetCheckpointVelocity(-transform.forward*ballExitSpeed);
			ball.rigidbody.isKinematic = true;
			Level.Current.gravityController.enabled = false;
			if (ball.resetEffect)
			{
				Instantiate(ball.resetEffect, ball.transform.position + ball.collider.bounds.extents.y * Vector3.up, Quaternion.identity);
			}
			
			Renderer[] renderers = ball.GetComponentsInChildren<Renderer>();
			foreach (Renderer rend in renderers)
			{
				rend.enabled = false;
			}
			
			ball.collider.enabled = false;
			// The ball stays hidden, without a collider and kinematic for ball.resetDisabledTime
			// seconds, until EnableBallAfterEnter restores it moving along -forward.
			Invoke("EnableBallAfterEnter", ball.resetDisabledTime);
		}
		
		if (!exitOpenAtStart && !Level.Current.isLevelSelectionLevel)
		{
			twirl.SetActive(false);
			passTrigger.enabled = false;
		}
		// The gate matching the level just left becomes the level's enter gate. Otherwise the
		// first portal to run Start fills an empty slot.
		if (!level.enterGate || (changesToLevel != string.Empty && changesToLevel == Game.Singleton.PreviousLevelName))
			level.enterGate = transform;
	}
	
	void EnableBallAfterEnter()
	{
		Ball ball = Game.Singleton.GetBall();
		ball.rigidbody.isKinematic = false;
		// Gravity control stays off when witchLevelSelector is set.
		if (!Level.Current.witchLevelSelector)
			Level.Current.gravityController.enabled = true;
		ball.rigidbody.velocity = -transform.forward * ballExitSpeed;
		Renderer[] renderers = ball.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
		{
			rend.enabled = true;
		}
		ball.GetComponent<BallDontGoThrough>().Reset();
		ball.GetComponent<BallDontGoThrough>().enabled = true;
		ball.collider.enabled = true;
	}
	
	void OnTriggerDown()
	{
		if (!twirl.activeSelf)
		{
			twirl.SetActive(true);
			passTrigger.enabled = true;
			transform.parent.GetComponentInChildren<Animation>().Play("gateroll");
			gateBurstEffect.Play();
		}
	}
	
	void PortalEntered()
	{
		joystick.GetComponent<GUITexture>().enabled = false;
		if (changesToLevel != string.Empty)
		{
			// Only level-selection levels record themselves as the previous level, which Start
			// uses to place the ball at the matching gate.
			if (Level.Current.isLevelSelectionLevel)
				Game.Singleton.PreviousLevelName = Application.loadedLevelName;
			Screen.lockCursor = false;
			level.enabled = false;
			LoadingScreen.Singleton.originalAudioVolume = originalSoundVolume;
			LoadingScreen.Singleton.enabled = true;
			LoadingScreen.LoadLevel(changesToLevel);
		}
		else
		{
			level.ExitReached();
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			// A negative projection means the ball is on the side opposite transform.forward,
			// which is the only side from which an entry starts the effect.
			enterProjection = Vector3.Dot(other.transform.position - transform.position, transform.forward);
			if (enterProjection < 0)
			{
			entered = other.transform.GetComponent<Ball>().meshObject.transform;
			print(entered);
			if (entered.renderer.material.HasProperty("_Color"))
				savedAlpha = entered.renderer.material.color.a;	
			else
				savedAlpha = 1f;
			savedShader = entered.renderer.material.shader;
			// The transparent shader lets the alpha set in OnTriggerStay show. The saved shader
			// and alpha are put back if the ball leaves the way it came.
			entered.renderer.material.shader = Shader.Find("Transparent/VertexLit");
			portalEffect.transform.position = entered.position;
			portalEffect.emit = true;
			other.transform.GetComponentInChildren<BallSounder>().allowCollisionEffect = false;
		}
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if (entered && other.transform == entered.root)
		{	
			portalEffect.transform.position = entered.root.position;
			
			float projection = Vector3.Dot(entered.root.position - transform.position, transform.forward);
			// Alpha goes from 1 to 0 as the ball's center moves across its own width. With width
			// 1, projection 0 gives 0.5 and projection 0.5 gives 0.
			float percentage = 1f - (projection + entered.root.collider.bounds.size.x/2f) / entered.root.collider.bounds.size.x;
			entered.renderer.material.color = new Color(entered.renderer.material.color.r, entered.renderer.material.color.g, entered.renderer.material.color.b, percentage);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player" && entered)
		{
			float projection = Vector3.Dot(entered.root.position - transform.position, transform.forward);
			// Only an exit on the forward side, after an entry from behind, counts as passing
			// through.
			if (projection > 0f && enterProjection <= 0)
				BallGoneThrough();
			else
			{
				portalEffect.emit = false;
				other.transform.GetComponentInChildren<BallSounder>().allowCollisionEffect = true;
				if (entered.renderer.material.HasProperty("_Color"))
					entered.renderer.material.color = new Color(entered.renderer.material.color.r, entered.renderer.material.color.g, entered.renderer.material.color.b, savedAlpha);
				entered.renderer.material.shader = savedShader;
			}
			
			entered = null;
		}
	}
	
	void BallGoneThrough()
	{
		Debug.Log("BallGoneThrough");
		levelChangeTimer = 0f;
		// The ball is frozen, and all its renderers and projectors are hidden, while the level
		// change is pending.
		entered.root.rigidbody.isKinematic = true;
		level.StopTimer();
		if (audio)
		{
			audio.Play();
		}
		originalSoundVolume = AudioListener.volume;
		
		Renderer[] renderers = entered.root.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
		{
			rend.enabled = false;
		}
		Projector[] projectors = entered.root.GetComponentsInChildren<Projector>();
		foreach (Projector p in projectors)
		{
			p.enabled = false;
		}
		
		entered = null;
	}
	
	public void BallTriedToSlipThrough(Vector3 lastBallPosition)
	{
		// Treats the ball as having gone through at once, without the alpha fade.
		entered = Game.Singleton.GetBall().meshObject.transform;
		portalEffect.transform.position = entered.root.position;
		portalEffect.emit = true;
		BallGoneThrough();
	}
	
	void Update()
	{
		if (levelChangeTimer >= 0)
		{
			levelChangeTimer += Time.deltaTime;
			if (levelAudio && changesToLevel != string.Empty && levelChangeTimer <= levelChangeDelay)
				AudioListener.volume = originalSoundVolume * (1f - levelChangeTimer/levelChangeDelay);
			if (levelChangeTimer >= levelChangeDelay)
			{
				portalEffect.emit = false;
				// The change waits until the last portal particle has died, so it can come later
				// than levelChangeDelay.
				if (portalEffect.particleCount == 0)
				{
					levelChangeTimer = -1;
					PortalEntered();
				}
			}
		}
	}
}
