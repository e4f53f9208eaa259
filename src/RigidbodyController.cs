/*
 * Moves a Rigidbody with its own gravity, force accumulation, velocity caps and friction, and
 * tracks which sides touch solid colliders. Start builds four thin dummy colliders along the edges
 * of the BoxCollider and registers collision handlers with the object's SendMessageHelper. Those
 * handlers receive the touching object and the dummy that was hit, and record the contact by side
 * in a CollisionData record. Update counts airborne time, which gates the landing reaction.
 * FixedUpdate adds ramped gravity to a NetForce accumulator, adds the total to velocity, caps and
 * damps it, then clears the accumulator.
 */
using UnityEngine;
using System.Collections.Generic;


public class RigidbodyController : MonoBehaviour 
{
	/// <summary>
	/// Keeps gravity both as a SimpleDirection and as a vector. Forces use the vector, which
	/// Initialize and RecalculateGravityDirection rebuild from the enum, negated when inverted is
	/// set.
	/// </summary>
	[System.Serializable]
	public class Gravity
	{
		/// <summary>
		/// Holds the value of force at Initialize, so GetDefaultForce still returns the start value
		/// after force is changed.
		/// </summary>
		private float _force;
		public bool immuneToChange;
		public bool inverted;
		public bool useGravity = true;
		public SimpleDirection gravityDirection = SimpleDirection.Down;
		public float force = 100f;
		public float accelerationSpeed = 10.0f;
		
		private Vector3 vectorGravityDirection = -Vector3.up;

		public Gravity(){}

		public void Initialize()
		{
			_force = force;
			vectorGravityDirection = Utility.WorldDirectionToVector(gravityDirection);

			if(inverted)
				vectorGravityDirection = -vectorGravityDirection;
		}

		public void RecalculateGravityDirection()
		{
			// When immuneToChange is set, this does nothing and the current vector stays.
			if(!immuneToChange)
			{
				vectorGravityDirection = Utility.WorldDirectionToVector(gravityDirection);

				if(inverted)
					vectorGravityDirection = -vectorGravityDirection;
			}
		}

		/// <summary>
		/// Moves the stored vector toward the enum's direction one step per call and returns true
		/// once it has snapped to it. With smoothing 5 and a 0.02 s frame, each call closes 10% of
		/// the remaining gap.
		/// </summary>
		public bool GravityDirectionRotationUpdate(float smoothing)
		{
			bool ret = false;

			Vector3 desiredDirection = Utility.WorldDirectionToVector(gravityDirection);

			// An inverted body stores the negated vector: it is turned back before the lerp and
			// inverted again after it, so it settles on the inverted target.
			if(inverted)
				vectorGravityDirection = -vectorGravityDirection;

			vectorGravityDirection = Vector3.Lerp(vectorGravityDirection, desiredDirection, Time.deltaTime * smoothing);

			// Snaps once every component is within 0.1 of the target, because lerping by a
			// fraction only approaches the target without reaching it.
			if(Mathf.Abs(vectorGravityDirection.x - desiredDirection.x) < 0.1 && Mathf.Abs (vectorGravityDirection.y - desiredDirection.y) < 0.1 && Mathf.Abs(vectorGravityDirection.z - desiredDirection.z) < 0.1)
			{
				vectorGravityDirection = desiredDirection;
				ret = true;
			}

			if(inverted)
				vectorGravityDirection = -vectorGravityDirection;

			return ret;
		}


		public float GetDefaultForce() { return _force;}

		/// <summary>
		/// Changes only the enum; the vector follows on the next RecalculateGravityDirection or
		/// GravityDirectionRotationUpdate.
		/// </summary>
		public void SetGravityDirectionE(SimpleDirection dir)
		{
			gravityDirection = dir;
		}

		/// <summary>
		/// Sets the vector directly, without applying inverted.
		/// </summary>
		public void SetGravityDirectionV(Vector3 dir)
		{
			vectorGravityDirection = dir;
		}

		public Vector3 GetGravityDirectionV()
		{
			return vectorGravityDirection;
		}

