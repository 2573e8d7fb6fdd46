// The engine's part: builds the scene as the engine's scene file would hold it, runs its frames,
// takes typed commands as the player's touches and buttons and prints what the screen shows.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class Game {
	/// <summary>
	/// Returned by command for anything that matches no case, in place of the screen line.
	/// </summary>
	public const string usage = "usage: run N | play | swipe DY | resume | top | menu | fancy on|off | volume V";
	public MainInstance main;
	public UIScript ui;
	public LevelUpScript notice;
	public GameObject ball, camera;

	/// <summary>
	/// Sets the parent before the position so that y is a world height: the stub setter stores y
	/// minus the parent's position, so a child placed at 10 under a parent at 0 keeps local 10 and
	/// moves with the parent.
	/// </summary>
	static GameObject obj(string name, Transform parent = null, float y = 0, string tag = "Untagged") {
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.parent = parent;
		o.transform.position = new Vector3(0, y, 0);
		return o;
	}

	/// <summary>
	/// Materials load by name from the Resources folder; Resources.Load gives null when no file
	/// matches, which leaves the renderer with no material.
	/// </summary>
	static void paint(GameObject o, string material) {
		o.AddComponent<Renderer>().material = (Material)Resources.Load(material);
	}

	// A new launch: a fresh scene, woken, and its first frame run.
	public Game() {
		// The scene list and adsDisabled are static, so each launch clears them; without this a
		// second Game in one process would also wake the previous launch's objects.
		Scene.objects.Clear();
		MainInstance.adsDisabled = false;
		Screen.width = 1080;
		Screen.height = 1920;
		main = obj("main").AddComponent<MainInstance>();
		main.rate = 1;
		main.levelScores = new[] { 0, 75, 200, 400, 650, 950, 1300 };
		main.levelStrings = new[] { "Go!", "Faster!", "Deeper!", "Hotter!", "Colder!", "Madness!", "Legend!" };
		main.shaders = new[] { "Wood", "Ice", "Fire" };
		main.adScoreCycle = 150;

		ball = obj("ball");
		paint(ball, "Ball_Wood");
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<ConstantForce>().force = new Vector3(0, -9.81f, 0);
		ball.AddComponent<AudioSource>();
		ball.AddComponent<SphereScript>();
		main.theBall = ball.transform;
		main.theBallObj = ball;

		GameObject wind = obj("wind");
		main.windSound = wind.AddComponent<AudioSource>();
		main.windSoundFile = new AudioClip { name = "wind" };
		FollowTransform follow = wind.AddComponent<FollowTransform>();
		follow.ball = ball.transform;
		follow.offset = new Vector3(0, 0, -1);

		camera = obj("camera", null, 3);
		camera.AddComponent<Animation>();
		SmoothFollow2D smooth = camera.AddComponent<SmoothFollow2D>();
		smooth.target = ball.transform;
		smooth.offset = true;
		main.theCamera = camera.transform;
		main.theCameraObj = camera;

		main.realboards = obj("realboards").transform;
		main.topHit = obj("topHit", main.realboards, 10).transform;
		main.topHit.gameObject.AddComponent<Collider>();
		main.bottomHit = obj("bottomHit", main.realboards, -10).transform;
		paint(obj("leftWall", main.realboards, 0, "Wall"), "Side_Wood");
		paint(obj("rightWall", main.realboards, 0, "Wall"), "Side_Wood");
		main.ads = new[] { obj("ad", obj("adWall", main.realboards).transform) };
		main.chartObj = obj("chartboost");

		main.bottomPiece = obj("bottomPiece", null, -2).transform;
		paint(main.bottomPiece.gameObject, "Planks_Wood");
		main.planks = obj("planks").AddComponent<Planks>();
		// Planks.Awake copies this start position, so the list must be set before Scene.Wake
		// below.
		main.planks.planks = new[] { main.bottomPiece };
		main.boards = new Transform[4];
		for (int i = 0; i < main.boards.Length; i++) {
			GameObject board = obj("board" + i, null, 0, "Board");
			paint(board, "Planks_Wood");
			board.AddComponent<Board>();
			// Taking the board out of the scene keeps it from running frames or turning up in tag
			// searches; only its Instantiate copies, named like board0(Clone), join the scene.
			Scene.objects.Remove(board); // a prefab
			main.boards[i] = board.transform;
		}

		GameObject music = obj("music");
		music.AddComponent<AudioSource>();
		main.music = music.AddComponent<musicScript>();
		main.musicSlider = obj("musicSlider").AddComponent<Slider>();
		main.graphicsToggle = obj("graphicsToggle").AddComponent<Toggle>();
		main.scoreText = obj("scoreText").AddComponent<Text>();

		GameObject holder = obj("theTextHolder");
		notice = main.theTextHolder = holder.AddComponent<LevelUpScript>();
		notice.topObj = obj("topText", holder.transform);
		notice.topText = notice.topObj.AddComponent<Text>();
		notice.bottomObj = obj("bottomText", holder.transform);
		notice.bottomText = notice.bottomObj.AddComponent<Text>();
		notice.anim = holder.AddComponent<Animation>();
		notice.fonts = new[] { new Font { name = "Title" }, new Font { name = "Round" } };
		main.levelsound = obj("levelsound").AddComponent<AudioSource>();

		main.uiRefObj = obj("ui");
		ui = main.uiRef = main.uiRefObj.AddComponent<UIScript>();
		ui.pauseMenu = obj("pauseMenu", main.uiRefObj.transform);
		ui.gameOverMenu = obj("gameOverMenu", main.uiRefObj.transform);
		ui.pauseMenu.SetActive(false);
		ui.gameOverMenu.SetActive(false);

		obj("particles", null, 0, "Particle").AddComponent<ParticleSystem>().gameObject.AddComponent<Renderer>();
		paint(obj("fire", null, 0, "Fire"), "Side_Fire");
		paint(obj("ice", null, 0, "Ice"), "Side_Ice");

		// Every field above must be set before this, since Awake and the first frame's Start read
		// them.
		Scene.Wake();
		Scene.Frame();
	}

	void frames(int n) {
		for (int i = 0; i < n; i++)
			Scene.Frame();
	}

	void touch(TouchPhase phase, float dy) {
		// 540 by 960 is the centre of the 1080 by 1920 screen; the touch lasts one frame and is
		// then cleared, so later frames see no input.
		Input.touches = new[] { new Touch { phase = phase, position = new Vector2(540, 960 + dy) } };
		Scene.Frame();
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// Invariant culture, so that 0.3 parses the same under any system locale.
	/// </summary>
	static bool number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

	public string command(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length == 2 ? words[1] : null;
		float value;
		// The key is the first word plus a space when a second word follows, so each case accepts
		// only its own word count: "run 5" gives "run " and "play" gives "play", while "run"
		// alone, "play now" or three words match nothing and fall to usage.
		switch (words.Length == 0 || words.Length > 2 ? "" : words[0] + (arg == null ? "" : " ")) {
			case "run " when int.TryParse(arg, out int n): frames(n); break;
			case "play": ui.gameOverMenu.SetActive(false); main.resumeAndReset(); break;
			// A swipe is a touch that begins at the centre in one frame and ends DY pixels further
			// along y in the next.
			case "swipe " when number(arg, out value): touch(TouchPhase.Began, 0); touch(TouchPhase.Ended, value); break;
			case "resume": ui.pauseMenu.SetActive(false); main.resumeTheGamePublic(true); break;
			// Stands in for the ball's trigger meeting the top: SphereScript compares the
			// collider's transform with main.topHit and loses the game.
			case "top": ball.SendMessage("OnTriggerEnter", main.topHit.GetComponent<Collider>()); break;
			case "menu": ui.reload(); break;
			case "fancy " when arg == "on" || arg == "off": main.graphicsToggle.isOn = arg == "on"; main.particles(); break;
			// The value goes through the slider first, so setVolume receives what the slider holds
			// and saves it under volume.
			case "volume " when number(arg, out value): main.musicSlider.value = value; main.music.setVolume(main.musicSlider.value); break;
			default: return usage;
		}
		return screen();
	}

	public string screen() {
		// The game-over menu wins when both menus are active.
		string menu = ui.gameOverMenu.activeSelf ? "gameover" : ui.pauseMenu.activeSelf ? "pause" : "none";
		return string.Format(CultureInfo.InvariantCulture,
			"score={0} level={1} speed={2:0.00} theme={3} ball={4:0.00} state={5} menu={6} camera={7} fancy={8} volume={9:0.00} notice=\"{10}/{11}\"",
			main.score, main.displayLevel(), main.theSpeed, ball.renderer.material.name, ball.transform.position.y,
			main.pauseGame ? "paused" : "playing", menu, camera.GetComponent<Animation>().lastClip ?? "none",
			main.graphicsToggle.isOn ? "on" : "off", main.music.audio.volume, notice.topText.text, notice.bottomText.text);
	}

	static void Main() {
		Game game = new Game();
		// Runs until standard input ends, printing one reply per line.
		for (string line; (line = Console.ReadLine()) != null;)
			Console.WriteLine(game.command(line));
	}
}
