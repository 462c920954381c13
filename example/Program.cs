using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The engine's part: loads build index SCENE on an Android host with the `Keyboard` controller,
/// plays INPUTFILE at 60 frames a second and prints one status line a second.
/// Input lines: `SECONDS KEY... touch@X...` holds the keys and a finger at each screen x for that
/// long, `SECONDS` waits, `platform NAME`, `joystick NAME` or `joystick none`, `focus off` or
/// `focus on`, `click` presses the open alert's button, `tap NAME` taps the active button NAME;
/// lines before the first step that takes time apply before the scene loads; empty lines and lines
/// starting with # are skipped.
/// </summary>
public static class Program
{
	const float Dt = 1f / 60f;
	static int frames;

	public static int Main(string[] args)
	{
		if (args.Length != 2)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- SCENE INPUTFILE");
			return 2;
		}
		Host.Platform = RuntimePlatform.Android;
		Host.SetJoystickNames("Keyboard");
		Scenes.Register();
		bool loaded = false;

		foreach (string raw in File.ReadAllLines(args[1]))
		{
			string[] w = raw.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + raw.Trim());
			switch (w[0])
			{
			case "platform":
				Host.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), w[1], true);
				break;
			case "joystick":
				if (w[1] == "none")
					Host.SetJoystickNames();
				else
					Host.SetJoystickNames(string.Join(" ", w.Skip(1)));
				break;
			case "focus":
				Host.SetFocus(w[1] == "on");
				break;
			case "click":
				EtceteraAndroid.ClickAlertButton();
				break;
			case "tap":
				UIButton b = UnityEngine.Object.FindObjectsOfType<UIButton>().First(x => x.name == w[1]);
				b.OnInput(new POINTER_INFO { targetObj = b, evt = POINTER_INFO.INPUT_EVENT.TAP });
				break;
			default:
				if (!loaded)
					Host.LoadScene(int.Parse(args[0]));
				loaded = true;
				string[] touches = w.Skip(1).Where(k => k.StartsWith("touch@")).ToArray();
				Host.SetKeys(w.Skip(1).Except(touches).Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray());
				Host.SetTouches(touches.Select(k => new Touch { position = new Vector2(float.Parse(k.Substring(6), CultureInfo.InvariantCulture), 0) }).ToArray());
				Play(float.Parse(w[0], CultureInfo.InvariantCulture));
				Host.SetKeys();
				Host.SetTouches();
				break;
			}
		}
		Console.WriteLine(Status());
		return 0;
	}

	static void Play(float seconds)
	{
		for (int n = (int)Math.Round(seconds / Dt); n > 0; n--)
		{
			Host.Frame(Dt);
			if (++frames % 60 == 0)
				Console.WriteLine(Status());
		}
	}

	/// <summary>
	/// Scene, state, helicopter position and health, on board, saved, HUD texts, open screens and
	/// popups, the tutorial's hint, an open alert.
	/// </summary>
	public static string Status()
	{
		List<string> s = new List<string>();
		s.Add(string.Format(CultureInfo.InvariantCulture, "t={0:0}s scene={1}", frames * Dt, Application.loadedLevel));
		GameManager gm = CGame.gameManager;
		if (gm != null)
		{
			s.Add("state=" + gm.State);
			if (gm.helicopter != null)
			{
				Vector3 p = gm.helicopter.transform.position;
				s.Add(string.Format(CultureInfo.InvariantCulture, "heli=({0:0.0},{1:0.0}) tilt={2:0} health={3:0}/{4:0}",
					p.x, p.y, gm.helicopter.transform.eulerAngles.z, gm.health, gm.maxHealth));
			}
			s.Add("onboard=" + gm.onHeli + " saved=" + gm.saved);
			if (gm.hud != null && gm.hud.gameObject.activeInHierarchy)
				s.Add("hud=[" + string.Join("|", gm.hud.GetComponentsInChildren<SpriteText>().Select(t => t.text).Where(t => t != "")) + "]");
		}
		s.Add("gui=[" + string.Join(",", UnityEngine.Object.FindObjectsOfType<GUILayer>().Where(l => !(l is HUD)).Select(l => l.GetType().Name)) + "]");
		if (CGame.popupLayer != null && CGame.popupLayer.IsTutorialOpen())
			s.Add("tutorial=\"" + CGame.popupLayer.tutorialGUI.lbl_title.text + "\"");
		if (EtceteraAndroid.alertTitle != null)
			s.Add("alert=\"" + EtceteraAndroid.alertTitle + "\"");
		return string.Join(" ", s);
	}
}
