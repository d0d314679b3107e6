using UnityEngine;

public class ComicLevelLoader : MonoBehaviour
{
    private Animation myAnimation;

    private void Start()
    {
        myAnimation = animation;
    }

    void LateUpdate()
    {
        if(Input.GetKeyDown(KeyCode.Space) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
        {
            if(Game.Singleton.flurryEnabled)
                FlurryAnalyticHandler.Singleton.LogEvent("Intro skips");
            myAnimation.Stop();
            changeLevel();
        }

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            myAnimation.Stop();
            LoadingScreen.Singleton.enabled = true;
            LoadingScreen.LoadLevel(Game.Singleton.mainMenuLevel);
        }
    }

    private void changeLevel()
    {
#if UNITY_ANDROID

        if(Game.Singleton.lite && Game.Singleton.flurryEnabled)
        {
            FlurryAdLauncher.Singleton.AddAd("mainmenuad", 1, true, 1000L);
        }
#endif
        LoadingScreen.Singleton.enabled = true;
        LoadingScreen.LoadLevel(Game.Singleton.startingLevel);
    }
}
