/*
 * Shows a purchase popup for a single helicopter or weapon, with a slowly spinning 3D preview of
 * the item. Init fills the labels, wires the three buttons, spawns the preview model and a light
 * under t_object_parent, then dims the screen behind and places the back button. LateUpdate turns
 * the preview each frame using the shared actTime angle. Back, buy and video-unlock all end in
 * OnBack, which reapplies the user's active helicopter and closes the popup through
 * CGame.popupLayer.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyPopupGUI : GUIPopup
{
	public UIButton		btn_back;
	public UIButton		btn_buy;
	public UIButton		btn_video;
	public SpriteText		lbl_title;
	public SpriteText		lbl_text;
	public SpriteText		lbl_back;
	public SpriteText		lbl_buy;
	public SpriteText		lbl_video;
	public Transform		t_object_parent;

	/// <summary>
	/// Exactly one of _heliInfo and _weaponInfo is expected to be non-null; InitButtons, OnBuy and
	/// the unlock callback dereference _weaponInfo whenever _heliInfo is null.
	/// </summary>
	private string			_title;
	private HelicopterInfo	_heliInfo;
	private WeaponInfo		_weaponInfo;
	private HeliWeapon		weapon;
	private Helicopter		helicopter;
	/// <summary>
	/// Preview yaw in degrees, growing without bound; Quaternion.Euler wraps it, so no reset is
	/// needed.
	/// </summary>
	private float			actTime=0;

	public void Init(string title, HelicopterInfo heliInfo, WeaponInfo weaponInfo)
	{
		// Registered first so popupLayer can reach this instance before the remaining setup runs.
		CGame.popupLayer.buyPopupGUI = this;
		_title = title;
		_heliInfo = heliInfo;
		_weaponInfo = weaponInfo;

		InitLabels();
		InitButtons();
		// InitHelicopter runs after InitWeapon, so if both infos were given the helicopter's
		// parent offset would win.
		InitWeapon();
		InitHelicopter();

		// The light goes under the same parent at the same z of -350 as the preview model.
		GameObject obj = Instantiate(Resources.Load("popuplight")) as GameObject;
		obj.transform.parent = t_object_parent;
		obj.transform.localPosition = new Vector3(0, 0, -350);

		BlackGUIBehind();

		PositionThis();

		List<UIButton> l = new List<UIButton>();
		l.Add(btn_back);
		l.Add(btn_buy);
		l.Add(btn_video);
		InitOkButtons(l, OnBack);
	}

	private void LateUpdate()
	{
		if(weapon != null)
		{
			// 20 degrees per second; at 60 fps that is about 0.33 degrees a frame. If both
			// previews existed, actTime would advance twice per frame.
			actTime += Time.deltaTime * 20;
			weapon.transform.localRotation = Quaternion.Euler(new Vector3(0, actTime));
		}
		if(helicopter != null)
		{
			actTime += Time.deltaTime * 20;
			helicopter.transform.localRotation = Quaternion.Euler(new Vector3(0, actTime));
		}
	}

	private void InitLabels()
	{
		lbl_title.borderColor = Color.black;
		lbl_text.borderColor = Color.black;
		lbl_back.borderColor = Color.black;
		lbl_buy.borderColor = Color.black;
		lbl_video.borderColor = Color.black;

		// Each later SetText replaces the earlier one, so the helicopter name beats the weapon
		// name, which beats the passed title; title must still be non-null because ToUpper runs
		// first.
		lbl_title.SetText(_title.ToUpper());
		if(_weaponInfo != null)
			lbl_title.SetText(_weaponInfo.Name.ToUpper());
		if(_heliInfo != null)
			lbl_title.SetText(_heliInfo.Name.ToUpper());
		lbl_text.SetText(string.Empty);
		lbl_back.SetText(Localization.Localize("BUTTON_back"));
		lbl_buy.SetText(Localization.Localize("STARTGAME_getnow") + "\n" + Localization.Localize("STARTGAME_remove_ads"));
		lbl_video.SetText(Localization.Localize("getforfree"));
	}

	private void PositionThis()
	{
		float w = GfxSettings.Instance().GetScreenWidth()/2f;
		float h = GfxSettings.Instance().GetScreenHeight()/2f;

		// Puts the back button 100 units above the bottom edge; with a screen height of 960, h is
		// 480 and y is -380.
		btn_back.transform.localPosition = new Vector3(0, -h+100, -1);
	}

	private void InitButtons()
	{
		btn_back.SetInputDelegate(OnBtn_Back_Input);
		btn_buy.SetInputDelegate(OnBtn_Buy_Input);
		btn_video.SetInputDelegate(OnBtn_Unlock_Input);

		// Every path below leaves btn_buy and btn_video inactive, so only the back button stays
		// visible.
		bool unlock = false;
		if(_heliInfo != null)
		{
			unlock = User.IsHelicopterUnlocked(_heliInfo.Type);
			if(_heliInfo.Type == HelicopterInfo.eType.Chinook)
			{
				btn_buy.gameObject.SetActive(false);
				btn_video.gameObject.SetActive(false);
				return;
			}
		}
		else
		{
			unlock = User.IsWeaponUnlocked(_weaponInfo.Type);
			if(_weaponInfo.Type == WeaponInfo.eType.M60)
			{
				btn_buy.gameObject.SetActive(false);
				btn_video.gameObject.SetActive(false);
				return;
			}
			if(_weaponInfo.Type == WeaponInfo.eType.Rocket)
			{
				btn_buy.gameObject.SetActive(false);
				btn_video.gameObject.SetActive(false);
				return;
			}
		}

		btn_video.gameObject.SetActive(false);
		btn_buy.gameObject.SetActive(false);
	}

	private void InitWeapon()
	{
		if(_weaponInfo != null)
		{
			switch(_weaponInfo.Type)
			{
			// Types not listed keep t_object_parent at its current position.
			case WeaponInfo.eType.M60: t_object_parent.transform.localPosition = new Vector3(35, 66, 0); break;
			case WeaponInfo.eType.Minigun: t_object_parent.transform.localPosition = new Vector3(43, 60, 0); break;
			case WeaponInfo.eType.Rocket: t_object_parent.transform.localPosition = new Vector3(33, 55, 0); break;
			case WeaponInfo.eType.TOW: t_object_parent.transform.localPosition = new Vector3(33, 55, 0); break;
			}

			weapon = Instantiate(Storage.Instance.GetWeaponPrefab(_weaponInfo.Type)) as HeliWeapon;
			Util.SetLayerRecursively(weapon.transform, LayerMask.NameToLayer("EZGUI"));
			
			weapon.transform.parent = t_object_parent;
			// Weapons are scaled four times larger than helicopters (400 against 100) in the GUI
			// layer.
			weapon.transform.localScale = new Vector3(400, 400, 400);
			weapon.transform.localPosition = new Vector3(0, 0, -350);
		}
	}

	private void InitHelicopter()
	{
		if(_heliInfo != null)
		{
			switch(_heliInfo.Type)
			{
			case HelicopterInfo.eType.Scout: t_object_parent.transform.localPosition = new Vector3(0, 0, 0); break;
			case HelicopterInfo.eType.Huey: t_object_parent.transform.localPosition = new Vector3(43, 108, 0); break;
			case HelicopterInfo.eType.Chinook: t_object_parent.transform.localPosition = new Vector3(61, 87, 0); break;
			case HelicopterInfo.eType.TheCrane: t_object_parent.transform.localPosition = new Vector3(61, 87, 0); break;
			}

			helicopter = Instantiate(Storage.Instance.GetHelicopterPrefab(_heliInfo.Type)) as Helicopter;
			Util.SetLayerRecursively(helicopter.transform, LayerMask.NameToLayer("EZGUI"));

			helicopter.transform.parent = t_object_parent;
			helicopter.transform.localScale = new Vector3(100, 100, 100);
			helicopter.transform.localPosition = new Vector3(0, 0, -350);
			// Kinematic with awake triggers off, so the preview helicopter is not moved by physics
			// or gameplay triggers while on display.
			helicopter.rigidbody.isKinematic = true;
			helicopter.SetAwakeTriggersEnabled(false);
		}
	}

	private void OnBtn_Back_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			{
				// TAP and RELEASE share this path; the IsReleaseEnabled check stops it when the
				// button has release handling turned off.
				if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;	
				OnBack();
				break;
			}
		}
	}

	private void OnBack()
	{
		CGame.gameManager.ChangeHelicopter(User.ActHelicopterType);
		// exittimeout is not declared here; it is set before the close request.
		exittimeout = 1f;
		SoundManager.Instance.PlayGUITap();
		CGame.popupLayer.ClosebuyPopupGUI();
	}

	private void OnBtn_Buy_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			{
				if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;	
				OnBuy();
				break;
			}
		}
	}

	private void OnBuy()
	{
		SoundManager.Instance.PlayGUITap();
		if(_heliInfo != null)
		{
			// Huey and Minigun use OnIAP; every other type uses OnIAP2.
			if(_heliInfo.Type == HelicopterInfo.eType.Huey)
				CGame.popupLayer.StartGameGUI.OnIAP();
			else
				CGame.popupLayer.StartGameGUI.OnIAP2();
		}
		else
		{
			if(_weaponInfo.Type == WeaponInfo.eType.Minigun)
				CGame.popupLayer.StartGameGUI.OnIAP();
			else
				CGame.popupLayer.StartGameGUI.OnIAP2();
		}
		OnBack();
	}

	private void OnBtn_Unlock_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			{
				if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;	
				OnUnlock();
				break;
			}
		}
	}

	private void OnUnlock()
	{
		SoundManager.Instance.PlayGUITap();

		// Nothing happens without a loaded video ad or when the video button is disabled.
		if(!AdvertManager.HasVideoAd || btn_video.controlState == UIButton.CONTROL_STATE.DISABLED)
			return;

		AdvertManager.Instance.ShowRewardVideo((bool res)=>{
			if(res)
			{
				if(_heliInfo != null)
				{
					// Huey sets its own flag; every other helicopter type sets hasVideo_Chinook,
					// and the same split applies to Minigun against all other weapons.
					if(_heliInfo.Type == HelicopterInfo.eType.Huey)
						User.hasVideo_Huey = true;
					else
						User.hasVideo_Chinook = true;
					User.ActHelicopterType = _heliInfo.Type;
					CGame.gameManager.ChangeHelicopter(_heliInfo.Type);
				}
				else
				{
					if(_weaponInfo.Type == WeaponInfo.eType.Minigun)
						User.hasVideo_Minigun = true;
					else
						User.hasVideo_Rocket = true;
					User.ActWeaponType = _weaponInfo.Type;
					CGame.gameManager.ChangeWeapon(_weaponInfo.Type);
				}
				OnBack();
				CGame.popupLayer.StartGameGUI.Refresh();
				Debug.Log("AdvertManager ok ShowRewardVideo");
			}
			else
			{
				Debug.Log("AdvertManager fail ShowRewardVideo");
			}
			// A new reward video is requested after every attempt, whether or not the last one
			// succeeded.
			AdvertManager.Instance.LoadRewardVideo((bool res2)=>{
				if(res2)
				{
					Debug.Log("AdvertManager ok LoadRewardVideo");
				}
				else
				{
					Debug.Log("AdvertManager fail LoadRewardVideo");
				}
			});
		});
		// Called as soon as ShowRewardVideo returns, once the guard has passed.
		User.Save();
	}
}
