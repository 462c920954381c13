using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes by build index, built as the least the scripts look for: 1 the menu, 2 the tutorial,
/// 3..27 the missions (by their Mission's mode). Objects are made in the order their Awakes need:
/// camera and sound before CGame (CGame.Awake plays sound and starts the camera's PostEffect).
/// </summary>
public static class Scenes
{
	const int ZoneLayer = 2;
	const int GroundLayer = 9;

	public static void Register()
	{
		Prefabs.RegisterResources();
		Host.RegisterScene((int)CGame.eApplicationLevel.menu, Menu);
		for (int i = (int)CGame.eApplicationLevel.tutorial; i <= (int)CGame.eApplicationLevel.mission25; i++)
		{
			int appLevel = i;
			Host.RegisterScene(appLevel, () => Level(appLevel));
		}
	}

	static GameObject Obj(string name, float x, float y, float z, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static GameObject Put(Component prefab, float x, float y, float z, Transform parent)
	{
		return Put(prefab.gameObject, x, y, z, parent);
	}

	static GameObject Put(GameObject prefab, float x, float y, float z, Transform parent)
	{
		GameObject go = Object.Instantiate(prefab, new Vector3(x, y, z), Quaternion.identity) as GameObject;
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Main camera, sound, Storage and CGame with its prefabs.
	/// </summary>
	static void Common()
	{
		GameObject cam = Obj("Main Camera", 0, 3, -12, null);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<PostEffect>();

		Obj("SoundManager", 0, 0, 0, null).AddComponent<SoundManager>();

		Storage storage = Obj("Storage", 0, 0, 0, null).AddComponent<Storage>();
		storage.go_controller_arrow = Prefabs.ControllerArrow();
		storage.p_helicopters = new List<Helicopter>();
		foreach (HelicopterInfo.eType t in new[] { HelicopterInfo.eType.Scout, HelicopterInfo.eType.Huey, HelicopterInfo.eType.Chinook, HelicopterInfo.eType.TheCrane })
		{
			storage.p_helicopters.Add(Prefabs.Helicopter(t));
		}
		storage.p_weapons = new List<HeliWeapon>();
		foreach (WeaponInfo.eType t in new[] { WeaponInfo.eType.M60, WeaponInfo.eType.Minigun, WeaponInfo.eType.Rocket, WeaponInfo.eType.TOW })
		{
			storage.p_weapons.Add(Prefabs.Weapon(t));
		}
		storage.p_dogtag = Prefabs.Dogtag();

		CGame game = Obj("CGame", 0, 0, 0, null).AddComponent<CGame>();
		game.soldierPrefab = Prefabs.Soldier();
		game.p_PopupLayer = GUIPrefabs.PopupLayer();
		game.p_MenuLayer = GUIPrefabs.MenuLayer();
		game.materialQueue = new Material[0];
		GameObject hint = Put(Prefabs.GamepadHint(), 0, 0, 0, null);
		hint.SetActive(false);
		game.GamepadCanvas = hint.GetComponent<GamepadHint>();
	}

	/// <summary>
	/// The menu's helicopter and weapon display, one blank model each, and the FPS counter.
	/// </summary>
	static void Menu()
	{
		Common();
		HeliStartup display = Obj("HeliStartup", 0, 0, 0, null).AddComponent<HeliStartup>();
		display.heliModels = new GameObject[4];
		display.weaponModels = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			display.heliModels[i] = Obj("heli" + i, 0, 0, 0, display.transform);
			display.heliModels[i].AddComponent<MeshRenderer>();
			display.weaponModels[i] = Obj("weapon" + i, 0, -1, 0, display.transform);
			display.weaponModels[i].AddComponent<MeshRenderer>();
		}
		Obj("FPSCounter", 0, 0, 0, null).AddComponent<FPSCounter>();
	}

	/// <summary>
	/// A trigger zone from the ground up, on the zone layer: the helicopter's body (layer Default)
	/// sets it off, its own triggers pass it by.
	/// </summary>
	static GameObject Zone(string name, float x, float width, Transform map)
	{
		GameObject go = Obj(name, x, 0, 0, map);
		go.layer = ZoneLayer;
		Prefabs.Box(go, new Vector3(width, 40, 20), new Vector3(0, 20, 0), true);
		return go;
	}

	/// <summary>
	/// On the way right from the start: a cave (x 3..5), a flames zone (x 8..10) and, over the
	/// soldiers' clearing, a colour volume that also switches the ambient colour.
	/// </summary>
	static void Zones(Transform map)
	{
		foreach (bool cave in new[] { true, false })
		{
			RenderFade fade = Zone(cave ? "cave" : "flames", cave ? 4 : 9, 2, map).AddComponent<RenderFade>();
			fade.IsCave = cave;
			fade.time = 0.5f;
			// Default: the helicopter's body.
			fade.triggerLayer = 1 << 0;
			fade.end = new RenderFade.RenderAttribs();
			fade.end.fogColor = cave ? Color.black : new Color(0.6f, 0.2f, 0f);
			fade.end.fogStart = 2f;
			fade.end.fogEnd = 30f;
			fade.end.ambient = cave ? new Color(0.1f, 0.1f, 0.1f) : new Color(0.8f, 0.4f, 0.2f);
			fade.end.mountainColor = new Color(0.2f, 0.2f, 0.2f);
			fade.sky = Prefabs.Mat("sky");
			fade.clouds = Prefabs.Mat("clouds");
			fade.mountains = Prefabs.Mat("mountains");
		}
		GameObject clearing = Zone("clearing", 16, 8, map);
		ColorModVolume colour = clearing.AddComponent<ColorModVolume>();
		colour.RGBModifier = new Vector3(0.05f, 0.1f, 0f);
		colour.BSCModifier = new Vector3(1f, 1.2f, 1f);
		clearing.AddComponent<AmbientColorSwitch>().color = new Color(0.6f, 0.7f, 0.5f);
	}

	/// <summary>
	/// The tutorial and the missions: the helicopter starts at (0, 1, 0) over the safe zone; the
	/// mode's soldiers, cargo or convoy lie to the right (the tutorial's soldiers to the left), past
	/// the zones; the enemies and a running Vietcong to the left.
	/// </summary>
	static void Level(int appLevel)
	{
		Mission mission = Mission.GetMissionByApplevel(appLevel);
		bool tutorial = mission.AppLevel == CGame.eApplicationLevel.tutorial;

		Common();

		GameObject gmo = Obj("GameManager", 0, 0, 0, null);
		GameManager gm = gmo.AddComponent<GameManager>();
		gm.control = GameManager.cMode.Hold;
		gm.p_HUD = GUIPrefabs.HUD();
		gm.ropePrefabs = Prefabs.Ropes();
		gm.flag = new GameObject[0];
		gm.flagPos = new Transform[0];
		gm.maxWindSpeed = 0.15f;
		gmo.AddComponent<CameraManager>().groundLayer = 1 << GroundLayer;
		gmo.AddComponent<CameraManager1>().groundLayer = 1 << GroundLayer;
		if (mission.AmbientType == Mission.eAmbient.jungle_rain)
		{
			gm.thunder = Put(Prefabs.Thunder(), 0, 0, 0, null).GetComponent<ThunderManager>();
		}
		if (tutorial)
		{
			Obj("Tutorial", 0, 0, 0, null).AddComponent<Tutorial>();
		}

		Transform map = Obj("map", 0, 0, 0, null).transform;
		Transform entities = Obj("entities", 0, 0, 0, map).transform;

		GameObject ground = Obj("ground", 0, -5, 0, map);
		ground.tag = "Ground";
		ground.layer = GroundLayer;
		Prefabs.Box(ground, new Vector3(1000, 10, 60), Vector3.zero, false);

		// The soldiers it unloads run to its first child.
		GameObject zone = Obj("safezone", 0, 0, 0, map);
		zone.layer = ZoneLayer;
		Prefabs.Box(zone, new Vector3(10, 10, 10), new Vector3(0, 5, 0), true);
		zone.AddComponent<SafeZone>();
		Obj("exit", 0, 0, 6, zone.transform);

		// Jungle detail kept on fast devices only, a plain stand-in for it on slow ones.
		Obj("jungle_detail", 0, 0, 10, map).AddComponent<DestroyOnSlowDevice>();
		Obj("jungle_low", 0, 0, 10, map).AddComponent<DestroyOnSlowDevice>().isRewerse = true;

		if (tutorial)
		{
			for (int i = 0; i < 4; i++)
			{
				Put(Prefabs.Soldier(), -55 - 2 * i, 0, 0, entities);
			}
			return;
		}

		switch (mission.Mode)
		{
		case Mission.eMissionMode.RescueHostages:
			for (int i = 0; i < 3; i++)
			{
				Put(Prefabs.Soldier(), 20 + 2 * i, 0, 0, entities);
			}
			Put(Prefabs.Flare(), 25, 0, 1, entities);
			// From mission 4 on, when a gun is to be had: two more in a cage near the jeep.
			if (mission.Level >= 4)
			{
				Put(Prefabs.Cage(), -25, 0, 1, entities);
				Put(Prefabs.Soldier(), -25, 0, 1, entities);
				Put(Prefabs.Soldier(), -25, 0, 1, entities);
			}
			break;
		case Mission.eMissionMode.Cargo:
			Put(Prefabs.Crate(), 18, 0, 0, entities);
			Put(Prefabs.Crate(), 26, 0, 0, entities);
			break;
		case Mission.eMissionMode.Convoj:
			Convoy(entities);
			break;
		}

		// Dogtag places: the first straight above the start.
		float[] places = { 0, 6, -12, 3, 10, 8, 30, 4, -30, 2 };
		for (int i = 0; i < places.Length; i += 2)
		{
			gm.dogtagPlaces.Add(Obj("dogtag" + i / 2, places[i], places[i + 1], 0, map).transform);
		}

		Zones(map);
		Put(Prefabs.Vietcong(), -20, 0, 4, entities);
		Put(Prefabs.Jeep(), -40, 0, 2, entities);
		Put(Prefabs.Tank(), -60, 0, 3, entities);
	}

	/// <summary>
	/// /ConvoyManager with its route to the right (waypoint triggers 15 apart) and a convoy at the
	/// spawn point; two soldiers wait beside the road, one close to the start.
	/// </summary>
	static void Convoy(Transform entities)
	{
		GameObject cmo = Obj("ConvoyManager", 0, 0, 0, null);
		ConvoyManager cm = cmo.AddComponent<ConvoyManager>();
		cm.waypoints = new Transform[4];
		for (int i = 0; i < cm.waypoints.Length; i++)
		{
			GameObject wp = Obj("waypoint" + i, 35 + 15 * i, 0, 0, cmo.transform);
			wp.tag = "Waypoint";
			wp.layer = ZoneLayer;
			Prefabs.Box(wp, new Vector3(2, 6, 30), new Vector3(0, 3, 0), true);
			cm.waypoints[i] = wp.transform;
		}
		cm.convoySpawnPoint = Obj("spawn", 25, 0, 0, cmo.transform).transform;
		cm.convoyPrefabs = new GameObject[] { Prefabs.ConvoyJeep() };
		Put(Prefabs.ConvoyJeep(), 25, 0, 0, entities);

		Put(Prefabs.Soldier(), 29, 0, 3, entities);
		Put(Prefabs.Soldier(), 55, 0, 3, entities);
	}
}
