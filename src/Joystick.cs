using UnityEngine;

/** On-screen joystick: a finger that starts on the GUITexture steers; position is -1..1 each way
	from the texture's centre and returns to zero on release. */
public class Joystick : MonoBehaviour
{
	public Vector2 position = Vector2.zero;

	private int fingerId = -1;

	public void SetJoystickControl(bool on)
	{
		enabled = on;
		guiTexture.enabled = on;
		Release();
	}

	void Release()
	{
		fingerId = -1;
		position = Vector2.zero;
	}

	void Update()
	{
		if (!guiTexture.enabled)
		{
			Release();
			return;
		}
		Rect area = guiTexture.pixelInset;
		area.x += transform.position.x * Screen.width;
		area.y += transform.position.y * Screen.height;
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (fingerId < 0 && touch.phase == TouchPhase.Began && area.Contains(touch.position))
			{
				fingerId = touch.fingerId;
			}
			if (touch.fingerId == fingerId)
			{
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					Release();
				}
				else
				{
					position.x = Mathf.Clamp((touch.position.x - area.center.x) / (area.width / 2f), -1f, 1f);
					position.y = Mathf.Clamp((touch.position.y - area.center.y) / (area.height / 2f), -1f, 1f);
				}
				return;
			}
		}
		Release();
	}
}
