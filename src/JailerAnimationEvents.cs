using UnityEngine;

public class JailerAnimationEvents : MonoBehaviour {
	public Transform ballEndPos;
	
	public ComicAspectRatioHandler carh;
	public AudioClip music;
	
	private GameObject joystick;
	
	void Start () {
		joystick = GameObject.Find("Single Joystick");
	}
	
	private void AnimationStart() {
		joystick.GetComponent<GUITexture>().enabled = false;
		Level.Current.showStats = false;
		Level.Current.gravityController.enabled = false;
		carh.enabled = true;
		Game.Singleton.GetComponent<PauseMenu>().showPauseButton = false;
		if ( music )
			MusicVolumeController.Current.PlayAnotherSong( music, 1 );
	}
	
	void Update () {
		if ( animation.isPlaying && Input.GetKeyDown( KeyCode.Space ) ) {
			SkipAnimation();
		}
	}
	
	Rect tmpRect = new Rect();
	void OnGUI () {
		if ( animation.isPlaying && Time.timeScale >= 0.5f ) {
			GUI.matrix = Game.Singleton.GUIMatrix;
			
			GUI.depth = 5;
			
			tmpRect.Set( 0, 0, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y );
			if ( GUI.Button( tmpRect, string.Empty, GUI.skin.label ) )
				SkipAnimation();
		}
	}
	
	void SkipAnimation() {
		animation.Stop();
		AnimationEnd();
	}
	
	void AnimationEnd() {
		Game.Singleton.GetBall().rigidbody.isKinematic = false;
		Level.Current.showStats = true;
		Level.Current.gravityController.enabled = true;
		Game.Singleton.GetBall().transform.position = ballEndPos.position;
		Game.Singleton.GetBall().GetComponent<BallDontGoThrough>().Reset();
		carh.enabled = false;
		gameObject.SetActive( false );
		Game.Singleton.GetComponent<PauseMenu>().showPauseButton = true;
		if ( music )
			MusicVolumeController.Current.ResumeDefaultSong();
		if ( Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl ) {
			joystick.GetComponent<GUITexture>().enabled = true;
		}
	}
}
