/*
 * First-person rigidbody controller. Update turns mouse movement into pitch and yaw for the camera
 * and for movedir. FixedUpdate eases the fader colour toward its targets, then takes one of two
 * paths. While controlling, keys push the body as an upright character that can crouch. Otherwise
 * the body is left free to tumble under physics. The touchworld flag is set by OnCollisionStay and
 * cleared at the end of each FixedUpdate.
 */
using UnityEngine;

[System.Serializable]
public class PlayerController : MonoBehaviour {
	
	public bool controlling = true;
	
	public float runspeed = 2.5f;
	public float walkspeed = 1f;
	/// <summary>
	/// Chosen each controlled tick from runspeed, walkspeed or crouchspeed; it scales every
	/// movement force.
	/// </summary>
	private float speedmultiplier = 1f;

	public float fadeSpeed = 0.1f;	
	public float fadeRed;
	public float fadeGreen;
	public float fadeBlue;
	public float fadeAlpha;
	public float fadeTargetRed;
	public float fadeTargetGreen;
	public float fadeTargetBlue;
	public float fadeTargetAlpha;
	
	public float sensitivityX = 10F;
	public float sensitivityY = 10F;
	
	/// <summary>
	/// Holds whether the previous FixedUpdate was controlled, so the work done on switching modes
	/// runs once per switch.
	/// </summary>
	private bool WAScontrolling = true;
	
	public float crouchspeed = 0.5f;
	
	public GameObject cameraObject;
	
	public float minimumY = -90F;		
	public float maximumY = 90F;

	
	private float rotationX = 0F;
	private float rotationY = 0F;

	private CapsuleCollider coll;
	
	public GameObject crouchcam;
	private bool crouching;
	/// <summary>
	/// These drive the collider height and the crouch camera's local y each tick, starting at
	/// standing values 1.75 and 0.
	/// </summary>
	private float crouchH = 1.75f;
	private float crouchY = 0;

	private bool falling;
	private float fallingtime;

	private RaycastHit hit;
	
	public GameObject movedir;
	
	public GameObject Groundchecker;

	public GameObject armcollision;
	
	public GameObject fader;
	
	public bool devtestFallonMouse_2 = false;

	/// <summary>
	/// Set during physics contact with a World-tagged object and cleared after each FixedUpdate, so
	/// it shows contact since the previous tick.
	/// </summary>
	private bool touchworld = true;

	void Start () {
			
		coll = (CapsuleCollider) GetComponent(typeof(CapsuleCollider));
	}

	void OnCollisionStay(Collision c){
	
		if (c.gameObject.tag == "World")
			touchworld = true;
	
	}
	
	void Update ()
	{
		// Read the mouse input axis
		if(controlling){
			rotationX += Input.GetAxis("Mouse X") * sensitivityX;
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
		}else{
			// When not controlling, looking still works at a quarter of the sensitivity.
			rotationX += Input.GetAxis("Mouse X") * sensitivityX * 0.25f;
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY * 0.25f;			
		}
		

		// Only pitch is clamped; yaw keeps accumulating without limit.
		rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);


		cameraObject.transform.localEulerAngles = new Vector3(rotationY * -1, 0, 0);
		cameraObject.transform.localEulerAngles = new Vector3(cameraObject.transform.localEulerAngles.x, rotationX, cameraObject.transform.localEulerAngles.z);
		
		movedir.transform.localEulerAngles = new Vector3(rotationY * -1, 0, 0);
		movedir.transform.localEulerAngles = new Vector3(movedir.transform.localEulerAngles.x, rotationX, movedir.transform.localEulerAngles.z);
	
		// movedir drops pitch and roll and keeps only yaw, so its forward stays horizontal.
		movedir.transform.localEulerAngles = new Vector3(0, movedir.transform.localEulerAngles.y, movedir.transform.localEulerAngles.z);
		movedir.transform.localEulerAngles = new Vector3(movedir.transform.localEulerAngles.x, movedir.transform.localEulerAngles.y, 0);


