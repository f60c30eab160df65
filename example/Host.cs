/*
 * Runs the game without the real engine. Main opens scene 0, then reads one command a line from
 * standard input until the input ends or Application.Quit sets Engine.Quitting, and saves
 * preferences at the end. Open registers Build as Engine.Builder before asking for the level, so
 * the next Engine.Frame calls Menu or Course to create the objects and set the scripts' fields. Do
 * turns each command into frames, messages to the Controller object, pressed keys or a printout
 * from Look. Menu and Course both set Controller, and click and drag send to whatever it holds.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds each scene from the game's scripts with the fields
/// wired as the inspector would (plain boxes and blank clips stand for the art), runs the frames and
/// plays the typed commands, one a line, until the input ends or the game quits.
/// </summary>
public static class Host {

	/// <summary>
	/// Layer numbers that Course turns into masks with 1 &lt;&lt; layer: Ground gives 256 and Walls
	/// gives 512.
	/// </summary>
	const int Ground = 8, Walls = 9;

	/// <summary>
	/// The loaded scene's MenuController or CourseController object, which the buttons call.
	/// </summary>
	public static GameObject Controller;

	public static void Main() {
		Open(0);
		string line;
		// Quitting is checked before ReadLine, so once a command quits the game, the rest of the
		// input is left unread.
		while(!Engine.Quitting && (line = Console.ReadLine()) != null) {
			// Echoes the command so that its output follows it in the transcript.
			Console.WriteLine("> " + line);
			Do(line);
		}
		// Preferences stay in memory until Save writes the file, so this also covers input that
		// simply ends without a quit.
		PlayerPrefs.Save();
	}

	public static void Open(int scene) {
		// Must be set before the level loads, because Engine.Frame calls Builder when it loads the
		// pending level.
		Engine.Builder = Build;
		Application.LoadLevel(scene);
		// LoadLevel only records the index; this frame loads the level, builds its objects and
		// sends Start to the active behaviours.
		Engine.Frame();
	}

	public static void Do(string line) {
		// A split count of 2 keeps everything after the first space as one argument; for example,
		// "center 12" gives the command "center" and the argument "12".
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		// The invariant culture makes "0.5" parse the same on any locale. When the argument is not
		// a number, wait and drag fail their guards and fall to the default case.
		bool isNumber = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
		switch(words[0]) {
			case "wait" when isNumber:
				// Run rounds the time to whole 0.02-second frames, so "wait 1" runs 50 frames.
				Engine.Run(number);
				break;
			case "click":
				// The argument is the method name; if no component has that method, SendMessage
				// only logs it.
				Controller.SendMessage(arg);
				break;
			case "key":
				// The key is down for this one frame only, because Frame clears Input.Down at its
				// end.
				Input.Down.Add(arg);
				Engine.Frame();
				break;
			case "drag" when isNumber:
				// Only a horizontal move is sent, and it goes straight to the controller without a
				// frame being run.
				Controller.SendMessage("OnDrag", new DragGesture { DeltaMove = new Vector2(number, 0) });
				break;
			case "center":
				// Only children of a UICenterOnChild match, so "center 3" finds the level named 3
				// that Menu built, not another object with that name.
				GameObject level = Engine.Objects.Find(g => g.name == arg && g.transform.parent?.GetComponent<UICenterOnChild>() != null);
				if(level == null) {
					Console.WriteLine("no level " + arg);
				}
				else {
					level.transform.parent.GetComponent<UICenterOnChild>().CenterOn(level.transform);
				}
				break;
			case "background":
				// Loops over a copy, because enumerating Engine.Objects while a receiver adds an
				// object to it would throw. Inactive objects get the message too.
				foreach(GameObject g in Engine.Objects.ToList()) {
					g.SendMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
				}
				break;
			case "look":
				Look();
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	/// <summary>
	/// Prints what the screen shows: panels, labels, buttons, the power bar, the level list, cameras,
	/// the ball, animations and walls.
	/// </summary>
	static void Look() {
		Console.WriteLine("scene " + Application.loadedLevel + (Time.timeScale == 0 ? ", time stopped" : "") + (AudioListener.volume == 0 ? ", sound off" : ""));
		// Objects that are inactive themselves, or sit under an inactive parent, are left out.
		foreach(GameObject g in Engine.Objects.Where(g => g.activeInHierarchy)) {
			Renderer renderer = g.GetComponent<Renderer>();
			// Each check appends its own text, so an object with several matching parts prints
			// them run together. An object that matches nothing prints no line.
			string shown = g.name.EndsWith("Panel") ? "panel" : "";
			shown += g.GetComponent<UILabel>() != null ? "label: " + g.GetComponent<UILabel>().text.Replace("\n", " ") : "";
			shown += g.GetComponent<UIButton>() != null ? "button showing " + g.GetComponent<UIButton>().normalSprite : "";
			shown += g.GetComponent<UISlider>() != null ? "slider at " + g.GetComponent<UISlider>().value : "";
			shown += g.GetComponent<UICenterOnChild>()?.centeredObject != null ? "centred on " + g.GetComponent<UICenterOnChild>().centeredObject.name : "";
			shown += g.GetComponent<Camera>() != null ? "camera turned " + g.transform.rotation.eulerAngles : "";
			shown += g.GetComponent<BallController>() != null ? "ball at " + g.transform.position : "";
			shown += g.GetComponent<Animation>() != null ? "playing " + string.Join(", ", g.GetComponent<Animation>().States.Select(a => a.name + " at speed " + a.speed)) : "";
			// Any renderer is reported as a wall, because in these scenes Wall is the only builder
			// that adds one.
			shown += renderer != null ? "wall at " + g.transform.position : "";
			shown += renderer != null && !renderer.enabled ? " hidden" : "";
			shown += renderer != null && renderer.material.color.a < 1 ? " see-through" : "";
			if(shown != "") {
				Console.WriteLine(g.name + " " + shown.Trim());
			}
		}
	}

	/// <summary>
	/// Index 0 builds the menu; every other index builds the course.
	/// </summary>
	static void Build(int scene) {
		if(scene == 0) {
			Menu();
		}
		else {
			Course();
		}
	}

	/// <summary>
	/// parent may be null for a top-level object. The parent is set before localPosition, so x, y
	/// and z are relative to the parent.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent?.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static T Make<T>(string name, GameObject parent, float x = 0, float y = 0, float z = 0) where T : Component, new() {
		return Make(name, parent, x, y, z).AddComponent<T>();
	}

	/// <summary>
	/// The position is relative to the parent. Layer 0 is left out of both masks used here (1
	/// &lt;&lt; Ground and 1 &lt;&lt; Walls), so plain boxes are missed by those raycasts.
	/// </summary>
	static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size, int layer = 0) {
		BoxCollider box = Make<BoxCollider>(name, parent, position.x, position.y, position.z);
		box.size = size;
		box.gameObject.layer = layer;
		return box.gameObject;
	}

	/// <summary>
	/// A wall that the ball bounces off with a sound, and that can stand between the camera and the ball.
	/// </summary>
	static GameObject Wall(string name, GameObject parent, Vector3 position, Vector3 size) {
		// On the Walls layer, so the camera's ClearSight and HideObjects masks (1 << Walls) find
		// it. The MeshRenderer is what can be hidden or made see-through, and CollisionController
		// receives the ball's OnCollisionEnter.
		GameObject wall = Box(name, parent, position, size, Walls);
		wall.AddComponent<MeshRenderer>();
		wall.AddComponent<CollisionController>();
		return wall;
	}

	/// <summary>
	/// Wires a MenuController with three panels, of which only MainPanel starts active. It adds a
	/// sound button, a list of 20 levels placed 200 units apart with a best-score label each, a
	/// total label and a turning camera.
	/// </summary>
	static void Menu() {
		MenuController menu = Make<MenuController>("Menu", null);
		Controller = menu.gameObject;
		menu._MainPanel = Make("MainPanel", null);
		menu._LevelSelectionPanel = Make("LevelSelectionPanel", null);
		menu._LoadingPanel = Make("LoadingPanel", null);
		// Switched off while Engine.Building is set, so SetActive wakes nothing now, and Load's
		// wake pass skips these panels until something activates them.
		menu._LevelSelectionPanel.SetActive(false);
		menu._LoadingPanel.SetActive(false);
		menu._SoundButton = Make<UIButton>("SoundButton", menu._MainPanel);
		menu._SoundButton.normalSprite = "SoundOnButton";
		menu._LevelsPanel = Make<UICenterOnChild>("Levels", menu._LevelSelectionPanel);
		menu._LevelBestLabels = new UILabel[20];
		for(int i = 0; i < 20; i++) {
			GameObject level = Make((i + 1).ToString(), menu._LevelsPanel.gameObject, i * 200);
			// ?? keeps the first value, so only the level named 1 is stored.
			menu._FirstLevel = menu._FirstLevel ?? level.transform;
			menu._LevelBestLabels[i] = Make<UILabel>("Best" + (i + 1), level);
		}
		menu.totalShots = Make<UILabel>("Total", menu._LevelSelectionPanel);
		MenuCameraController camera = Make<MenuCameraController>("MenuCamera", null, 0, 20, -40);
		camera.gameObject.AddComponent<Camera>();
		camera.transform.rotation = Quaternion.Euler(20, 0, 0);
		camera._RotateSpeed = 10;
	}

	/// <summary>
	/// A course of five holes side by side, each a green from its tee to the cup 50 units ahead, with
	/// a wall behind the tee; holes 3, 4 and 5 hold the moving wall, the chute and the animated piece.
	/// </summary>
	static void Course() {
		CourseController course = Make<CourseController>("Course", null);
		Controller = course.gameObject;
		Controller.AddComponent<AudioSource>();
		// Two music clips, 40 and 50 seconds long, for the course's AudioSource.
		course._AudioClips = new[] { new AudioClip("Music1", 40), new AudioClip("Music2", 50) };
		// A mask with only the Ground layer's bit: 1 << 8 = 256.
		course._GroundLayerMask = 1 << Ground;

		course._GamePanel = Make("GamePanel", null);
		course._GamePowerPanel = Make("GamePowerPanel", course._GamePanel);
		course._GameDirectionPanel = Make("GameDirectionPanel", course._GamePanel);
		course._LeftArrowButton = Make("LeftArrowButton", course._GameDirectionPanel);
		course._RightArrowButton = Make("RightArrowButton", course._GameDirectionPanel);
		course._MenuPanel = Make("MenuPanel", null);
		course._endGamePanel = Make("EndGamePanel", null);
		course._loadingPanel = Make("LoadingPanel", null);
		course._rateMePanel = Make("RateMePanel", null);
		course._loadingPanel.SetActive(false);
		course._rateMePanel.SetActive(false);
		course._InfoLabel = Make<UILabel>("InfoLabel", null);
		course._PowerLabel = Make<UILabel>("PowerLabel", course._GamePowerPanel);
		course._PowerBar = Make<UISlider>("PowerBar", course._GamePowerPanel);
		course._HitBallLabel = Make<UILabel>("HitBallLabel", course._GamePanel);
		course._HitsLabel = Make<UILabel>("HitsLabel", course._GamePanel);
		course._HoleLabel = Make<UILabel>("HoleLabel", course._GamePanel);
		course._MenuLabel = Make<UILabel>("MenuLabel", course._MenuPanel);
		course._endGameLabel = Make<UILabel>("EndGameLabel", course._endGamePanel);
		GameObject[] tutorial = new GameObject[3];
		for(int i = 0; i < 3; i++) {
			tutorial[i] = Make<UILabel>("Tutorial" + (i + 1), course._GamePanel).gameObject;
			tutorial[i].GetComponent<UILabel>().text = "Tutorial step " + (i + 1);
			// The three tutorial labels start hidden, each with a text that names its step.
			tutorial[i].SetActive(false);
		}
		course._TutorialObject0 = tutorial[0];
		course._TutorialObject1 = tutorial[1];
		course._TutorialObject2 = tutorial[2];

		course._Holes = new HoleController[5];
		for(int i = 0; i < 5; i++) {
			// The holes stand 100 units apart on x, and every child position below is relative to
			// its hole.
			HoleController hole = course._Holes[i] = Make<HoleController>("Hole" + (i + 1), null, i * 100);
			GameObject g = hole.gameObject;
			// The centre is at z 26 and the depth is 68, so the ground runs from z -8 to 60 and
			// covers the back wall at -6, the tee at 0 and the cup at 50.
			Box("Ground", g, new Vector3(0, -0.5f, 26), new Vector3(20, 1, 68), Ground);
			Wall("BackWall", g, new Vector3(0, 1, -6), new Vector3(20, 2, 1));
			hole._Start = Make("Start", g, 0, 0.5f, 0).transform;
			hole._End = Box("Cup", g, new Vector3(0, 0.5f, 50), new Vector3(1.5f, 2, 1.5f)).transform;
			// A trigger, so when the ball's sphere overlaps the cup, GoalController gets
			// OnTriggerEnter and the ball does not bounce off.
			hole._End.GetComponent<BoxCollider>().isTrigger = true;
			hole._End.gameObject.AddComponent<GoalController>();
			hole._StartCubes = new[] { Box("StartCube", g, new Vector3(-3, 0.5f, 0), new Vector3(1, 1, 1)), Box("StartCube", g, new Vector3(3, 0.5f, 0), new Vector3(1, 1, 1)) };
			// Index 2 is hole 3, whose wall starts at x 6 and has its end position at x -6, across
			// the 20-unit-wide green.
			if(i == 2) {
				MovingWallController moving = Wall("MovingWall", g, new Vector3(6, 1, 25), new Vector3(3, 2, 1)).AddComponent<MovingWallController>();
				moving._EndPosition = new Vector3(-6, 1, 25);
				moving._Speed = 0.05f;
			}
			if(i == 3) {
				// Hole 4's chute is a trigger at z 20, with its exit point at z 42.
				ChuteController chute = Box("Chute", g, new Vector3(0, 0.5f, 20), new Vector3(4, 2, 2)).AddComponent<ChuteController>();
				chute.GetComponent<BoxCollider>().isTrigger = true;
				chute._ExitTransform = Make("ChuteExit", g, 0, 0.5f, 42).transform;
			}
			if(i == 4) {
				Animation windmill = Make<Animation>("Windmill", g, 6, 1, 30);
				windmill.States.Add(new AnimationState { name = "Turn" });
				windmill.gameObject.AddComponent<AnimationSpeedController>()._AnimationSpeed = 2;
			}
			// Only Hole1 stays active. Load wakes only active objects, so the other holes get
			// Awake when they are first activated.
			g.SetActive(i == 0);
		}

		// The ball starts at hole 1's tee. Drag 1 takes about 2% off its speed each 0.02-second
		// step, and the SphereCollider lets Physics.Step move and collide it.
		Rigidbody ball = Make<Rigidbody>("Ball", null, 0, 0.5f, 0);
		ball.drag = 1;
		ball.gameObject.AddComponent<SphereCollider>();
		ball.gameObject.AddComponent<AudioSource>();
		ball.gameObject.AddComponent<BallController>();

		// The camera and the arrow are children of this rig, so they are placed relative to it and
		// move with it.
		BallAttachmentController rig = Make<BallAttachmentController>("BallRig", null, 0, 0.5f, 0);
		rig.gameObject.AddComponent<AudioSource>();
		rig._BallTransform = ball.transform;
		rig._BallRigidBody = ball;
		rig._BallHit = new AudioClip("BallHit", 0.2f);
		rig._BallInGoal = new AudioClip("BallInGoal", 1);
		rig._Ah = new AudioClip("Ah", 1);
		rig._Applause = new AudioClip("Applause", 2);
		rig._Shots = new AudioClip("Shots", 1);
		rig._ballGoal = new AudioClip("BallGoal", 1);
		// The camera sits 10 units behind the rig and 2.5 above it.
		Camera camera = Make<Camera>("Camera", rig.gameObject, 0, 2.5f, -10);
		camera.gameObject.AddComponent<ClearSight>()._Walls = 1 << Walls;
		HideObjects hide = camera.gameObject.AddComponent<HideObjects>();
		hide.WatchTarget = ball.transform;
		hide.OccluderMask = 1 << Walls;
		course._Arrow = Make<ArrowController>("Arrow", rig.gameObject, 0, 1, 3).gameObject;
	}
}
