/*
 * Drives one traffic car. OnEnable resets it and starts a coroutine that raycasts 20 units ahead
 * every 0.1 s. Unless the game is paused, Update disables the car once it is a segment behind the
 * camera, brakes toward targetSpeed, tweens any lane change, spins the wheels and keeps the brake
 * lights lit after a crash. A car ahead triggers either a leftward lane change with a blinking
 * signal or slowing to 90% of the leader's speed. Every collision marks the car crashed, with drag
 * 5 and hazard lights.
 */
using UnityEngine;
using System.Collections;

public class TrafficCar : MonoBehaviour {

	[HideInInspector]
	public float speed;
	Rigidbody rigidBody;

	bool crashed;

	[HideInInspector]
	public Game game;

	public float groundOffset;

	public Transform[] wheels;

	public GameObject brakeLights;
	public GameObject blinkerLeft;
	public GameObject blinkerRight;

	[HideInInspector]
	public int direction;

	bool moveToLane;

	float movementTreshold = 0.1f;

	public int lane;

	float lifeTime;

	bool checkFront = true;
	bool checkBack = true;
	bool checkLeft = true;
	bool checkRight = true;

	bool leftSignals;
	bool rightSignals;
	bool hazardSignals;

	bool paused;
	Vector3 storedVelocity;

	Material bodyMaterial;

	void Awake()
	{
		rigidBody = GetComponent<Rigidbody>();

		// Copying the material gives this car its own instance, so per-car changes leave the
		// shared material alone.
		bodyMaterial = new Material(GetComponent<MeshRenderer>().material);
		GetComponent<MeshRenderer>().material = bodyMaterial;
	}

	void OnEnable()
	{
		leftSignals = false;
		rightSignals = false;
		hazardSignals = false;

		lifeTime = 0f;
		// targetSpeed starts equal to the velocity SetDirection gives (speed × 1.66), so a new car
		// does not brake until traffic lowers it.
		speed = Random.Range(15f, 20f);
		targetSpeed = speed * 1.66f;
		rigidBody.velocity = Vector3.zero;
		rigidBody.angularVelocity = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.position = new Vector3(transform.position.x, groundOffset, transform.position.z);
		crashed = false;
		rigidBody.drag = 0f;
		ResetLights();

		StartCoroutine(CheckTraffic());

		paused = false;
		rigidBody.WakeUp();
	}

	void OnDisable()
	{
		StopCoroutine(CheckTraffic());
	}

	void OnCollisionEnter(Collision collision)
	{
		// A collision in the first 0.5 s disables both this car and whatever it hit.
		if (lifeTime < 0.5f)
		{
			collision.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}

		// StartCoroutine fails on an inactive object, so hazard lights start only if the car
		// survived the check above.
		if (gameObject.activeInHierarchy) {
			StartCoroutine (HazardLights());
		}
		crashed = true;
		rigidBody.drag = 5f;
	}

	void Update()
	{
		// Velocity is stored once when pausing and restored on resume.
		if (GameController.i.gamePaused)
		{
			if (!paused)
			{
				PauseRB();
			}

			return;
		} else if (paused)
		{
			WakeUpRB();
		}

		lifeTime += Time.deltaTime;

		if (transform.position.z < game.cameraTransform.position.z - game.segmentLength)
		{
			gameObject.SetActive(false);
		}

		UpdateSpeed();
		UpdateLanePos();
		RotateWheels();
		UpdateLights();
	}

	void PauseRB()
	{
		paused = true;
		storedVelocity = rigidBody.velocity;
		rigidBody.Sleep();
	}

	void WakeUpRB()
	{
		paused = false;
		rigidBody.WakeUp();
		rigidBody.velocity = storedVelocity;
	}

	float originPosition;
	float targetPosition;
	float moveTime;

	void UpdateLanePos()
	{
		if (crashed) return;

		if (moveToLane)
		{
			// The exact comparison works because SmoothStep clamps at t = 1, which is reached
			// after 3 s and lands x on targetPosition.
			if (transform.position.x != targetPosition)
			{
				moveTime += Time.deltaTime;
				transform.position = new Vector3(Mathf.SmoothStep(originPosition, targetPosition, moveTime / 3f), transform.position.y, transform.position.z);
			} else
			{
				moveToLane = false;
				moveTime = 0f;
				StopLeftSignals();
				StopRightSignals();
			}
		}
	}

	TrafficCar frontTraffic;

	float targetSpeed;
	int targetLane;

	void UpdateSpeed()
	{
		if (crashed) return;

		// Slows by 5 units/s² with the brake lights on. At or below targetSpeed, front checks
		// resume.
		if (targetSpeed < rigidBody.velocity.z)
		{
			rigidBody.velocity = new Vector3(rigidBody.velocity.x, rigidBody.velocity.y, rigidBody.velocity.z - Time.smoothDeltaTime * 5f);
			brakeLights.SetActive(true);
		} else
		{
			if (!checkFront)
				checkFront = true;

			brakeLights.SetActive(false);
		}
	}

