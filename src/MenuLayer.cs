using System;
using UnityEngine;

/// <summary>
/// Shows one menu screen at a time: main menu, mission select, options, credits, or a mission's start screen.
/// </summary>
public class MenuLayer : MonoBehaviour
{
	public MainMenuGUI p_MainMenuGUI;
	public SelectMissionGUI p_SelectMissionGUI;
	public OptionsGUI p_OptionsGUI;
	public CreditsGUI p_CreditsGUI;
	public StartGameGUI p_StartGameGUI;

	[NonSerialized]
	public StartGameGUI startGameGUI;
	[NonSerialized]
	public SelectMissionGUI selectMissionGUI;

	private GUIScreen current;

	private T Show<T>(T prefab) where T : GUIScreen
	{
		Close();
		T screen = Instantiate(prefab) as T;
		screen.transform.parent = transform;
		screen.transform.localPosition = Vector3.zero;
		current = screen;
		screen.Init();
		return screen;
	}

	/// <summary>
	/// Hidden at once, so it takes no more input in the frame before it is gone.
	/// </summary>
	private void Close()
	{
		if (current != null)
		{
			current.gameObject.SetActive(false);
			Destroy(current.gameObject);
		}
		current = null;
	}

	public void ShowMainMenuGUI()
	{
		Show(p_MainMenuGUI);
	}

	public void ShowSelectMissionGUI()
	{
		selectMissionGUI = Show(p_SelectMissionGUI);
	}

	public void ShowOptionsGUI()
	{
		Show(p_OptionsGUI);
	}

	public void ShowCreditsGUI()
	{
		Show(p_CreditsGUI);
	}

	public void ShowStartGameGUI()
	{
		startGameGUI = Show(p_StartGameGUI);
	}

	public void CloseStartGameGUI()
	{
		Close();
		startGameGUI = null;
	}

	public void StartGameGUI_Refresh()
	{
		if (startGameGUI != null)
		{
			startGameGUI.Refresh();
		}
	}

	public void SelectMissionGUI_RefreshBuyButton()
	{
		if (selectMissionGUI != null)
		{
			selectMissionGUI.RefreshBuyButton();
		}
	}
}
