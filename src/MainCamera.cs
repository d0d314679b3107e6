/*
 * Moves the level camera. This object is a rig kept followDistance from the ball, on the side
 * opposite gravity. Its child Camera either rides the rig or, when unparented, is positioned
 * directly relative to the ball according to the player's Mode. An animated child starts in Intro,
 * and StartNormalView either snaps it or eases it through MovingToNormalView into NormalView.
 * NormalView is the only state in which Update follows the ball and LateUpdate adds parallax.
 * FixedUpdate's sphere checks drive an offset that lifts the camera out of geometry.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour 
{
	/// <summary>
	/// The top-down modes put an unparented camera straight above the ball. SlantManualRotation
	/// yaws by two-finger twist and snaps to 90° steps. SlantAutomaticRotation trails the ball on
	/// its current bearing.
	/// </summary>
	public enum Mode { TopDown, VirtualJoystickControl, SlantManualRotation, SlantAutomaticRotation }
	
	private enum State { Intro, MovingToNormalView, NormalView }

	/// <summary>
	/// tempGravity follows gravity's direction only when the two differ by more than the deadzone,
	/// and then it closes 3.5 × deltaTime of the gap, so small gravity changes don't move the rig.
	/// </summary>
	public const float backgroundMoveFilterFactor = 3.5f;
	public const float backgroundMoveDeadzone = 0.025f;

	public const float parallaxEffectCoefficient = 0.25f;

	/// <summary>
	/// Speeds are in units per second. The collision offset rises at 10 while the camera overlaps
	/// geometry and shrinks at 5 once it is clear. The automatic slant camera also approaches at 5.
	/// </summary>
	private const float cameraAdditionSpeed = 10.0f;
	private const float cameraDecreaseSpeed = 5.0f;

	public float followDistance = 6.0f;

	public float minFollowDistance = 3.0f;
	public float maxFollowDistance = 9.0f;

	public float parallaxEffectOffset;

	private static MainCamera m_singleton = null;

	private Transform otherLookat;
	private Vector3 tempLookat;
	
	public float otherLookatSpeed = 4.0f;
	private float otherLookatTimer;
	
	private bool holdingBall;

	public float yLerpSpeed = 5.0f;
	
	private Vector3 tempGravity; 
	
	private float tempBallY;

	private bool cameraCollidingWithWorld = false;
	private bool cameraNotCollidingWithWorld = false;
	private Vector3 cameraAddition = new Vector3 (0.0f, 0.0f, 0.0f);

	private State state = State.NormalView;

	public float moveToNormalViewSpeed = 5.0f;
	public float rotateToNormalViewSpeed = 30.0f;

	public float snapToAxialSpeed = 30.0f;
	public float snapToAxialDistance = 15.0f;

	private float cameraRotationAngle = 0.0f;
	private float axialAngle = 0.0f;

	private Vector3 targetPosition;
	private float xzDistFromBall;
	private float yDistFromBall;
	private Vector3 cameraPos;
	
	private Vector3 tempBallPosition;

	private Vector3 fromBallToCamera;
	private Vector2 firstToSecond;
	private Vector2 firstToSecondPrev;
	private Vector3 firstToSecond3;
	private Vector3 firstToSecondPrev3;
	private Vector3 cross;
	private float angleChange;
	private float modulo;
	private Quaternion rotQuat;
	private Matrix4x4 mat;

	private float screenSizeInWorld;

	private Rect tmpRect = new Rect();

	private Vector3 camRelPos;
	private Vector3 ballPos;
	private float distance;
	private float speedMultiplier;

	private Matrix4x4 m;

	public static MainCamera Singleton
	{
		get
		{
			return m_singleton;
		}
	}

	public Camera ChildCamera
	{
		get;
		private set;
	}

	public static float LevelIntroTimeScale 
	{
		get 
		{
			return 1.0f / 900000.0f;
		}
	}

	/// <summary>
	/// Starts a timed look-away. For the given seconds, Update pans the aim toward other while the
	/// ball is held still, then pans back and releases it. A new call replaces the target and
	/// restarts the timer.
	/// </summary>
	public void LookAtOtherFor(Transform other, float seconds)
	{
		otherLookat = other;
		otherLookatTimer = seconds;
	}

	/// <summary>
	/// An animated child camera starts in Intro. Without one, fixed rotation unparents the child so
	/// that Update places it in world space instead of on the rig.
	/// </summary>
	private void Awake()
	{
		m_singleton = this;

		GetComponentInChildren<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
		ChildCamera = GetComponentInChildren<Camera>();
		if (ChildCamera.animation)
		{
			state = State.Intro;
		}
		else if (Game.Singleton.fixedCameraRotation)
		{
			ChildCamera.transform.parent = null;
		}
	}

	private void Start()
	{
		if (!LoadingScreen.Singleton.enabled)
			StartNormalView();
	}

	private void OnDestroy()
	{
		m_singleton = null;
	}

	/// <summary>
	/// Plays the intro animation and hides the ball only when arriving from a different level.
	/// Reloading the same level stops the animation, hides the level-name overlay and goes straight
	/// to normal view.
	/// </summary>
	public void StartViewing()
	{
		Debug.Log("StartViewing");
		if (ChildCamera.animation)
		{
			if (Game.Singleton.PreviousLevelName != Application.loadedLevelName)
			{
				ChildCamera.animation.Play();
				Game.Singleton.GetBall().Hide();
			}
			else
			{
				ChildCamera.animation.Stop();
				FadingLevelName fadingLevelName = ChildCamera.GetComponentInChildren<FadingLevelName>();
				if (fadingLevelName)
					fadingLevelName.gameObject.SetActive(false);
				StartNormalView();
			}
		}
		else
		{
			StartNormalView();
		}
	}

	/// <summary>
	/// A playing animation is stopped and the camera eases out through MovingToNormalView, while a
	/// stopped one snaps the child to the rig's origin. GameOn and showing the ball happen here
	/// only for NormalView; the eased path does both when it arrives, in Update.
	/// </summary>
	public void StartNormalView()
	{
		if (ChildCamera.animation)
		{
			if (ChildCamera.animation.isPlaying)
			{
				ChildCamera.animation.Stop();
				state = State.MovingToNormalView;
			}
			else
			{
				ChildCamera.transform.localPosition = Vector3.zero;
				ChildCamera.transform.localRotation = Quaternion.identity;
				state = State.NormalView;
			}
		}
		
		if (Game.Singleton.fixedCameraRotation)
		{
			ChildCamera.transform.parent = null;
			if (!ChildCamera.animation)
			{
				if (Game.Singleton.CurrentPlayer.cameraMode == Mode.TopDown || Game.Singleton.CurrentPlayer.cameraMode == Mode.VirtualJoystickControl)
				{
					ChildCamera.transform.position = Game.Singleton.GetBall().transform.position + Vector3.up * followDistance;
				}
				else
				{
					// A tilt of 30° and followDistance 6 give xz = 6·sin 30° = 3 and y = 6·cos 30°
					// ≈ 5.2, so the camera sits 3 back on z and 5.2 above the ball. A tilt of 0
					// puts it straight above.
					float xzDistFromBall = followDistance * Mathf.Sin(Mathf.Deg2Rad * Game.Singleton.CurrentPlayerTiltOffset);
					float yDistFromBall = followDistance * Mathf.Cos(Mathf.Deg2Rad * Game.Singleton.CurrentPlayerTiltOffset);
					Vector3 cameraPos = Game.Singleton.GetBall().transform.position;
					cameraPos.z -= xzDistFromBall;
					cameraPos.y += yDistFromBall;
					ChildCamera.transform.position = cameraPos;
				}
			}
		}
		
		if (!ChildCamera.animation || state == State.NormalView)
		{
			state = State.NormalView;
			Level.Current.state = Level.State.GameOn;
			Game.Singleton.GetBall().Show();
		}
		
		tempBallY = Game.Singleton.GetBall().transform.position.y;
	}

	/// <summary>
	/// Reapplies the attachment for the current rotation setting. Fixed rotation unparents the
	/// child (and repositions it when there is no animation); otherwise the child is reparented at
	/// the rig's origin. Does nothing outside NormalView.
	/// </summary>
	public void NormalizeCamera()
	{
		if (state == State.NormalView)
		{
			if (Game.Singleton.FixedCameraRotation)
			{
				ChildCamera.transform.parent = null;
				if (!ChildCamera.animation)
				{
					if (Game.Singleton.CurrentPlayer.cameraMode == Mode.TopDown || Game.Singleton.CurrentPlayer.cameraMode == Mode.VirtualJoystickControl)
					{
						ChildCamera.transform.position = Game.Singleton.GetBall().transform.position + Vector3.up * followDistance;
					}
					else
					{
						float xzDistFromBall = followDistance * Mathf.Sin(Mathf.Deg2Rad * Game.Singleton.CurrentPlayerTiltOffset);
						float yDistFromBall = followDistance * Mathf.Cos(Mathf.Deg2Rad * Game.Singleton.CurrentPlayerTiltOffset);
						Vector3 cameraPos = Game.Singleton.GetBall().transform.position;
						cameraPos.z -= xzDistFromBall;
						cameraPos.y += yDistFromBall;
						ChildCamera.transform.position = cameraPos;
					}
				}
			}
			else
			{
				ChildCamera.transform.parent = transform;
				ChildCamera.transform.localPosition = Vector3.zero;
				ChildCamera.transform.localRotation = Quaternion.identity;
			}
		}
	}

	private void FixedUpdate()
	{
		// World distance between the near-plane points under pixels (0, 0) and (h, h), where h is
		// the screen height. This is the diagonal of a square one screen-height wide, and it
		// serves as the base sphere radius.
		screenSizeInWorld = Vector3.Distance(ChildCamera.ScreenToWorldPoint (new Vector3 (0, 0, ChildCamera.nearClipPlane)),ChildCamera.ScreenToWorldPoint (new Vector3 (Screen.height, Screen.height, ChildCamera.nearClipPlane)));

		cameraCollidingWithWorld = Physics.CheckSphere (ChildCamera.transform.position + cameraAddition, screenSizeInWorld + 1.0f);

		// The clear test uses a radius 1 larger. With zero cameraAddition, a surface between
		// radius +1 and +2 sets neither flag, so the offset holds steady.
		cameraNotCollidingWithWorld = !Physics.CheckSphere (ChildCamera.transform.position, screenSizeInWorld + 2.0f);
	}
	
	public void BallReset()
	{
		tempBallY = Game.Singleton.GetBall().transform.position.y;
	}

	private void Update()
	{
		tempBallY = Mathf.Lerp(tempBallY, Game.Singleton.GetBall().transform.position.y, yLerpSpeed * Time.deltaTime);
		
		if (state == State.Intro)
		{
			if (Input.GetKeyDown (KeyCode.Space) && Time.timeScale >= 0.5f)
			{
				ChildCamera.animation.Stop();
				StartNormalView();				
			}
		}
		else if (state == State.MovingToNormalView)
		{
			if (Game.Singleton.CurrentPlayer.cameraMode == Mode.TopDown || Game.Singleton.CurrentPlayer.cameraMode == Mode.VirtualJoystickControl || !Game.Singleton.FixedCameraRotation)
			{
				targetPosition = Game.Singleton.GetBall().transform.position + Vector3.up * followDistance;
			}
			else
			{
				xzDistFromBall = followDistance * Mathf.Sin(Mathf.Deg2Rad * Game.Singleton.CurrentPlayerTiltOffset);
				yDistFromBall = followDistance * Mathf.Cos(Mathf.Deg2Rad * Game.Singleton.CurrentPlayerTiltOffset);
				cameraPos = Game.Singleton.GetBall().transform.position;
				cameraPos.z -= xzDistFromBall;
				cameraPos.y += yDistFromBall;
				targetPosition = cameraPos;
			}
			Quaternion finalRot = Quaternion.LookRotation((Game.Singleton.GetBall().transform.position - targetPosition).normalized);
			// Dividing by timeScale cancels its effect on deltaTime, so the ease-out runs at the
			// same real-time pace when the game is slowed.
			ChildCamera.transform.rotation = Quaternion.Lerp(ChildCamera.transform.rotation, finalRot, rotateToNormalViewSpeed * Time.deltaTime / Time.timeScale);
			ChildCamera.transform.position = Vector3.Lerp(ChildCamera.transform.position, targetPosition, moveToNormalViewSpeed * Time.deltaTime / Time.timeScale);
			// The switch completes within 0.01 units and 0.01°. The local pose is zeroed so that a
			// parented child lands exactly on the rig.
			if (Vector3.Distance(ChildCamera.transform.position, targetPosition) < 0.01f && Quaternion.Angle(ChildCamera.transform.rotation, finalRot) < 0.01f)
			{
				state = State.NormalView;
				ChildCamera.transform.localPosition = Vector3.zero;
				ChildCamera.transform.localRotation = Quaternion.identity;
				Level.Current.state = Level.State.GameOn;
				Game.Singleton.GetBall().Show();
			}
		}
		if (state != State.NormalView)
			return;

		// Uses the ball's x and z with the smoothed height, so vertical bounces are damped while
		// horizontal following stays immediate.
		tempBallPosition = new Vector3(Game.Singleton.GetBall().transform.position.x, tempBallY, Game.Singleton.GetBall().transform.position.z);

		if (Game.Singleton.GetBall().alive) 
		{
			if (ChildCamera.transform.parent == null)
			{
				if (Game.Singleton.CurrentPlayer.cameraMode == Mode.TopDown || Game.Singleton.CurrentPlayer.cameraMode == Mode.VirtualJoystickControl)
				{
					ChildCamera.transform.position = tempBallPosition + Vector3.up * followDistance;
				}
				else if (Game.Singleton.CurrentPlayer.cameraMode == Mode.SlantManualRotation)
				{
					fromBallToCamera = Vector3.up * followDistance;

					// A twist needs two touches, a moved finger and a positive delta time; that
					// last check keeps the Max divisor below above zero.
					if (Input.touchCount >= 2 && (Input.GetTouch(1).deltaTime > 0 || Input.GetTouch(0).deltaTime > 0) && (Input.GetTouch(1).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Moved))
					{
						//Получаем направления пальцев и их предыдущих положений и получаем нормали.
						firstToSecond = Input.GetTouch(1).position - Input.GetTouch(0).position;
						firstToSecondPrev = Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition - (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition);
						//Для того, чтобы работал Vector3.Cross:
						firstToSecond3 = new Vector3(firstToSecond.x, firstToSecond.y, .0f);
						firstToSecondPrev3 = new Vector3(firstToSecondPrev.x, firstToSecondPrev.y, .0f);
						cross = Vector3.Cross(firstToSecondPrev3, firstToSecond3);
						// asin(|cross| / (|a||b|)) is the unsigned angle, limited to 0–90°,
						// between the previous and current finger-to-finger vectors. cross.z gives
						// its sign, positive for a counter-clockwise twist on screen.
						angleChange = Mathf.Asin(cross.magnitude / (firstToSecond.magnitude * firstToSecondPrev.magnitude)) * Mathf.Sign(cross.z);
						angleChange *= Mathf.Rad2Deg;
						// Dividing by the touch delta time and multiplying by the frame's turns
						// the twist into a rate. For example, 3° over a 0.05 s touch interval in a
						// 0.02 s frame adds 1.2°.
						cameraRotationAngle += angleChange / Mathf.Max(Input.GetTouch(0).deltaTime, Input.GetTouch(1).deltaTime) * Time.deltaTime;
					}
					else
					{
						// C# % keeps the dividend's sign. 100 gives modulo 10 and axial 90; 140
						// gives 50, so 140 + 90 − 50 = 180; −130 gives −40 and axial −90. Only
						// angles within snapToAxialDistance ease, so 100 moves to 90 while 130,
						// 40° off, stays.
						modulo = cameraRotationAngle % 90.0f;
						if (Mathf.Abs(modulo) > 45.0f)
							axialAngle = cameraRotationAngle + Mathf.Sign(modulo) * 90.0f - modulo;
						else
							axialAngle = cameraRotationAngle - modulo;
						if (Mathf.Abs(Mathf.DeltaAngle(cameraRotationAngle, axialAngle)) < snapToAxialDistance)
							cameraRotationAngle = Mathf.MoveTowardsAngle(cameraRotationAngle, axialAngle, snapToAxialSpeed * Time.deltaTime);
					}
					// Euler applies x before y, so (0, d, 0) first tilts to (0, d·cos t, −d·sin
					// t), the same offset as the fixed slant. It then yaws around the ball by
					// cameraRotationAngle.
					rotQuat = Quaternion.Euler (-Game.Singleton.CurrentPlayerTiltOffset, cameraRotationAngle, 0.0f);
					mat = Matrix4x4.TRS (Vector3.zero, rotQuat, Vector3.one);
					fromBallToCamera = mat.MultiplyPoint (fromBallToCamera);

					ChildCamera.transform.position = tempBallPosition + fromBallToCamera;
				} 
				else // slant automatic rotation
				{
					xzDistFromBall = followDistance * Mathf.Sin(Mathf.Deg2Rad * Game.Singleton.CurrentPlayerTiltOffset);
					yDistFromBall = followDistance * Mathf.Cos(Mathf.Deg2Rad * Game.Singleton.CurrentPlayerTiltOffset);
					
					// Works on the ground plane. camRelPos is the camera's current horizontal
					// offset from the ball, so the camera keeps its bearing and trails the ball as
					// it moves.
					cameraPos = ChildCamera.transform.position;
					cameraPos.y = 0.0f;
					ballPos = Game.Singleton.GetBall().transform.position;
					ballPos.y = 0.0f;
					
					camRelPos = cameraPos - ballPos;

					if (Input.touchCount >= 2)
					{
						if ((Input.GetTouch(1).deltaTime > 0 || Input.GetTouch(0).deltaTime > 0) && (Input.GetTouch(1).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Moved))
						{
							//Получаем направления пальцев и их предыдущих положений и получаем нормали.
							firstToSecond = Input.GetTouch(1).position - Input.GetTouch(0).position;
							firstToSecondPrev = Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition - (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition);
							//Для того, чтобы работал Vector3.Cross:
							firstToSecond3 = new Vector3(firstToSecond.x, firstToSecond.y, .0f);
							firstToSecondPrev3 = new Vector3(firstToSecondPrev.x, firstToSecondPrev.y, .0f);
							cross = Vector3.Cross(firstToSecondPrev3, firstToSecond3);
							angleChange = Mathf.Asin(cross.magnitude / (firstToSecond.magnitude * firstToSecondPrev.magnitude)) * Mathf.Sign(cross.z);
							angleChange *= Mathf.Rad2Deg;

							if (angleChange != 0.0f)
							{
								rotQuat = Quaternion.AngleAxis (angleChange / Mathf.Max(Input.GetTouch(0).deltaTime, Input.GetTouch(1).deltaTime) * Time.deltaTime, Vector3.up);
								mat = Matrix4x4.TRS (Vector3.zero, rotQuat, Vector3.one);
								camRelPos = mat.MultiplyPoint(camRelPos);
							}
						}
					}

					// Moves at most 5 units a second toward the point xzDistFromBall out along
					// that bearing, so the distance converges instead of jumping. The height is
					// then set outright.
					cameraPos = Vector3.MoveTowards(cameraPos, ballPos + camRelPos.normalized * xzDistFromBall, Time.deltaTime * cameraDecreaseSpeed);
					
					cameraPos.y = Game.Singleton.GetBall().transform.position.y + yDistFromBall;
					
					ChildCamera.transform.position = cameraPos;
				}
				if ((tempGravity - Physics.gravity.normalized).magnitude > backgroundMoveDeadzone)
					tempGravity = Vector3.Lerp(tempGravity, Physics.gravity.normalized, backgroundMoveFilterFactor * Time.deltaTime);
			}
			else
			{
				// For example, (0.6, −0.8, 0) with sensitivity 2 becomes (0.3, −0.8, 0),
				// normalized to ≈ (0.35, −0.94, 0), so a higher sensitivity keeps the rig nearer
				// vertical.
				tempGravity = Physics.gravity.normalized;
				tempGravity.x /= Game.Singleton.controllerSensitivity;
				tempGravity.z /= Game.Singleton.controllerSensitivity;
				tempGravity = tempGravity.normalized;
			}

			transform.position = tempBallPosition - tempGravity * followDistance; // second, empty object

			if (cameraCollidingWithWorld)
				cameraAddition += Vector3.up * Time.deltaTime * cameraAdditionSpeed;
			else if (cameraNotCollidingWithWorld)
				cameraAddition = Vector3.MoveTowards(cameraAddition, Vector3.zero, Time.deltaTime * cameraDecreaseSpeed);

			if (ChildCamera.transform.parent == null)
				ChildCamera.transform.position += cameraAddition;
			else
				transform.position += cameraAddition;
		}
		
		if (otherLookat && otherLookatTimer > 0.0f)
		{
			otherLookatTimer -= Time.deltaTime;
			
			distance = (tempLookat - otherLookat.position).magnitude;
			// Let p = 1 − d/D, where d is the distance left and D is the distance from target to
			// ball. The multiplier 1 + cos(−π/2 + pπ) is 1 at p = 0, 2 at p = 0.5 and 1 again at p
			// = 1, never below 0.1. The pan therefore peaks at double speed midway.
			speedMultiplier = 1.0f + Mathf.Cos (-Mathf.PI / 2.0f + (1.0f - distance / (otherLookat.position - tempBallPosition).magnitude) * Mathf.PI);
			speedMultiplier = Mathf.Max (speedMultiplier, 0.1f);
			tempLookat = Vector3.MoveTowards(tempLookat, otherLookat.position, speedMultiplier * otherLookatSpeed * Time.deltaTime);
			
			if (!holdingBall)
			{
				Game.Singleton.GetBall().rigidbody.isKinematic = true;
				holdingBall = true;
				GravityController.Current.enabled = false;
			}
		}
		else
		{
			// After the timer runs out, the aim pans back with the same profile, with d now
			// measured to the ball. Within 0.1 units it snaps to the ball and the ball is
			// released.
			if (otherLookat && (tempLookat - tempBallPosition).magnitude > 0.1f)
			{
				float distance = (tempLookat - tempBallPosition).magnitude;
				float speedMultiplier = 1.0f + Mathf.Cos (-Mathf.PI / 2.0f + (1.0f - distance / (otherLookat.position - tempBallPosition).magnitude) * Mathf.PI);
				speedMultiplier = Mathf.Max (speedMultiplier, 0.1f);
				tempLookat = Vector3.MoveTowards(tempLookat, tempBallPosition, speedMultiplier * otherLookatSpeed * Time.deltaTime);
			}
			else
			{
				otherLookat = null;
				tempLookat = tempBallPosition;
				if (holdingBall)
				{
					Game.Singleton.GetBall().rigidbody.isKinematic = false;
					holdingBall = false;
					GravityController.Current.enabled = true;
				}
			}
		}

		// With zero tilt the camera sits straight above, where Vector3.up would be parallel to the
		// view. Forward is used as up instead, so world +z ends up at the top of the screen.
		if (ChildCamera.transform.parent == null || otherLookat)
		{
			ChildCamera.transform.LookAt(tempLookat, Game.Singleton.CurrentPlayerTiltOffset > 0.0f ? Vector3.up : Vector3.forward);
		}
		else
		{
			ChildCamera.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		}
		transform.LookAt(tempBallPosition, Vector3.forward);
	}
	
	private void LateUpdate()
	{
		if (state != State.NormalView)
			return;

		// For a perspective projection, entries [0,3] and [1,3] add to clip x and y before the
		// divide by depth, so near geometry shifts more than far. A gravity x of 0.5 gives 0.125.
		// Values are assigned, not added, so they don't accumulate.
		if (ChildCamera.transform.parent == null && Game.Singleton.CurrentPlayer.cameraMode == Mode.TopDown)
		{
			m = ChildCamera.projectionMatrix;
			m[0, 3] = parallaxEffectCoefficient * Physics.gravity.normalized.x;
			m[1, 3] = parallaxEffectCoefficient * Physics.gravity.normalized.z + parallaxEffectOffset;
			ChildCamera.projectionMatrix = m;
		}
	}

	private void OnGUI()
	{
		if (state == State.Intro && Time.timeScale >= 0.5f)
		{
			GUI.matrix = Game.Singleton.GUIMatrix;
			GUI.depth = 5;
			// A full-screen, invisible, label-styled button lets a tap or click skip the intro.
			tmpRect.Set(0, 0, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y);
			if (GUI.Button (tmpRect, string.Empty, GUI.skin.label))
			{
				ChildCamera.animation.Stop();
				StartNormalView ();
			}
		}
	}
}
