/*
 * Runs the game with no display, driven by standard input. Boot gives the engine the build order
 * and Build as the scene builder, then loads the first scene. Command then turns each input line
 * into engine input and, except for tilt, turn and screen, runs frames. Engine.Load calls Build
 * with a scene name to create that scene's objects, and every Level scene gets the same layout
 * from Level. Show prints what the last frame drew and the live objects, then empties the sound
 * list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the Unity engine's part. It sets the build order, builds each scene's objects
/// with their inspector values, runs the frames and feeds the commands read from standard input.
/// </summary>
public static class Player
{
	/// <summary>
	/// Each letter names a world and yields a SelectLevel scene, fifteen Level scenes and a Menu
	/// button, so adding one shifts the index of every Level scene.
	/// </summary>
	private static readonly string[] Worlds = { "A", "B", "C", "D", "E" };

	public static void Main(string[] args)
	{
		// The first argument names the starting scene. Without one it is Logo, the first in the
		// build order. A name not in that order is only logged by Engine.Load.
		Boot(args.Length > 0 ? args[0] : null);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Command(line);
		}
	}

	public static void Boot(string scene)
	{
		List<string> order = new List<string> { "Logo", "SplashScreen", "Menu", "Achievements" };
		order.AddRange(Worlds.Select(w => "SelectLevel" + w));
		// Worlds run in order, each with its levels 1 to 15, so the indices are Logo 0, Menu 2,
		// SelectLevelA 4, LevelA1 9, LevelB1 24 and LevelE15 83.
		order.AddRange(Worlds.SelectMany(w => Enumerable.Range(1, 15).Select(i => "Level" + w + i)));
		Engine.Reset(order.ToArray(), Build);
		Engine.Load(scene ?? order[0]);
	}

	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		// Every word after the first counts as a number, and a word that is not one becomes 0. So
		// "key Escape" has one number, and the key name stays in words[1].
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0).ToArray();
		// Commands are picked by name and number count: "tap 100 200" gives "tap/2", and a wrong
		// count is reported as unknown.
		switch (words[0] + "/" + numbers.Length)
		{
		case "wait/1":
			// Seconds turn into frames of 0.02 s, rounded: "wait 1" runs 50 frames and "wait
			// 0.005" runs none.
			Engine.Run(numbers[0]);
			break;
		case "tap/2":
			// The touch lives for one frame, because Engine.Frame clears the touches, the keys and
			// the mouse press at its end.
			Engine.Touches.Add(new Touch(TouchPhase.Began, new Vector2(numbers[0], numbers[1]), Vector2.zero));
			Engine.Frame();
			break;
		case "drag/3":
			// A drag of dy from (x, y) is reported where it ends: "drag 100 200 -50" puts the
			// touch at (100, 150) with delta (0, -50).
			Engine.Touches.Add(new Touch(TouchPhase.Moved, new Vector2(numbers[0], numbers[1] + numbers[2]), new Vector2(0, numbers[2])));
			Engine.Frame();
			break;
		case "click/2":
			// The mouse stays at this point after the frame, so the element under it stays hovered
			// until a later click moves the mouse elsewhere.
			Engine.MousePosition = new Vector3(numbers[0], numbers[1], 0);
			Engine.MouseDown = true;
			Engine.Frame();
			break;
		case "key/1":
			KeyCode key;
			if (Known(words[1], out key))
			{
				Engine.KeysDown.Add(key);
				Engine.Frame();
			}
			break;
		case "tilt/2":
			Engine.Acceleration = new Vector3(numbers[0], numbers[1], 0);
			break;
		case "turn/1":
			DeviceOrientation orientation;
			if (Known(words[1], out orientation))
			{
				Engine.Orientation = orientation;
			}
			break;
		case "enter/1":
			Contact(words[1], "OnTriggerEnter", Find("Guti")?.GetComponent<Collider>());
			break;
		case "bump/0":
			Contact("Guti", "OnCollisionEnter", new Collision());
			break;
		case "screen/0":
			Show();
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
	}

	private static bool Known<T>(string name, out T value) where T : struct
	{
		// Enum.TryParse is case-sensitive and also accepts a number, reading "1" as the value 1.
		bool known = Enum.TryParse(name, out value);
		if (!known)
		{
			Console.WriteLine("unknown " + typeof(T).Name + ": " + name);
		}
		return known;
	}

	private static GameObject Find(string name)
	{
		return Engine.Objects.FirstOrDefault(o => o.name == name);
	}

	private static void Contact(string name, string message, object value)
	{
		GameObject target = Find(name);
		if (target == null)
		{
			Console.WriteLine("no object " + name);
			return;
		}
		target.SendMessage(message, value);
		Engine.Frame();
	}

	private static string Number(float value)
	{
		// Up to two decimals with no trailing zeros: 2 gives "2" and 1.456 gives "1.46".
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}

	private static string Show(Rect area)
	{
		return "(" + Number(area.x) + ", " + Number(area.y) + ", " + Number(area.width) + ", " + Number(area.height) + ")";
	}

	private static string Show(Vector3 v)
	{
		return "(" + Number(v.x) + ", " + Number(v.y) + ", " + Number(v.z) + ")";
	}

	/// <summary>
	/// Prints what the last frame showed, then the sounds played since the last call. Rects are in
	/// screen pixels, origin bottom left, as the input.
	/// </summary>
	private static void Show()
	{
		Console.WriteLine("screen " + Application.loadedLevelName);
		foreach (Drawn drawn in Engine.Draws)
		{
			string name = drawn.Kind == "label" ? "\"" + drawn.Name + "\"" : drawn.Name == "" ? "blank" : drawn.Name;
			Console.WriteLine("  " + drawn.Kind + " " + name + " " + Show(drawn.Area) + (drawn.Alpha < 1 ? " alpha " + Number(drawn.Alpha) : ""));
		}
		foreach (GameObject gameObject in Engine.Objects)
		{
			GUITexture texture = gameObject.GetComponent<GUITexture>();
			GUIText text = gameObject.GetComponent<GUIText>();
			Renderer renderer = gameObject.GetComponent<Renderer>();
			ParticleEmitter emitter = gameObject.GetComponent<ParticleEmitter>();
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			if (texture != null && texture.enabled)
			{
				Console.WriteLine("  guitexture " + gameObject.name + ": " + (texture.texture == null ? "none" : texture.texture.name) + " " + Show(texture.GetScreenRect()));
			}
			if (text != null && text.enabled)
			{
				// Viewport position times the screen size, plus the pixel offset: position (0.5,
				// 0.9) with no offset prints at (400, 432).
				Console.WriteLine("  guitext " + gameObject.name + " \"" + text.text + "\" at (" + Number(text.transform.position.x * Screen.width + text.pixelOffset.x) + ", " + Number(text.transform.position.y * Screen.height + text.pixelOffset.y) + ")");
			}
			if ((renderer != null && renderer.enabled) || (emitter != null && emitter.emit))
			{
				Transform transform = gameObject.transform;
				// Each Target mesh puts the weight of animation i in vertex i's x, so the nonzero
				// x values list the blend. A morph a quarter of the way from Idle to target k
				// prints Idle 0.75 and k 0.25.
				string morph = filter == null ? "" : " morph " + string.Join(" ", filter.mesh.vertices.Select((v, i) => v.x == 0 ? "" : (Animation)i + " " + Number(v.x)).Where(s => s != ""));
				Console.WriteLine("  object " + gameObject.name + " at " + Show(transform.position) + " turn " + Number(transform.eulerAngles.z) + " scale " + Show(transform.localScale) + (emitter != null && emitter.emit ? " emitting" : "") + morph);
			}
		}
		foreach (string sound in Engine.Sounds)
		{
			Console.WriteLine("  sound " + sound);
		}
		// Clearing here makes each sound print once, in the first screen command after it plays.
		Engine.Sounds.Clear();
	}

	private static T Asset<T>(string path) where T : UnityEngine.Object
	{
		return (T)Resources.Load(path, typeof(T));
	}

	private static GameObject Element(string name, string texture, float x, float y, Rect inset)
	{
		GameObject element = new GameObject(name);
		// x and y are fractions of the screen and the inset is in pixels. Menu's first world
		// button, at (0.5, 0.5) with inset x -240, covers x 160 to 240 and y 240 to 320.
		element.transform.position = new Vector3(x, y, 0);
		element.transform.localScale = Vector3.zero;
		GUITexture guiTexture = element.AddComponent<GUITexture>();
		guiTexture.texture = Asset<Texture>(texture);
		guiTexture.pixelInset = inset;
		return element;
	}

	private static void MenuButton(string name, string texture, string screen, float x, float y, Rect inset)
	{
		Button button = Element(name, texture, x, y, inset).AddComponent<Button>();
		button.textureHover = Asset<Texture>(texture + "Bis");
		button.loadingTexture = Asset<Texture>("Menu/Loading");
		button.clickedSound = Asset<AudioClip>("Sound/DripButton");
		button.screenToLoad = screen;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// The parent link matters: Engine.Load keeps an object if any of its ancestors is kept,
		// and destroying a parent also removes its children.
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Target i has its vertex i at x 1 and the others at 0, so a blend's vertices read as the
	/// weight of each target.
	/// </summary>
	private static Mesh Target(int index)
	{
		return new Mesh { name = ((Animation)index).ToString(), vertices = Enumerable.Range(0, 10).Select(i => new Vector3(i == index ? 1 : 0, 0, 0)).ToArray() };
	}

	private static void Build(string scene)
	{
		Console.WriteLine("scene " + scene);
		AudioClip menuMusic = Asset<AudioClip>("Sound/MenuMusic");
		if (scene == "Logo")
		{
			new GameObject("Logo").AddComponent<Logo>();
		}
		else if (scene == "SplashScreen")
		{
			new GameObject("SplashScreen").AddComponent<SplashScreen>();
		}
		else if (scene == "Menu")
		{
			SoundManager.Instance.SetBackgroundClip("Sound/MenuMusic");
			for (int i = 0; i < Worlds.Length; i++)
			{
				// World buttons sit 100 pixels apart, at screen x 160, 260, 360, 460 and 560.
				MenuButton("Button" + Worlds[i], "Menu/ButtonLevel", "SelectLevel" + Worlds[i], 0.5f, 0.5f, new Rect(-240 + i * 100, 0, 80, 80));
			}
			MenuButton("ButtonAchievements", "Menu/ButtonNext", "Achievements", 0.5f, 0.5f, new Rect(-40, -140, 80, 80));
			SoundButton sound = Element("SoundButton", "Menu/SoundOn", 1, 0, new Rect(-70, 10, 60, 60)).AddComponent<SoundButton>();
			sound.textureOff = Asset<Texture>("Menu/SoundOff");
		}
		else if (scene == "Achievements")
		{
			new GameObject("AchievementsScreen").AddComponent<AchievementsScreen>().BackgroundClip = menuMusic;
			MenuButton("ButtonBack", "Menu/ButtonHome", "Menu", 0, 0, new Rect(10, 10, 80, 80));
		}
		else if (scene.StartsWith("SelectLevel"))
		{
			LevelSelect select = new GameObject("LevelSelect").AddComponent<LevelSelect>();
			select.World = scene.Substring("SelectLevel".Length);
			select.BackgroundClip = menuMusic;
		}
		else
		{
			// Every name left over is a Level scene, and all of them get the same layout; the
			// level name itself isn't used.
			Level();
		}
	}

	private static void Level()
	{
		Game game = new GameObject("Camera").AddComponent<Game>();
		game.transform.position = new Vector3(0, 0, -10);
		game.BackgroundClip = Asset<AudioClip>("Sound/LevelMusic");
		game.TimeDrip1 = 50;
		game.TimeDrip2 = 40;
		game.TimeDrip3 = 30;
		game.TimeDrip4 = 20;

		GameObject guti = new GameObject("Guti");
		guti.AddComponent<Rigidbody>().isKinematic = true;
		guti.AddComponent<AudioSource>();
		guti.AddComponent<ParticleEmitter>();
		guti.AddComponent<Collider>();
		guti.AddComponent<Guti>();
		GameObject mesh = Child(guti, "Mesh");
		mesh.AddComponent<MeshRenderer>();
		// Target makes a new Mesh here, separate from Targets[Idle], so when SetMorph writes the
		// filter's vertices it leaves every target intact.
		mesh.AddComponent<MeshFilter>().mesh = Target((int)Animation.Idle);
		mesh.AddComponent<MeshMorpher>().Targets = Enumerable.Range(0, 10).Select(Target).ToArray();
		foreach (string name in new[] { "Bubble", "Ice", "Steam", "Death", "Win" })
		{
			Child(mesh, name).AddComponent<ParticleEmitter>().emit = false;
		}
		Child(mesh, "Wind1").AddComponent<TrailRenderer>().enabled = false;
		Child(mesh, "Wind2").AddComponent<TrailRenderer>().enabled = false;

		new GameObject("EndBox").AddComponent<EndBox>();
		new GameObject("Resistor").AddComponent<Resistor>();
		SpeedBonus wind = new GameObject("WindMachine").AddComponent<SpeedBonus>();
		wind.Modifier = 2;
		wind.ModifierTime = 3;
		SpeedBonus bubble = new GameObject("BubbleMachine").AddComponent<SpeedBonus>();
		bubble.Modifier = 0.5f;
		bubble.ModifierTime = 3;
		TimeBonus steam = new GameObject("SteamMachine").AddComponent<TimeBonus>();
		steam.Modifier = 5;
		steam.ModifierTime = 3;
		TimeBonus freeze = new GameObject("FreezeMachine").AddComponent<TimeBonus>();
		freeze.Modifier = -5;
		freeze.ModifierTime = 3;
		GameObject star = new GameObject("Star");
		star.transform.position = new Vector3(5, 5, 0);
		star.AddComponent<MeshRenderer>();
		star.AddComponent<Star>().achievementNumber = 15;
	}
}