	public void SetDirection(int dir)
	{
		// Game mode 2 sends lanes 0 and 1 backward. Example: speed 15 gives a velocity of 24.9
		// along z.
		if (GameController.i.gameMode == 2)
			direction = (dir == 0 || dir == 1) ? -1 : 1;
		else
			direction = 1;
		lane = dir;
		rigidBody.velocity = (direction == 1 ? Vector3.forward : Vector3.back) * speed * 1.66f;
	}

	void RotateWheels()
	{
		for(int i = 0; i < wheels.Length; i++)
		{
			wheels[i].Rotate(Vector3.right * Time.deltaTime * (rigidBody.velocity.z * 80f));
		}
	}

	void UpdateLights()
	{
		if (crashed && speed > movementTreshold && !brakeLights.activeInHierarchy)
			brakeLights.SetActive(true);
	}

	/// <summary>
	/// Blinks both lights every 0.5 s until the object is disabled. The flag stops a second
	/// collision from starting another loop, and clearing the turn flags ends their loops.
	/// </summary>
	IEnumerator HazardLights()
	{
		if (!hazardSignals)
		{
			hazardSignals = true;
			StopLeftSignals();
			StopRightSignals();

			bool lights = true;

			while (true)
			{
				blinkerLeft.SetActive(lights);
				blinkerRight.SetActive(lights);

				yield return new WaitForSeconds(0.5f);

				lights = !lights;
			}
		}
	}

	void StopLeftSignals()
	{
		leftSignals = false;
	}

	IEnumerator LeftSignals()
	{
		if (!leftSignals)
		{
			leftSignals = true;
			bool lights = true;

			while (leftSignals)
			{
				blinkerLeft.SetActive(lights);

				yield return new WaitForSeconds(0.5f);

				lights = !lights;
			}

			blinkerLeft.SetActive(false);
		}
	}

	void StopRightSignals()
	{
		rightSignals = false;
	}

	IEnumerator RightSignals()
	{
		if (!rightSignals)
		{
			rightSignals = true;
			bool lights = true;

			while (rightSignals)
			{
				blinkerRight.SetActive(lights);

				yield return new WaitForSeconds(0.5f);

				lights = !lights;
			}

			blinkerRight.SetActive(false);
		}
	}

	IEnumerator CheckTraffic()
	{
		checkFront = true;
		checkBack = true;
		checkLeft = true;
		checkRight = true;

		while (true)
		{
			Vector3 fwd = transform.TransformDirection(Vector3.forward);

			RaycastHit hit;

			if (checkFront && Physics.Raycast(transform.position, fwd, out hit, 20f) && hit.transform.gameObject.GetComponent<TrafficCar>())
			{
				// A lane change moves the car 3 units toward negative x and lowers lane by one.
				// Otherwise, front checks pause until the car has slowed to the new target.
				if (!isCarOnleft() && CanChangeLane())
				{
					originPosition = transform.position.x;
					targetPosition = originPosition - 3f;

					moveToLane = true;
					moveTime = 0f;
					lane -= 1;

					StartCoroutine(LeftSignals());
				} else
				{
					frontTraffic = hit.transform.gameObject.GetComponent<TrafficCar>();
					checkFront = false;
					// Example: a leader moving at 20 along z gives a targetSpeed of 18.
					targetSpeed = hit.transform.gameObject.GetComponent<Rigidbody>().velocity.z * 0.9f;
				}
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	bool CanChangeLane()
	{
		// Only a car in lane 3, in game mode 2 or 3, may change lanes.
		if ((GameController.i.gameMode == 2 || GameController.i.gameMode == 3) && lane == 3)
		{
			return true;
		}

		return false;
	}

	bool isCarOnleft()
	{
		// Probes the left front and left rear diagonally out to 6 units and straight left out to 3
		// units. A hit on anything counts.
		Vector3 fwd = transform.TransformDirection(Vector3.left + (Vector3.forward * 2f));
		Vector3 back = transform.TransformDirection(Vector3.left + (Vector3.back * 2f));
		Vector3 left = transform.TransformDirection(Vector3.left);

		RaycastHit hit;

		if (Physics.Raycast(transform.position, fwd, out hit, 6f) || Physics.Raycast(transform.position, back, out hit, 6f)
			|| Physics.Raycast(transform.position, left, out hit, 3f))
			return true;
		
		return false;
	}

	void ResetLights()
	{
		brakeLights.SetActive(false);
		blinkerLeft.SetActive(false);
		blinkerRight.SetActive(false);
	}
}
