/*
 * Creates each of the three GUI layer prefabs on first request and caches it in a static field, so
 * later calls return the same object. Each layer method first builds its screen prefabs through
 * Make, which hands a new component and its transform to a builder lambda. It then builds the
 * layer itself and stores those screens in the layer's p_ fields, so the screens must exist before
 * their layer. Child, Label, Button and Image place named children at local x, y positions, and
 * Button also gives its button a child label, handed back through out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the GUI prefabs as the editor holds them: the HUD, the popup layer and the menu layer, each
/// with its screens as prefabs wired into its fields. Buttons are child objects with a UIButton and a
/// label child; positions are in GUI units around the screen's centre, so gamepad navigation by
/// position follows the layout. Each is built once.
/// </summary>
public static class GUIPrefabs
{
	/// <summary>
	/// Null until the matching method first runs, then kept for the rest of the run.
	/// </summary>
	private static HUD hud;
	private static PopupLayer popupLayer;
	private static MenuLayer menuLayer;

	public static HUD HUD()
	{
		if (hud == null)
		{
			hud = Make<HUD>("HUD", (t, c) =>
			{
				// The pause button's label is not stored on the HUD, so it goes into a throwaway
				// variable.
				SpriteText unused;
				c.btn_pause = Button(t, "btn_pause", -440, 330, out unused);
				c.lbl_saved = Label(t, "lbl_saved", -200, 330);
				c.lbl_heli = Label(t, "lbl_heli", 0, 330);
				c.lbl_time = Label(t, "lbl_time", 200, 330);
				c.lbl_info = Label(t, "lbl_info", 0, 200);
				c.lifeBar = Child(t, "lifeBar", 400, 330).transform;
				c.controlButtons = Child(t, "controlButtons", 0, 0);
				// Both hints are children of controlButtons, so activating or deactivating that
				// one object covers both.
				Child(c.controlButtons.transform, "hint_left", -400, -300);
				Child(c.controlButtons.transform, "hint_right", 400, -300);
			});
		}
		return hud;
	}

	public static PopupLayer PopupLayer()
	{
		if (popupLayer == null)
		{
			PauseGUI pause = Make<PauseGUI>("PauseGUI", (t, c) =>
			{
				c.lbl_title = Label(t, "lbl_title", 0, 200);
				c.btn_resume = Button(t, "btn_resume", 0, 120, out c.lbl_resume);
				c.btn_sound = Button(t, "btn_sound", 0, 40, out c.lbl_sound);
				c.btn_voice = Button(t, "btn_voice", 0, -40, out c.lbl_voice);
				c.btn_menu = Button(t, "btn_menu", 0, -120, out c.lbl_menu);
			});
			LoadingGUI loading = Make<LoadingGUI>("LoadingGUI", (t, c) =>
			{
				c.lbl_title = Label(t, "lbl_title", 0, 100);
				c.lbl_hint = Label(t, "lbl_hint", 0, -250);
				c.spinner = Child(t, "spinner", 0, -100).AddComponent<LoadingCircle>();
			});
			PurchaseLoadingGUI purchase = Make<PurchaseLoadingGUI>("PurchaseLoadingGUI", (t, c) =>
			{
				c.lbl_text = Label(t, "lbl_text", 0, 100);
				c.spinner = Child(t, "spinner", 0, -100).AddComponent<LoadingCircle>();
			});
			InfoPopupGUI info = Make<InfoPopupGUI>("InfoPopupGUI", (t, c) =>
			{
				c.lbl_text = Label(t, "lbl_text", 0, 50);
				c.btn_ok = Button(t, "btn_ok", 0, -100, out c.lbl_ok);
			});
			TutorialGUI tutorial = Make<TutorialGUI>("TutorialGUI", (t, c) =>
			{
				c.lbl_title = Label(t, "lbl_title", 0, 250);
				c.lbl_desc = Label(t, "lbl_desc", 0, 180);
				c.lbl_left = Label(t, "lbl_left", -350, -250);
				c.lbl_right = Label(t, "lbl_right", 350, -250);
				c.GamePad_All = Image(t, "GamePad_All");
				c.GamePad_None = Image(t, "GamePad_None");
				c.GamePad_Left = Image(t, "GamePad_Left");
				c.GamePad_Right = Image(t, "GamePad_Right");
			});
			TutorialSuccessGUI success = Make<TutorialSuccessGUI>("TutorialSuccessGUI", (t, c) =>
			{
				c.lbl_title = Label(t, "lbl_title", 0, 200);
				c.lbl_text = Label(t, "lbl_text", 0, 100);
				c.btn_continue = Button(t, "btn_continue", 0, -150, out c.lbl_continue);
			});
			MissionCompletedGUI completed = Make<MissionCompletedGUI>("MissionCompletedGUI", (t, c) =>
			{
				c.lbl_title = Label(t, "lbl_title", 0, 200);
				c.lbl_time = Label(t, "lbl_time", 0, 120);
				c.lbl_best = Label(t, "lbl_best", 0, 80);
				c.lbl_medal = Label(t, "lbl_medal", 0, 40);
				c.lbl_unlock = Label(t, "lbl_unlock", 0, -20);
				c.btn_menu = Button(t, "btn_menu", -150, -150, out c.lbl_menu);
				c.btn_next = Button(t, "btn_next", 150, -150, out c.lbl_next);
			});
			MissionFailedGUI failed = Make<MissionFailedGUI>("MissionFailedGUI", (t, c) =>
			{
				c.lbl_title = Label(t, "lbl_title", 0, 200);
				c.lbl_reason = Label(t, "lbl_reason", 0, 120);
				c.btn_menu = Button(t, "btn_menu", -250, -150, out c.lbl_menu);
				c.btn_retry = Button(t, "btn_retry", 0, -150, out c.lbl_retry);
				c.btn_continue = Button(t, "btn_continue", 250, -150, out c.lbl_continue);
			});
			// BlackBG is built before BuyPopupGUI so that the lambda below can capture it into
			// blackBGPrefab.
			GameObject blackBG = Host.MakePrefab("BlackBG");
			BuyPopupGUI buy = Make<BuyPopupGUI>("BuyPopupGUI", (t, c) =>
			{
				c.blackBGPrefab = blackBG;
				c.lbl_title = Label(t, "lbl_title", 0, 250);
				c.lbl_text = Label(t, "lbl_text", 0, 200);
				c.t_object_parent = Child(t, "object_parent", 0, 0).transform;
				c.btn_buy = Button(t, "btn_buy", -200, -150, out c.lbl_buy);
				c.btn_video = Button(t, "btn_video", 200, -150, out c.lbl_video);
				c.btn_back = Button(t, "btn_back", 0, -284, out c.lbl_back);
			});
			// The layer is built last, after all nine screens exist, and popupLayer is assigned
			// only once this whole chain has finished.
			popupLayer = Make<PopupLayer>("PopupLayer", (t, c) =>
			{
				c.p_PauseGUI = pause;
				c.p_LoadingGUI = loading;
				c.p_PurchaseLoadingGUI = purchase;
				c.p_InfoPopupGUI = info;
				c.p_TutorialGUI = tutorial;
				c.p_TutorialSuccessGUI = success;
				c.p_MissionCompletedGUI = completed;
				c.p_MissionFailedGUI = failed;
				c.p_BuyPopupGUI = buy;
			});
		}
		return popupLayer;
	}

	public static MenuLayer MenuLayer()
	{
		if (menuLayer == null)
		{
			MainMenuGUI main = Make<MainMenuGUI>("MainMenuGUI", (t, c) =>
			{
				c.lbl_slogan = Label(t, "lbl_slogan", 0, 250);
				c.btn_play = Button(t, "btn_play", 0, 100, out c.lbl_play);
				c.btn_tutorial = Button(t, "btn_tutorial", 0, 20, out c.lbl_tutorial);
				c.btn_options = Button(t, "btn_options", 0, -60, out c.lbl_options);
				c.btn_credits = Button(t, "btn_credits", 0, -140, out c.lbl_credits);
			});
			// Five rows of five missions, 1 at the top left.
			SelectMissionGUI missions = Make<SelectMissionGUI>("SelectMissionGUI", (t, c) =>
			{
				c.lbl_title = Label(t, "lbl_title", 0, 320);
				c.btn_missions = new UIButton[CGame.LEVELCOUNT];
				c.lbl_missions = new SpriteText[CGame.LEVELCOUNT];
				for (int i = 0; i < CGame.LEVELCOUNT; i++)
				{
					// The column is i % 5 and the row is i / 5. Button 0 lands at (-300, 230), i =
					// 6 at (-150, 130) and i = 24 at (300, -170). Names count from 1, while the
					// arrays count from 0.
					c.btn_missions[i] = Button(t, "btn_mission" + (i + 1), -300 + 150 * (i % 5), 230 - 100 * (i / 5), out c.lbl_missions[i]);
				}
				c.btn_back = Button(t, "btn_back", -300, -300, out c.lbl_back);
				c.btn_buy = Button(t, "btn_buy", 300, -300, out c.lbl_buy);
			});
			OptionsGUI options = Make<OptionsGUI>("OptionsGUI", (t, c) =>
			{
				c.lbl_title = Label(t, "lbl_title", 0, 260);
				c.btn_sound = Button(t, "btn_sound", 0, 160, out c.lbl_sound);
				c.btn_voice = Button(t, "btn_voice", 0, 80, out c.lbl_voice);
				c.btn_quality = Button(t, "btn_quality", 0, 0, out c.lbl_quality);
				c.btn_control = Button(t, "btn_control", 0, -80, out c.lbl_control);
				c.btn_reset = Button(t, "btn_reset", 0, -160, out c.lbl_reset);
				c.btn_back = Button(t, "btn_back", 0, -260, out c.lbl_back);
			});
			CreditsGUI credits = Make<CreditsGUI>("CreditsGUI", (t, c) =>
			{
				c.lbl_credits = Label(t, "lbl_credits", 0, 40);
				c.btn_back = Button(t, "btn_back", 0, -300, out c.lbl_back);
			});
			// Helicopters in the upper row, weapons below, in the order of their info tables.
			StartGameGUI start = Make<StartGameGUI>("StartGameGUI", (t, c) =>
			{
				// The button counts follow the info tables, so each helicopter or weapon added
				// there gets a button. Buttons are 250 apart starting at -250, so index 0 sits at
				// -250, index 1 at 0 and index 2 at 250. Names count from 0.
				int helis = HelicopterInfo.HelicopterInfos.Count;
				int weapons = WeaponInfo.WeaponInfos.Count;
				c.lbl_title = Label(t, "lbl_title", 0, 280);
				c.btn_helis = new UIButton[helis];
				c.lbl_helis = new SpriteText[helis];
				for (int i = 0; i < helis; i++)
				{
					c.btn_helis[i] = Button(t, "btn_heli" + i, -250 + 250 * i, 150, out c.lbl_helis[i]);
				}
				c.btn_weapons = new UIButton[weapons];
				c.lbl_weapons = new SpriteText[weapons];
				for (int i = 0; i < weapons; i++)
				{
					c.btn_weapons[i] = Button(t, "btn_weapon" + i, -250 + 250 * i, 0, out c.lbl_weapons[i]);
				}
				c.btn_back = Button(t, "btn_back", -250, -200, out c.lbl_back);
				c.btn_start = Button(t, "btn_start", 250, -200, out c.lbl_start);
			});
			menuLayer = Make<MenuLayer>("MenuLayer", (t, c) =>
			{
				c.p_MainMenuGUI = main;
				c.p_SelectMissionGUI = missions;
				c.p_OptionsGUI = options;
				c.p_CreditsGUI = credits;
				c.p_StartGameGUI = start;
			});
		}
		return menuLayer;
	}

	private static T Make<T>(string name, Action<Transform, T> build) where T : Component
	{
		// component is assigned only inside the callback, so the result is whatever that callback
		// set, and it is null if the callback has not run by the time MakePrefab returns.
		T component = null;
		Host.MakePrefab(name, go =>
		{
			component = go.AddComponent<T>();
			build(go.transform, component);
		});
		return component;
	}

	private static GameObject Child(Transform parent, string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		// The object is parented before localPosition is set, so x and y are relative to the
		// parent: a button's label at 0, 0 sits on the button. A z of -1 places every child one
		// unit toward negative z from its parent.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, -1f);
		return go;
	}

	private static SpriteText Label(Transform parent, string name, float x, float y)
	{
		return Child(parent, name, x, y).AddComponent<SpriteText>();
	}

	private static UIButton Button(Transform parent, string name, float x, float y, out SpriteText label)
	{
		UIButton button = Child(parent, name, x, y).AddComponent<UIButton>();
		// Every button gets the same 120 by 60 size; only its position differs.
		button.width = 120f;
		button.height = 60f;
		label = Label(button.transform, "label", 0f, 0f);
		return button;
	}

	/// <summary>
	/// A gamepad picture of the tutorial panel, hidden until Tutorial shows it.
	/// </summary>
	private static Transform Image(Transform parent, string name)
	{
		// All four gamepad pictures share the spot at 0, -120, so they overlap.
		GameObject go = Child(parent, name, 0f, -120f);
		go.SetActive(false);
		return go.transform;
	}
}
