/*
 * Runs a step-by-step flight tutorial as a state machine, plus a small serializable data record.
 * SetState sets currentState and picks a per-state method that Update calls every frame. Each
 * state method reads left/right input through UpdateInputHold, updates gamepad hint icons, and
 * slows or resumes the game with a LerpTimescale coroutine until the helicopter's position, tilt,
 * landing or passenger count moves it to the next state. The static isInputEnabled flag is shared
 * with other code and is switched on and off as the player holds the right inputs. Start saves the
 * user's control difficulty and physics step, and OnDestroy restores them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public static Tutorial instance;

    public enum eTutorialState
    {
        TakeOff1,
        Land1,
        Land2,
		TakeOff2,
		Tilt,
		GoLeft,
		Restore,
		Land3,
		PickUp,
		Rescue
    }

    /// <summary>
    /// Holds the method for the current state; SetState assigns it, and Update calls it once per
    /// frame.
    /// </summary>
    private delegate void UpdateDelegate();

    public eTutorialState currentState = eTutorialState.TakeOff1;
    UpdateDelegate UpdateMethod;

    public static bool isInputEnabled = true;

    /// <summary>
    /// Maps a state to its per-frame method. A state with no case here keeps the previous
    /// UpdateMethod, though currentState still changes.
    /// </summary>
    void SetState(eTutorialState state)
    {
        currentState = state;
        switch (state)
        {
            case eTutorialState.TakeOff1:
                UpdateMethod = TakeOffMethod;
                Time.timeScale = 1f;
                // Locks horizontal movement so the first take-off and landing are vertical only;
                // the change to TakeOff2 removes this lock.
                CGame.gameManager.helicopter.rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
                break;
            case eTutorialState.Land1:
                UpdateMethod = Land1Method;
                break;
            case eTutorialState.Land2:
                UpdateMethod = Land2Method;
                break;
            case eTutorialState.TakeOff2:
                UpdateMethod = TakeOff2Method;
                break;
            case eTutorialState.Tilt:
                UpdateMethod = TiltMethod;
                break;
			case eTutorialState.GoLeft:
                UpdateMethod = GoLeftMethod;
                break;
			case eTutorialState.Restore:
                UpdateMethod = RestoreMethod;
                break;
			case eTutorialState.PickUp:
                UpdateMethod = PickUpMethod;
                break;
			case eTutorialState.Rescue:
                UpdateMethod = RescueMethod;
                break;
		}
    }

    /// <summary>
    /// The user's control difficulty from before the tutorial forced amateur controls; OnDestroy
    /// writes it back.
    /// </summary>
    eControl contDiff;

    /// <summary>
    /// The unscaled physics step captured in Start. Every time-scale change multiplies it by
    /// timeScale, so it must be captured before any lerp runs.
    /// </summary>
    float fixedDeltaTime;

    // Use this for initialization
    void Start()
    {
        contDiff = User.ControlDifficulty;
        User.ControlDifficulty = eControl.amateur;

        fixedDeltaTime = Time.fixedDeltaTime;       

        SetState(eTutorialState.TakeOff1);
    }


    void OnDestroy()
    {
        User.ControlDifficulty = contDiff;
        Time.fixedDeltaTime = fixedDeltaTime;

        // isInputEnabled is static, so it outlives this object; resetting it keeps a later scene
        // from starting with input locked.
        isInputEnabled = true;
    }

    public static bool goBackToMenu;

    // Update is called once per frame
    void Update()
    {
		// A crashed helicopter forces the Rescue state on every frame before the state method
		// runs, whatever step was active.
		if (!CGame.gameManager.isHeliAlive)
		{
			SetState(eTutorialState.Rescue);
		}

        UpdateMethod();
    }


    public bool leftInputHeld;
    public bool rightInputHeld;

    /// <summary>
    /// Sets leftInputHeld and rightInputHeld from either the gamepad or touches, and on a gamepad
    /// also opens the pause menu when escape or a pause/back button is pressed.
    /// </summary>
    void UpdateInputHold()
    {
        if (ControlManager.IsControllerConnected)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log("Aborting tutorial");
                CGame.gameManager.hud.OnPause();
            }
            if (ControlManager.GetButton(ControlManager.eControlButton.PAUSE)
                || ControlManager.GetButton(ControlManager.eControlButton.BACK)
                || ControlManager.GetButton(ControlManager.eControlButton.BACK2))
            {
                Debug.Log("Aborting tutorial");
                CGame.gameManager.hud.OnPause();
            }
            leftInputHeld = ControlManager.GetButton(ControlManager.eControlButton.LEFT)
                || ControlManager.GetButton(ControlManager.eControlButton.FIRE1);
            rightInputHeld = ControlManager.GetButton(ControlManager.eControlButton.RIGHT)
                || ControlManager.GetButton(ControlManager.eControlButton.FIRE2);
        }
        else
            if (Input.touchCount >= 1)
            {
                // Splits the screen in half. On a 1080-pixel-wide screen, a touch at x = 400 is
                // below 540 and counts as left. With a single touch, the other side is released.
                if (Input.touches[0].position.x < Screen.width / 2)
                {
                    leftInputHeld = true;
                    if (Input.touchCount == 1)
                        rightInputHeld = false;
                }
                else
                {
                    rightInputHeld = true;
                    if (Input.touchCount == 1)
                        leftInputHeld = false;
                }

                // A second touch can set the other side too, so touching both halves holds both.
                // With three or more touches only the first is read, and the other flag keeps its
                // value from the previous frame.
                if (Input.touchCount == 2)
                {
                    if (Input.touches[1].position.x < Screen.width / 2)
                        leftInputHeld = true;
                    else
                        rightInputHeld = true;
                }
            }
            else
            {
                leftInputHeld = false;
                rightInputHeld = false;
            }
    }

    /// <summary>
    /// Moves Time.timeScale from its current value to the target over duration real seconds, and
    /// scales the physics step to match.
    /// </summary>
    public IEnumerator LerpTimescale(float to, float duration)
    {
        float t = 0;
        float from = Time.timeScale;
        while (t < duration)
        {
            Time.timeScale = Mathf.Lerp(from, to, t / duration);
            // When slowing down, this clamps the scale so it never drops below the target.
            if (from > to && Time.timeScale <= to)
                Time.timeScale = to;

            // Keeps the number of physics steps per real second constant. With a 0.02 step and
            // timeScale 0.5, fixedDeltaTime becomes 0.01.
            Time.fixedDeltaTime = fixedDeltaTime * (Time.timeScale);

            yield return 0;
            // Time.deltaTime is scaled, so dividing by timeScale recovers real elapsed time. Even
            // near a 0.001 scale the lerp therefore takes duration real seconds.
            t += Time.deltaTime * (1f / Time.timeScale);
        }

        // The loop stops while t / duration is below 1, so the exact target is only set here.
        Time.timeScale = to;
        Time.fixedDeltaTime = fixedDeltaTime * (Time.timeScale);
    }

    void TakeOffMethod()
    {
        UpdateInputHold();

        // With a gamepad connected and the popup open, shows only the "none" hint icon.
        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        // Holding both sides dismisses the first popup and brings time back to normal over 2
        // seconds. StopAllCoroutines comes first so two lerps never fight over timeScale.
        if (leftInputHeld && rightInputHeld)
        {
            if (CGame.popupLayer.IsTutorialOpen())
            {
                CGame.popupLayer.CloseTutorialGUI();
                isInputEnabled = true;

                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 2f));
            }
        }
        else
        {
            // The popup is shown again only when it is closed and no pause menu is up. This
            // freezes the game to 0.001 speed over 2 seconds until both sides are held.
            if (!CGame.popupLayer.IsTutorialOpen() && !CGame.popupLayer.HasPauseGUI())
            {
                // With a gamepad connected, a "b" suffix selects the gamepad wording, for example
                // "TUTORIAL_desc_1b".
                CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_1"),
                    Localization.Localize("TUTORIAL_desc_1" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 1, 1);
                isInputEnabled = false;

                StopAllCoroutines();
                StartCoroutine(LerpTimescale(0.001f, 2f));
            }
        }

        // Climbing above local height 20 completes the take-off and starts the first landing step.
        if (CGame.gameManager.helicopter.transform.localPosition.y > 20f)
        {
            SetState(eTutorialState.Land1);
            if (!CGame.popupLayer.HasPauseGUI())
                CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_2"),
                    Localization.Localize("TUTORIAL_desc_2" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 0, 0);
            isInputEnabled = true;
        }
    }

    void Land1Method()
    {
        UpdateInputHold();

        // Re-fetches the tutorial popup from all loaded TutorialGUI objects, inactive ones
        // included. Indexing [0] throws if none exists.
        CGame.popupLayer.tutorialGUI = Resources.FindObjectsOfTypeAll<TutorialGUI>()[0];

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        // XOR: holding exactly one side clears isInputEnabled. Holding neither or both sets it
        // again, and the first frame it is set restores normal speed.
        if (leftInputHeld ^ rightInputHeld)
        {
            if (isInputEnabled)
            {
                isInputEnabled = false;
            }
        }
        else
        {
            if (!isInputEnabled)
            {
                isInputEnabled = true;

                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 2f));
            }
        }

        // Below local height 10, the game slows to 0.001 over 0.75 seconds and the Land2 prompt
        // asks for a tap.
        if (CGame.gameManager.helicopter.transform.localPosition.y < 10f)
        {
            SetState(eTutorialState.Land2);
            if (!CGame.popupLayer.HasPauseGUI())
                CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_3"),
                    Localization.Localize("TUTORIAL_desc_3" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 2, 2);

            StopAllCoroutines();
            StartCoroutine(LerpTimescale(0.001f, 0.75f));

            isInputEnabled = true;
        }


    }


    void Land2Method()
    {
        UpdateInputHold();

        // Counts in unscaled time because the game is nearly paused here. The 0.4-second cycle
        // makes the "all" icon blink: "none" for the first 0.2 seconds, "all" for the last 0.2.
        land2timer += Time.unscaledDeltaTime;
        if (land2timer > 0.4f)
            land2timer = 0f;

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(land2timer > 0.2f);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(land2timer <= 0.2f);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        // Input is enabled only while both sides are held. The speed restore starts once only, on
        // the first such frame, because isLand2Tapped stays true afterwards.
        if (leftInputHeld && rightInputHeld)
        {
            isInputEnabled = true;
            if (!isLand2Tapped)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 2f));
            }
            isLand2Tapped = true;
        }
        else
        {
            isInputEnabled = false;
        }

        // Touching down moves on to the second take-off and removes the horizontal lock set in
        // TakeOff1.
        if (CGame.gameManager.helicopter.isLanded)
        {
            SetState(eTutorialState.TakeOff2);
            if (!CGame.popupLayer.HasPauseGUI())
                CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_4"), " ", 1, 1);
            isInputEnabled = true;
            CGame.gameManager.helicopter.rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
        }
    }

    bool isLand2Tapped = false;
    float land2timer = 0f;

    void TakeOff2Method()
    {
        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        // Input counts only while both sides are held together.
        if (leftInputHeld && rightInputHeld)
        {
            isInputEnabled = true;
        }
        else
        {
            isInputEnabled = false;
        }

        // Rising above local height 2.5 moves straight to GoLeft and freezes time to 0 over 0.3
        // seconds.
        if (CGame.gameManager.helicopter.transform.localPosition.y > 2.5f)
        {
            SetState(eTutorialState.GoLeft);
            if (!CGame.popupLayer.HasPauseGUI())
                CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_6"),
                    Localization.Localize("TUTORIAL_desc_6" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 1, 0);
            StopAllCoroutines();
            StartCoroutine(LerpTimescale(0f, 0.3f));
            isInputEnabled = false;
        }
    }

    /// <summary>
    /// Lets the game run at normal speed only while left alone is held, slowing to 0.001 whenever
    /// that stops.
    /// </summary>
    void TiltMethod()
    {
        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        if (leftInputHeld && !rightInputHeld)
        {
            if (!isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 0.75f));
            }

            isInputEnabled = true;
        }
        else
        {
            if (isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(0.001f, 0.3f));
            }

            isInputEnabled = false;
        }

        // localEulerAngles.z lies in [0, 360), so the range between 30 and 200 means a roll of
        // more than 30 degrees in one direction.
        if (CGame.gameManager.helicopter.transform.localEulerAngles.z > 30f)
            if (CGame.gameManager.helicopter.transform.localEulerAngles.z < 200f)
            {
                // Locks vertical movement and records the current height in travelAltitude.
                CGame.gameManager.helicopter.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;

                SetState(eTutorialState.GoLeft);
                if (!CGame.popupLayer.HasPauseGUI())
                    CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_6"),
                        Localization.Localize("TUTORIAL_desc_6" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 1, 1);
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(0f, 0.3f));
                isInputEnabled = false;

                travelAltitude = CGame.gameManager.helicopter.transform.position.y;
            }
    }

    /// <summary>
    /// World-space height recorded when the tilt step completes.
    /// </summary>
    float travelAltitude;

    void GoLeftMethod()
    {
        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(true);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        // Time runs (back to 1 over 1.3 seconds) only while left alone is held. Otherwise it drops
        // to 0 over 0.3 seconds.
        if (leftInputHeld && !rightInputHeld)
        {
            if (!isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 1.3f));
            }

            isInputEnabled = true;
        }
        else
        {
            if (isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(0f, 0.3f));
            }

            isInputEnabled = false;
        }

        // Travelling past local x = -50 completes the move and asks the player to level the
        // helicopter out.
        if (CGame.gameManager.helicopter.transform.localPosition.x < -50f)
        {
            SetState(eTutorialState.Restore);
            if (!CGame.popupLayer.HasPauseGUI())
                CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_7"),
                    Localization.Localize("TUTORIAL_desc_7" + (ControlManager.IsControllerConnected ? "b" : string.Empty)), 0, 1);
            isInputEnabled = false;

            StopAllCoroutines();
            StartCoroutine(LerpTimescale(0.0001f, 0.3f));
        }
    }

    void RestoreMethod()
    {
        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(true);
        }

        // Here it is the right side alone that lets time run.
        if (!leftInputHeld && rightInputHeld)
        {
            if (!isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(1f, 0.75f));
            }

            isInputEnabled = true;
        }
        else
        {
            if (isInputEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(LerpTimescale(0.001f, 0.3f));
            }

            isInputEnabled = false;
        }

        // Angles below 10 or above 260 count as level again, since the z angle wraps from 0 to
        // 360.
        if (CGame.gameManager.helicopter.transform.localEulerAngles.z < 10f || CGame.gameManager.helicopter.transform.localEulerAngles.z > 260f)
        {
            SetState(eTutorialState.PickUp);
            if (!CGame.popupLayer.HasPauseGUI())
                CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_8"),
                    Localization.Localize("TUTORIAL_desc_8"), 0, 0);

			StopAllCoroutines();
			// Starts the pickup delay after stopping any running lerp, so it is the only coroutine
			// changing timeScale.
			StartCoroutine(WaitBeforPickupMethod());
            isInputEnabled = false;
        }
    }

    /// <summary>
    /// First slows to 0.001 over 0.65 real seconds, then enables input, then brings the speed up to
    /// 1 over one real second.
    /// </summary>
    public IEnumerator WaitBeforPickupMethod()
    {
        yield return StartCoroutine(LerpTimescale(0.001f, 0.65f));

        // WaitForSeconds uses scaled time, so at a 0.001 scale 0.002 seconds lasts about 2 real
        // seconds.
        yield return new WaitForSeconds(0.002f);
        isInputEnabled = true;

        float duration = 1f;
        float t = 0;
        float from = Time.timeScale;
        float to = 1f;
        // The same lerp as LerpTimescale, but without the clamp and run inline, so it happens
        // after the wait.
        while (t < duration)
        {
            Time.timeScale = Mathf.Lerp(from, to, t / duration);

            Time.fixedDeltaTime = fixedDeltaTime * (Time.timeScale);

            yield return 0;
            t += Time.deltaTime * (1f / Time.timeScale);
        }

        UpdateInputHold();

        Time.timeScale = to;
        Time.fixedDeltaTime = fixedDeltaTime * (Time.timeScale);
    }

    void PickUpMethod()
    {

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        // Input is always on in this step, and the popup is re-fetched every frame.
        isInputEnabled = true;

        UpdateInputHold();

        CGame.popupLayer.tutorialGUI = Resources.FindObjectsOfTypeAll<TutorialGUI>()[0];

        // The step ends once onHeli equals 4, and the last popup is then shown.
        if (CGame.gameManager.onHeli == 4)
        {
            SetState(eTutorialState.Rescue);
            if (!CGame.popupLayer.HasPauseGUI())
                CGame.popupLayer.ShowTutorialGUI(Localization.Localize("TUTORIAL_title_9"),
                    Localization.Localize("TUTORIAL_desc_9"), 0, 0);
        }
    }

    void RescueMethod()
    {
        // Input is always on in this state, which is also the one forced when the helicopter is
        // lost.
        isInputEnabled = true;

        UpdateInputHold();

        if (ControlManager.IsControllerConnected && CGame.popupLayer.IsTutorialOpen())
        {
            CGame.popupLayer.tutorialGUI.GamePad_All.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_None.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Left.gameObject.SetActive(false);
            CGame.popupLayer.tutorialGUI.GamePad_Right.gameObject.SetActive(false);
        }

        // When saved reaches 4, the tutorial is stored as played. The saved field makes sure
        // PlayerPrefs is written only on the first such frame.
        if (CGame.gameManager.saved == 4)
        {
            if (!saved)
                PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
            saved = true;
        }
    }

    bool saved = false;
}

/// <summary>
/// A level and a list of places, stored as one comma-separated string.
/// </summary>
public struct DogtagData
{
	public int level;
	public List<int> places;
	
	/// <summary>
	/// Writes the level, then each place after a comma. Level 3 with places [5, 7] gives "3,5,7".
	/// </summary>
	public override string ToString()
	{
        string result = level.ToString();
		foreach (int v in places)
		{
			result += "," + v.ToString();
		}
		return result;
	}
	
	/// <summary>
	/// Reads the first field as the level and appends every later field to places. Existing entries
	/// are kept, so places must already hold a list. A non-numeric field makes int.Parse throw.
	/// </summary>
	public void FromString(string s)
	{
		var data = s.Split(',');
		level = int.Parse(data[0]);
		for (int i = 1; i < data.Length; i++)
		{
			places.Add(int.Parse(data[i]));
		}
	}
}
