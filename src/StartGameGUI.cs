using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Before a mission: choose helicopter and weapon (a locked one opens the buy popup), then start or go back
/// to the menu.
/// </summary>
public class StartGameGUI : GUIScreen
{
	public SpriteText lbl_title;
	public UIButton[] btn_helis;
	public SpriteText[] lbl_helis;
	public UIButton[] btn_weapons;
	public SpriteText[] lbl_weapons;
	public UIButton btn_start;
	public UIButton btn_back;
	public SpriteText lbl_start;
	public SpriteText lbl_back;

	public override void Init()
	{
		lbl_title.SetText(Localization.Localize("MISSION_title") + " " + CGame.gameManager.mission.Level);
		lbl_start.SetText(Localization.Localize("BUTTON_start"));
		lbl_back.SetText(Localization.Localize("BUTTON_back"));
		// Start comes first, so it is the gamepad's starting choice.
		List<UIButton> buttons = new List<UIButton> { btn_start, btn_back };
		for (int i = 0; i < btn_helis.Length; i++)
		{
			HelicopterInfo info = HelicopterInfo.HelicopterInfos[i];
			Bind(btn_helis[i], () => OnHelicopter(info));
			buttons.Add(btn_helis[i]);
		}
		for (int i = 0; i < btn_weapons.Length; i++)
		{
			WeaponInfo info = WeaponInfo.WeaponInfos[i];
			Bind(btn_weapons[i], () => OnWeapon(info));
			buttons.Add(btn_weapons[i]);
		}
		Bind(btn_start, OnStart);
		Bind(btn_back, OnBack);
		Refresh();
		InitOkButtons(buttons, OnBack);
	}

	/// <summary>
	/// Each choice shows its name, and whether it is locked or the one put on.
	/// </summary>
	public void Refresh()
	{
		for (int i = 0; i < btn_helis.Length; i++)
		{
			HelicopterInfo info = HelicopterInfo.HelicopterInfos[i];
			lbl_helis[i].SetText(info.Name + Mark(User.IsHelicopterUnlocked(info.Type), User.ActHelicopterType == info.Type));
		}
		for (int i = 0; i < btn_weapons.Length; i++)
		{
			WeaponInfo info = WeaponInfo.WeaponInfos[i];
			lbl_weapons[i].SetText(info.Name + Mark(User.IsWeaponUnlocked(info.Type), User.ActWeaponType == info.Type));
		}
	}

	private static string Mark(bool unlocked, bool selected)
	{
		if (!unlocked)
		{
			return "\n" + Localization.Localize("STARTGAME_locked");
		}
		return selected ? "\n" + Localization.Localize("STARTGAME_selected") : string.Empty;
	}

	private void OnHelicopter(HelicopterInfo info)
	{
		SoundManager.Instance.PlayGUITap();
		if (!User.IsHelicopterUnlocked(info.Type))
		{
			CGame.popupLayer.ShowBuyPopupGUI(info.Name, info, null);
			return;
		}
		User.ActHelicopterType = info.Type;
		User.Save();
		CGame.gameManager.ChangeHelicopter(info.Type);
		Refresh();
	}

	private void OnWeapon(WeaponInfo info)
	{
		SoundManager.Instance.PlayGUITap();
		if (!User.IsWeaponUnlocked(info.Type))
		{
			CGame.popupLayer.ShowBuyPopupGUI(info.Name, null, info);
			return;
		}
		User.ActWeaponType = info.Type;
		User.Save();
		CGame.gameManager.ChangeWeapon(info.Type);
		Refresh();
	}

	/// <summary>
	/// Play begins: the HUD shows, the mission runs, and a connected controller gets its overlay.
	/// </summary>
	private void OnStart()
	{
		SoundManager.Instance.PlayGUIStart();
		User.watchedAdToRevive = false;
		CGame.menuLayer.CloseStartGameGUI();
		CGame.gameManager.hud.gameObject.SetActive(!GameManager.disableHUD);
		CGame.gameManager.ChangeState(GameManager.eState.inprogress);
		CGame.gameManager.StartGame();
		if (ControlManager.IsControllerConnected && CGame.Instance.GamepadCanvas != null)
		{
			CGame.Instance.GamepadCanvas.Visible(true, false);
		}
	}

	private void OnBack()
	{
		SoundManager.Instance.PlayGUIBack();
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
	}

	/// <summary>
	/// Huey (and the Minigun that comes with it).
	/// </summary>
	public void OnIAP()
	{
		CGame.popupLayer.ShowPurchaseLoadingGUI();
		PluginManager.iap.Purchase(eIAP.Huey);
	}

	/// <summary>
	/// Chinook (and the Rocket that comes with it).
	/// </summary>
	public void OnIAP2()
	{
		CGame.popupLayer.ShowPurchaseLoadingGUI();
		PluginManager.iap.Purchase(eIAP.Chinook);
	}
}
