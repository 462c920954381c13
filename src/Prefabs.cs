using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project's non-GUI prefabs, built as blank placeholders (no meshes) with their components wired
/// as the editor would. Each is made once with Host.MakePrefab and kept.
/// Child triggers carry a kinematic Rigidbody of their own, so their messages stay on their object;
/// the helicopter's awake triggers are part of its body instead, so they meet none of its colliders.
/// </summary>
public static class Prefabs
{
	const int ZoneLayer = 2;
	const int GroundLayer = 9;
	const int HeliTriggerLayer = 10;
	const int ProjectileLayer = 11;

	/// <summary>
	/// The project's layer collision matrix: the helicopter's triggers and its hook meet neither the
	/// trigger zones (Ignore Raycast: safe zone, waypoints, dogtags), the ground, each other nor the
	/// rounds.
	/// </summary>
	static Prefabs()
	{
		Physics.IgnoreLayerCollision(HeliTriggerLayer, ZoneLayer);
		Physics.IgnoreLayerCollision(HeliTriggerLayer, GroundLayer);
		Physics.IgnoreLayerCollision(HeliTriggerLayer, HeliTriggerLayer);
		Physics.IgnoreLayerCollision(HeliTriggerLayer, ProjectileLayer);
	}

	static Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

	static GameObject Make(string name, Action<GameObject> build)
	{
		GameObject go;
		if (!made.TryGetValue(name, out go))
		{
			go = Host.MakePrefab(name, build);
			made[name] = go;
		}
		return go;
	}

	static GameObject Child(GameObject parent, string name, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = size;
		c.center = center;
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>
	/// A sphere trigger with its own kinematic Rigidbody, or without one (part of its parent's body,
	/// or static).
	/// </summary>
	static void Trigger(GameObject go, float radius, bool ownBody = true)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		c.isTrigger = true;
		if (ownBody)
			go.AddComponent<Rigidbody>().isKinematic = true;
	}

	static Renderer Mesh(GameObject parent, string name, float x, float y, float z)
	{
		return Child(parent, name, x, y, z).AddComponent<MeshRenderer>();
	}

	static ParticleSystem Particles(GameObject parent, string name)
	{
		return Child(parent, name, 0, 0, 0).AddComponent<ParticleSystem>();
	}

