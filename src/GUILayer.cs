/*
 * Base component for a menu layer that lets a gamepad move a highlight between on-screen buttons,
 * press the highlighted one, and fire a back callback once a one-second cooldown has passed.
 * Subclasses call InitOkButtons with their buttons and back callback; that subscribes to
 * ControlManager events, selects the first active button and attaches a shared arrow object to it.
 * OnButtonPressed then routes directional input through the GetNext*Button searches, which read
 * and update actualOkButton and actualCursorPosition. Update hides stray root objects each frame
 * and advances the exittimeout/canexit countdown that gates the back action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUILayer : MonoBehaviour
{
	/// <summary>
	/// Parameterless callback type used for the back and pause actions.
	/// </summary>
	public delegate void dClick();

	public GameObject blackBGPrefab;

	public GameObject blockBGPrefab;

	protected dClick _onBack;

	protected dClick _onPause;

	public bool canexit;

	/// <summary>
	/// Buttons the gamepad can move between; order matters only for GetFirstButton.
	/// </summary>
	protected List<UIButton> okbuttons;

	private GameObject controllerArrow;

	/// <summary>
	/// Currently selected button; null when no active button was found.
	/// </summary>
	protected UIButton actualOkButton;

	protected bool _inputEnabled = true;

	/// <summary>
	/// Seconds left before back is allowed. It counts down from 1 to 0 in unscaled time and is
	/// reset to 1 after a back action or when the gamepad canvas is closed.
	/// </summary>
	public float exittimeout = 1f;

	/// <summary>
	/// World position of the last selected button, used as the origin for every directional search.
	/// </summary>
	private Vector3 actualCursorPosition = Vector3.zero;

	/// <summary>
	/// Reused buffer for FindObjectsWithName, so each call overwrites the list the previous call
	/// returned.
	/// </summary>
	private List<GameObject> result = new List<GameObject>();

	private void Awake()
	{
		// Starts every layer with the cooldown armed, so back is refused for about one second
		// after the layer appears.
		ControlManager.OnButtonPressed -= OnButtonPressed;
		exittimeout = 1f;
		canexit = false;
	}

	protected void BlackGUIBehind()
	{
		if (blackBGPrefab != null)
		{
			// The backdrop becomes a child of this layer, centred on it and offset one unit along
			// local z.
			GameObject background = UnityEngine.Object.Instantiate(blackBGPrefab) as GameObject;
			background.transform.parent = transform;
			background.transform.localPosition = new Vector3(0f, 0f, 1f);
		}
	}

	protected void BlockGUIBehind()
	{
		if (blockBGPrefab != null)
		{
			GameObject background = UnityEngine.Object.Instantiate(blockBGPrefab) as GameObject;
			background.transform.parent = transform;
			background.transform.localPosition = new Vector3(0f, 0f, 1f);
		}
	}

	/// <summary>
	/// Subclasses override this to return false while another layer sits above them, which makes
	/// OnButtonPressed ignore input for this layer.
	/// </summary>
	protected virtual bool IsTopLayer()
	{
		return true;
	}

	protected virtual void Update()
	{
		// Scans every scene object by name each frame; only root-level active copies are switched
		// off, and copies that have a parent are left alone.
		List<GameObject> list = FindObjectsWithName("ControllerGUI(Clone)");
		foreach (GameObject item in list)
		{
			if (item.transform.parent == null && item.activeSelf)
			{
				item.SetActive(false);
			}
		}
		ExitTimeOut();
	}

	/// <summary>
	/// Once canexit is true and exittimeout is 0, this does nothing until something sets
	/// exittimeout back to 1. That reopens the branch, clears canexit and restarts the countdown.
	/// At 60 fps each step removes about 0.0167, so reaching 0 takes about 60 frames. Unscaled time
	/// keeps it counting while the game is paused.
	/// </summary>
	private void ExitTimeOut()
	{
		if (exittimeout >= 1f || !canexit)
		{
			exittimeout = Mathf.Clamp(exittimeout - Time.unscaledDeltaTime, 0f, 1f);
			canexit = false;
			if (exittimeout <= 0f)
			{
				canexit = true;
			}
		}
	}

	/// <summary>
	/// Coroutine form of the countdown: it steps ExitTimeOut once per frame until exittimeout
	/// reaches 0.
	/// </summary>
	public System.Collections.IEnumerator ExitTimeOutEnumerator()
	{
		while (exittimeout > 0f)
		{
			ExitTimeOut();
			yield return null;
		}
	}

	protected void InitOkButtons(List<UIButton> buttons, dClick onBack)
	{
		// Removing before adding keeps a single subscription when a layer calls this more than
		// once.
		ControlManager.OnButtonPressed -= OnButtonPressed;
		ControlManager.OnButtonPressed += OnButtonPressed;
		ControlManager.OnControllerConnected -= OnControllerConnected;
		ControlManager.OnControllerConnected += OnControllerConnected;
		// A null onBack keeps whatever callback was set earlier instead of clearing it.
		if (onBack != null)
		{
			_onBack = onBack;
		}
		okbuttons = buttons;
		actualOkButton = GetFirstButton();
		if (actualOkButton != null)
		{
			// The highlight is shown only with a controller connected, but the cursor origin is
			// set either way, so later navigation starts from this button.
			if (actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled && ControlManager.IsControllerConnected)
			{
				actualOkButton.SetControlState(UIButton.CONTROL_STATE.Highlight);
			}
			actualCursorPosition = actualOkButton.transform.position;
		}
		UpdateControlArrow();
	}

	/// <summary>
	/// Only the button handler is detached; OnControllerConnected stays subscribed until OnDestroy.
	/// </summary>
	protected void RemoveOkButtons()
	{
		ControlManager.OnButtonPressed -= OnButtonPressed;
	}

	protected virtual void OnDestroy()
	{
		exittimeout = 1f;
		ControlManager.OnButtonPressed -= OnButtonPressed;
		ControlManager.OnControllerConnected -= OnControllerConnected;
		_onBack = null;
		_onPause = null;
		// The arrow may be parented to a button rather than to this layer, so it is destroyed
		// explicitly.
		if (controllerArrow != null)
		{
			UnityEngine.Object.Destroy(controllerArrow.gameObject);
			controllerArrow = null;
		}
		RemoveOkButtons();
	}

	/// <summary>
	/// Returns the first button in list order that is active in the hierarchy, or null if the list
	/// is null or none are active.
	/// </summary>
	protected UIButton GetFirstButton()
	{
		if (okbuttons != null)
		{
			foreach (UIButton okbutton in okbuttons)
			{
				if (okbutton.gameObject.activeInHierarchy)
				{
					return okbutton;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Two passes pick the nearest button above the cursor by straight-line distance. The first
	/// pass accepts only buttons inside a column as wide as the current button, centred on the
	/// cursor x; with no current button, any x is allowed. If that finds nothing, the second pass
	/// accepts any button more than 10 units higher. Example: cursor (0,0), current width 100:
	/// (40,50) is inside the column (-50 to 50, ends excluded); (60,20) is outside it and is used
	/// only if no in-column button exists, since 20-10 &gt; 0.
	/// </summary>
	protected UIButton GetNextUpButton()
	{
		UIButton result = null;
		if (okbuttons != null)
		{
			float nearest = float.MaxValue;
			foreach (UIButton okbutton in okbuttons)
			{
				if (actualOkButton == okbutton || !okbutton.gameObject.activeInHierarchy || !(okbutton.transform.position.y > actualCursorPosition.y) || !(actualOkButton == null || (!(okbutton.transform.position.x <= actualCursorPosition.x - actualOkButton.width / 2f) && !(okbutton.transform.position.x >= actualCursorPosition.x + actualOkButton.width / 2f))))
				{
					continue;
				}
				float distance = Vector3.Distance(okbutton.transform.position, actualCursorPosition);
				if (distance < nearest)
				{
					result = okbutton;
					nearest = distance;
				}
			}
			if (result == null)
			{
				nearest = float.MaxValue;
				foreach (UIButton okbutton in okbuttons)
				{
					if (actualOkButton != okbutton && okbutton.gameObject.activeInHierarchy && okbutton.transform.position.y - 10f > actualCursorPosition.y)
					{
						float distance = Vector3.Distance(okbutton.transform.position, actualCursorPosition);
						if (distance < nearest)
						{
							result = okbutton;
							nearest = distance;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Mirror of GetNextUpButton for buttons below the cursor: the column test uses the current
	/// button's width, and the fallback needs a button more than 10 units lower.
	/// </summary>
	protected UIButton GetNextDownButton()
	{
		UIButton result = null;
		if (okbuttons != null)
		{
			float nearest = float.MaxValue;
			foreach (UIButton okbutton in okbuttons)
			{
				if (actualOkButton == okbutton || !okbutton.gameObject.activeInHierarchy || !(okbutton.transform.position.y < actualCursorPosition.y) || !(actualOkButton == null || (!(okbutton.transform.position.x <= actualCursorPosition.x - actualOkButton.width / 2f) && !(okbutton.transform.position.x >= actualCursorPosition.x + actualOkButton.width / 2f))))
				{
					continue;
				}
				float distance = Vector3.Distance(actualCursorPosition, okbutton.transform.position);
				if (distance < nearest)
				{
					result = okbutton;
					nearest = distance;
				}
			}
			if (result == null)
			{
				nearest = float.MaxValue;
				foreach (UIButton okbutton in okbuttons)
				{
					if (actualOkButton != okbutton && okbutton.gameObject.activeInHierarchy && okbutton.transform.position.y + 10f < actualCursorPosition.y)
					{
						float distance = Vector3.Distance(actualCursorPosition, okbutton.transform.position);
						if (distance < nearest)
						{
							result = okbutton;
							nearest = distance;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same two-pass search to the left, but the first pass uses a row as tall as the current
	/// button, centred on the cursor y. The fallback needs a button more than 10 units further
	/// left.
	/// </summary>
	protected UIButton GetNextLeftButton()
	{
		UIButton result = null;
		if (okbuttons != null)
		{
			float nearest = float.MaxValue;
			foreach (UIButton okbutton in okbuttons)
			{
				if (actualOkButton == okbutton || !okbutton.gameObject.activeInHierarchy || !(okbutton.transform.position.x < actualCursorPosition.x) || !(actualOkButton == null || (!(okbutton.transform.position.y <= actualCursorPosition.y - actualOkButton.height / 2f) && !(okbutton.transform.position.y >= actualCursorPosition.y + actualOkButton.height / 2f))))
				{
					continue;
				}
				float distance = Vector3.Distance(actualCursorPosition, okbutton.transform.position);
				if (distance < nearest)
				{
					result = okbutton;
					nearest = distance;
				}
			}
			if (result == null)
			{
				nearest = float.MaxValue;
				foreach (UIButton okbutton in okbuttons)
				{
					if (actualOkButton != okbutton && okbutton.gameObject.activeInHierarchy && okbutton.transform.position.x + 10f < actualCursorPosition.x)
					{
						float distance = Vector3.Distance(actualCursorPosition, okbutton.transform.position);
						if (distance < nearest)
						{
							result = okbutton;
							nearest = distance;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Mirror of GetNextLeftButton for buttons to the right of the cursor.
	/// </summary>
	protected UIButton GetNextRightButton()
	{
		UIButton result = null;
		if (okbuttons != null)
		{
			float nearest = float.MaxValue;
			foreach (UIButton okbutton in okbuttons)
			{
				if (actualOkButton == okbutton || !okbutton.gameObject.activeInHierarchy || !(okbutton.transform.position.x > actualCursorPosition.x) || !(actualOkButton == null || (!(okbutton.transform.position.y <= actualCursorPosition.y - actualOkButton.height / 2f) && !(okbutton.transform.position.y >= actualCursorPosition.y + actualOkButton.height / 2f))))
				{
					continue;
				}
				float distance = Vector3.Distance(okbutton.transform.position, actualCursorPosition);
				if (distance < nearest)
				{
					result = okbutton;
					nearest = distance;
				}
			}
			if (result == null)
			{
				nearest = float.MaxValue;
				foreach (UIButton okbutton in okbuttons)
				{
					if (actualOkButton != okbutton && okbutton.gameObject.activeInHierarchy && okbutton.transform.position.x - 10f > actualCursorPosition.x)
					{
						float distance = Vector3.Distance(okbutton.transform.position, actualCursorPosition);
						if (distance < nearest)
						{
							result = okbutton;
							nearest = distance;
						}
					}
				}
			}
		}
		return result;
	}

	private List<GameObject> FindObjectsWithName(string name)
	{
		result.Clear();
		GameObject[] objects = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		foreach (GameObject obj in objects)
		{
			if (obj.name == name)
			{
				result.Add(obj);
			}
		}
		return result;
	}

	/// <summary>
	/// The arrow is created on first use at y -10000 and then reparented to the selected button.
	/// Without a manualParent, the old parent's colour is reset to white before the move. With a
	/// manualParent, that object's UIButton becomes the new selection.
	/// </summary>
	protected void UpdateControlArrow(Transform manualParent = null)
	{
		if (controllerArrow == null)
		{
			controllerArrow = UnityEngine.Object.Instantiate(Storage.Instance.go_controller_arrow, new Vector3(0f, -10000f, 0f), Quaternion.identity) as GameObject;
		}
		if (actualOkButton != null)
		{
			// The arrow is visible only while a controller is connected; with no selected button
			// it is always hidden.
			controllerArrow.gameObject.SetActive(ControlManager.IsControllerConnected);
			if (manualParent == null)
			{
				if (controllerArrow.transform.parent != null)
				{
					controllerArrow.transform.parent.GetComponent<UIButton>().Color = Color.white;
				}
				controllerArrow.transform.parent = actualOkButton.transform;
				// On handheld platforms the selected button is also tinted green, and the white
				// reset above clears the previous button's tint.
				if (PlatformChecker.PlatformType == PlatformTypes.Handheld)
				{
					actualOkButton.Color = new Color(0f, 1f, 0f, 1f);
				}
			}
			else
			{
				if (PlatformChecker.PlatformType == PlatformTypes.Handheld)
				{
					controllerArrow.transform.parent.GetComponent<UIButton>().Color = Color.white;
				}
				controllerArrow.transform.parent = manualParent;
				actualOkButton = manualParent.GetComponent<UIButton>();
				if (PlatformChecker.PlatformType == PlatformTypes.Handheld)
				{
					actualOkButton.Color = new Color(0f, 1f, 0f, 1f);
				}
			}
			controllerArrow.transform.localScale = Vector3.zero;
			// Places the arrow 20 units below its button's origin and 10 units nearer on z.
			controllerArrow.transform.localPosition = new Vector3(0f, -20f, -10f);
		}
		else
		{
			controllerArrow.gameObject.SetActive(false);
		}
	}

	protected void OnButtonPressed(ControlManager.eControlButton controlButton)
	{
		// Layers that are inactive or not on top ignore the press. So does every layer once an
		// earlier handler has cleared the shared input flag.
		if (!gameObject.activeInHierarchy || !IsTopLayer() || !ControlManager.ControlManagerUpdateInput)
		{
			return;
		}
		switch (controlButton)
		{
		case ControlManager.eControlButton.LEFT:
		// FIRE1 and FIRE2 share the left and right paths. Each direction removes the highlight,
		// looks for a neighbour and moves there; if none is found, it restores the highlight on
		// the current button.
		case ControlManager.eControlButton.FIRE1:
			if (ControlManager.IsControllerConnected)
			{
				if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
				{
					actualOkButton.SetControlState(UIButton.CONTROL_STATE.None);
				}
				UIButton nextLeftButton = GetNextLeftButton();
				if (nextLeftButton != null)
				{
					actualOkButton = nextLeftButton;
					if (actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
					{
						actualOkButton.SetControlState(UIButton.CONTROL_STATE.Highlight);
					}
					actualCursorPosition = nextLeftButton.transform.position;
					UpdateControlArrow();
				}
				else if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
				{
					actualOkButton.SetControlState(UIButton.CONTROL_STATE.Highlight);
				}
			}
			break;
		case ControlManager.eControlButton.RIGHT:
		case ControlManager.eControlButton.FIRE2:
			if (ControlManager.IsControllerConnected)
			{
				if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
				{
					actualOkButton.SetControlState(UIButton.CONTROL_STATE.None);
				}
				UIButton nextRightButton = GetNextRightButton();
				if (nextRightButton != null)
				{
					actualOkButton = nextRightButton;
					if (actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
					{
						actualOkButton.SetControlState(UIButton.CONTROL_STATE.Highlight);
					}
					actualCursorPosition = nextRightButton.transform.position;
					UpdateControlArrow();
				}
				else if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
				{
					actualOkButton.SetControlState(UIButton.CONTROL_STATE.Highlight);
				}
			}
			break;
		case ControlManager.eControlButton.UP:
			if (ControlManager.IsControllerConnected)
			{
				if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
				{
					actualOkButton.SetControlState(UIButton.CONTROL_STATE.None);
				}
				UIButton nextUpButton = GetNextUpButton();
				if (nextUpButton != null)
				{
					actualOkButton = nextUpButton;
					if (actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
					{
						actualOkButton.SetControlState(UIButton.CONTROL_STATE.Highlight);
					}
					actualCursorPosition = nextUpButton.transform.position;
					UpdateControlArrow();
				}
				else if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
				{
					actualOkButton.SetControlState(UIButton.CONTROL_STATE.Highlight);
				}
			}
			break;
		case ControlManager.eControlButton.DOWN:
			if (ControlManager.IsControllerConnected)
			{
				if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
				{
					actualOkButton.SetControlState(UIButton.CONTROL_STATE.None);
				}
				UIButton nextDownButton = GetNextDownButton();
				if (nextDownButton != null)
				{
					actualOkButton = nextDownButton;
					if (actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
					{
						actualOkButton.SetControlState(UIButton.CONTROL_STATE.Highlight);
					}
					actualCursorPosition = nextDownButton.transform.position;
					UpdateControlArrow();
				}
				else if (actualOkButton != null && actualOkButton.controlState != UIButton.CONTROL_STATE.HighlightDisabled)
				{
					actualOkButton.SetControlState(UIButton.CONTROL_STATE.Highlight);
				}
			}
			break;
		case ControlManager.eControlButton.OK:
			if (ControlManager.IsControllerConnected)
			{
				// While the gamepad canvas is showing, OK only closes it and re-arms the back
				// cooldown, so the same press does not activate a button.
				if (CGame.Instance.GamepadCanvas != null && CGame.Instance.GamepadCanvas.gameObject.activeSelf)
				{
					exittimeout = 1f;
					CGame.Instance.GamepadCanvas.Visible(false, false);
					break;
				}
				if (actualOkButton != null && IsTopLayer())
				{
					// Builds a synthetic TAP event and sends it to the selected button through its
					// OnInput handler, as if it had been tapped on screen.
					POINTER_INFO evt = default(POINTER_INFO);
					evt.targetObj = actualOkButton;
					evt.evt = POINTER_INFO.INPUT_EVENT.TAP;
					actualOkButton.IsReleaseEnabled = true;
					actualOkButton.OnInput(evt);
				}
				UpdateControlArrow();
			}
			break;
		case ControlManager.eControlButton.BACK:
		case ControlManager.eControlButton.PAUSE:
		case ControlManager.eControlButton.BACK2:
			// Back, pause and the second back button all need a callback, the top position and a
			// finished cooldown. The returns below also skip clearing the input flag.
			if (_onBack != null && IsTopLayer() && exittimeout <= 0f)
			{
				if (CGame.Instance.GamepadCanvas != null && CGame.Instance.GamepadCanvas.gameObject.activeSelf)
				{
					exittimeout = 1f;
					CGame.Instance.GamepadCanvas.Visible(false, false);
					break;
				}
				if (!canexit)
				{
					return;
				}
				// During the tutorial, back is refused while gameManager reports the helicopter is
				// not alive.
				if (CGame.Instance.IsTutorial && !CGame.gameManager.isHeliAlive)
				{
					return;
				}
				// The cooldown is re-armed before the callback runs, so further back presses
				// within the next second are refused.
				exittimeout = 1f;
				_onBack();
				Debug.Log("Back pressed " + Time.unscaledTime + " " + exittimeout);
				UpdateControlArrow();
			}
			break;
		}
		// Clearing the static flag makes any other GUILayer reached by the same event return at
		// the guard, so one press is handled by a single layer until ControlManager sets the flag
		// again.
		ControlManager.ControlManagerUpdateInput = false;
	}

	/// <summary>
	/// Reattaches the arrow to the current selection, then shows or hides it to match the new
	/// connection state.
	/// </summary>
	protected void OnControllerConnected(bool connected)
	{
		UpdateControlArrow();
		if (controllerArrow != null)
		{
			controllerArrow.gameObject.SetActive(connected);
		}
	}
}
