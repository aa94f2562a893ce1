// The engine's part for the scripts in src/: builds the scene that a Unity scene would hold, sets the
// scripts' public fields from the arguments as the inspector does, and runs a frame for each input line.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Example {

	/// <summary>
	/// Rebound by every Build to the new scene's objects; Frame and the tests read them here.
	/// </summary>
	public static GameObject player, chaser, trigger;

	/// <summary>
	/// The constructor adds it to GameObject.scene, so it gets every message Build and Frame send
	/// and joins the physics step.
	/// </summary>
	static GameObject Make (string tag, GameObject parent, Vector3 localPosition, Vector3 localScale) {
		GameObject made = new GameObject();
		made.tag = tag;
		if (parent != null)
			made.transform.parent = parent.transform;
		made.transform.localPosition = localPosition;
		made.transform.localScale = localScale;
		return made;
	}

	public static void Build (params string[] args) {
		// Without this, a second Build, as each test makes, would leave the old objects in the
		// scene.
		GameObject.scene.Clear();
		Vector3 one = new Vector3(1, 1, 1), zero = new Vector3();
		// The centre is half the capsule's 1.75 height up, so its bottom, 0.875 - 0.875 = 0, rests
		// on the ground's top face.
		player = Make("Player", null, new Vector3(0, 0.875f, 0), one);
		player.AddComponent<CapsuleCollider>().height = 1.75f;
		player.AddComponent<Rigidbody>();
		PlayerController controller = player.AddComponent<PlayerController>();
		controller.crouchcam = Make("Untagged", player, zero, one);
		controller.cameraObject = Make("Untagged", controller.crouchcam, new Vector3(0, 0.7f, 0), one);
		controller.movedir = Make("Untagged", player, zero, one);
		// Its world height is 0.875 - 1.1 = -0.225, just under the capsule's bottom.
		controller.Groundchecker = Make("Untagged", player, new Vector3(0, -1.1f, 0), one);
		controller.armcollision = Make("Untagged", player, zero, new Vector3(0.2f, 1, 1));
		controller.fader = Make("Untagged", controller.cameraObject, zero, one);
		controller.fader.AddComponent<Renderer>();

		// Ground: centred at -0.5 with height 1, so its top face is y = 0.
		Make("World", null, new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100)).AddComponent<BoxCollider>();
		// A low box to the right of the start: its underside at 1.3 stops a standing player, not a crouching one.
		Make("World", null, new Vector3(3, 1.8f, 0), new Vector3(2, 1, 2)).AddComponent<BoxCollider>();

		// With no Rigidbody the physics step never moves it; the AudioSource is what
		// follower.audio finds.
		chaser = Make("Untagged", null, new Vector3(0, 0.875f, 20), one);
		chaser.AddComponent<AudioSource>();
		Follower follower = chaser.AddComponent<Follower>();
		follower.target = player;
		follower.speed = 0.05f;

		// Spans z 3 to 5, in the player's path along +z; as a trigger it gets OnTriggerEnter
		// instead of pushing back.
		trigger = Make("Untagged", null, new Vector3(0, 1.5f, 4), new Vector3(2, 2, 2));
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		trigger.AddComponent<FollowerTrigger>().target = chaser;

		// Each argument is name=value, such as speed=0.05: every object whose first MonoBehaviour
		// has a public field of that name gets the value, converted to the field's type in the
		// invariant culture, all before Start runs, as with inspector values.
		foreach (string arg in args) {
			string[] pair = arg.Split('=');
			foreach (GameObject g in GameObject.scene) {
				Component script = g.GetComponent(typeof(MonoBehaviour));
				FieldInfo field = script == null ? null : script.GetType().GetField(pair[0]);
				if (field != null)
					field.SetValue(script, Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
			}
		}
		foreach (GameObject g in GameObject.scene)
			g.SendMessage("Start");
	}

	// One frame: the keys held (`_` for a space), `mouse1` for a right-button press, `Mouse_X=5` for an axis.
	public static string Frame (string line) {
		// Input comes from this line alone: a key held over frames must be on every line, and
		// mouse1 is a press for one frame.
		Input.keys.Clear();
		Input.axes.Clear();
		Input.buttonsDown.Clear();
		foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
			// Underscores become spaces, so left_shift is the key "left shift" and Mouse_X=3 sets
			// axis "Mouse X" to 3.
			string[] pair = word.Replace('_', ' ').Split('=');
			if (pair.Length == 2)
				Input.axes[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
			else if (word == "mouse1")
				Input.buttonsDown.Add(1);
			else
				Input.keys.Add(pair[0]);
		}
		// Update, then FixedUpdate, then one physics step of Time.deltaTime, 0.02 s, so each line
		// is one fixed step.
		foreach (GameObject g in GameObject.scene)
			g.SendMessage("Update");
		foreach (GameObject g in GameObject.scene)
			g.SendMessage("FixedUpdate");
		Physics.Simulate(Time.deltaTime);

		PlayerController controller = (PlayerController)player.GetComponent(typeof(PlayerController));
		Follower follower = (Follower)chaser.GetComponent(typeof(Follower));
		return string.Format(CultureInfo.InvariantCulture,
			"player {0} camera {1} height {2:F3} crouchcam {3:F3} controlling {4} fader {5} chaser {6} follow {7} sound {8}",
			player.transform.position, controller.cameraObject.transform.localEulerAngles,
			((CapsuleCollider)player.GetComponent(typeof(CapsuleCollider))).height, controller.crouchcam.transform.localPosition.y,
			controller.controlling, controller.fader.renderer.material.color, chaser.transform.position, follower.follow, follower.audio.isPlaying);
	}

	static void Main (string[] args) {
		Build(args);
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.WriteLine(Frame(line));
	}
}