	public static Material Mat(string name)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	/// <summary>
	/// A pool of inactive rounds under parent, each tagged Projectile with a trigger and a kinematic
	/// Rigidbody, as Ammo expects.
	/// </summary>
	static void Pool(GameObject box, int count, WeaponInfo.eType type, float damage, float speed, float range)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject round = Child(box, "ammo", 0, 0, 0);
			round.tag = "Projectile";
			round.layer = ProjectileLayer;
			Trigger(round, 0.15f);
			Ammo a = round.AddComponent<Ammo>();
			a.type = type;
			a.damage = damage;
			a.speed = speed;
			a.range = range;
			round.SetActive(false);
		}
	}

	#region Helicopters

	public static Helicopter Helicopter(HelicopterInfo.eType type)
	{
		switch (type)
		{
		case HelicopterInfo.eType.Huey:
			return Heli(type, 6, 200f, 2.0f);
		case HelicopterInfo.eType.Chinook:
			return Heli(type, 8, 300f, 1.5f);
		case HelicopterInfo.eType.TheCrane:
			return Heli(type, 0, 300f, 1.5f);
		default:
			return Heli(HelicopterInfo.eType.Scout, 4, 100f, 2.4f);
		}
	}

	/// <summary>
	/// Lift 3 against mass 1: both sides climb to about y 24, one side to about 15 while it tilts
	/// (amateur mode levels out at 45 degrees); with drag 2.5 a free fall lands at about 3.3 m/s.
	/// </summary>
	static Helicopter Heli(HelicopterInfo.eType type, int slots, float health, float torque)
	{
		return Make(type.ToString(), root =>
		{
			root.tag = "Player";
			Rigidbody r = root.AddComponent<Rigidbody>();
			r.mass = 1f;
			r.drag = 2.5f;
			r.angularDrag = 4f;
			r.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			// The body reaches 0.9 below the origin, so the spawn at y 1 settles almost at once.
			Box(root, new Vector3(1.4f, 1.2f, 1f), new Vector3(0, -0.3f, 0), false);

			Helicopter h = root.AddComponent<Helicopter>();
			h.Type = type;
			h.liftForce = 3f;
			h.torqueForce = torque;
			h.proTorqueForce = torque * 0.6f;
			h.maxRot = 60f;
			h.maxDeTorque = torque * 4f / 3f;
			h.maxHealth = health;
			h.groundLayer = 1 << GroundLayer;
			// Far enough under the body that the gun's rounds start outside its box even tilted.
			h.WeaponPosition = new Vector3(0, -1.9f, 0);

			h.playable = Child(root, "playable", 0, 0, 0);
			h.rotorMain = Child(h.playable, "rotor_main", 0, 0.9f, 0).transform;
			h.rotorSecondary = Child(h.playable, "rotor_tail", -2.2f, 0.4f, 0).transform;
			h.glass = Child(h.playable, "glass", 0.6f, 0.1f, 0);
			h.destroyed = Child(root, "destroyed", 0, 0, 0);
			h.destroyed.SetActive(false);
			h.dust = Particles(root, "dust");
			h.smoke = Particles(h.playable, "smoke");
			h.treeHit = Particles(h.playable, "treehit");

			GameObject col = Child(root, "collector", 0, -0.5f, 0);
			col.layer = HeliTriggerLayer;
			Trigger(col, 2f);
			SoldierCollector sc = col.AddComponent<SoldierCollector>();
			sc.isFriendly = true;
			sc.slots = Slots(col, slots);
			sc.carrierMesh = new GameObject[] { Child(h.playable, "carrier_left", 0, -0.3f, 0.4f), Child(h.playable, "carrier_right", 0, -0.3f, -0.4f) };
			sc.signal = Child(h.playable, "signal", 0, 1.2f, 0);
			h.soldierCollector = sc;

			h.awakeTriggers = new List<AwakeTrigger>();
			h.awakeTriggers.Add(Awake(root, "awake_soldiers", AwakeTrigger.tType.Soldiers, 12f));
			h.awakeTriggers.Add(Awake(root, "awake_enemies", AwakeTrigger.tType.Enemies, 20f));
			h.awakeTriggers.Add(Awake(root, "awake_camera", AwakeTrigger.tType.CameraTarget, 8f));
		}).GetComponent<Helicopter>();
	}

	static AwakeTrigger Awake(GameObject root, string name, AwakeTrigger.tType type, float radius)
	{
		GameObject go = Child(root, name, 0, 0, 0);
		go.layer = HeliTriggerLayer;
		Trigger(go, radius, false);
		AwakeTrigger t = go.AddComponent<AwakeTrigger>();
		t.awakeType = type;
		return t;
	}

	/// <summary>
	/// Seats in a row; every other one stands.
	/// </summary>
	static SoldierCollector.slot[] Slots(GameObject parent, int count)
	{
		SoldierCollector.slot[] s = new SoldierCollector.slot[count];
		for (int i = 0; i < count; i++)
		{
			s[i] = new SoldierCollector.slot();
			s[i].position = Child(parent, "slot" + i, -0.6f + 0.4f * (i / 2), 0, i % 2 == 0 ? 0.3f : -0.3f).transform;
			s[i].isStanding = i % 2 == 1;
		}
		return s;
	}

	#endregion

	#region Weapons

	public static HeliWeapon Weapon(WeaponInfo.eType type)
	{
		switch (type)
		{
		case WeaponInfo.eType.Minigun:
			return Gun(type, 10f, 16f, 3f, 20, 8f, 50f, 22f);
		case WeaponInfo.eType.Rocket:
			return Gun(type, 1f, 20f, 1f, 4, 100f, 30f, 28f);
		case WeaponInfo.eType.TOW:
			return Gun(type, 0.5f, 22f, 0f, 3, 150f, 20f, 30f);
		default:
			return Gun(WeaponInfo.eType.M60, 5f, 15f, 2f, 12, 10f, 45f, 20f);
		}
	}

	static HeliWeapon Gun(WeaponInfo.eType type, float rate, float distance, float cone, int rounds, float damage, float speed, float range)
	{
		return Make(type.ToString(), root =>
		{
			root.layer = HeliTriggerLayer;
			Trigger(root, distance);
			HeliWeapon w = root.AddComponent<HeliWeapon>();
			w.Type = type;
			w.rateOfFire = rate;
			w.fireDistance = distance;
			w.fireCone = cone;
			GameObject box = Child(root, "ammobox", 0, 0, 0.4f);
			Pool(box, rounds, type, damage, speed, range);
			w.ammoBox = box.transform;
			w.muzzleMesh = Mesh(root, "muzzle", 0, 0, 0.5f).transform;
		}).GetComponent<HeliWeapon>();
	}

	#endregion

	#region Soldier, dogtag, cargo

	/// <summary>
	/// Soldier with the clips its code plays by name (stand, sit, standHelp) among the others.
	/// </summary>
	public static Soldier Soldier()
	{
		return Make("soldier", root =>
		{
			root.tag = "Soldier";
			Rigidbody r = root.AddComponent<Rigidbody>();
			r.constraints = RigidbodyConstraints.FreezeRotation;
			CapsuleCollider c = root.AddComponent<CapsuleCollider>();
			c.radius = 0.3f;
			c.height = 1.8f;
			c.center = new Vector3(0, 0.9f, 0);

			Animation anim = root.AddComponent<Animation>();
			Soldier s = root.AddComponent<Soldier>();
			s.speed = 2f;
			s.animRunToHeli = new AnimationClip[] { Clip(anim, "run"), Clip(anim, "run2") };
			s.animIdle = new AnimationClip[] { Clip(anim, "idle"), Clip(anim, "idle2") };
			s.animRunToSave = Clip(anim, "runToSave");
			s.animWave = Clip(anim, "wave");
			Clip(anim, "stand");
			Clip(anim, "sit");
			Clip(anim, "standHelp");

			GameObject body = Child(root, "body", 0, 0.9f, 0);
			body.AddComponent<MeshRenderer>();
			body.AddComponent<DisableIfNotVisible>().objectToDisable = s;
		}).GetComponent<Soldier>();
	}

	static AnimationClip Clip(Animation anim, string name)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		anim.AddClip(clip, name);
		return clip;
	}

	public static Dogtag Dogtag()
	{
		return Make("dogtag", root =>
		{
			root.layer = ZoneLayer;
			Trigger(root, 0.7f, false);
			root.AddComponent<Dogtag>();
			Mesh(root, "tag", 0, 0, 0);
		}).GetComponent<Dogtag>();
	}

	/// <summary>
	/// The cargo ropes GameManager indexes by airframe: Scout, Huey, Chinook, TheCrane.
	/// </summary>
	public static List<GameObject> Ropes()
	{
		return new List<GameObject> { Rope("rope_scout", 4), Rope("rope_huey", 5), Rope("rope_chinook", 5), Rope("rope_crane", 1) };
	}

	/// <summary>
	/// Segments hang 0.6 apart, each joined to the one above; the last is the hook: CargoCollector,
	/// LineRenderer, a trigger and the hook model.
	/// </summary>
	static GameObject Rope(string name, int segments)
	{
		return Make(name, root =>
		{
			Transform[] ropes = new Transform[segments];
			Rigidbody above = null;
			for (int i = 0; i < segments; i++)
			{
				GameObject seg = Child(root, i == segments - 1 ? "hook" : "rope" + i, 0, -0.6f * i, 0);
				Rigidbody rb = seg.AddComponent<Rigidbody>();
				rb.mass = 0.2f;
				seg.AddComponent<CharacterJoint>().connectedBody = above;
				above = rb;
				ropes[i] = seg.transform;
			}
			GameObject hook = ropes[segments - 1].gameObject;
			hook.layer = HeliTriggerLayer;
			Trigger(hook, 0.7f, false);
			hook.AddComponent<LineRenderer>();
			CargoCollector cc = hook.AddComponent<CargoCollector>();
			cc.ropes = ropes;
			cc.hookModel = Mesh(hook, "hook_model", 0, 0, 0).transform;
		});
	}

	/// <summary>
	/// A crate for cargo missions (a scene object; not instantiated by the scripts).
	/// </summary>
	public static GameObject Crate()
	{
		return Make("cargo", root =>
		{
			root.tag = "Cargo";
			root.AddComponent<Rigidbody>().mass = 1f;
			Box(root, new Vector3(1f, 1f, 1f), new Vector3(0, 0.5f, 0), false);
			root.AddComponent<Cargo>();
		});
	}

	#endregion

	#region Enemies

	/// <summary>
	/// A machine gun turret with its pooled rounds and muzzle.
	/// </summary>
	static EnemyMG MG(GameObject parent)
	{
		GameObject go = Child(parent, "mg", 0, 1.6f, 0);
		EnemyMG mg = go.AddComponent<EnemyMG>();
		mg.rateOfFire = 2f;
		mg.fireCone = 2f;
		GameObject box = Child(go, "ammobox", 0, 0, 0.6f);
		Pool(box, 8, WeaponInfo.eType.Enemy_Shot, 4f, 30f, 30f);
		mg.ammoBox = box.transform;
		mg.muzzleMesh = Mesh(go, "muzzle", 0, 0, 0.7f).transform;
		return mg;
	}

	static void Wreck(GameObject root, out GameObject alive, out GameObject destroyed)
	{
		alive = Child(root, "alive", 0, 0, 0);
		alive.AddComponent<MeshRenderer>();
		destroyed = Child(root, "destroyed", 0, 0, 0);
		destroyed.SetActive(false);
	}

	/// <summary>
	/// Convoy jeep: it drives the waypoints (its kinematic body meets their triggers), collects
	/// soldiers in four slots and shoots back.
	/// </summary>
	public static GameObject ConvoyJeep()
	{
		return Make("convoy", root =>
		{
			root.tag = "Convoy";
			root.AddComponent<Rigidbody>().isKinematic = true;
			Box(root, new Vector3(1.6f, 1.2f, 3f), new Vector3(0, 0.8f, 0), false);
			JeepConvoy j = root.AddComponent<JeepConvoy>();
			j.life = 150f;
			Wreck(root, out j.alive, out j.destroyed);
			j.enemyMG = MG(root);

			GameObject col = Child(root, "collector", 0, 0.5f, 0);
			Trigger(col, 1.8f);
			SoldierCollector sc = col.AddComponent<SoldierCollector>();
			sc.slots = Slots(col, 4);
			sc.carrierMesh = new GameObject[0];
			j.collector = sc;

			GameObject cap = Child(root, "capturer", 0, 0, 0);
			Trigger(cap, 8f);
			j.soldierTrigger = cap.AddComponent<SoldierCapturer>();
		});
	}

	/// <summary>
	/// A jeep with a machine gun that chases the helicopter once attacked (a scene object).
	/// </summary>
	public static GameObject Jeep()
	{
		return Make("jeep", root =>
		{
			root.tag = "Jeep";
			Box(root, new Vector3(1.6f, 1.2f, 3f), new Vector3(0, 0.7f, 0), false);
			JeepController j = root.AddComponent<JeepController>();
			j.life = 100f;
			Wreck(root, out j.alive, out j.destroyed);
			j.enemyMG = MG(root);
		});
	}

	/// <summary>
	/// A tank with a rocket turret (a scene object). Its body has a wheel and a track material that
	/// the controller animates by swapping frames.
	/// </summary>
	public static GameObject Tank()
	{
		return Make("tank", root =>
		{
			root.tag = "Tank";
			Box(root, new Vector3(3f, 1.5f, 4f), new Vector3(0, 0.75f, 0), false);
			TankController t = root.AddComponent<TankController>();
			t.life = 300f;
			Wreck(root, out t.alive, out t.destroyed);
			t.body = t.alive.GetComponent<Renderer>();
			t.body.materials = new Material[] { Mat("wheel"), Mat("track") };
			t.wheelControl = new TankController.wheel();
			t.wheelControl.frameMaterial = new Material[] { Mat("wheel0"), Mat("wheel1") };
			t.wheelControl.materialID = 0;
			t.cPControl = new TankController.wheel();
			t.cPControl.frameMaterial = new Material[] { Mat("track0"), Mat("track1") };
			t.cPControl.materialID = 1;

			GameObject turret = Child(root, "turret", 0, 1.6f, 0);
			RocketShooter rs = turret.AddComponent<RocketShooter>();
			rs.rateOfFire = 4f;
			// Above the hull, so its aiming ray starts outside the tank's collider.
			GameObject holder = Child(turret, "rocketholder", 0, 0.6f, 0.5f);
			holder.AddComponent<LineRenderer>();
			Pool(holder, 2, WeaponInfo.eType.Enemy_Rocket, 25f, 15f, 60f);
			rs.rocketHolder = holder.transform;
			t.rocketShooter = rs;
		});
	}

	/// <summary>
	/// A cage holding soldiers in its collector until it is shot open (a scene object).
	/// </summary>
	public static GameObject Cage()
	{
		return Make("cage", root =>
		{
			root.tag = "Cage";
			Box(root, new Vector3(2f, 2f, 2f), new Vector3(0, 1f, 0), true);
			Cage c = root.AddComponent<Cage>();
			c.life = 50f;
			Wreck(root, out c.alive, out c.destroyed);
			GameObject col = Child(root, "collector", 0, 0.5f, 0);
			Trigger(col, 1.5f);
			c.collector = col.AddComponent<SoldierCollector>();
			c.collector.slots = Slots(col, 4);
			c.collector.carrierMesh = new GameObject[0];
		});
	}

	/// <summary>
	/// A running enemy soldier (a scene object): its kinematic body carries it over the ground.
	/// </summary>
	public static GameObject Vietcong()
	{
		return Make("vietcong", root =>
		{
			root.AddComponent<Rigidbody>().isKinematic = true;
			CapsuleCollider c = root.AddComponent<CapsuleCollider>();
			c.radius = 0.3f;
			c.height = 1.8f;
			c.center = new Vector3(0, 0.9f, 0);
			Animation anim = root.AddComponent<Animation>();
			Vietcong v = root.AddComponent<Vietcong>();
			v.animRun = new AnimationClip[] { Clip(anim, "run"), Clip(anim, "run2") };
			v.torso = Mesh(root, "torso", 0, 1.2f, 0);
		});
	}

	#endregion

	#region Others

	/// <summary>
	/// A flare burning beside the soldiers (a scene object); the helicopter's soldiers trigger shoots it.
	/// </summary>
	public static GameObject Flare()
	{
		return Make("flare", root =>
		{
			root.tag = "Flare";
			Trigger(root, 0.5f, false);
			SoldierFlare f = root.AddComponent<SoldierFlare>();
			f.mainP = Particles(root, "flame");
			f.mainP.Play();
			f.whooshP = Particles(root, "whoosh");
		});
	}

	public static GameObject ControllerArrow()
	{
		return Make("controller_arrow", root => root.AddComponent<MeshRenderer>());
	}

	public static ThunderManager Thunder()
	{
		return Make("thunder", root =>
		{
			ThunderManager t = root.AddComponent<ThunderManager>();
			t.flash = Child(root, "flash", 0, 0, 0);
		}).GetComponent<ThunderManager>();
	}

	public static GamepadHint GamepadHint()
	{
		return Make("GamepadCanvas", root => root.AddComponent<GamepadHint>()).GetComponent<GamepadHint>();
	}

	/// <summary>
	/// What the scripts load by name: `popuplight` (the buy popup's light).
	/// </summary>
	public static void RegisterResources()
	{
		Host.RegisterResource("popuplight", () => Make("popuplight", null));
	}

	#endregion
}
