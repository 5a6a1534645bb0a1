// The start: does the host's part. It builds level 0 (menu) and level 1 (game) as the scenes would hold them,
// plays a frame on the Unity stand-in for each line of input and prints the screen on "show".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Game builds and plays both levels from text commands; the "Destroyer" layer name it registers is
/// index 8, because the engine list already holds 8 names (indices 0 to 7).
/// </summary>
public static class Game
{
	/// <summary>
	/// These names are both the prefab names and the tags of the ball types in level 1, and each
	/// type gets 3 copies (see the balls set-up in Level).
	/// </summary>
	static readonly string[] ballTags = { "Football", "Basketball", "Rugbyball", "Tennisball", "Beachball", "Grenade" };

	public static void Main(string[] args)
	{
		// If "--touch" appears anywhere in the arguments, both levels get two blades and
		// forTouchDevice set.
		Begin(args.Contains("--touch"));
		string line;
		// The loop ends at the end of input, or once a frame has called Application.Quit.
		while (!Driver.quit && (line = Console.ReadLine()) != null)
			Console.Write(Command(line));
	}

	/// <summary>
	/// The static constructor runs once per process, so repeated Begin calls never add "Destroyer"
	/// twice.
	/// </summary>
	static Game() => LayerMask.layers.Add("Destroyer");

	public static void Begin(bool touch)
	{
		// Index 0 builds the menu and index 1 the game, both with the same touch flag; the lambdas
		// rebuild fresh objects on every load.
		Driver.levels = new List<Action> { () => Level(true, touch), () => Level(false, touch) };
		// Load clears the scene before building, and the new behaviours get Start only in the next
		// Frame.
		Driver.Load(0);
	}

	// One command a line, then one frame; "show" prints the screen.
	public static string Command(string line)
	{
		var words = line.Split(' ');
		// The rest is everything after the first word, trimmed, so "click Send" gives "Send". Too
		// few words throw IndexOutOfRangeException and non-numbers throw FormatException out of
		// Command.
		var rest = line.Substring(words[0].Length).Trim();
		switch (words[0])
		{
			// Down presses and then falls through to move, so "down X Y" both positions and
			// presses within the same frame.
			case "down": Input.mouseHeld = true; goto case "move";
			case "move": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
			case "up": Input.mouseHeld = false; break;
			// Touching an id that is already down moves that finger, which Input.Frame reports as
			// Moved.
			case "touch": Input.fingers[int.Parse(words[1])] = new Vector2(float.Parse(words[2]), float.Parse(words[3])); break;
			case "lift": Input.fingers.Remove(int.Parse(words[1])); break;
			case "type": GUI.typed = rest; break;
			case "click": GUI.clicked = rest; break;
			// This runs N-1 frames and the frame at the end adds one, so "wait 30" is 30 frames;
			// "wait 0" and "wait 1" both run one frame.
			case "wait": for (int i = 1; i < int.Parse(words[1]) && !Driver.quit; i++) Driver.Frame(); break;
			// Show returns before the frame, so it never advances time.
			case "show": return Show();
			default: return "commands: down X Y, move X Y, up, touch F X Y, lift F, type TEXT, click CAPTION, wait N, show\n";
		}
		Driver.Frame();
		return string.Empty;
	}

	static string Show()
	{
		// Show prints the level, then the enabled texts, then what the last OnGUI drew (empty
		// labels skipped), then each tagged active object.
		var screen = new StringBuilder($"level {Application.loadedLevel}\n");
		var active = Driver.scene.Where(g => g.activeSelf).ToList();
		foreach (var text in active.Select(g => g.GetComponent<GUIText>()).Where(t => t != null && t.enabled))
			screen.AppendLine(text.text);
		foreach (var drawn in GUI.drawn.Where(d => d != string.Empty))
			screen.AppendLine("gui " + drawn);
		foreach (var g in active.Where(g => g.tag != "Untagged"))
			screen.AppendLine($"{g.tag} {g.name} at {g.transform.position} turned {g.transform.eulerAngles}" + (g.GetComponent<TrailRenderer>()?.enabled == true ? " trail" : string.Empty));
		return screen.ToString();
	}

