using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mission select: a button a mission (medal and found dogtags; only unlocked ones start), the Chinook
/// purchase, back to the main menu.
/// </summary>
public class SelectMissionGUI : GUIScreen
{
	public SpriteText lbl_title;
	public UIButton[] btn_missions;
	public SpriteText[] lbl_missions;
	public UIButton btn_buy;
	public UIButton btn_back;
	public SpriteText lbl_buy;
	public SpriteText lbl_back;

	public override void Init()
	{
		lbl_title.SetText(Localization.Localize("MISSIONS_title"));
		lbl_buy.SetText(Localization.Localize("MISSIONS_buy_chinook"));
		lbl_back.SetText(Localization.Localize("BUTTON_back"));
		List<UIButton> buttons = new List<UIButton>();
		for (int i = 0; i < btn_missions.Length; i++)
		{
			int level = i + 1;
			bool open = User.IsMissionUnlocked(level);
			string text = Localization.Localize("MISSION_title") + " " + level + "\n";
			if (open)
			{
				text += Localization.Localize("MEDAL_" + User.GetMedal(level)) + "\n" + Localization.Localize("MISSIONS_dogtags") + " " + User.GetFoundDogtags(level);
			}
			else
			{
				text += Localization.Localize("MISSIONS_locked");
				btn_missions[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			lbl_missions[i].SetText(text);
			Bind(btn_missions[i], () => OnMission(level));
			buttons.Add(btn_missions[i]);
		}
		Bind(btn_buy, OnBuy);
		Bind(btn_back, OnBack);
		buttons.Add(btn_buy);
		buttons.Add(btn_back);
		RefreshBuyButton();
		InitOkButtons(buttons, OnBack);
	}

	public void RefreshBuyButton()
	{
		btn_buy.gameObject.SetActive(!User.BoughtHelicopter(HelicopterInfo.eType.Chinook));
	}

	private void OnMission(int level)
	{
		if (!User.IsMissionUnlocked(level))
		{
			return;
		}
		SoundManager.Instance.PlayGUIStart();
		CGame.Instance.ChangeApplicationLevel(Mission.GetMission(level).AppLevel);
	}

	/// <summary>
	/// The loading popup opens before the store is asked, as the store may answer at once.
	/// </summary>
	private void OnBuy()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.popupLayer.ShowPurchaseLoadingGUI();
		PluginManager.iap.Purchase(eIAP.Chinook);
	}

	private void OnBack()
	{
		SoundManager.Instance.PlayGUIBack();
		CGame.menuLayer.ShowMainMenuGUI();
	}
}