			if(devtestFallonMouse_2){
				if(Input.GetMouseButtonDown(1)){
					if(controlling)
						controlling = false;
					else
						controlling = true;
				}
			}

	}
	
	void FixedUpdate(){
		
		/// FADER
		
		float redDist = fadeTargetRed - fadeRed;
		float greenDist = fadeTargetGreen - fadeGreen;
		float blueDist = fadeTargetBlue - fadeBlue;
		float alphaDist = fadeTargetAlpha - fadeAlpha;
		
		if(fadeRed < fadeTargetRed)
			fadeRed += fadeSpeed * redDist;	
		else if(fadeRed > fadeTargetRed)
			fadeRed -= fadeSpeed * -redDist;		

		// Each channel is clamped to the 0–1 colour range.
		if(fadeRed < 0)
			fadeRed = 0;
		else if(fadeRed > 1)
			fadeRed = 1;

		if(fadeGreen < fadeTargetGreen)
			fadeGreen += fadeSpeed * greenDist;	
		else if(fadeGreen > fadeTargetGreen)
			fadeGreen -= fadeSpeed * -greenDist;		

		if(fadeGreen < 0)
			fadeGreen = 0;
		else if(fadeGreen > 1)
			fadeGreen = 1;

		if(fadeBlue < fadeTargetBlue)
			fadeBlue += fadeSpeed * blueDist;	
		else if(fadeBlue > fadeTargetBlue)
			fadeBlue -= fadeSpeed * -blueDist;		

		if(fadeBlue < 0)
			fadeBlue = 0;
		else if(fadeBlue > 1)
			fadeBlue = 1;

		if(fadeAlpha < fadeTargetAlpha)
			fadeAlpha += fadeSpeed * alphaDist;	
		else if(fadeAlpha > fadeTargetAlpha)
			fadeAlpha -= fadeSpeed * -alphaDist;		

		if(fadeAlpha < 0)
			fadeAlpha = 0;
		else if(fadeAlpha > 1)
			fadeAlpha = 1;
		
		fader.renderer.material.color = new Color(fadeRed, fader.renderer.material.color.g, fader.renderer.material.color.b, fader.renderer.material.color.a);
		fader.renderer.material.color = new Color(fader.renderer.material.color.r, fadeGreen, fader.renderer.material.color.b, fader.renderer.material.color.a);
		fader.renderer.material.color = new Color(fader.renderer.material.color.r, fader.renderer.material.color.g, fadeBlue, fader.renderer.material.color.a);
		fader.renderer.material.color = new Color(fader.renderer.material.color.r, fader.renderer.material.color.g, fader.renderer.material.color.b, fadeAlpha);

		
		
		
		
		
		
		
		
		
		
		
		
		
	/// CONTROL SETTER
	
		if(controlling){
		
			// On the first controlled tick after free mode, the x, y and z quaternion components
			// are cleared, leaving only w.
			if(!WAScontrolling){
				transform.rotation = new Quaternion(0, transform.rotation.y, transform.rotation.z, transform.rotation.w);
				transform.rotation = new Quaternion(transform.rotation.x, 0, transform.rotation.z, transform.rotation.w);
				transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y, 0, transform.rotation.w);
				WAScontrolling = true;
			}
		
			// Freezing rotation stops movement forces from tipping the body over.
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

			// A 0.2-radius overlap at Groundchecker counts as grounded, which turns gravity off.
			// While airborne, fallingtime grows by 2 per second and adds extra downward force:
			// after 0.5 s it is 1, giving 50 down on top of gravity.
			if(Physics.CheckSphere(Groundchecker.transform.position, 0.2f)){
					
					falling = false;
					fallingtime = 0;
					rigidbody.useGravity = false;				
					
			}else{
			

					falling = true;
					fallingtime += 2 * Time.deltaTime;
										rigidbody.AddForce(0,-50 * fallingtime,0);
					rigidbody.useGravity = true;

			}
			
		// Crouching overrides running.
		if(Input.GetKey("left shift") && !crouching){
			speedmultiplier = runspeed;
		}else if(!crouching){
			speedmultiplier = walkspeed;
		}else{
			speedmultiplier = crouchspeed;	
		}
		
		// With a strafe key held, forward force drops from 50 to 30. The combined push then has
		// magnitude about 58 (30 forward plus 50 sideways) rather than about 71.
		if(Input.GetKey ("w")){
			if(!Input.GetKey ("a") && !Input.GetKey ("d")){
				rigidbody.AddForce(movedir.transform.forward * 50 * speedmultiplier);
			}else{
				rigidbody.AddForce(movedir.transform.forward * 30 * speedmultiplier);
			}

			
		}
		
		if(Input.GetKey ("s")){
			rigidbody.AddForce(movedir.transform.forward * -50 * speedmultiplier);
		}
		
		if(Input.GetKey ("a")){
			rigidbody.AddForce(movedir.transform.right * -50 * speedmultiplier);
		}
		
		if(Input.GetKey ("d")){
			rigidbody.AddForce(movedir.transform.right * 50 * speedmultiplier);
		}
		
		// Space adds 80 upward every tick it is held, with no ground check.
		if(Input.GetKey ("space")){
			rigidbody.AddForce(0,80,0);
		}
		
		
		if(Input.GetKey ("left ctrl")){
			
			// The values shrink by 4 per second until the height reaches 0.8 and the camera
			// reaches -0.5. The check comes before the step, so each can pass its limit by one
			// step.
			if(coll.height > 0.8f)
			crouchH -= 4 * Time.deltaTime;
			if(crouchcam.transform.localPosition.y > -0.5f)
			crouchY -= 4 * Time.deltaTime;
			
			crouching = true;
			
		}else{

			crouching = false;
			
			// Anything within 1 unit overhead keeps the player low and pushes down instead of
			// standing. With a clear ray, height and camera return toward 1.75 and 0.
			if(Physics.Raycast(transform.position, Vector3.up, out hit, 1)){
			rigidbody.AddForce(0,-50 * speedmultiplier,0);				
			}else{
				if(coll.height < 1.75f)		
				crouchH += 4 * Time.deltaTime;	
				if(crouchcam.transform.localPosition.y < 0)
				crouchY += 4 * Time.deltaTime;				
			}
			
			
		}
		
		// High drag makes the body stop soon after the keys are released.
		rigidbody.angularDrag = 10;
		rigidbody.drag = 10;
		
		armcollision.transform.localScale = new Vector3(0.2f, armcollision.transform.localScale.y, armcollision.transform.localScale.z);
		
		}else{
		
			
			// On the first uncontrolled tick, the arm collider is turned to the look yaw, with
			// pitch and roll cleared.
			if(WAScontrolling){
				armcollision.transform.localEulerAngles = new Vector3(rotationY * -1, 0, 0);
				armcollision.transform.localEulerAngles = new Vector3(armcollision.transform.localEulerAngles.x, rotationX, armcollision.transform.localEulerAngles.z);
			
				armcollision.transform.localEulerAngles = new Vector3(0, armcollision.transform.localEulerAngles.y, armcollision.transform.localEulerAngles.z);
				armcollision.transform.localEulerAngles = new Vector3(armcollision.transform.localEulerAngles.x, armcollision.transform.localEulerAngles.y, 0);
			}
			rigidbody.useGravity = true;
			

			
			WAScontrolling = false;
			armcollision.transform.localScale = new Vector3(1.2f, armcollision.transform.localScale.y, armcollision.transform.localScale.z);
			
			rigidbody.angularDrag = 0;
			rigidbody.drag = 0.2f;
			
			// With no constraints and low drag, the body tumbles freely.
			rigidbody.constraints = RigidbodyConstraints.None;
			
			if(touchworld){
					
					falling = false;
					fallingtime = 0;
					rigidbody.AddForce(0,-5 * fallingtime,0);				
					
			}else{
			

					falling = true;
					fallingtime += 2 * Time.deltaTime;
					// Here the extra downward force grows at -10 per unit of fallingtime, gentler
					// than the controlled -50.
					rigidbody.AddForce(0,-10 * fallingtime,0);


			}
			
	
			
		}	
			
			
		// Crouch values are applied in both modes, so a crouch in progress holds while
		// uncontrolled.
		crouchcam.transform.localPosition = new Vector3(crouchcam.transform.localPosition.x, crouchY, crouchcam.transform.localPosition.z);
		coll.height = crouchH;
		
		touchworld = false;

		
	}
}