		public SimpleDirection GetGravityDirectionE() { return gravityDirection;}
		public float GetGravityForce() { return force; }
		/// <summary>
		/// Scales the vector by the current force, not the default force.
		/// </summary>
		public Vector3 GetGravity() { return force * vectorGravityDirection; }
	}

	/// <summary>
	/// Sums the forces added during one physics step; FixedUpdate adds the total to velocity and
	/// then resets it.
	/// </summary>
	public class NetForce
	{
		private Vector3 netForce = Vector3.zero;

		public void AddForce(Vector3 force) { netForce += force;}
		public void ResetNetForce() { netForce = Vector3.zero;}

		public Vector3 GetNetForce() { return netForce; }

		public NetForce(){}
	}

	public Gravity gravityController = new Gravity();
	public float maxVerticalVelocity = 5.0f;
	public float maxHorizontalVelocity = 5.0f;


	private NetForce netforce = new NetForce();

	public NetForce NetforceController
	{
		get
		{ return netforce; }

		set 
		{ netforce = value; }
	}

	public float friction = 0.9f;
	
	/// <summary>
	/// Gravity magnitude built up while airborne. It ramps toward gravityController.force and drops
	/// to zero when grounded or on landing.
	/// </summary>
	private float appliedGravityForce;

					/* MAIN COLLISION DATA STRUCTURE */

	private CollisionData m_rigidbodyCollisionData = new CollisionData();

	public CollisionData RigidbodyCollisionData 
	{
		get 
		{ return m_rigidbodyCollisionData; }

		set
		{ m_rigidbodyCollisionData = value; }
	}

	private CollisionData m_collisionData;

	/// <summary>
	/// The record read for grounding and gravity; it defaults to the own record in Start but can
	/// point elsewhere, in which case leaving the ground no longer re-enables gravity.
	/// </summary>
	public CollisionData CollisionDataReference
	{
		get
		{ return m_collisionData; }

		set
		{ m_collisionData = value; }
	}

	/// <summary>
	/// Seconds with no ground contact on the referenced record, counted in Update; zero while
	/// grounded.
	/// </summary>
	private float fallTimer;

	/// <summary>
	/// The landing reaction in CollisionMessageStay only fires after a fall longer than this.
	/// </summary>
	public float minimumFallTime = 0.5f;

	/// <summary>
	/// Objects currently touching the bottom dummy. While any remain, fallTimer stays at zero and
	/// no landing fires, even if another object's exit cleared Ground.
	/// </summary>
	private List<GameObject> groundColliders = new List<GameObject>();

	/// <summary>
	/// Body axes derived from gravity; the collision handlers compare each dummy's offset with them
	/// to decide which side was touched.
	/// </summary>
	private Vector3 upDirection = Vector3.zero;
	private Vector3 rightDirection = Vector3.zero;
	private Vector3 worldUp = Vector3.zero;
	private Vector3 worldRight = Vector3.zero;

	private List<GameObject> dummyColliders = new List<GameObject>();

	/// <summary>
	/// Shared by all instances and fetched by the first Start that finds it null.
	/// </summary>
	private static WorldManager worldManager;

	private static GameManager gameManager;

	public void Start()
	{
		if(worldManager == null)
			worldManager = WorldManager.Instance;
		
		if(gameManager == null)
			gameManager = GameManager.Instance;
		
		// Must run before upDirection is read below, because it builds the gravity vector.
		gravityController.Initialize();

		SetupDummyCollision();

		// A record assigned through CollisionDataReference before Start is kept; otherwise the
		// body reads its own record.
		if(m_collisionData == null)
			m_collisionData = m_rigidbodyCollisionData;

		upDirection = -gravityController.GetGravityDirectionV();
		// With gravity pointing down, up is (0,1,0) and Cross(up, forward) gives (1,0,0).
		rightDirection = Vector3.Cross(upDirection, Vector3.forward);

		worldUp = worldManager.GetWorldUp();
		worldRight = worldManager.GetWorldRight();

		SendMessageHelper smh = SendMessageHelper.GetSendMessageHelper(gameObject);

		// Handlers are stored under their method names, which are the keys callers pass to
		// CallComplexFunction and CallSimpleFunction.
		smh.RegisterComplexFunction(this.CollisionMessageStay);
		smh.RegisterComplexFunction (this.CollisionMessageExit);
		smh.RegisterSimpleFunction (this.Unground);
	}