	static void Level(bool menu, bool touch)
	{
		// The camera sits at z -10 with the MainCamera tag, so Camera.main finds it and its rays
		// run forward through the z 0 plane.
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		// At z 10 the background lies behind the z 0 play plane, so the blades (z -0.5 to 0.5)
		// never overlap it.
		var background = Box("Background", 0, 0, 10, 16, 12);
		background.AddComponent<Renderer>();
		Text("ScoreText", "SCORE: 0");

		var instantiator = Box("Ball Instantiator", 0, -7, 0, 12, 1).AddComponent<BallInstantiator>();
		instantiator.forTouchDevice = touch;
		instantiator.inMenu = menu;
		instantiator.ballInstantiator = instantiator.transform;
		instantiator.sounds = new Sounds { swipeSounds = Clips("swipe"), blastSounds = Clips("blast"), explosionSounds = Clips("explosion") };
		instantiator.gameOverSound = Clips("game over")[0];
		instantiator.gameOverText = Text("GameOverText", "GAME OVER");
		instantiator.gameOverText.enabled = false;
		instantiator.scoreAddedText = Text("ScoreAddedText", string.Empty);
		instantiator.my_font = new Font();
		instantiator.ballBlastParticles = new BallBlastParticles { particleType = new[] { Driver.Prefab(new GameObject("Blast")).transform }, eachParticleCount = new[] { 4 } };
		instantiator.explosionParticles = new ExplosionParticles { particleType = new[] { Driver.Prefab(new GameObject("Explosion")).transform }, eachParticleCount = new[] { 2 } };
		instantiator.LeadDestroyers = new List<LeadDestroyer>();
		// Touch gets two blades, one per finger; the mouse gets one.
		for (int i = 0; i < (touch ? 2 : 1); i++)
		{
			var blade = Box("Lead Destroyer", 0, 0, 0, 1, 1, "Player");
			// The blades are triggers, so Physics.Step reports their overlaps with the solid balls
			// and buttons, but not with the trigger floor.
			blade.collider.isTrigger = true;
			blade.AddComponent<Renderer>();
			blade.AddComponent<TrailRenderer>().enabled = false;
			instantiator.LeadDestroyers.Add(blade.AddComponent<LeadDestroyer>());
		}

		// With 50 pixels to a unit about pixel 400, Quit at x 3 sits under pixel 550, and Play or
		// Retry at x -3 sits under pixel 250.
		instantiator.quit = Box("Quit", 3, 0, 0, 2, 1, "Quit");
		// The menu stops here, so it has no balls, floor or textures; Play and Quit spin instead.
		if (menu)
		{
			instantiator.play = Box("Play", -3, 0, 0, 2, 1, "Play");
			instantiator.play.AddComponent<Rotate>();
			instantiator.quit.AddComponent<Rotate>();
			return;
		}
		instantiator.retry = Box("Retry", -3, 0, 0, 2, 1, "Retry");
		// Retry and Quit stay inactive until game over.
		instantiator.retry.SetActive(false);
		instantiator.quit.SetActive(false);
		background.AddComponent<textureChanger>().textures = new[] { new Texture { name = "sky" }, new Texture { name = "dusk" }, new Texture { name = "night" } };
		instantiator.balls = new Balls { ballTypes = Prefabs(ballTags), eachBallCount = ballTags.Select(t => 3).ToArray() };
		foreach (var ball in instantiator.balls.ballTypes)
			ball.gameObject.AddComponent<Rigidbody>();
		// The floor spans y -9.5 to -8.5 and 30 units across, below the instantiator.
		var floor = Box("Floor", 0, -9, 0, 30, 1).AddComponent<Floor>();
		floor.collider.isTrigger = true;
		floor.maxFallCount = 3;
		floor.fallenText = Text("FallenText", string.Empty);
	}

	// An object with a collider sized by its scale.
	static GameObject Box(string name, float x, float y, float z, float width, float height, string tag = "Untagged")
	{
		// The collider's bounds are taken from position and scale, so width and height size it,
		// with a depth of 1.
		var box = new GameObject(name) { tag = tag };
		box.transform.position = new Vector3(x, y, z);
		box.transform.localScale = new Vector3(width, height, 1);
		box.AddComponent<Collider>();
		return box;
	}

	/// <summary>
	/// Each prefab's tag equals its name.
	/// </summary>
	static Transform[] Prefabs(string[] names) => names.Select(n => Driver.Prefab(Box(n, 0, 0, 0, 1, 1, n)).transform).ToArray();

	static AudioClip[] Clips(string name) => new[] { new AudioClip { name = name } };

	/// <summary>
	/// The label gets its own object; Show prints it while it is enabled.
	/// </summary>
	static GUIText Text(string name, string text)
	{
		var label = new GameObject(name).AddComponent<GUIText>();
		label.text = text;
		return label;
	}
}
