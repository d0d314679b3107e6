using UnityEngine;

/** Counts the secret areas found on this device (saved in PlayerPrefs) and logs each find. */
public class AchievementCounter : MonoBehaviour
{
	const string secretsFoundKey = "achievements.secretsfound";

	public static AchievementCounter Singleton { get; private set; }

	void Awake()
	{
		Singleton = this;
	}

	void OnDestroy()
	{
		Singleton = null;
	}

	public void SecretFound()
	{
		int found = PlayerPrefs.GetInt(secretsFoundKey) + 1;
		PlayerPrefs.SetInt(secretsFoundKey, found);
		Debug.Log("Secrets found: " + found);
	}
}
