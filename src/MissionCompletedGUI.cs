/*
 * Shows the won mission's result: its time, its best time, a medal label, and any helicopter or
 * weapon whose unlock level equals this mission's level. The Result passed to Init is kept for
 * OnNext, which loads the scene of the mission whose Level is one higher. OnMenu loads the menu
 * scene instead.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mission won: time, best time, medal and what the level unlocked; next mission or menu.
/// </summary>
public class MissionCompletedGUI : GUIPopup
{
	public SpriteText lbl_title;
	public SpriteText lbl_time;
	public SpriteText lbl_best;
	public SpriteText lbl_medal;
	public SpriteText lbl_unlock;
	public UIButton btn_next;
	public UIButton btn_menu;
	public SpriteText lbl_next;
	public SpriteText lbl_menu;

	private Result result;

	public void Init(Result r)
	{
		result = r;
		SoundManager.Instance.PlayGUIMissionCompleted();
		lbl_title.SetText(Localization.Localize("MISSION_completed"));
		lbl_time.SetText(Localization.Localize("MISSION_time") + " " + HUD.FormatTime(r.ElapsedTime));
		lbl_best.SetText(Localization.Localize("MISSION_besttime") + " " + HUD.FormatTime(r.BestTime));
		// The key is built from the enum name: a gold medal looks up MEDAL_gold, and a time of 0
		// looks up MEDAL_none.
		lbl_medal.SetText(Localization.Localize("MEDAL_" + r.mission.GetMedalType(r.ElapsedTime)));
		lbl_next.SetText(Localization.Localize("BUTTON_next"));
		lbl_menu.SetText(Localization.Localize("BUTTON_menu"));

		// Only a first completion, which raised the level, unlocks something.
		string unlocked = string.Empty;
		if (User.IsJustLevelUp)
		{
			// The flag is cleared as it is read, so opening this popup again later shows no unlock
			// text.
			User.IsJustLevelUp = false;
			HelicopterInfo heli = HelicopterInfo.GetHelicopterInfoByUnlockLevel(r.mission.Level);
			WeaponInfo weapon = WeaponInfo.GetWeaponInfoByUnlockLevel(r.mission.Level);
			if (heli != null) unlocked += "\n" + heli.Name;
			if (weapon != null) unlocked += "\n" + weapon.Name;
			// The heading is added only when at least one name was found, so a level-up that
			// unlocks nothing leaves the label empty.
			if (unlocked != string.Empty) unlocked = Localization.Localize("MISSION_unlocked") + unlocked;
		}
		lbl_unlock.SetText(unlocked);

		// The next button is hidden on the last level, so OnNext never asks GetMission for a level
		// past the table.
		btn_next.gameObject.SetActive(r.mission.Level < CGame.LEVELCOUNT);
		GUIScreen.Bind(btn_next, OnNext);
		GUIScreen.Bind(btn_menu, OnMenu);
		InitOkButtons(new List<UIButton> { btn_next, btn_menu }, OnMenu);
	}

	private void OnNext()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.Instance.ChangeApplicationLevel(Mission.GetMission(result.mission.Level + 1).AppLevel);
	}

	private void OnMenu()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
	}
}
