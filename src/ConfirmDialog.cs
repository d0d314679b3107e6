/*
 * Runs one modal dialog at a time. Show stores the target, the text and the message names. OnGUI
 * draws the dialog through GUIHelper while it is shown. A press hides it and sends the chosen
 * message name to the target by SendMessage. Singleton is set only in Awake. A second Show
 * replaces the first request.
 */
using UnityEngine;

public class ConfirmDialog : MonoBehaviour
{
	public GUIStyle backgroundStyle;
	public GUIStyle textStyle;
	public GUIStyle confirmButton;
	public GUIStyle cancelButton;
	public float spaceBetweenButtons = 20;

	public static ConfirmDialog Singleton { get; private set; }

	private bool shown;
	private GameObject target;
	private string text;
	private string confirmMessage;
	private string cancelMessage;

	void Awake()
	{
		Singleton = this;
	}

	void OnDestroy()
	{
		Singleton = null;
	}

	// The answer goes to target as confirmMessage or cancelMessage; an empty cancelMessage leaves only the confirm button.
	public void Show(GameObject target, string text, string confirmMessage, string cancelMessage)
	{
		this.target = target;
		this.text = text;
		this.confirmMessage = confirmMessage;
		this.cancelMessage = cancelMessage;
		shown = true;
	}

	void Answer(string message)
	{
		shown = false;
		// A destroyed target gets no message, but the dialog still closes.
		if (target)
		{
			target.SendMessage(message);
		}
	}

	void OnGUI()
	{
		if (!shown)
		{
			return;
		}
		GUIHelper.BeginDialog(backgroundStyle);
		GUILayout.Label(text, textStyle);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		bool confirmed = GUILayout.Button(Loc.Str("confirmdialog_ok"), confirmButton);
		bool cancelled = false;
		// Only string.Empty hides the cancel button; a null cancelMessage still shows it.
		if (cancelMessage != string.Empty)
		{
			GUILayout.Space(spaceBetweenButtons);
			cancelled = GUILayout.Button(Loc.Str("confirmdialog_cancel"), cancelButton);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUIHelper.EndDialog();

		if (confirmed)
		{
			Answer(confirmMessage);
		}
		else if (cancelled)
		{
			Answer(cancelMessage);
		}
	}
}
