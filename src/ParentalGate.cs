/*
 * A modal arithmetic check. ShowParentalGate creates a gate object that survives level loads on
 * first use, picks new numbers and clears the answer. OnGUI then draws the question, an answer
 * field of at most five characters, and OK and cancel buttons. Either button hides the gate and
 * reports to the caller.
 */
using UnityEngine;

public class ParentalGate : MonoBehaviour
{
	public GUIStyle backgroundStyle;
	public GUIStyle questionStyle;
	public GUIStyle answerField;
	public GUIStyle okButton;
	public GUIStyle cancelButton;
	public float spaceBetweenButtons = 20;

	public static ParentalGate Singleton { get; private set; }

	private bool shown;
	private MonoBehaviour caller;
	private string gateId;
	private int first;
	private int second;
	private string answer = string.Empty;

	void Awake()
	{
		Singleton = this;
	}

	void OnDestroy()
	{
		Singleton = null;
	}

	// Asks a multiplication of two two-digit numbers; the caller gets ParentalLockSucceeded or ParentalLockCancelled with gateId.
	public static void ShowParentalGate(MonoBehaviour caller, string gateId)
	{
		if (!Singleton)
		{
			GameObject gateObject = new GameObject("Parental Gate");
			DontDestroyOnLoad(gateObject);
			// AddComponent runs Awake at once, which sets Singleton before the lines below use it.
			gateObject.AddComponent<ParentalGate>();
		}
		Singleton.caller = caller;
		Singleton.gateId = gateId;
		// The int Random.Range excludes its maximum, so the product lies in 100..9801 and always
		// fits the five-character field.
		Singleton.first = Random.Range(10, 100);
		Singleton.second = Random.Range(10, 100);
		Singleton.answer = string.Empty;
		Singleton.shown = true;
	}

	void Answer(string message)
	{
		shown = false;
		if (caller)
		{
			caller.SendMessage(message, gateId);
		}
	}

	void OnGUI()
	{
		if (!shown)
		{
			return;
		}
		GUIHelper.BeginDialog(backgroundStyle);
		GUILayout.Label(string.Format(Loc.Str("parentalgate_question"), first, second), questionStyle);
		answer = GUILayout.TextField(answer, 5, answerField);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		bool ok = GUILayout.Button(Loc.Str("parentalgate_ok"), okButton);
		GUILayout.Space(spaceBetweenButtons);
		bool cancel = GUILayout.Button(Loc.Str("parentalgate_cancel"), cancelButton);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUIHelper.EndDialog();

		if (ok)
		{
			// A wrong answer closes the gate as a cancel.
			int number;
			// Trim allows spaces around the number. For example, 12 and 34 need 408; anything
			// else, including text that is not a number, fails.
			bool right = int.TryParse(answer.Trim(), out number) && number == first * second;
			Answer(right ? "ParentalLockSucceeded" : "ParentalLockCancelled");
		}
		else if (cancel)
		{
			Answer("ParentalLockCancelled");
		}
	}
}
