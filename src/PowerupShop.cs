/*
 * Runs a pause-style powerup shop that opens when a Player-tagged collider, or a child of one,
 * touches this object. Opening freezes the ball and takes a working copy of the player's coins.
 * The GUI shows two lists that share one scroll position: the shop list, with prices and buy
 * buttons, and the player's list, with owned plus pending amounts. Each 3D powerup model is drawn
 * by moving it in front of a dedicated camera and rendering that camera into the on-screen cell.
 * Accept writes back the coins and the bought powerups; Cancel drops the pending purchases.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupShop : MonoBehaviour
{
	
	/// <summary>
	/// Dedicated camera that renders the powerup models into GUI cells; models are parked behind it
	/// when not being drawn.
	/// </summary>
	public Camera guiCamera;
	
	public Texture playerCoinImage;
	public Vector2 playerCoinImageSize;
	public GUIStyle playerCoinTextStyle;
	
	public Vector2 powerupGraphicSize;
	
	public float coinIndicatorHeight;
	
	public float playerPaneWidth;
	public GUIStyle playerPaneStyle;
	
	public float shopPaneWidth;
	public GUIStyle shopPaneStyle;
	
	public GUIStyle acceptButton;
	public GUIStyle cancelButton;
	
	/// <summary>
	/// Price per powerup type, indexed by the type's integer value; only types below both this
	/// length and the powerup count are sold.
	/// </summary>
	public int[] powerupPrices = new int[4];
	public GUIStyle shopPriceStyle;
	public GUIStyle buyButton;
	public GUIStyle playerPowerupAmountStyle;
	
	public AudioClip buySuccessfulSound;
	public AudioClip buyFailedSound;
	public AudioClip welcomeSound;
	
	public GUIStyle shopHeaderStyle;
	
	public Texture2D ghostImage;
	
	public Texture2D listBorder;
	public int listBorderLRSpace;
	public Texture2D listItemBorder;
	public GUIStyle listItemStyle;
	
	public GUISkin noScrollbarsGuiskin;
	
	
	/// <summary>
	/// One instantiated model per powerup type, indexed by the type's integer value.
	/// </summary>
	private Transform[] powerupGraphic = new Transform[4];
	/// <summary>
	/// Type whose model was last moved in front of the camera, so the next draw can move it back
	/// behind.
	/// </summary>
	PowerupSystem.PowerupType previousDrawnPowerup;
	
	PowerupSystem powerupSystem;
	
	private bool activated = false;
	
	public bool Activated {
		get { return activated; }
	}
	
	/// <summary>
	/// Stops the shop from reopening while the ball stays in contact after Accept or Cancel; any
	/// exit event clears it.
	/// </summary>
	bool hasBeenActivatedByEnter = false;
	GravityController gravityController;
	/// <summary>
	/// Ball pose at the moment the shop opened, reapplied every physics step while the shop is
	/// open.
	/// </summary>
	Vector3 savedBallPosition;
	Quaternion savedBallRotation;
	
	/// <summary>
	/// Working coin balance while shopping; it is written back to the player only on Accept.
	/// </summary>
	int currentCoin;
	
	/// <summary>
	/// Both scroll views read and write this one value, so the two lists scroll together, and touch
	/// drags in Update move both.
	/// </summary>
	Vector2 scrollPosition = new Vector2();
	
	Rigidbody ballRigidbody;
	
	Rect tmpRect;
	
		void Awake ()
	{
		Current = this;
	}
	
	void OnDestroy ()
	{
		Current = null;
	}

    /// <summary>
    /// Last instance to run Awake; set to null when an instance is destroyed.
    /// </summary>
    public static PowerupShop Current { get; private set; }
	
	// Use this for initialization
	void Start ()
	{
		// Builds one model per powerup type and places it behind the camera at 1.5 times its
		// bounds radius, so no model shows until it is drawn.
		powerupSystem = Game.Singleton.GetComponent<PowerupSystem>();
		gravityController = Level.Current.GetComponent<GravityController>();
		
		for(int i = 0; i < powerupSystem.powerups.Length; i++){
			
			powerupGraphic[i] = Instantiate(powerupSystem.powerups[i].graphic) as Transform;
			powerupGraphic[i].position = guiCamera.transform.position - guiCamera.transform.forward
				* powerupGraphic[i].collider.bounds.extents.magnitude * 1.5f;
		}
		
		// Leaves the shop's parent active only if the current player has ever collected a sellable
		// type, and inactive otherwise; the break keeps a later uncollected type from switching it
		// off again.
		for(int i = 0; i < powerupSystem.powerups.Length && i < powerupPrices.Length; i++){
			if(Game.Singleton.HasPowerupTypeBeenCollectedEverByCurrentPlayer((PowerupSystem.PowerupType)i)){
				transform.parent.gameObject.SetActive(true);
				break;
			}else{
				transform.parent.gameObject.SetActive(false);
			}
		}
		
		
	}
	
	/// <summary>
	/// Pending purchases per type for this visit, cleared when the shop opens and applied on
	/// Accept.
	/// </summary>
	Dictionary<PowerupSystem.PowerupType, int> boughtPowerupAmounts = new Dictionary<PowerupSystem.PowerupType, int>();
	
	/// <summary>
	/// Screen-space rects of each scroll view, captured at Repaint and used on the following event
	/// to clip model renders; while zero, nothing is rendered.
	/// </summary>
	Rect shopPUClippingRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	Rect playerPUClippingRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	
	void Update ()
	{	
		if(Input.touchCount > 0){
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Moved){
				scrollPosition.y += touch.deltaPosition.y;
			}
		}
	}
	
	void FixedUpdate()
	{
		if(activated){
			// The ball is kinematic while the shop is open, and this keeps it pinned to its saved
			// pose.
			ballRigidbody.position = savedBallPosition;
			ballRigidbody.rotation = savedBallRotation;
		}
	}
	
	/// <summary>
	/// Converts a GUI-layout rect into a screen rect with a bottom-left origin, the form
	/// Camera.pixelRect expects. The matrix is set to identity so GUIToScreenPoint adds only group
	/// and scroll offsets, then the GUI scale matrix is applied by hand and reinstated. Example: on
	/// a 600-pixel-high screen, a rect spanning y 100 to 150 has its center at 125, which flips to
	/// 475, so it becomes y 450 to 500.
	/// </summary>
	public static Rect GUIToScreenRect(Rect guiRect) {
		Vector2 screenTopLeft = new Vector2();
		Vector2 screenBottomRight = new Vector2();
		screenTopLeft.Set (guiRect.xMin, guiRect.yMin);
		screenBottomRight.Set (guiRect.xMax, guiRect.yMax);
		GUI.matrix = Matrix4x4.identity;
		screenTopLeft = GUIUtility.GUIToScreenPoint(screenTopLeft);
		screenTopLeft = Game.Singleton.GUIMatrix.MultiplyPoint(screenTopLeft);
		screenBottomRight = GUIUtility.GUIToScreenPoint(screenBottomRight);
		screenBottomRight = Game.Singleton.GUIMatrix.MultiplyPoint(screenBottomRight);
		GUI.matrix = Game.Singleton.GUIMatrix;
		
		Rect screenRect = new Rect(screenTopLeft.x, screenTopLeft.y, screenBottomRight.x - screenTopLeft.x, screenBottomRight.y - screenTopLeft.y); 
		
		Vector2 screenCenter = screenRect.center;
		screenCenter.y = Screen.height - screenCenter.y;
		screenRect.center = screenCenter;
		
		return screenRect;
	}
	
	void GUILayoutDrawPowerup (Vector2 size, PowerupSystem.PowerupType type, Rect screenClipRect)
	{
		// A zero clip rect, as on the first frame or before the scroll view has been measured,
		// skips the draw entirely.
		if(screenClipRect.width <= 0.0f || screenClipRect.height <= 0.0f){
			return;
		}
		
		
		// Moves the last drawn model behind the camera and the requested one in front of it, so
		// only the requested model is in view when Render runs.
		powerupGraphic[(int)previousDrawnPowerup].position = guiCamera.transform.position - guiCamera.transform.forward
			* powerupGraphic[(int)previousDrawnPowerup].collider.bounds.extents.magnitude * 1.8f; 
		
		powerupGraphic[(int)type].position = guiCamera.transform.position + guiCamera.transform.forward
			* powerupGraphic[(int)type].collider.bounds.extents.magnitude * 1.8f; 
		
		Rect rect = GUILayoutUtility.GetRect(size.x, size.y);
		
		
		// Rendering happens only at Repaint, where layout rects are final; the GetRect call above
		// must still run on every event to keep the layout consistent.
		if(Event.current.type == EventType.Repaint) {
			
			Rect screenRect = GUIToScreenRect(rect);
			Rect originalRect = screenRect;
			
			// Intersects the cell with the scroll view's screen rect, so rows scrolled partly out
			// of view are cut off.
			screenRect.xMin = Mathf.Max(screenRect.xMin, screenClipRect.xMin);
			screenRect.yMin = Mathf.Max(screenRect.yMin, screenClipRect.yMin);
			screenRect.xMax = Mathf.Min(screenRect.xMax, screenClipRect.xMax);
			screenRect.yMax = Mathf.Min(screenRect.yMax, screenClipRect.yMax);
			
			// Fraction of the cell lost to clipping on each axis. Example: a 100-pixel-wide cell
			// clipped to 60 gives 0.4. The sign is negative when the cell starts inside the clip
			// rect, which means the far edge was cut off.
			Vector2 offset = new Vector2((originalRect.width - screenRect.width) / originalRect.width,
				(originalRect.height - screenRect.height) / originalRect.height);
			
			if(originalRect.xMin > screenClipRect.xMin) offset.x = -offset.x;
			if(originalRect.yMin > screenClipRect.yMin) offset.y = -offset.y;
			
			guiCamera.pixelRect = screenRect;
			// Shrinks the orthographic bound on the clipped side by that fraction, so the visible
			// part of the model stays where it would be without clipping instead of being squeezed
			// into the smaller viewport.
			guiCamera.projectionMatrix = Matrix4x4.Ortho(
				-guiCamera.orthographicSize + Mathf.Max(0.0f, offset.x),
				guiCamera.orthographicSize + Mathf.Min(0.0f, offset.x),
				-guiCamera.orthographicSize + Mathf.Max(0.0f, offset.y),
				guiCamera.orthographicSize + Mathf.Min(0.0f, offset.y),
				guiCamera.nearClipPlane,
				guiCamera.farClipPlane);
			
			guiCamera.Render();
		}
		
		previousDrawnPowerup = type;
	}
	
	/// <summary>
	/// Draws a border texture as a full-width row, inset by listBorderLRSpace on both sides.
	/// </summary>
	void GUILayoutSpacer (Texture2D spacerTexture)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Space(listBorderLRSpace);
		
		tmpRect = GUILayoutUtility.GetRect(
				spacerTexture.width,
				spacerTexture.height,
				GUILayout.MinWidth(0f), GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(false));
		GUI.DrawTexture(tmpRect, spacerTexture);
		GUILayout.Space(listBorderLRSpace);
		GUILayout.EndHorizontal();
	}
	
	void OnGUI ()
	{
		if(activated){
			// Drawn before the GUI matrix is set, so it covers the whole screen in raw pixels and
			// sits behind the shop.
			GUI.Box(new Rect(0.0f, 0.0f, Screen.width, Screen.height), "");
			
			GUI.matrix = Game.Singleton.GUIMatrix;
			GUI.skin = noScrollbarsGuiskin;
			GUI.depth = 5;
			
			// When the game is paused, the shop shows but takes no input; otherwise the cursor is
			// freed for clicking.
			if(Time.timeScale == Game.pauseTimeScale){
				GUI.enabled = false;
			}else{
				Screen.lockCursor = false;		
			}
			
			GUILayout.BeginArea(new Rect(0, 0, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y));
			GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
					
				GUILayout.BeginVertical(shopPaneStyle, GUILayout.Width(shopPaneWidth));
					GUILayout.BeginVertical(GUILayout.Height(coinIndicatorHeight));					
						GUILayout.FlexibleSpace();
						GUILayout.BeginHorizontal();
							GUILayout.FlexibleSpace();
							GUILayout.Label("Powerup Shop", shopHeaderStyle);
							GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
						GUILayout.FlexibleSpace();
					GUILayout.EndVertical();
					GUILayoutSpacer(listBorder);
					
					
					scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.ExpandHeight(true));
					
					GUILayout.BeginVertical(GUILayout.ExpandHeight(true));
					
						for ( int i = 0; i < powerupSystem.powerups.Length && i < powerupPrices.Length; i++) {
							if(Game.Singleton.HasPowerupTypeBeenCollectedEverByCurrentPlayer((PowerupSystem.PowerupType)i)){
								
								GUILayout.BeginHorizontal(listItemStyle);
									GUILayoutDrawPowerup(powerupGraphicSize, (PowerupSystem.PowerupType)i, shopPUClippingRect);
									
									// An invisible button over the model cell that opens the info
									// popup for that type.
									if(GUI.Button(GUILayoutUtility.GetLastRect(), "", GUI.skin.label)){
										Game.Singleton.GetComponent<PowerupInfoPopup>().Show((PowerupSystem.PowerupType)i);
									}
									
									GUILayout.FlexibleSpace();
									GUILayout.Label(powerupPrices[i] + "", shopPriceStyle);
									GUILayout.FlexibleSpace();
									if(GUILayout.Button("", buyButton)){
										// A purchase only deducts from the working balance and
										// counts the unit; nothing is given to the player until
										// Accept.
										if(currentCoin >= powerupPrices[i]){
											currentCoin -= powerupPrices[i];
											if(boughtPowerupAmounts.ContainsKey((PowerupSystem.PowerupType)i)){
												boughtPowerupAmounts[(PowerupSystem.PowerupType)i]++;
											}else{
												boughtPowerupAmounts.Add((PowerupSystem.PowerupType)i, 1);
											}
											
											if(audio){
												// The clip plays silently while the audio listener
												// is paused; otherwise it plays at the listener
												// volume.
												audio.PlayOneShot(buySuccessfulSound, (AudioListener.pause == true) ? 0.0f : AudioListener.volume);
											}
										}else{
											if(audio){
												audio.PlayOneShot(buyFailedSound, (AudioListener.pause == true) ? 0.0f : AudioListener.volume);
											}
										}
									}
								GUILayout.EndHorizontal();
								if(i < powerupSystem.powerups.Length-1 && i < powerupPrices.Length - 1){
									GUILayoutSpacer(listItemBorder);
								}
							}
						}
						
						GUILayout.FlexibleSpace();
						
					GUILayout.EndVertical();
					GUILayout.EndScrollView();
					
					
					
					// GetLastRect here is the whole scroll view, captured at Repaint to serve as
					// the clip rect for the next frame's model draws.
					if(Event.current.type == EventType.Repaint) {
						shopPUClippingRect = GUIToScreenRect(GUILayoutUtility.GetLastRect());
					}
					
					
					GUILayoutSpacer(listBorder);
					
					// Empty space matching the button height keeps this pane's list level with the
					// player pane, which has Accept and Cancel below it.
					GUILayout.Space(acceptButton.fixedHeight);
					GUILayout.EndVertical();
					
					
					tmpRect = GUILayoutUtility.GetRect(
					ghostImage.width,
					ghostImage.height,
					GUILayout.MinWidth(0f), GUILayout.MinHeight(0), GUILayout.ExpandHeight(true), GUILayout.ExpandWidth(true));
					GUI.DrawTexture(tmpRect, ghostImage, ScaleMode.ScaleToFit);
					
					
				GUILayout.BeginVertical(playerPaneStyle, GUILayout.Width(playerPaneWidth));
					GUILayout.BeginVertical(GUILayout.Height(coinIndicatorHeight));					
						GUILayout.FlexibleSpace();
						GUILayout.BeginHorizontal();
							
							GUILayout.FlexibleSpace();
							GUILayout.Label(playerCoinImage, 
								GUILayout.Width(playerCoinImageSize.x),
								GUILayout.Height(playerCoinImageSize.y));
							GUILayout.FlexibleSpace();
							GUILayout.Label(currentCoin+"", playerCoinTextStyle);
							GUILayout.FlexibleSpace();
							
						GUILayout.EndHorizontal();
					GUILayout.EndVertical();
					GUILayoutSpacer(listBorder);
					
					
					
					scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.ExpandHeight(true));
					
					GUILayout.BeginVertical(GUILayout.ExpandHeight(true));
					
						for ( int i = 0; i < powerupSystem.powerups.Length; i++) {
							if(Game.Singleton.HasPowerupTypeBeenCollectedEverByCurrentPlayer((PowerupSystem.PowerupType)i)){
								
								GUILayout.BeginHorizontal(listItemStyle);
									GUILayoutDrawPowerup(powerupGraphicSize, (PowerupSystem.PowerupType)i, playerPUClippingRect);
									
									if(GUI.Button(GUILayoutUtility.GetLastRect(), "", GUI.skin.label)){
										Game.Singleton.GetComponent<PowerupInfoPopup>().Show((PowerupSystem.PowerupType)i);
									}
									
									GUILayout.FlexibleSpace();
									int boughtPowerupAmount;
									boughtPowerupAmounts.TryGetValue((PowerupSystem.PowerupType)i, out boughtPowerupAmount);
									// Shows the current amount plus any units bought this visit;
									// TryGetValue leaves 0 for types not bought.
									int totalAmount = powerupSystem.powerups[i].amount + boughtPowerupAmount;
									GUILayout.Label(totalAmount+"", playerPowerupAmountStyle);
								GUILayout.EndHorizontal();
								if(i < powerupSystem.powerups.Length-1){
									GUILayoutSpacer(listItemBorder);
								}
							}
						}
						
						GUILayout.FlexibleSpace();
						
					GUILayout.EndVertical();
					GUILayout.EndScrollView();
					
					
					
					if(Event.current.type == EventType.Repaint) {
						playerPUClippingRect = GUIToScreenRect(GUILayoutUtility.GetLastRect());
					}
					
					
					GUILayoutSpacer(listBorder);
					
					GUILayout.BeginHorizontal();
					
					if(GUILayout.Button("", acceptButton)){
						// Commits the visit: the remaining balance, then one analytics event, one
						// system add and one player-record add for every unit bought.
						Game.Singleton.CurrentPlayerCoin = currentCoin;
						
						foreach(PowerupSystem.PowerupType powerupType in boughtPowerupAmounts.Keys){
							for(int i = 0; i < boughtPowerupAmounts[powerupType]; i++){
							
								if(Game.Singleton.flurryEnabled){
									FlurryAnalyticHandler.Singleton.LogEvent("Powerup bought", 
										new Dictionary<string, string>() {
											{"powerup", powerupType.ToString()},
											{"level", Application.loadedLevelName}
										},
										false);
								}
								
								powerupSystem.AddPowerup(powerupType);
								Game.Singleton.AddPowerupForCurrentPlayer(powerupType);
							}
						}
						
						// Undoes the freeze done on entry; Cancel repeats the same steps but
						// leaves the coins and the powerups unchanged.
						activated = false;
						Game.Singleton.GetBall().rigidbody.isKinematic = false;
						gravityController.enabled = true;
						Screen.lockCursor = true;
						powerupSystem.inShop = false;
						Level.Current.showStats = true;
						Game.Singleton.GetComponent<PauseMenu>().showPauseButton = true;
					}
					
					GUILayout.FlexibleSpace();
					if(GUILayout.Button("", cancelButton)){
						
						activated = false;
						
						Game.Singleton.GetBall().rigidbody.isKinematic = false;
						gravityController.enabled = true;
						Screen.lockCursor = true;
						powerupSystem.inShop = false;
						Level.Current.showStats = true;
						Game.Singleton.GetComponent<PauseMenu>().showPauseButton = true;
					}
					
					GUILayout.EndHorizontal();
					GUILayout.EndVertical();
				GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
	
	
	
	
	void OnCollisionEnter(Collision collision)
	{
		CollisionOrTriggerEntered(collision.collider);
	}
	
	void OnTriggerEnter(Collider collider)
	{
		CollisionOrTriggerEntered(collider);	
	}
	
	void CollisionOrTriggerEntered(Collider otherCollider)
	{		
		// Accepts the player's own collider or a child collider whose parent carries the Player
		// tag.
		if(otherCollider.tag == "Player" ||
		    (otherCollider.transform.parent && otherCollider.transform.parent.tag == "Player")){
			
			
			if(!hasBeenActivatedByEnter){			
				if(Game.Singleton.flurryEnabled){
					FlurryAnalyticHandler.Singleton.LogEvent("Shop visit", 
						new Dictionary<string, string>() {
							{"level", Application.loadedLevelName}
						},
						false);
				}
				
				// Freezes the ball by saving its pose, making it kinematic and switching off the
				// gravity controller; FixedUpdate keeps restoring the saved pose.
				ballRigidbody = Game.Singleton.GetBall().rigidbody;
				Game.Singleton.GetComponent<PauseMenu>().showPauseButton = false;
				activated = true;
				gravityController.enabled = false;
				savedBallPosition = Game.Singleton.GetBall().transform.position;
				savedBallRotation = Game.Singleton.GetBall().transform.rotation;
				Game.Singleton.GetBall().rigidbody.isKinematic = true;
				Screen.lockCursor = false;
				powerupSystem.inShop = true;
				
				if(audio && welcomeSound){
					audio.PlayOneShot(welcomeSound, (AudioListener.pause == true) ? 0.0f : AudioListener.volume);
				}
				
				hasBeenActivatedByEnter = true;
				
				
				Level.Current.showStats = false;
				
				// Starts each visit from the player's real balance with no pending purchases.
				currentCoin = Game.Singleton.CurrentPlayerCoin;
				boughtPowerupAmounts.Clear();
			}
		}
		
	}
	
	void OnCollisionExit(Collision collision)
	{
		CollisionOrTriggerExited(collision.collider);
	}
	
	void OnTriggerExit(Collider collider)
	{
		CollisionOrTriggerExited(collider);	
	}
	
	void CollisionOrTriggerExited(Collider otherCollider)
	{		
		hasBeenActivatedByEnter = false;
	}
	
}
