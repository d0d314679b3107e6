/*
 * Sets up a level-selection gate at start. The gate opens when its prerequisite level is completed
 * and lite rules allow it. It shows stars, time and coins once its own target level is completed,
 * and otherwise shows only the name. Update keeps the display facing world forward, runs a delayed
 * opening reveal, and stops or resumes the twirl sound as the game pauses or unpauses. Outside
 * level-selection levels the display deactivates itself and only the gate roll plays.
 */
using UnityEngine;

public class GateStatsDisplay : MonoBehaviour {

	public GameObject[] stars;
	public TextMesh timeText;
	public TextMesh coinsText;
	public TextMesh nameText;
	public GameObject twirl;
	public ParticleSystem gateBurstEffect;
	public Collider passTrigger;
	public Material notCompletedMaterial;
	public Material completedMaterial;
	
	public string openedWhenCompletedLevel;
	
	public ParticleAnimator openEffect;
	public Color[] notCompletedOEColorAnimation;
	public Color[] completedOEColorAnimation;
	public float nextShowDelay = 0.5f;
	private float nextShowTimer = -1;
	
	private string changesToLevel;
	
	private Transform myTransform;
	private AudioSource myAudio;
	
	public bool openIfLite = false;
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
		myAudio = audio;
		bool open = false;
		bool completed = false;
		// The level and the target level name come from the Portal under the same parent.
		Level level = transform.parent.GetComponentInChildren<Portal>().level;
		if (level && level.isLevelSelectionLevel)
		{
			changesToLevel = transform.parent.GetComponentInChildren<Portal>().changesToLevel;
			nameText.text = changesToLevel;
			// An empty openedWhenCompletedLevel opens the gate at once. In lite mode, a gate that
			// needs a prerequisite stays closed unless openIfLite is set.
			if (openedWhenCompletedLevel == string.Empty || (Game.Singleton.HasLevelBeenCompletedByCurrentPlayer(openedWhenCompletedLevel) && (!Game.Singleton.lite || openIfLite)))
			{
				open =  true;
				passTrigger.enabled = true;
				twirl.SetActive(true);
				if (Game.Singleton.HasLevelBeenCompletedByCurrentPlayer(changesToLevel))
				{
					completed = true;
					twirl.renderer.material = completedMaterial;
					openEffect.colorAnimation = completedOEColorAnimation;
				}
				else
				{
					twirl.renderer.material = notCompletedMaterial;
					openEffect.colorAnimation = notCompletedOEColorAnimation;
				}
				
			}
			else
			{
				passTrigger.enabled = false;
				twirl.SetActive(false);
			}
			
			if (completed)
			{
				for (int i = 0; i < transform.childCount; ++i)
				{
					transform.GetChild(i).gameObject.SetActive(true);
				}
				Game.LevelStats stats = Game.Singleton.StatsByCurrentPlayer(changesToLevel);
				for (int i = 0; i < stars.Length; ++i)
				{
					// With three stars and stats.stars 2, the first two stars show and the third
					// is hidden.
					stars[i].SetActive(i < stats.stars);
				}
				timeText.text = LevelEndScreen.TimeToString(stats.time);
				// Shows collected over total, so 3 of 5 coins reads "3/5".
				coinsText.text = stats.coinsCollected.Count + "/" + stats.totalCoinsInLevel;
			}
			else
			{
				for (int i = 0; i < transform.childCount; ++i)
				{
					transform.GetChild(i).gameObject.SetActive(false);
				}
				nameText.gameObject.SetActive(true);
			}
			
			// Arriving straight from the prerequisite level at an uncompleted gate hides the twirl
			// and starts the reveal timer instead of the roll.
			if (open && !completed && openedWhenCompletedLevel == Game.Singleton.PreviousLevelName)
			{
				nextShowTimer = 0f;
				twirl.SetActive(false);
			}
			else if (open)
			{
				transform.parent.GetComponentInChildren<Animation>().Play("gateroll");
			}
		}
		else
		{
			gameObject.SetActive(false);
			if (transform.parent.GetComponentInChildren<Animation>())
			{
				transform.parent.GetComponentInChildren<Animation>().Play("gateroll");
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		myTransform.LookAt(myTransform.position + Vector3.forward, Vector3.up);
		
		// A negative timer means no reveal is pending. After nextShowDelay, the gate plays its
		// open animation, sound, indicator and burst once, then the timer returns to -1.
		if (nextShowTimer >= 0)
		{
			nextShowTimer += Time.deltaTime;
			if (nextShowTimer >= nextShowDelay)
			{
				myAudio.Play();
				twirl.SetActive(true);
				myTransform.parent.GetComponentInChildren<Animation>().Play("gate_open");
				EventIndicatorSystem.Singleton.ShowIndicator(twirl.transform.position);
				gateBurstEffect.Play();
				nextShowTimer = -1f;
			}
		}
		
		if (Time.timeScale == Game.pauseTimeScale)
		{
			if (twirl.audio && twirl.audio.isPlaying && twirl.activeInHierarchy)
			{
				twirl.audio.Stop();
			}
		}
		else
		{
			if (twirl.audio && !twirl.audio.isPlaying && twirl.activeInHierarchy)
			{
				twirl.audio.Play();
			}
		}
	}
}
