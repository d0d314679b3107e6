using UnityEngine;

public class RescuableFriendly : MonoBehaviour
{
    public AudioClip[] resquedSounds;
    public GameObject teleportEffect;

    Level level;

    void Awake()
    {
        level = GameObject.Find("Level").GetComponent<Level>();
    }

    // Will get called by animation at rescue time, and by the animation event to deactivate immediatelly if no animation was triggered yet
    public void OnRescued()
    {
        level.OnFriendlyRescued(name);

        if (animation)
        {
            animation.Play();
        }
        else
        {
            gameObject.SetActive(false);
        }
        
        if (audio && resquedSounds.Length > 0)
        {
            audio.PlayOneShot(resquedSounds[Random.Range(0, resquedSounds.Length)], AudioListener.pause ? 0 : AudioListener.volume);
        }
    }

    void DeactivateForAnimation()
    {
        gameObject.SetActive(false);
    }

    void TeleportEffect()
    {
        if (teleportEffect)
        {
            GameObject.Instantiate(teleportEffect, transform.position, transform.rotation);
        }
    }
}
