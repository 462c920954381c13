/*
 * Instantiates popup screens from its prefab fields as children of itself and tracks them in a
 * list with the newest last, so the top popup is the last element. Each Show method opens a copy
 * through Open and calls that screen's Init; ClosePopup removes one from the list, deactivates it
 * and destroys it. The tutorial panel works differently: Init makes a single copy up front, and
 * Show and Close only toggle it, so Init must run before any tutorial method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the open popups, newest last, and the tutorial hint panel.
/// </summary>
public class PopupLayer : MonoBehaviour
{
	public PauseGUI p_PauseGUI;
	public LoadingGUI p_LoadingGUI;
	public PurchaseLoadingGUI p_PurchaseLoadingGUI;
	public InfoPopupGUI p_InfoPopupGUI;
	public TutorialGUI p_TutorialGUI;
	public TutorialSuccessGUI p_TutorialSuccessGUI;
	public MissionCompletedGUI p_MissionCompletedGUI;
	public MissionFailedGUI p_MissionFailedGUI;
	public BuyPopupGUI p_BuyPopupGUI;

	/// <summary>
	/// This class never sets buyPopupGUI; ClosebuyPopupGUI only reads and clears it.
	/// </summary>
	[NonSerialized]
	public TutorialGUI tutorialGUI;
	[NonSerialized]
	public BuyPopupGUI buyPopupGUI;

	private TutorialGUI tutorial;
	private List<GUIPopup> popups = new List<GUIPopup>();

	/// <summary>
	/// The start screen the menu layer shows.
	/// </summary>
	public StartGameGUI StartGameGUI
	{
		get { return CGame.menuLayer.startGameGUI; }
	}

	/// <summary>
	/// The tutorial panel is made once and kept hidden, so Tutorial can find it at any time.
	/// </summary>
	public void Init()
	{
		tutorial = Instantiate(p_TutorialGUI) as TutorialGUI;
		tutorial.transform.parent = transform;
		// The tutorial panel sits at a z of -5, apart from the popups, which start at -10.
		tutorial.transform.localPosition = new Vector3(0, 0, -5);
		tutorial.gameObject.SetActive(false);
		tutorialGUI = tutorial;
	}

	private T Open<T>(T prefab) where T : GUIPopup
	{
		T popup = Instantiate(prefab) as T;
		popup.transform.parent = transform;
		// Each popup sits 10 further along negative z than the count before it, so the first is at
		// -10 and the second at -20.
		popup.transform.localPosition = new Vector3(0, 0, -10 * (popups.Count + 1));
		popups.Add(popup);
		return popup;
	}

	public void ClosePopup(GUIPopup popup)
	{
		popups.Remove(popup);
		// The popup is deactivated so it disappears at once, because Unity's Destroy takes effect
		// only at the end of the frame.
		popup.gameObject.SetActive(false);
		Destroy(popup.gameObject);
	}

	public bool HasPopup()
	{
		return popups.Count > 0;
	}

	public bool IsTopPopup(GUIPopup popup)
	{
		// Only the popup opened last counts as the top one; an empty list returns false.
		return popups.Count > 0 && popups[popups.Count - 1] == popup;
	}

	public void ShowPauseGUI()
	{
		Open(p_PauseGUI).Init();
	}

	public bool HasPauseGUI()
	{
		return popups.Exists(p => p is PauseGUI);
	}

	public void ShowLoadingGUI()
	{
		Open(p_LoadingGUI).Init();
	}

	public void ShowPurchaseLoadingGUI()
	{
		Open(p_PurchaseLoadingGUI).Init();
	}

	public void ClosePurchaseLoadingGUI()
	{
		// FindAll returns a separate list, so ClosePopup can remove entries from popups while this
		// loop runs.
		foreach (GUIPopup popup in popups.FindAll(p => p is PurchaseLoadingGUI))
		{
			ClosePopup(popup);
		}
	}

	public void ShowInfoPopupGUI(string text)
	{
		Open(p_InfoPopupGUI).Init(text);
	}

	/// <summary>
	/// left and right: 0 no hint, 1 hold, 2 tap.
	/// </summary>
	public void ShowTutorialGUI(string title, string desc, int left, int right)
	{
		tutorial.Show(title, desc, left, right);
	}

	public void CloseTutorialGUI()
	{
		tutorial.gameObject.SetActive(false);
	}

	public bool IsTutorialOpen()
	{
		// activeSelf reads the panel's own flag, not whether its parents are active.
		return tutorial.gameObject.activeSelf;
	}

	public void ShowTutorialSuccessGUI(Result r)
	{
		Open(p_TutorialSuccessGUI).Init(r);
	}

	public void ShowMissionCompletedGUI(Result r)
	{
		Open(p_MissionCompletedGUI).Init(r);
	}

	public void ShowMissionFailedGUI(Result r)
	{
		Open(p_MissionFailedGUI).Init(r);
	}

	public void ShowBuyPopupGUI(string title, HelicopterInfo heliInfo, WeaponInfo weaponInfo)
	{
		Open(p_BuyPopupGUI).Init(title, heliInfo, weaponInfo);
	}

	public void ClosebuyPopupGUI()
	{
		if (buyPopupGUI != null)
		{
			ClosePopup(buyPopupGUI);
		}
		buyPopupGUI = null;
	}
}