	/// <summary>
	/// Places four thin boxes at the centres of the top, right, bottom and left faces of the
	/// BoxCollider. Each is 60% of that face's length, 0.075 thick and full depth in z. For size
	/// (1,2,1) at unit scale, the top box sits at position + up*1 with size (0.6, 0.075, 1).
	/// Without a BoxCollider nothing is created, and no contact message passes the receiver check.
	/// </summary>
	private void SetupDummyCollision()
	{
		BoxCollider bc = GetComponent<BoxCollider>();
		
		if(bc != null)
		{
			Vector3 s = bc.size;
			Vector3 l = transform.lossyScale;
			Vector3 p = transform.position;
			
			GameObject coll = null;
			
			float scaleFactor = 0.6f;
			float thickFactor = 0.075f;
			
			coll = Utility.CreateDummyCollider("RigidbodyController_DummyCollider1",gameObject, transform, new Vector3(s.x * scaleFactor, thickFactor, s.z), true);
			coll.transform.position = p + transform.up * (s.y * l.y) * 0.5f;
			
			dummyColliders.Add(coll);
			
			coll = Utility.CreateDummyCollider("RigidbodyController_DummyCollider2",gameObject, transform, new Vector3(thickFactor, s.y * scaleFactor, s.z), true);
			coll.transform.position = p + transform.right * (s.x * l.x) * 0.5f;
			
			dummyColliders.Add(coll);
			
			coll = Utility.CreateDummyCollider("RigidbodyController_DummyCollider3",gameObject, transform, new Vector3(s.x * scaleFactor, thickFactor, s.z), true);
			coll.transform.position = p - transform.up * (s.y * l.y) * 0.5f;
			
			dummyColliders.Add(coll);
			
			coll = Utility.CreateDummyCollider("RigidbodyController_DummyCollider4",gameObject, transform, new Vector3(thickFactor, s.y * scaleFactor, s.z), true);
			coll.transform.position = p - transform.right * (s.x * l.x) * 0.5f;
			
			dummyColliders.Add(coll);
		}
	}

	/// <summary>
	/// Expects messages[0] to be the touching object and messages[1] the dummy that received the
	/// contact; it sets the matching side's flag and stores the object.
	/// </summary>
	public void CollisionMessageStay(object[] messages)
	{
		// Unity's overloaded equality treats a destroyed component as null, so a handler still
		// registered after destruction returns here.
		if(this == null) return;

		GameObject other = (GameObject)messages[0];
		GameObject receiver = (GameObject)messages[1];

		// A player that is not alive does not count as a contact.
		if(other.tag == "Player" && !other.GetComponent<PlayerController>().IsAlive())
			return;

		if(!dummyColliders.Contains(receiver) || other.collider.isTrigger)
			return;

		// The dummy's offset from the centre lies along one body axis, and the dot products below
		// identify which one.
		Vector3 dir = receiver.transform.position - transform.position;
		dir.Normalize();

		if(Vector3.Dot(dir, upDirection) == 1)
		{
			m_rigidbodyCollisionData.Ceiling = other;
			m_rigidbodyCollisionData.Top = true;
		}
		else if(Vector3.Dot(dir, rightDirection) == 1)
		{
			m_rigidbodyCollisionData.RightSide = other;
			m_rigidbodyCollisionData.Right = true;
		}
		else if(Vector3.Dot(dir, -upDirection) == 1)
		{
			// The landing reaction needs the body to have been fully ungrounded and airborne for
			// longer than minimumFallTime. It then clears gravity build-up, pending forces and,
			// for a non-kinematic body, velocity.
			if(!m_rigidbodyCollisionData.Bottom && m_rigidbodyCollisionData.Ground == null && groundColliders.Count <= 0 && fallTimer > minimumFallTime)
			{
				WipeAppliedGravityForce();

				// Delivered to single-argument handlers named OnObjectLand on this object and its
				// children.
				SendMessageHelper.BroadcastMessage(gameObject, "OnObjectLand",other,false);

				netforce.ResetNetForce();

				if(!rigidbody.isKinematic)
					rigidbody.velocity = Vector3.zero;
			}

			m_rigidbodyCollisionData.Bottom = true;
			m_rigidbodyCollisionData.Ground = other;

			if(!groundColliders.Contains(other))
				groundColliders.Add(other);
		}
		else if(Vector3.Dot(dir, -rightDirection) == 1)
		{
			m_rigidbodyCollisionData.LeftSide = other;
			m_rigidbodyCollisionData.Left = true;
		}
	}

