/*
 * Each test builds the scene with Example.Build, sometimes with field arguments, feeds input lines
 * through Example.Frame as the host does, then checks transforms, collider heights, the fader
 * colour, a private field and the chaser's state; building first keeps one test's scene from
 * reaching the next.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's scene and input are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {

	/// <summary>
	/// Looked up on each use, since every Build replaces Example.player and Example.chaser.
	/// </summary>
	static PlayerController controller { get { return (PlayerController)Example.player.GetComponent(typeof(PlayerController)); } }
	static Rigidbody body { get { return controller.rigidbody; } }
	static Follower follower { get { return (Follower)Example.chaser.GetComponent(typeof(Follower)); } }

	/// <summary>
	/// Frame clears input on each call, so a held key is passed again every frame.
	/// </summary>
	static void Frames (int count, string line) {
		for (int i = 0; i < count; i++)
			Example.Frame(line);
	}

	static void Near (float x, float y, float z, Vector3 actual) {
		Assert.Equal(x, actual.x, 3);
		Assert.Equal(y, actual.y, 3);
		Assert.Equal(z, actual.z, 3);
	}

	// How far one frame of that line moves the player from rest, after a frame of before.
	static Vector3 Push (string line, string before = null) {
		// The physics step runs in the same frame, so the result also holds any gravity and ground
		// contact; before lets a state such as a crouch begin first.
		Example.Build();
		if (before != null)
			Example.Frame(before);
		Vector3 start = Example.player.transform.position;
		Example.Frame(line);
		return Example.player.transform.position - start;
	}

	[Fact]
	public void MouseLook () {
		Example.Build();
		Example.Frame("Mouse_X=3 Mouse_Y=2");
		// Each axis unit turns the view 10 degrees: X=3 gives yaw 30 and Y=2 pitch -20, and only
		// the yaw reaches movedir.
		Near(-20, 30, 0, controller.cameraObject.transform.localEulerAngles);
		Near(0, 30, 0, controller.movedir.transform.localEulerAngles);
		Example.Frame("Mouse_Y=20");
		Near(-90, 30, 0, controller.cameraObject.transform.localEulerAngles);

		Example.Build("controlling=false");
		Example.Frame("Mouse_X=4 Mouse_Y=4");
		Near(-10, 10, 0, controller.cameraObject.transform.localEulerAngles);
	}

	[Fact]
	public void Walking () {
		float walk = Push("w").z;
		Assert.True(walk > 0);
		Assert.True(Push("w left_shift").z > walk);
		Assert.InRange(Push("left_ctrl w", "left_ctrl").z, 0.001f, walk - 0.001f);
		Assert.InRange(Push("w d").z, 0.001f, walk - 0.001f);
		Assert.Equal(-walk, Push("s").z, 4);
		Assert.Equal(-walk, Push("a").x, 4);
		Assert.Equal(walk, Push("d").x, 4);
		// At yaw 90, Transform.forward is +x, so w covers the same distance along x.
		Near(walk, 0, 0, Push("Mouse_X=9 w"));
	}

	[Fact]
	public void JumpAndFalling () {
		Example.Build();
		Frames(12, "space");
		Assert.True(Example.player.transform.position.y > 1.3f);
		Assert.True(body.useGravity);
		// Gravity alone, against the drag, would still be far above the ground here.
		Frames(30, "");
		Assert.True(Example.player.transform.position.y < 1.3f);
		Frames(50, "");
		Assert.Equal(0.875f, Example.player.transform.position.y, 2);
		Assert.False(body.useGravity);
	}

	[Fact]
	public void Crouch () {
		Example.Build();
		CapsuleCollider capsule = (CapsuleCollider)Example.player.GetComponent(typeof(CapsuleCollider));
		Frames(14, "left_ctrl");
		Assert.True(capsule.height <= 0.8f);
		Assert.True(controller.crouchcam.transform.localPosition.y <= -0.5f);
		Frames(14, "");
		Assert.True(capsule.height >= 1.75f);
		Assert.True(controller.crouchcam.transform.localPosition.y >= 0);

		// Crouched under the low box, letting go keeps the player down.
		Example.Build();
		Frames(70, "left_ctrl d");
		Frames(10, "");
		// The capsule variable still holds the first Build's player, so the new one is looked up.
		Assert.True(((CapsuleCollider)Example.player.GetComponent(typeof(CapsuleCollider))).height <= 0.8f);
		// A crouched capsule of height at most 0.8 on the ground has its centre at most 0.4.
		Assert.True(Example.player.transform.position.y < 0.5f);
	}

	[Fact]
	public void Tumbling () {
		Example.Build();
		Example.Frame("mouse1");
		Assert.True(controller.controlling);

		Example.Build("devtestFallonMouse_2=true");
		Example.Frame("mouse1 Mouse_X=9");
		Assert.False(controller.controlling);
		Assert.Equal(RigidbodyConstraints.None, body.constraints);
		Assert.True(body.useGravity);
		Assert.Equal(0.2f, body.drag);
		Near(1.2f, 1, 1, controller.armcollision.transform.localScale);
		Near(0, 90, 0, controller.armcollision.transform.localEulerAngles);

		FieldInfo fallingtime = typeof(PlayerController).GetField("fallingtime", BindingFlags.Instance | BindingFlags.NonPublic);
		Frames(5, "");
		Assert.Equal(0f, fallingtime.GetValue(controller));
		// Lifted so the capsule bottom is at 2.125, the player is in the air for the next frames.
		Example.player.transform.position = new Vector3(0, 3, 0);
		Frames(2, "");
		Assert.True((float)fallingtime.GetValue(controller) > 0);

		Example.player.transform.rotation = new Quaternion(0.1f, 0.2f, 0.3f, 0.9f);
		Example.Frame("mouse1");
		Assert.True(controller.controlling);
		// Quaternion defines no Equals, so all four fields are compared: x, y and z cleared, w
		// kept.
		Assert.Equal(new Quaternion(0, 0, 0, 0.9f), Example.player.transform.rotation);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
	}

	[Fact]
	public void ScreenFade () {
		Example.Build("fadeTargetAlpha=1");
		Frames(1, "");
		// These fit closing a tenth of the gap to 1 each frame from 0: 0.1, then 0.1 + 0.09 =
		// 0.19, then 0.19 + 0.081 = 0.271.
		Assert.Equal(0.1f, controller.fader.renderer.material.color.a, 4);
		Frames(1, "");
		Assert.Equal(0.19f, controller.fader.renderer.material.color.a, 4);
		Frames(1, "");
		Assert.Equal(0.271f, controller.fader.renderer.material.color.a, 4);

		Example.Build("fadeRed=1");
		Example.Frame("");
		Assert.Equal(0.9f, controller.fader.renderer.material.color.r, 4);

		Example.Build("fadeRed=0.95", "fadeTargetRed=2");
		Example.Frame("");
		// A tenth of the gap from 0.95 to 2 would give 1.055; red is held at 1.
		Assert.Equal(1f, controller.fader.renderer.material.color.r);
	}

	[Fact]
	public void TriggerStartsTheChaseOnce () {
		Example.Build();
		Frames(40, "w");
		Assert.True(follower.follow);
		Assert.True(follower.audio.isPlaying);

		follower.audio.isPlaying = false;
		follower.follow = false;
		// Leaving the box lets the physics drop the overlap, so re-entering at z 4 sends
		// OnTriggerEnter again; nothing changing shows the trigger acts only once.
		Example.player.transform.position = new Vector3(0, 0.875f, -2);
		Example.Frame("");
		Example.player.transform.position = new Vector3(0, 0.875f, 4);
		Example.Frame("");
		Assert.False(follower.follow);
		Assert.False(follower.audio.isPlaying);
	}

	[Fact]
	public void TriggerIgnoresAllButThePlayer () {
		Example.Build();
		GameObject box = new GameObject();
		box.AddComponent<BoxCollider>();
		box.AddComponent<Rigidbody>().useGravity = false;
		box.transform.position = Example.trigger.transform.position;
		Example.Frame("");
		Assert.False(follower.follow);
		Assert.False(follower.audio.isPlaying);
	}

	[Fact]
	public void Follow () {
		Example.Build("follow=true", "speed=0.05");
		Example.chaser.transform.position = new Vector3(0, 2, 10);
		Example.Frame("");
		// y and z each moved 0.05 toward the player's 0.875 and 0; x was already equal.
		Near(0, 1.95f, 9.95f, Example.chaser.transform.position);
	}
}
