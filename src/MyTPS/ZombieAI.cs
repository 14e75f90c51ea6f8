/*
 * Drives a pooled zombie through stay, walk, run and onFire states on a NavMeshAgent, feeding
 * movement and aim into its StatesManager. Init resets it for a spawn Sector, subscribes to the
 * player's shoot and death events, picks walk or stay at random, and starts FOV polling. It
 * acquires the player as its target either through a nearby shot (Reaction) or through a clear
 * line of sight (FindVisibleTargets). Both paths set already, which stops further reactions.
 * AIDeath unsubscribes and re-raises the player's shootEvent at its own position, so nearby
 * zombies react. Vehicle hits kill or knock it back depending on speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace MyTPS
{
	public class ZombieAI: MonoBehaviour
	{
		[HideInInspector]
		public NavMeshAgent navAgent;
		[HideInInspector]
		public StatesManager states;
		[HideInInspector]
		public Transform target;
		[HideInInspector]
		public Sector spawnPoint;

		public GameObject head;
		public float headHeight;
		/// <summary>
		/// This value is squared once in Awake into sqrReactDis, so changing it later has no
		/// effect; 26.5 gives 702.25.
		/// </summary>
		public float reactionDistance = 26.5f;
		public ZombieState aiState;

		[SpaceAttribute(5)]
		[HeaderAttribute("FOV")]
		public float viewRadius;
		[RangeAttribute(0f, 180f)]
		public float viewAngle;
		public float delayFOV = 1;

		Vector3 heightHead = Vector3.up * 1.2f;
		bool dead;
		bool vision;
		float sqrReactDis;
		float delta;
		/// <summary>
		/// Set once a target is acquired, this blocks Reaction and ends FOVDelay; Init clears it.
		/// </summary>
		bool already;
		Vector3 dir;
		/// <summary>
		/// Holds the squared distance to the target, and is only refreshed while a target exists,
		/// so it keeps its last value after the target is cleared.
		/// </summary>
		float mag;
		/// <summary>
		/// The countdown in seconds before a staying zombie starts to walk.
		/// </summary>
		float ts = 3;
		/// <summary>
		/// Set by OnCollisionStay and cleared by AIPunch on every walk or run frame.
		/// </summary>
		bool touchCar;
		/// <summary>
		/// Holds the position at the start of each Update, used to roll back on a vehicle bump and
		/// to place the meats.
		/// </summary>
		Vector3 tr;
		DestroyGameObject dgo;
		/// <summary>
		/// While this is false, Update does nothing and ChangeAIState applies even a repeated
		/// state.
		/// </summary>
		bool init;

		StatesManager pl;
		
		void Awake()
		{
			dgo = GetComponent<DestroyGameObject>();
			states = GetComponent<StatesManager>();

			navAgent = GetComponent<NavMeshAgent>();

			// Rotation is left to StatesManager through rotateDirection, which AimPosition sets.
			navAgent.updateRotation = false;
			navAgent.updatePosition = true;
			sqrReactDis = reactionDistance * reactionDistance;
		}

		public void DisconnectEvents()
		{
			// Stops FOVDelay and any pending ReactionIE; pl must already be cached by Init.
			StopAllCoroutines();
			pl.shootEvent -= Reaction;
			pl.deathEvent -= TargetDeath;
		}

		void OnEnable ()
		{
			if (Minimap.inst && transform)
			{
				Minimap.inst.AddObject(transform, 0);
			}
		}

		void OnDisable ()
		{
			if(Minimap.inst && transform)
			{
				Minimap.inst.RemoveObject(transform);
			}
			// Dead zombies have already unsubscribed in AIDeath.
			if (!dead && pl != null)
			{
				DisconnectEvents();
			}
		}
		
		public void Init(Sector point)
		{
			init = false;
			
			if (pl == null) {
				// The player's StatesManager is looked up once and kept across pool reuses.
				pl = GameManager.instance.player.GetComponent<StatesManager> ();
			}
			
			states.Init();
			states.curState = CharState.normal;
			head.SetActive(true);
			target = null;
			dead = false;
			vision = false;
			already = false;
			dgo.enabled = true;
			navAgent.enabled = true;

			spawnPoint = point;
			// Setting aiState to none with init false makes the following ChangeAIState always
			// apply its moveAmount and timer.
			aiState = ZombieState.none;
			if (Random.Range(0, 2) == 0) {
				ChangeAIState (ZombieState.walk);
			} else {
				ChangeAIState (ZombieState.stay);
			}
			// These subscriptions are removed by DisconnectEvents, which OnDisable or AIDeath
			// calls.
			pl.shootEvent += Reaction;
			pl.deathEvent += TargetDeath;

			StartCoroutine(FOVDelay(delayFOV));
			
			// This is set last, so Update runs only after the setup is complete.
			init = true;
		}

		void Update ()
		{
			if (!init || states.states.isDead)
			{
				return;
			}

			tr = transform.position;
			if (target != null)
			{
				Vector3 d = target.position - transform.position;
				mag = d.sqrMagnitude;
				dir = d.normalized;
			}

			// The collider stays on while the body renders or the target is within 20 units (400
			// squared); otherwise it is turned off and the Y position is saved, and the saved Y is
			// restored before the collider is turned back on.
			if(dgo.myBody.isVisible || mag < 400)
			{
				if(states.controllerCollider.enabled == false)
				{
					transform.position = new Vector3(transform.position.x, safeY, transform.position.z);
				}
				states.controllerCollider.enabled = true;
			}
			else
			{
				if (states.controllerCollider.enabled == true)
				{
					safeY = transform.position.y;
				}
				states.controllerCollider.enabled =  false;
			}
			
			
			delta = Time.deltaTime;
			// Walk and run differ only in the moveAmount set by ChangeAIState; onFire and none
			// skip AITick entirely.
			switch (aiState)
			{
				case ZombieState.stay:
					ts -= delta;
					if(ts <= 0)
					{
						ChangeAIState(ZombieState.walk);
					}
					states.AITick(delta);
					AimPosition();
					break;
				case ZombieState.walk:
					AIPunch();
					states.AITick(delta);
					AimPosition();
					UpdateDirection();
					break;
				case ZombieState.run:
					AIPunch();
					states.AITick(delta);
					AimPosition();
					UpdateDirection();
					break;
				case ZombieState.onFire:
					break;


			}
		}

		public void ChangeAIState(ZombieState state)
		{
			// After Init, repeating the current state is ignored, so re-entering run does not
			// reroll its speed.
			if (aiState == state && init)
			    return;
			aiState = state;
			
			switch (aiState)
			{
					//Ожидание
				case ZombieState.stay:
					states.inp.moveAmount = 0;
					ts = Random.Range(2f, 3f);
					break;
					//Прогулка
				case ZombieState.walk:
					states.inp.moveAmount = 0.2f;
					break;
					//Бег
				case ZombieState.run:
					states.inp.moveAmount = Random.Range(0.6f, 0.8f);
					break;
					//Горение
				case ZombieState.onFire:
					states.inp.moveAmount = 0;
					states.inp.moveDirection = Vector3.zero;
					break;
			}
		}

		public void Reaction(Transform fighterPos, Transform deathPoint, bool getHit)
		{
			// Once a target is acquired or the zombie is dead, further shots are ignored.
			if (already || dead)
			{
				return;
			}
			// StartCoroutine fails on an inactive object, so the call only happens while it is
			// active.
			if (gameObject && gameObject.activeSelf)
			{
				StartCoroutine(ReactionIE(fighterPos, deathPoint, getHit));
			}
		}
		
		public IEnumerator ReactionIE(Transform fighterPos, Transform deathPoint, bool getHit)
		{
			// A hit skips the range check. Otherwise the distance is measured from deathPoint, or
			// from the shooter when deathPoint is null; a shot 30 units away gives 900, which is
			// more than 702.25, so it is ignored.
			if (!getHit)
				if ((((deathPoint != null) ? deathPoint.position : fighterPos.position) - transform.position).sqrMagnitude >
					sqrReactDis)
					yield break;

			yield return new WaitForSeconds(0.3f);

			// Death may happen during the 0.3 second wait, so it is checked again here.
			if (dead)
				yield break;
            
			// Only staying or walking zombies react. There is a 1 in 4 chance of a scream and a 1
			// in 3 chance of switching to run; otherwise the state is kept.
			switch (aiState)
			{
				case ZombieState.stay:
				case ZombieState.walk:
					System.Random r = new System.Random();
					if(r.Next(0, 4) == 0)
						states.PlayAudioShot(states.screamAudio, 1);
					already = true;
					target = fighterPos;
					navAgent.SetDestination(target.position);
					
					if(Random.Range(0, 3) == 0)
					{
						ChangeAIState(ZombieState.run);
					}
					break;
				case ZombieState.run:
					break;
				case ZombieState.onFire:
					break;
			}
		}

		void UpdateDirection()
		{
			if (target)
			{
				navAgent.SetDestination(target.position);
			}
			else
			{
				// With no target, on reaching within about 0.32 units of the path end, it either
				// picks a new point or stays, with equal odds.
				if ((navAgent.pathEndPosition - transform.position).sqrMagnitude < 0.1f)
				{
					if(Random.Range(0,2)==0)
					{
						GetNewWalkPoint();
					}
					else
					{
						ChangeAIState(ZombieState.stay);
					}
				}
			}
			
			states.inp.moveDirection = navAgent.desiredVelocity;
		}

		void AIPunch()
		{
			// Punches when the target is within about 1.41 units (mag under 2) or a vehicle
			// touched it this frame.
			if ((target != null && mag < 2f) || touchCar)
			{
				states.states.isAiming = true;
				states.anim.SetBool(states.hashAnim.punch, true);
			}
			else
			{
				states.anim.SetBool(states.hashAnim.punch, false);
				states.states.isAiming = false;
			}

			// Clearing this means a new OnCollisionStay is needed to keep punching at a vehicle.
			touchCar = false;
		}

		void AimPosition()
		{
			if (target != null)
			{
				// Aims 1 unit above the target and turns along the path; without a target, it aims
				// 30 units ahead from chest height.
				states.inp.aimPosition = target.position + Vector3.up;
				states.inp.rotateDirection = navAgent.desiredVelocity;
			}
			else
			{
				Ray r = new Ray(transform.position + Vector3.up, transform.forward);
				states.inp.aimPosition = r.GetPoint(30f);
			}
		}
		
		public void AIDeath()
		{
			if (SocialInstance.Instance)
			{
				// The kill counter in PlayerPrefs only advances when SocialInstance exists.
				int kills = PlayerPrefs.GetInt("Kills", 0);
				kills += 1;
				SocialInstance.Instance.ReportScore("LEADERBOARD_MOST_KILLS_ID", kills);
				SocialInstance.Instance.IncrementAchievement("ACHIEVEMENT_FIRST_SKULL_ID", 1, 10);
				SocialInstance.Instance.IncrementAchievement("ACHIEVEMENT_SKULL_KILLER_ID", 1, 100);
				SocialInstance.Instance.IncrementAchievement("ACHIEVEMENT_SKULL_QUALITY_CONTROL_ID", 1, 500);
				SocialInstance.Instance.IncrementAchievement("ACHIEVEMENT_SKULLETON_ID", 1, 1000);
				PlayerPrefs.SetInt("Kills", kills);
			}
			if (Minimap.inst)
			{
				Minimap.inst.RemoveObject(transform);
			}
				// Unsubscribing must come first, because dead is only set at the end, and this
				// zombie's own Reaction would otherwise accept the event.
				DisconnectEvents();
				if (pl.shootEvent != null)
				{
					// Passing this zombie as deathPoint makes the others measure their reaction
					// range from the corpse.
					pl.shootEvent(pl.transform, transform, false);
				}
				
			navAgent.enabled = false;
			dead = true;
		}

		void TargetDeath(bool fromGG)
		{
			target = null;
			// isStopped can only be set on an active, enabled agent.
			if (navAgent.isActiveAndEnabled)
			{
				navAgent.isStopped = true;
			}
			states.inp.moveDirection = Vector3.zero;
			ChangeAIState(ZombieState.stay);
		}

		void OnCollisionEnter(Collision collision)
		{
			if (collision.collider.CompareTag("Vehicle") && !states.states.isDead)
			{
				// Above 15 m/s (225 squared) the zombie dies and leaves meats; between 5 and 15
				// m/s it is moved back to tr and knocked down. Both cases score 10.
				if (collision.rigidbody.velocity.sqrMagnitude > 15 * 15)
				{
					// death
					states.ExplosionHit(200, true, false, false);
					GameManager.instance.ListScore(10);
					
					MeatsCreate();
				}
				else if (collision.rigidbody.velocity.sqrMagnitude > 5 * 5)
				{
					transform.position = tr;
					GameManager.instance.ListScore(10);
					states.ExplosionHit(200, true, false, true);
				}
			}
		}

		void OnCollisionStay(Collision collision)
		{
			if (collision.collider.CompareTag("Vehicle"))
			{
				touchCar = true;
			}
		}

		public void MeatsCreate()
		{
			dgo.Pooling();
			
			//Lay meats
			GameObject bone = PoolerForAI.instance.TakeFromPool(PoolObjs.meats, transform.position, transform.rotation, dgo.id);
			bone.GetComponent<MeatPosition>().ResetMeat();
			bone.transform.position = tr;
				Vector3 vel = transform.position + (pl.transform.position - transform.position).normalized;

			// There is a 2 in 3 chance of a death sound, at a pitch from 0.9 to 1.1.
			if (Random.Range(0, 3) != 0)
			{
				AudioSource sf = bone.GetComponent<AudioSource>();
				sf.pitch = Random.Range(0.9f, 1.1f);
				sf.PlayOneShot(states.deathAudio[Random.Range(0, states.deathAudio.Length)]);
			}
		}

		void GetNewWalkPoint()
		{
			// Makes up to 10 tries at a random point within the sector's radius, snapped to the
			// NavMesh. Points higher than y = 2 are rejected, and if every try fails, the
			// destination stays unchanged.
			for (int i = 0; i < 10; i++)
			{
				Vector3 randomDirection = Random.insideUnitSphere * spawnPoint.radius;
				randomDirection += spawnPoint.go.transform.position;
				NavMeshHit hit;
				if (NavMesh.SamplePosition(randomDirection, out hit, spawnPoint.radius, NavMesh.AllAreas))
				{
					if (hit.position.y > 2)
                    					continue;
					
					navAgent.SetDestination(hit.position);
					return;
				}
			}
		}

		
		///////////////F.O.V///////////////
		public Vector3 DirFromAngle(float angleInDegrees)
		{
			angleInDegrees += transform.eulerAngles.y;
			return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
		}

		IEnumerator FOVDelay(float delay)
		{
			// The loop ends on death or once already is set, by either this scan or ReactionIE.
			while (!states.states.isDead && !already)
			{
				yield return new WaitForSeconds(delay);
				FindVisibleTargets();
			}
		}

		void FindVisibleTargets()
		{
			Collider[] targetsInViewRadius =
				Physics.OverlapSphere(transform.position, viewRadius, 17408);

			for (int i = 0; i < targetsInViewRadius.Length; i++)
			{
				Transform target = targetsInViewRadius[i].transform;
				Vector3 dirToTarget = (target.position - transform.position).normalized;
				if (Vector3.Angle(transform.forward, dirToTarget) < viewAngle / 2)
				{
					float dstToTarget = Vector3.Distance(transform.position, target.position);

					if (!Physics.Raycast(transform.position + Vector3.up * 1.5f, dirToTarget, dstToTarget,
						1))
					{
						// The target is always the player, whichever collider matched; this.target
						// is needed because a local variable shadows the field.
						already = true;
						this.target = GameManager.instance.player;
						states.PlayAudioShot(states.screamAudio, 1);
						
						if(navAgent.enabled)
							navAgent.SetDestination(this.target.position);
						
						// Switches to run with a 1 in 3 chance, otherwise to walk.
						if (Random.Range(0, 3) == 0)
						{
							ChangeAIState(ZombieState.run);
						}
						else
						{
							ChangeAIState(ZombieState.walk);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Holds the Y position recorded when the collider was last turned off.
		/// </summary>
		float safeY;
	}
}