	/// <summary>
	/// Mirrors CollisionMessageStay, clearing the side the dummy reports leaving.
	/// </summary>
	public void CollisionMessageExit(object[] messages)
	{
		if(this == null) return;

		GameObject other = (GameObject)messages[0];
		GameObject receiver = (GameObject)messages[1];

		if(!dummyColliders.Contains(receiver) || other.collider.isTrigger)
			return;

		Vector3 dir = receiver.transform.position - transform.position;
		dir.Normalize();

		if(Vector3.Dot(dir, upDirection) == 1)
		{
			m_rigidbodyCollisionData.Ceiling = null;
			m_rigidbodyCollisionData.Top = false;
		}
		else if(Vector3.Dot(dir, rightDirection) == 1)
		{
			m_rigidbodyCollisionData.RightSide = null;
			m_rigidbodyCollisionData.Right = false;
		}
		else if(Vector3.Dot(dir, -upDirection) == 1)
		{
			m_rigidbodyCollisionData.Bottom = false;
			m_rigidbodyCollisionData.Ground = null;

			// Gravity is switched back on here only when the body reads its own record.
			if(m_collisionData == m_rigidbodyCollisionData)
				gravityController.useGravity = true;

			groundColliders.Remove(other);
		}
		else if(Vector3.Dot(dir, -rightDirection) == 1)
		{
			m_rigidbodyCollisionData.LeftSide = null;
			m_rigidbodyCollisionData.Left = false;
		}
	}

	public void Update()
	{
		if(m_collisionData.Ground == null && !m_collisionData.Bottom && groundColliders.Count <= 0)
		{
			fallTimer += Time.deltaTime;
		}
		else
			fallTimer = 0;

	}

	public void WipeAppliedGravityForce()
	{
		appliedGravityForce = 0;
	}

	/*
	 * Updates in physics time
	 * Mainly performs velocity related calculations and it's effect on position
	 * */
	public void FixedUpdate()
	{
		// Velocity is untouched while the world rotates or the body is kinematic, but the
		// accumulator is still cleared below, so forces added meanwhile are dropped.
		if(!worldManager.WorldIsRotating() && !rigidbody.isKinematic)
		{
			if(gravityController.useGravity)
			{
				if(!m_collisionData.Bottom)
				{
					// Grows each physics step: accelerationSpeed 10 and fixedDeltaTime 0.02 add
					// 0.2 per step, capped at force (100 by default).
					appliedGravityForce = Mathf.Clamp(appliedGravityForce + gravityController.accelerationSpeed * Time.fixedDeltaTime, 0, gravityController.GetGravityForce());
				}
				else
				{
					appliedGravityForce = 0;
				}

				netforce.AddForce(gravityController.GetGravityDirectionV() * appliedGravityForce);
			}

			Vector3 velocity = rigidbody.velocity;

			// The caps follow the body's orientation: when its up is parallel to world up, x gets
			// the horizontal cap and y the vertical cap; otherwise the two swap.
			if(Mathf.Abs(Vector3.Dot (transform.up, Vector3.up)) >= 1)
			{
				// The net force is added to velocity as it is, with no mass or time-step scaling.
				velocity.x = Mathf.Clamp(velocity.x + netforce.GetNetForce().x, -maxHorizontalVelocity, maxHorizontalVelocity);
				velocity.y = Mathf.Clamp(velocity.y + netforce.GetNetForce().y, -maxVerticalVelocity, maxVerticalVelocity);
			}
			else
			{
				velocity.x = Mathf.Clamp(velocity.x + netforce.GetNetForce().x, -maxVerticalVelocity, maxVerticalVelocity);
				velocity.y = Mathf.Clamp(velocity.y + netforce.GetNetForce().y, -maxHorizontalVelocity, maxHorizontalVelocity);
			}

			rigidbody.velocity = velocity;
			
			// Friction damps every axis each step: at 0.9, a speed of 5 becomes 4.5 when no force
			// is added.
			rigidbody.velocity *= friction;
		}

		netforce.ResetNetForce();
	}

	/// <summary>
	/// Clears all contact state on the body's own record, enables gravity and rebuilds the axes
	/// from the gravity direction. Velocity and pending forces are cleared, so the body starts the
	/// new orientation at rest.
	/// </summary>
	public void RecalculateGravityDirection()
	{
		m_rigidbodyCollisionData.Top = false;
		m_rigidbodyCollisionData.Ceiling = null;
		m_rigidbodyCollisionData.Bottom = false; 
		m_rigidbodyCollisionData.Ground = null;
		m_rigidbodyCollisionData.Right = false; 
		m_rigidbodyCollisionData.RightSide = null;
		m_rigidbodyCollisionData.Left = false;
		m_rigidbodyCollisionData.LeftSide = null;

		EnableGravity(true);
		groundColliders.Clear();

		gravityController.RecalculateGravityDirection();

		upDirection = -gravityController.GetGravityDirectionV();
		// Casting to int truncates toward zero, which drops small float residue so the side tests
		// can match exact values; for example, 1.0 stays 1 and 1e-8 becomes 0.
		upDirection.x = (int)upDirection.x;
		upDirection.y = (int)upDirection.y;


		rightDirection = Vector3.Cross(upDirection, Vector3.forward);
		rightDirection.x = (int)rightDirection.x;
		rightDirection.y = (int)rightDirection.y;

		worldUp = worldManager.GetWorldUp();
		worldUp.x = (int)worldUp.x;
		worldUp.y = (int)worldUp.y;

		worldRight = worldManager.GetWorldRight();
		worldRight.x = (int)worldRight.x;
		worldRight.y = (int)worldRight.y;

		rigidbody.velocity = Vector3.zero;
		netforce.ResetNetForce();
	}

	public void AddForce(Vector3 force)
	{
		netforce.AddForce(force);
	}

	public Vector3 GetGravityDirection() { return gravityController.GetGravityDirectionV(); }

	/// <summary>
	/// Does nothing when gravity is already in the requested state. Turning gravity off also clears
	/// pending forces and, for a non-kinematic body, stops it; turning it on only sets the flag.
	/// </summary>
	public void EnableGravity(bool enable)
	{
		if(!gravityController.useGravity && enable)
		{
			gravityController.useGravity = enable;
		}
		else if(gravityController.useGravity && !enable)
		{
			netforce.ResetNetForce();

			if(!rigidbody.isKinematic)
				rigidbody.velocity = Vector3.zero;

			gravityController.useGravity = enable;
		}
	}

	/// <summary>
	/// Compares squared magnitude with 0.1, so speeds under about 0.32 count as still, and a
	/// kinematic body reports false. With ignoreGravity it reads the accumulator instead. Outside
	/// FixedUpdate that holds only forces added since the last step, because gravity is added and
	/// cleared inside FixedUpdate.
	/// </summary>
	public bool IsMoving(bool ignoreGravity = false)
	{
		bool ret = false;

		if(!rigidbody.isKinematic)
		{
			float eps = 0.1f;

			if(ignoreGravity)
			{
				ret = netforce.GetNetForce().sqrMagnitude > eps;
			}
			else
				ret = rigidbody.velocity.sqrMagnitude > eps;
		}

		return ret;
	}

	/// <summary>
	/// Registered as a simple function. It clears the referenced record's ground and enables
	/// gravity, and does nothing when no Ground is set.
	/// </summary>
	public void Unground()
	{
		if(m_collisionData.Ground != null)
		{
			m_collisionData.Bottom = false;
			m_collisionData.Ground = null;

			groundColliders.Clear();

			gravityController.useGravity = true;
			netforce.ResetNetForce();
		}
	}
}
