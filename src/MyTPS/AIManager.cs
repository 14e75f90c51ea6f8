/*
 * Runs a non-player character. Each frame, Update measures the squared distance and the direction
 * to the current target, then branches on aiState. The branches write movement, aim and rotation
 * into the StatesManager input and tick it. One of four Init methods sets the character up:
 * pedestrian, police, mission or taxi passenger. Each one resets the flags, subscribes to the
 * player's death and vehicle enter/exit events, and sets init last, so Update does nothing until
 * setup ends. Reaction turns shots and punches into running, fighting or shooting. Car, bike and
 * taxi seating are step machines driven by animator layer 4's normalized time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace MyTPS
{
	public class AIManager : MonoBehaviour
	{
		[HideInInspector]
		public NavMeshAgent navAgent;
		[HideInInspector]
		public StatesManager states;

		/// <summary>
		/// The current behaviour. Change it through ChangeAIState so the entry side effects run.
		/// The StandUp steps assign it directly and skip those effects.
		/// </summary>
		public AIStates aiState;
		/// <summary>
		/// Decides how Reaction responds. Init overwrites it when randomAI is set.
		/// </summary>
		public AIAgressive aiAgressive;
		/// <summary>
		/// When true, Init rolls the aggression and also sets hashWeapon for punchers and shooters.
		/// </summary>
		public bool randomAI;
		public bool policeAI;
		public bool policeReaction = true;
		public bool attackAfterFlame;
		/// <summary>
		/// When true, AIDeath skips DropItem.
		/// </summary>
		public bool notDrop;

		[HideInInspector]
		public AICarStatus carStat;
		[HideInInspector]
		public AIBikeStatus bikeStat;
		[HideInInspector]
		public AITaxi taxiStat;

		[HideInInspector]
		public Transform target;

		/// <summary>
		/// Weapon id equipped on entering the shoot state. DropItem also matches it against item
		/// weapon ids.
		/// </summary>
		public int hashWeapon;
		/// <summary>
		/// Base shooting range for non-police characters. AIShoot squares it and compares it with
		/// the squared distance in mag.
		/// </summary>
		public float shootDistanceNormal;
		/// <summary>
		/// Each Init squares this into sqrReactDis. Non-police characters ignore events farther
		/// away than this unless they were hit.
		/// </summary>
		public float reactionDistance = 26.5f;
		public GameObject policeFlash;
		/// <summary>
		/// Set by AIDeath. OnDisable checks it so it does not remove handlers that AIDeath already
		/// removed.
		/// </summary>
		bool dead;
		float delta;

		/// <summary>
		/// While true, Reaction ignores every new event.
		/// </summary>
		[HideInInspector]
		public bool fear;
		[HideInInspector]
		public int hashPolice;

		public float policeShootDis;
		/// <summary>
		/// Squared value cached so it can be compared with sqrMagnitude without a square root.
		/// </summary>
		float sqrReactDis;
		/// <summary>
		/// Working range used by AIShoot. It grows once by 4 (police) or 3 when the target comes
		/// within range, and shrinks back once the target leaves. Example: a police base of 10
		/// means aiming starts inside 10 units and stops only beyond 14.
		/// </summary>
		float shootDis;
		/// <summary>
		/// True while this character is registered on the minimap through InSight.
		/// </summary>
		bool polFlash;

		/// <summary>
		/// Set by TargetInOutCar for shooters while the player is in a vehicle. While true, AIShoot
		/// skips its line-of-sight check.
		/// </summary>
		bool waitSit;
		bool vision;
		/// <summary>
		/// Set by AIShoot when the sight ray is blocked. Vision requires it to be false.
		/// </summary>
		bool obst;
		/// <summary>
		/// dir is the unit direction to the target. mag is the squared distance, so thresholds such
		/// as 2.6, 350 and 400 are squared (400 means 20 units). Update refreshes both only while a
		/// target exists, so stale values remain after the target is cleared.
		/// </summary>
		Vector3 dir;
		float mag;
		/// <summary>
		/// Offset from the pivot to head height, used as the origin for sight and shot rays.
		/// </summary>
		Vector3 heightHead = Vector3.up * 1.2f;

		bool mission;
		/// <summary>
		/// Tells Update's inCar branch whether to run the car machine or the bike machine.
		/// </summary>
		bool gettingOnCar, gettingOnBike;
		/// <summary>
		/// Set by TaxiComponent. While true, the taxi state runs GetInTaxi instead of the normal
		/// tick.
		/// </summary>
		bool onTaxi;
		/// <summary>
		/// Set by Stopping after the vehicle has stayed slow for 5 seconds. It makes the seat
		/// machine exit and flee.
		/// </summary>
		bool fearGetOut;

		/// <summary>
		/// Set by ReactionIE for a shooter inside a vehicle. The seat machine then exits and
		/// switches to shooting.
		/// </summary>
		[HideInInspector]
		public bool outShooting;
		/// <summary>
		/// Latched by Distance for police in a car once they are close to the player and the car is
		/// slow. GetinCar uses it to start the exit.
		/// </summary>
		[HideInInspector]
		public bool shortDistance;
		/// <summary>
		/// Set from outside. In the car and bike Sit steps it starts the pulled-out sequence, and
		/// in the taxi Sit step it starts the exit.
		/// </summary>
		[HideInInspector]
		public bool getOut;

		/// <summary>
		/// Index into the car's sitPoint and doors arrays. GetinCar also picks the exit clip by it.
		/// </summary>
		public int sitNumber;

		CarComponents carComponents;
		BikeComponents bikeComponents;
		public AIVehicle m_AIVehicle;
		VehicleControl m_VehicleControl;
		BikeControl m_BikeControl;

		DestroyGameObject dgo;
		Transform handle;
		Transform door;
		Transform sitPoint;

		/// <summary>
		/// False while an Init method runs, so Update stays idle. ChangeAIState also reapplies a
		/// state while this is false.
		/// </summary>
		bool init;

		void Awake()
		{
			// Caches sibling components. The agent moves the position but not the rotation, which
			// comes from rotateDirection, set by AimPosition.
			dgo = GetComponent<DestroyGameObject>();
			states = GetComponent<StatesManager>();
			navAgent = GetComponent<NavMeshAgent>();
			navAgent.updateRotation = false;
			navAgent.updatePosition = true;
		}

		private void OnDisable()
		{
			// pl is null if no Init method ever ran. When dead is true, AIDeath has already
			// unsubscribed.
			if (!dead && pl != null)
			{
				pl.deathEvent -= TargetDeath;
				pl.GetComponent<DriveVehicle>().inOutEvent -= TargetInOutCar;
			}
		}

		#region Initialtion

		/// <summary>
		/// The player's StatesManager, fetched from GameManager on first use and kept across
		/// re-inits.
		/// </summary>
		StatesManager pl;
		/// <summary>
		/// Sets up a pedestrian. With a car it is seated through CreateSit. Without one it wanders
		/// with the nav agent. Handlers are added with +=, so every call adds another subscription
		/// until AIDeath or OnDisable removes it.
		/// </summary>
		public void Init(Transform car)
		{
			init = false;
			if (pl == null)
				pl = GameManager.instance.player.GetComponent<StatesManager>();

			if (policeAI)
			{
				// The integer Random.Range excludes the maximum, so the start weapon id is 0 or 1.
				states.startWeaponID = Random.Range(0, 2);
			}

			states.Init();

			// Resets the range and drops any widening left over from AIShoot.
			shootDis = policeAI ? policeShootDis : shootDistanceNormal;
			sqrReactDis = reactionDistance * reactionDistance;

			if (randomAI)
			{
				// rr falls in 0 to 19. Values 0 to 13 give passive (70%), 14 to 18 give puncher
				// (25%), and 19 gives shooter (5%).
				int rr = Random.Range(0, 20);

				if (rr < 14)
				{
					aiAgressive = AIAgressive.passive;
				}
				else if (rr < 19)
				{
					hashWeapon = 0;
					aiAgressive = AIAgressive.puncher;
				}
				else
				{
					hashWeapon = 1;
					aiAgressive = AIAgressive.shooter;
				}
			}

			states.curState = CharState.normal;
			// init is still false here, so the walk setup (moveAmount 0.2) is applied even if
			// aiState already holds walk.
			ChangeAIState(AIStates.walk);
			gettingOnCar = false;
			gettingOnBike = false;
			onTaxi = false;

			target = null;
			dead = false;
			fear = false;
			getOut = false;
			waitSit = false;
			fearGetOut = false;
			outShooting = false;
			vision = false;
			obst = false;
			polFlash = false;
			gettingIntoOut = false;
			dgo.enabled = true;
			states.states.isCrouching = false;
			mission = false;

			// Uses Unity's object-to-bool conversion, which is false for a destroyed object as
			// well as for null.
			if (car)
			{
				CreateSit(car);
			}
			else
			{
				navAgent.enabled = true;
				m_AIVehicle = null;
			}

			pl.deathEvent += TargetDeath;
			pl.GetComponent<DriveVehicle>().inOutEvent += TargetInOutCar;

			init = true;
		}

		/// <summary>
		/// Sets up a police officer that targets the player at once. On foot it starts in the shoot
		/// state. With a car, the given seat index is passed on to CreateSit. fear starts true, so
		/// Reaction ignores events.
		/// </summary>
		public void InitPolice(Transform car, int hashPolice, int sit = -1)
		{
			init = false;

			if (pl == null)
				pl = GameManager.instance.player.GetComponent<StatesManager>();

			states.Init();

			this.hashPolice = hashPolice;

			target = pl.transform;
			attackAfterFlame = true;
			fear = true;
			dead = false;
			waitSit = false;
			fearGetOut = false;
			outShooting = false;
			getOut = false;
			polFlash = false;
			states.states.isCrouching = false;
			mission = false;

			// The vehicle path reaches the inCar state through TakeVehicleComponent instead of
			// setting a state here.
			if (car != null)
			{
				CreateSit(car, sit);
			}
			else
			{
				states.curState = CharState.normal;
				ChangeAIState(AIStates.shoot);
				dgo.enabled = true;
				gettingOnCar = false;
				gettingOnBike = false;
				m_AIVehicle = null;
			}

			sqrReactDis = reactionDistance * reactionDistance;
			shootDis = policeShootDis;
			obst = false;
			vision = false;
			shortDistance = false;

			pl.deathEvent += TargetDeath;
			pl.GetComponent<DriveVehicle>().inOutEvent += TargetInOutCar;

			init = true;
		}

		/// <summary>
		/// Sets up a mission character. fear starts true, so Reaction ignores events. The
		/// DestroyGameObject component is turned off. changeState writes aiState directly, without
		/// ChangeAIState's side effects. agent decides whether the nav agent runs when there is no
		/// car.
		/// </summary>
		public void InitMission(bool agent, Transform car, int sit = 0, bool changeState = false)
		{
			init = false;
			if (pl == null)
				pl = GameManager.instance.player.GetComponent<StatesManager>();

			shootDis = shootDistanceNormal;
			sqrReactDis = reactionDistance * reactionDistance;

			states.Init();
			states.curState = CharState.normal;
			if (changeState)
			{
				aiState = AIStates.mission;
			}
			gettingOnCar = false;
			gettingOnBike = false;

			target = null;
			dead = false;
			fear = true;
			waitSit = false;
			fearGetOut = false;
			outShooting = false;
			vision = false;
			obst = false;
			polFlash = false;
			gettingIntoOut = false;
			dgo.enabled = false;
			mission = true;

			if (car)
			{
				CreateSit(car, sit);
			}
			else
			{
				if (agent)
					navAgent.enabled = true;
				else
					navAgent.enabled = false;

				m_AIVehicle = null;
			}

			pl.deathEvent += TargetDeath;
			pl.GetComponent<DriveVehicle>().inOutEvent += TargetInOutCar;

			init = true;
		}

		/// <summary>
		/// Sets up a taxi passenger in the ToCar step with the nav agent off. Until TaxiComponent
		/// sets onTaxi, the taxi branch of Update only ticks the character with moveAmount 0.
		/// </summary>
		public void InitTaxi()
		{
			init = false;
			if (pl == null)
				pl = GameManager.instance.player.GetComponent<StatesManager>();

			states.Init();

			shootDis = shootDistanceNormal;
			sqrReactDis = reactionDistance * reactionDistance;

			aiAgressive = AIAgressive.passive;
			states.curState = CharState.normal;
			taxiStat = AITaxi.ToCar;
			ChangeAIState(AIStates.taxi);
			gettingOnCar = false;
			gettingOnBike = false;
			onTaxi = false;

			target = null;
			dead = false;
			fear = false;
			getOut = false;
			waitSit = false;
			fearGetOut = false;
			outShooting = false;
			vision = false;
			obst = false;
			polFlash = false;
			gettingIntoOut = false;
			dgo.enabled = false;
			navAgent.enabled = false;
			m_AIVehicle = null;
			states.states.isCrouching = false;
			mission = false;

			pl.deathEvent += TargetDeath;
			pl.GetComponent<DriveVehicle>().inOutEvent += TargetInOutCar;

			init = true;
		}
		#endregion

		void Update()
		{
			// No input is produced before setup finishes or after the character dies.
			if (!init || states.states.isDead)
				return;

			if (target != null)
			{
				Vector3 diff = target.position - transform.position;
				mag = diff.sqrMagnitude;
				dir = diff.normalized;
			}

			delta = Time.deltaTime;

			switch (aiState)
			{
				case AIStates.stay:
					states.AITick(delta);
					AimPosition();
					UpdateDirection();
					break;
				case AIStates.walk:
					// Returns before ticking while the agent is off or still computing a path, so
					// the character gets no AITick that frame.
					if (!navAgent.isActiveAndEnabled || navAgent.pathPending)
						return;

					MuckAbout();
					states.AITick(delta);
					AimPosition();
					UpdateDirection();
					break;
				case AIStates.run:
					CheckBlock();
					states.AITick(delta);
					AimPosition();
					break;
				case AIStates.fight:
					CheckBlock();
					AIPunch(delta);
					states.AITick(delta);
					AimPosition();
					UpdateDirection();
					break;
				case AIStates.shoot:
					AIShoot();
					CheckBlock();
					states.AITick(delta);
					AimPosition();
					UpdateDirection();
					if (policeAI)
						Vision();
					break;
				// A seated character is not ticked. Only aim, vehicle checks and the seat machines
				// run.
				case AIStates.inCar:
					AimPosition();
					if (gettingIntoOut)
						CheckVehicle();

					if (policeAI)
					{
						CarVision();
						Distance();
					}
					else
					{
						// Non-police characters only count stopped time after ReactionIE has set
						// the vehicle's react flag.
						if (m_AIVehicle.react)
							Stopping();
					}

					if (gettingOnCar)
						GetinCar();
					else if (gettingOnBike)
						GetinBike();
					break;
				case AIStates.onFire:
					break;
				case AIStates.walkAway:
					CheckBlock();
					states.AITick(delta);
					AimPosition();
					break;
				case AIStates.mission:
					states.AITick(delta);
					AimPosition();
					break;
				case AIStates.taxi:
					AimPosition();
					if (onTaxi)
						GetInTaxi();
					else
						states.AITick(delta);
					break;
			}
		}

		public void ChangeAIState(AIStates state)
		{
			// Returns with no side effects when the state is unchanged, except during Init, when
			// init is false.
			if (aiState != state || !init)
				aiState = state;
			else
				return;

			switch (state)
			{
				case AIStates.stay:
					states.inp.moveAmount = 0;
					break;
				case AIStates.walk:
					states.inp.moveAmount = 0.2f;
					break;
				case AIStates.run:
					navAgent.enabled = false;
					states.anim.SetBool(states.hashAnim.sprint, true);
					// Sprint speed varies per character between 0.9 and 1.1.
					states.inp.moveAmount = Random.Range(0.9f, 1.1f);
					break;
				case AIStates.fight:
					navAgent.enabled = false;
					states.inp.moveAmount = 1;
					break;
				case AIStates.shoot:
					// Equips the weapon chosen by hashWeapon on every entry into shoot.
					states.EquipRuntimeWeapon(hashWeapon);
					navAgent.enabled = false;
					if (policeAI)
						states.inp.moveAmount = Random.Range(1, 1.2f);
					else
						states.inp.moveAmount = Random.Range(0.9f, 1.1f);
					break;
				case AIStates.inCar:
					break;
				case AIStates.onFire:
					states.inp.moveAmount = 0;
					states.inp.moveDirection = Vector3.zero;
					navAgent.enabled = false;
					break;
				case AIStates.walkAway:
					states.states.isAiming = false;
					states.states.isCrouching = false;
					// Heads straight away from the player and clears target and fear, so Reaction
					// can fire again.
					states.inp.moveDirection = (transform.position - GameManager.instance.player.position).normalized;
					states.inp.moveAmount = 0.3f;
					fear = false;
					target = null;
					break;
				case AIStates.taxi:
					states.inp.moveAmount = 0;
					break;
				default:
					break;
			}
		}

		#region Reaction

		/// <summary>
		/// Police answer by shooting. Anyone else drops the target and flees straight away from the
		/// player.
		/// </summary>
		public void Run()
		{
			if (policeAI)
			{
				ChangeAIState(AIStates.shoot);
			}
			else
			{
				navAgent.enabled = false;
				states.inp.moveDirection = (transform.position - GameManager.instance.player.position).normalized;
				states.states.isAiming = false;
				target = null;
				fear = true;
				ChangeAIState(AIStates.run);
			}
		}

		/// <summary>
		/// Ignored while fear is set. The reaction itself runs as a coroutine so it can wait.
		/// </summary>
		public void Reaction(Transform fighterPos, Transform deathPoint, bool shoot, bool getHit)
		{
			if (fear)
				return;

			StartCoroutine(ReactionIE(fighterPos, deathPoint, shoot, getHit));
		}

		/// <summary>
		/// Non-police characters that were not hit ignore events outside reactionDistance, measured
		/// from deathPoint if given, else from the fighter. Example: 26.5 squared is 702.25, so an
		/// event 30 units away (900) is ignored. After a 0.3 second wait the branch is chosen by
		/// the state at that moment, so a state change during the wait affects the outcome.
		/// </summary>
		public IEnumerator ReactionIE(Transform fighterPos, Transform deathPoint, bool shoot, bool getHit)
		{
			if (!getHit && !policeAI)
			{
				if (((deathPoint != null ? deathPoint.position : fighterPos.position) - transform.position).sqrMagnitude > sqrReactDis)
					yield break;
			}

			yield return new WaitForSeconds(0.3f);

			if (shoot)
			{
				// The onFire state is not listed here, so a shot event changes nothing while the
				// character burns.
				switch (aiState)
				{
					case AIStates.stay:
					case AIStates.walk:
					case AIStates.run:
					case AIStates.fight:
					case AIStates.shoot:
					case AIStates.walkAway:
					case AIStates.mission:
					case AIStates.taxi:
						switch (aiAgressive)
						{
							case AIAgressive.passive:
								states.PlayAudioShot(states.screamAudio, 1);
								states.inp.moveDirection = (transform.position - (deathPoint != null ? deathPoint.position : fighterPos.position)).normalized;
								fear = true;
								ChangeAIState(AIStates.run);
								break;
							case AIAgressive.puncher:
								states.PlayAudioShot(states.screamAudio, 1);
								states.states.isAiming = false;
								states.inp.moveDirection = (transform.position - (deathPoint != null ? deathPoint.position : fighterPos.position)).normalized;
								fear = true;
								ChangeAIState(AIStates.run);
								break;
							case AIAgressive.shooter:
								target = fighterPos;
								fear = true;
								ChangeAIState(AIStates.shoot);
								break;
						}
						break;
					// Inside a vehicle, passive and puncher characters make the vehicle speed up
					// and react, which lets Stopping count toward fearGetOut. Shooters set
					// outShooting so the seat machine exits.
					case AIStates.inCar:
						switch (aiAgressive)
						{
							case AIAgressive.passive:
								m_AIVehicle.react = true;
								m_AIVehicle.forwardSpeed = 8;
								fear = true;
								break;
							case AIAgressive.puncher:
								m_AIVehicle.react = true;
								m_AIVehicle.forwardSpeed = 8;
								fear = true;
								break;
							case AIAgressive.shooter:
								target = fighterPos;
								outShooting = true;
								break;
						}
						break;
				}
			}
			else
			{
				// A punch or hit with no shot: passive characters flee from the fighter, punchers
				// fight back, and shooters open fire.
				switch (aiAgressive)
				{
					case AIAgressive.passive:
						states.inp.moveDirection = transform.position - fighterPos.position;
						fear = true;
						ChangeAIState(AIStates.run);
						break;
					case AIAgressive.puncher:
						target = fighterPos;
						ChangeAIState(AIStates.fight);
						break;
					case AIAgressive.shooter:
						target = fighterPos;
						fear = true;
						ChangeAIState(AIStates.shoot);
						break;
				}
			}
		}

		/// <summary>
		/// Uses the agent's desired velocity while it is on. Otherwise the character walks toward
		/// the target and stands still while aiming.
		/// </summary>
		void UpdateDirection()
		{
			if (navAgent.enabled)
				states.inp.moveDirection = navAgent.desiredVelocity;
			else if (target != null)
			{
				if (states.states.isAiming)
					states.inp.moveDirection = Vector3.zero;
				else
					states.inp.moveDirection = dir;
			}
		}

		/// <summary>
		/// Seconds to wait before the next punch. It starts at 1 and is re-rolled to 2.5 to 3.5
		/// after each punch.
		/// </summary>
		float rr = 1f;
		/// <summary>
		/// Punches only within a squared distance of 2.6 (about 1.6 units). p adds up frame time,
		/// and a punch fires once p exceeds rr. Then p resets, and one of five punch variants (0 to
		/// 4) is picked.
		/// </summary>
		void AIPunch(float delta)
		{
			if (target != null && mag < 2.6f)
			{
				states.states.isAiming = true;
				if (p > rr)
				{
					int ra = Random.Range(0, 5);
					states.anim.SetFloat(states.hashAnim.punchRandom, ra);
					states.anim.SetBool(states.hashAnim.punch, true);
					rr = Random.Range(2.5f, 3.5f);
					p = 0;
				}
				else
				{
					states.anim.SetBool(states.hashAnim.punch, false);
					p += delta;
				}
			}
			else
			{
				states.states.isAiming = false;
				states.anim.SetBool(states.hashAnim.punch, false);
			}
		}

		/// <summary>
		/// p is the punch timer used by AIPunch. ts is the time in seconds that the vehicle has
		/// stayed slow, counted by Stopping.
		/// </summary>
		float p, ts;
		/// <summary>
		/// A 50-unit ray from head height toward the target leaves out layers 12, 15 and 17 and
		/// triggers. A hit whose root is neither tagged GG nor a player-driven vehicle stops aiming
		/// and shooting for this frame. Within range, the character waits three times the weapon's
		/// fire rate between shots, measured in real time. It skips shots while interacting and
		/// reloads when empty.
		/// </summary>
		void AIShoot()
		{
			RaycastHit hit;

			if (!waitSit && Physics.Raycast(transform.position + heightHead, dir, out hit, 50, ~((1 << 12) | (1 << 15) | (1 << 17)), QueryTriggerInteraction.Ignore))
			{
				if (!hit.transform.root.CompareTag("GG"))
				{
					AIVehicle ai = hit.transform.root.GetComponent<AIVehicle>();
					if (ai != null)
					{
						if (ai.vehicleStatus != VehicleStatus.Player)
						{
							states.states.isAiming = false;
							states.states.isCrouching = false;
							obst = true;
							return;
						}
						else
						{
							obst = false;
						}
					}
					else
					{
						states.states.isAiming = false;
						states.states.isCrouching = false;
						obst = true;
						return;
					}
				}
				else
				{
					obst = false;
				}
			}
			else
			{
				obst = false;
			}

			if (target != null && mag < (shootDis * shootDis))
			{
				if (policeAI)
				{
					if (shootDis == policeShootDis)
					{
						shootDis += 4;
					}
				}
				else
				{
					if (shootDis == shootDistanceNormal)
					{
						shootDis += 3;
					}
				}

				states.states.isAiming = true;

				float t = Time.realtimeSinceStartup;
				RuntimeWeapon c = states.curWeapon;
				if (c.curAmmo > 0)
				{

					if (t - c.lastFired > (c.w_actual.fireRate * 3))
					{
						if (!states.states.isInteracting)
						{
							c.lastFired = t;

							c.ShootWeapon();

							states.a_hook.RecoilAnim();

							AIHandleShootingLogic(c);

							// rr is 9 for one roll in ten, so crouch toggles after about 10% of
							// shots.
							int rr = Random.Range(0, 10);
							if (rr > 8)
								states.states.isCrouching = !states.states.isCrouching;
						}
					}
				}
				else
				{
					states.Reload();
				}
			}
			else
			{
				states.states.isAiming = false;
				states.states.isCrouching = false;

				if (policeAI)
				{
					if (shootDis != policeShootDis)
					{
						shootDis -= 4;
					}
				}
				else
				{
					if (shootDis != shootDistanceNormal)
					{
						shootDis -= 3;
					}
				}
			}
		}

		/// <summary>
		/// Fires one ray per bullet from one unit ahead of the head toward the target's head
		/// height. Each axis gets a random offset within spread times 0.1 (police) or 0.2, scaled
		/// by distance over weapon range. Example: spread 1, police, target 25 units away, range 50
		/// gives offsets of at most 0.05 per axis.
		/// </summary>
		void AIHandleShootingLogic(RuntimeWeapon c)
		{
			Vector3 pos = transform.position + heightHead;
			pos += dir;

			for (int i = 0; i < c.w_actual.bulletAmount; i++)
			{
				if (target == null)
					break;

				Vector3 targetPos = target.position + heightHead;
				Vector3 s_deviation = Vector3.one;
				float s_value = c.w_actual.spread;
				if (policeAI)
				{
					s_value *= 0.1f;
				}
				else
				{
					s_value *= 0.2f;
				}
				float s_factor = (targetPos - pos).magnitude / c.w_actual.range;

				s_deviation.x *= Random.Range(-s_value, s_value);
				s_deviation.y *= Random.Range(-s_value, s_value);
				s_deviation.z *= Random.Range(-s_value, s_value);

				targetPos += s_deviation * s_factor;

				Vector3 calculatedVector = targetPos - pos;
				bool rendButTR = false;
				RaycastHit hit = Ballistics.RaycastShoot(pos, calculatedVector, c.w_actual.range, ref rendButTR, states.ignoreEnemiesLayers);
				if (rendButTR)
				{
					StatesManager sm = hit.transform.GetComponent<StatesManager>();
					if (sm != null && sm != this)
					{
						sm.GetHit(c, false, hit.point);
					}

					// Vehicles take the weapon damage and get a pooled hit particle facing along
					// the surface normal.
					VehicleHit vh = hit.transform.root.GetComponent<VehicleHit>();
					if (vh != null)
					{
						vh.HitVehicle(c.w_actual.damage);
						ObjectPooler.instance.SpawnFromPool("Hit", hit.point, Quaternion.LookRotation(hit.normal, Vector3.up)).GetComponent<ParticleSystem>().Play();
					}
				}
			}
		}

		/// <summary>
		/// Sees the target only within 20 units (squared 400) and when AIShoot found the line
		/// clear.
		/// </summary>
		void Vision()
		{
			if (mag < 400 && !obst) // vision distance
			{
				vision = true;
			}
			else
			{
				vision = false;
			}
		}

		/// <summary>
		/// In a car, vision needs the target within 20 units and a 50-unit ray on the Default layer
		/// to hit something.
		/// </summary>
		void CarVision()
		{
			RaycastHit hit;
			if (mag < 400 && Physics.Raycast(transform.position + heightHead, dir, out hit, 50, LayerMask.GetMask("Default")))
			{
				vision = true;
			}
			else
			{
				vision = false;
			}
		}

		/// <summary>
		/// Below a squared distance of 350 (about 18.7 units) the vehicle is told to stop. Once it
		/// has stopped and its speed is 3 or less, shortDistance latches true until the next
		/// InitPolice.
		/// </summary>
		void Distance()
		{
			if (!shortDistance)
			{
				if (mag < 350)
				{
					m_AIVehicle.stop = true;
				}

				if (m_AIVehicle.stop && m_AIVehicle.vehicleSpeed <= 3)
					shortDistance = true;
			}
		}

		/// <summary>
		/// A squared speed under 10 (about 3.16) counts as stopped. After 5 seconds in a row
		/// fearGetOut is set, and any faster frame resets the count.
		/// </summary>
		void Stopping()
		{
			if (m_AIVehicle.rb.velocity.sqrMagnitude < 10)
			{

				if (ts >= 5)
				{
					fearGetOut = true;
				}
				else
				{
					ts += Time.deltaTime;
				}
			}
			else
			{
				ts = 0;
			}
		}

		/// <summary>
		/// Only checked while getting in or out. A destroyed vehicle kills the character with it.
		/// </summary>
		void CheckVehicle()
		{
			if (m_AIVehicle.dead)
				states.DeathInVehicle(true);
		}

		/// <summary>
		/// Aims one unit above the target's pivot and turns toward it. With no target, it aims at a
		/// point 30 units straight ahead.
		/// </summary>
		void AimPosition()
		{
			if (target != null)
			{
				states.inp.aimPosition = target.position + Vector3.up;
				states.inp.rotateDirection = target.position - transform.position;
			}
			else
			{
				Ray r = new Ray(transform.position + Vector3.up, transform.forward);
				states.inp.aimPosition = r.GetPoint(30);
			}
		}

		private void OnCollisionEnter(Collision collision)
		{
			if (collision.collider.CompareTag("Vehicle"))
			{
				// Only vehicle hits faster than 10 units per second (squared 100) count. A
				// player-driven vehicle passes the extra true flags to ExplosionHit.
				if (collision.rigidbody.velocity.sqrMagnitude > 100)
				{
					if (collision.collider.GetComponentInParent<AIVehicle>() && collision.collider.GetComponentInParent<AIVehicle>().vehicleStatus == VehicleStatus.Player)
					{
						states.ExplosionHit(200, true, true, true);
					}
					else
					{
						states.ExplosionHit(200, false);
					}
				}
			}
		}

		public void AIDeath(bool fromGG)
		{
			// The kill counter counts the player's kills and is stored only while the social service
			// instance exists.
			if (fromGG && SocialInstance.Instance)
			{
				int kills = PlayerPrefs.GetInt("Kills", 0);
				kills++;
				PlayerPrefs.SetInt("Kills", kills);
			}

			// Removes the handlers here, which is why OnDisable skips removal once dead is set.
			pl.deathEvent -= TargetDeath;
			pl.GetComponent<DriveVehicle>().inOutEvent -= TargetInOutCar;

			// Frees the vehicle for others, moves a car occupant one unit to its left, starts the
			// Wait coroutine by name, and unparents the body.
			if (m_AIVehicle != null)
			{
				m_AIVehicle.vehicleStatus = VehicleStatus.EmptyOn;

				if (m_AIVehicle.GetComponent<CarComponents>())
				{
					transform.position -= transform.right;
				}

				dgo.wait = false;
				dgo.enabled = true;
				dgo.StartCoroutine("Wait");

				transform.parent = null;
			}
			dgo.enabled = true;
			navAgent.enabled = false;

			if (!notDrop)
				DropItem();

			dead = true;
		}

		/// <summary>
		/// A shooter has a 1-in-2 chance to drop a copy of every weapon item whose id matches
		/// hashWeapon. Non-police characters drop every money item.
		/// </summary>
		public void DropItem()
		{
			bool vv = false;

			if (aiAgressive == AIAgressive.shooter)
			{
				int rr = Random.Range(0, 2);
				if (rr == 0)
				{
					foreach (Item item in states.r_manager.all_items)
					{
						if (item.item == Items.weapon)
						{
							if (item.weapon.id == hashWeapon)
							{
								Instantiate(item, transform.position, Quaternion.identity, null);
								vv = true;
							}
						}
					}
				}
			}

			if (!policeAI)
			{
				foreach (Item item in states.r_manager.all_items)
				{
					if (item.item == Items.money)
					{
						if (vv)
						{
							// When a weapon also dropped, the money is placed up to 2 units away
							// on the ground plane, using the sphere point's x and y as x and z
							// offsets.
							Vector2 v2 = (Random.onUnitSphere * 2);

							Instantiate(item, new Vector3(transform.position.x + v2.x, transform.position.y, transform.position.z + v2.y), Quaternion.identity, null);
						}
						else
							Instantiate(item, transform.position, Quaternion.identity, null);
					}
				}
			}
		}

		/// <summary>
		/// When the player dies, the character drops its target, halts the agent and stands still.
		/// </summary>
		void TargetDeath(bool fromGG)
		{
			target = null;
			if (navAgent.isActiveAndEnabled)
				navAgent.isStopped = true;
			states.inp.moveDirection = Vector3.zero;
			ChangeAIState(AIStates.stay);
		}

		void TargetInOutCar(bool inCar)
		{
			// Only shooters track whether the player is in a vehicle.
			if (aiAgressive == AIAgressive.shooter)
			{
				if (inCar)
				{
					waitSit = true;
				}
				else
				{
					waitSit = false;
				}
			}
		}

		/// <summary>
		/// A list means the pursuit goes on: this character's vision is added to it, and it is
		/// registered on the minimap once. A null list ends the pursuit: the character leaves the
		/// minimap and walks away.
		/// </summary>
		void InSight(List<bool> vis)
		{
			if (vis != null)
			{
				vis.Add(vision);

				if (!polFlash)
				{
					Minimap.inst.AddPolice(transform);
					polFlash = true;
				}
			}
			else
			{
				if (polFlash)
				{
					Minimap.inst.RemovePolice(transform);
					polFlash = false;
				}
				ChangeAIState(AIStates.walkAway);
			}
		}

		/// <summary>
		/// Turns the character into a rider, binds the vehicle, then jumps the animator straight
		/// into the seated pose. The car or bike test here looks at the given transform, while
		/// TakeVehicleComponent looks at its root.
		/// </summary>
		void CreateSit(Transform car, int sit = 0)
		{
			navAgent.enabled = false;
			ComponentsStatus(false);
			TakeVehicleComponent(car, sit);

			if (car.GetComponent<CarComponents>())
			{
				states.anim.SetFloat("CarStatus", 4);
				states.anim.SetBool("DriveCar", true);
				states.anim.CrossFade("Drive Car", 0, -1, 0);
				carStat = AICarStatus.Sit;
				gettingOnCar = true;
			}
			if (car.GetComponent<BikeComponents>())
			{
				states.anim.SetFloat("BikeStatus", 2);
				states.anim.SetBool("DriveBike", true);
				states.anim.CrossFade("Drive Bike", 0, -1, 0);
				bikeStat = AIBikeStatus.Sit;
				gettingOnBike = true;
			}
		}

		/// <summary>
		/// false puts the character into a kinematic, collider-less ragdoll state with the weapon
		/// and shadow hidden. true restores normal physics and control.
		/// </summary>
		public void ComponentsStatus(bool active)
		{
			if (states.curWeapon.m_instance != null)
				states.curWeapon.m_instance.SetActive(active);

			dgo.enabled = active;
			states.curState = (active ? CharState.normal : CharState.ragdoll);
			states.shadow.SetActive(active);
			states.rigid.isKinematic = !active;
			states.controllerCollider.enabled = active;
		}

		/// <summary>
		/// Finds the vehicle parts on the root. A car uses sit to choose its seat, door and exit
		/// handle, so sit must be a valid index into those arrays. A bike has one seat and uses its
		/// left handle. Both switch to the inCar state.
		/// </summary>
		public void TakeVehicleComponent(Transform other, int sit)
		{
			if (other.transform.root.GetComponent<CarComponents>())
			{
				carComponents = other.transform.root.GetComponent<CarComponents>();

				m_AIVehicle = other.transform.root.GetComponent<AIVehicle>();
				m_VehicleControl = other.transform.root.GetComponent<VehicleControl>();
				sitNumber = sit;
				sitPoint = carComponents.sitPoint[sitNumber];
				door = carComponents.doors[sitNumber].door;
				handle = carComponents.doors[sitNumber].exit;
				gettingOnCar = true;
				gettingOnBike = false;

				ChangeAIState(AIStates.inCar);
			}

			if (other.transform.root.GetComponent<BikeComponents>())
			{
				bikeComponents = other.transform.root.GetComponent<BikeComponents>();

				m_AIVehicle = other.transform.root.GetComponent<AIVehicle>();
				m_BikeControl = other.transform.root.GetComponent<BikeControl>();
				handle = bikeComponents.leftHandleTrigger;
				sitPoint = bikeComponents.sitPoint;
				gettingOnBike = true;
				gettingOnCar = false;

				ChangeAIState(AIStates.inCar);
			}
		}

		/// <summary>
		/// Always uses seat and door 1, and starts GetInTaxi through onTaxi. It does not set
		/// m_AIVehicle.
		/// </summary>
		public void TaxiComponent(Transform other)
		{
			if (other.transform.root.GetComponent<CarComponents>())
			{
				carComponents = other.transform.root.GetComponent<CarComponents>();

				m_VehicleControl = other.transform.root.GetComponent<VehicleControl>();
				sitPoint = carComponents.sitPoint[1];
				door = carComponents.doors[1].door;
				handle = carComponents.doors[1].exit;
				onTaxi = true;
			}
		}

		#endregion
		#region Get in/out

		/// <summary>
		/// Landing spot for the pulled-out sequence: one unit behind the exit handle and a fifth of
		/// a unit up.
		/// </summary>
		Vector3 getOutPoint;
		/// <summary>
		/// True while the character is entering or leaving. Update then runs CheckVehicle.
		/// </summary>
		bool gettingIntoOut;
		/// <summary>
		/// Advances one step per frame. A normalized time of 1 or more on animator layer 4 means
		/// the current clip has finished. The ++ steps rely on the declaration order of
		/// AICarStatus.
		/// </summary>
		void GetinCar()
		{
			switch (carStat)
			{
				case AICarStatus.Sit:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						// A police exit. Seats 0 and 3 play clip value 5 and seats 1 and 2 play
						// 11. Only the driver seat frees the vehicle and sets its despawn
						// distance.
						if (shortDistance)
						{
							switch (sitNumber)
							{
								case 0:
									states.anim.SetFloat("CarStatus", 5);
									states.anim.CrossFade("Drive Car", 0, -1, 0);
									m_AIVehicle.vehicleStatus = VehicleStatus.EmptyOn;
									m_AIVehicle.GetComponent<DestroyGameObject>().dis = 400;
									m_VehicleControl.carSounds.openDoor.Play();
									break;
								case 1:
									states.anim.SetFloat("CarStatus", 11);
									states.anim.CrossFade("Drive Car", 0, -1, 0);
									m_VehicleControl.carSounds.openDoor.Play();
									break;
								case 2:
									states.anim.SetFloat("CarStatus", 11);
									states.anim.CrossFade("Drive Car", 0, -1, 0);
									m_VehicleControl.carSounds.openDoor.Play();
									break;
								case 3:
									states.anim.SetFloat("CarStatus", 5);
									states.anim.CrossFade("Drive Car", 0, -1, 0);
									m_VehicleControl.carSounds.openDoor.Play();
									break;
							}

							gettingIntoOut = true;
							carStat++;
							return;
						}
						else if (fearGetOut || outShooting)
						{
							states.anim.SetFloat("CarStatus", 5);
							states.anim.CrossFade("Drive Car", 0, -1, 0);
							gettingIntoOut = true;
							m_AIVehicle.vehicleStatus = VehicleStatus.EmptyOn;
							m_AIVehicle.GetComponent<DestroyGameObject>().dis = 400;
							m_VehicleControl.carSounds.openDoor.Play();
							// There is no return here, so if getOut is also set, the pulled branch
							// below overrides carStat.
							carStat++;
						}
						if (getOut)
						{
							states.anim.SetFloat("PulledStatus", 1);
							states.anim.SetBool("DriveCar", false);
							states.anim.SetBool("Pulled", true);
							states.anim.CrossFade("Pulled", 0, -1, 0);
							getOutPoint = handle.position - handle.forward + (handle.up / 5f);
							gettingIntoOut = true;
							m_AIVehicle.vehicleStatus = VehicleStatus.EmptyOn;
							carStat = AICarStatus.Pulled;
						}
					}

					break;
				case AICarStatus.OutCar:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						// Police in seats 0 and 1 finish at once and start shooting. Seats 2 and 3
						// first play the door-closing clip.
						if (shortDistance)
						{
							switch (sitNumber)
							{
								case 0:
								case 1:
									states.anim.SetBool("DriveCar", false);
									gettingOnCar = false;
									transform.parent = null;
									gettingIntoOut = false;
									ComponentsStatus(true);
									transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
									carStat = AICarStatus.Idle;
									navAgent.enabled = false;
									m_AIVehicle = null;
									ChangeAIState(AIStates.shoot);
									break;
								case 2:
								case 3:
									states.anim.SetFloat("CarStatus", 6);
									states.anim.CrossFade("Drive Car", 0, -1, 0);
									carStat++;
									break;
							}
						}
						else if (fearGetOut)
						{
							states.anim.SetBool("DriveCar", false);
							gettingOnCar = false;
							transform.parent = null;
							gettingIntoOut = false;
							ComponentsStatus(true);
							transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
							carStat = AICarStatus.Idle;
							navAgent.enabled = false;
							m_AIVehicle = null;
							states.inp.moveDirection = (transform.position - GameManager.instance.player.position).normalized;
							ChangeAIState(AIStates.run);
						}
						else
						{
							states.anim.SetFloat("CarStatus", 6);
							states.anim.CrossFade("Drive Car", 0, -1, 0);
							carStat++;
						}
					}
					else
					{
						// Between 10% and 30% of the exit clip the door swings to 45 degrees at
						// 250 degrees per second, except during a police exit.
						if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime <= 0.3f && states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.1f)
						{
							if (!shortDistance)
							{
								door.localRotation = Quaternion.RotateTowards(door.localRotation, Quaternion.Euler(0, 45, 0), Time.deltaTime * 250);
							}
						}
					}
					break;
				case AICarStatus.CloseDoor:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) > 0.5f)
					{
						gettingOnCar = false;
						transform.parent = null;
						ComponentsStatus(true);
						m_VehicleControl.carSounds.closeDoor.Play();
						transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
						carStat = AICarStatus.Idle;
						gettingIntoOut = true;
						navAgent.enabled = false;
						m_AIVehicle = null;
						// After climbing out, the character shoots only if it was leaving to shoot
						// or is police. Otherwise it keeps its current state.
						if (outShooting || policeAI)
						{
							ChangeAIState(AIStates.shoot);
						}
					}
					else
					{
						if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.2f)
						{
							if (!policeAI)
							{
								door.localRotation = Quaternion.RotateTowards(door.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 250);
							}

							states.anim.SetBool("DriveCar", false);
						}
					}
					break;
				case AICarStatus.Pulled:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						states.anim.SetFloat("PulledStatus", 2);
						states.anim.CrossFade("Pulled", 0, -1, 0);
						transform.parent = null;
						carStat++;
					}
					// After 30% of the clip the body slides toward getOutPoint at 3 units per
					// second.
					if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.3f)
					{
						transform.position = Vector3.MoveTowards(transform.position, getOutPoint, Time.deltaTime * 3);
					}
					break;
				case AICarStatus.StandUp:
					if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.8f)
					{
						gettingOnCar = false;
						ComponentsStatus(true);
						getOut = false;
						states.anim.SetBool("Pulled", false);
						transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
						carStat = AICarStatus.Idle;
						// Assigned directly, so the stay entry logic (moveAmount 0) is skipped.
						// Reacting as hit skips the distance check in ReactionIE.
						aiState = AIStates.stay;
						gettingIntoOut = false;
						m_AIVehicle = null;

						if (target != null)
						{
							Reaction(target, null, true, true);
						}
					}
					break;
				case AICarStatus.Dead:
					states.anim.SetBool("DriveCar", false);
					gettingOnCar = false;
					break;
			}
		}

		/// <summary>
		/// The bike version of the seat machine, advanced by the same layer 4 clip timing. The ++
		/// steps rely on the declaration order of AIBikeStatus.
		/// </summary>
		void GetinBike()
		{
			switch (bikeStat)
			{
				case AIBikeStatus.Sit:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						if (fearGetOut || outShooting)
						{
							states.anim.SetFloat("BikeStatus", 3);
							states.anim.CrossFade("Drive Bike", 0, -1, 0);
							gettingIntoOut = true;
							m_AIVehicle.vehicleStatus = VehicleStatus.EmptyOn;
							// Lowers the rider by 0.75 units as the dismount clip starts.
							transform.position += Vector3.down * 0.75f;
							bikeStat++;
						}
						if (getOut)
						{
							transform.position += transform.up * 0.2f;
							states.anim.SetFloat("PulledStatus", 1);
							states.anim.SetBool("DriveBike", false);
							states.anim.SetBool("Pulled", true);
							states.anim.CrossFade("Pulled", 0, -1, 0);

							getOutPoint = handle.position - handle.forward + (handle.up / 5f);
							gettingIntoOut = true;
							transform.position += Vector3.down * 0.75f;
							m_AIVehicle.vehicleStatus = VehicleStatus.EmptyOn;
							bikeStat = AIBikeStatus.Pulled;
						}
					}
					break;
				case AIBikeStatus.GettingOff:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) > 0.8f)
					{
						gettingOnBike = false;
						transform.parent = null;
						gettingIntoOut = false;
						ComponentsStatus(true);
						transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
						bikeStat = AIBikeStatus.Idle;
						navAgent.enabled = false;
						m_AIVehicle = null;
						// If both flags are set, run is applied last and wins.
						if (outShooting)
						{
							ChangeAIState(AIStates.shoot);
						}
						if (fearGetOut)
						{
							ChangeAIState(AIStates.run);
						}
					}
					else
					{
						// After 40% of the clip the rider moves and turns toward the handle.
						if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.4f)
						{
							transform.position = Vector3.MoveTowards(transform.position, handle.position, Time.deltaTime * 3);
							transform.rotation = Quaternion.RotateTowards(transform.rotation, handle.rotation, Time.deltaTime * 250);
							states.anim.SetBool("DriveBike", false);
						}
					}
					break;
				case AIBikeStatus.Pulled:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						states.anim.SetFloat("PulledStatus", 2);
						states.anim.CrossFade("Pulled", 0, -1, 0);
						transform.parent = null;
						bikeStat++;
					}
					if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.3f)
					{
						transform.position = Vector3.MoveTowards(transform.position, getOutPoint, Time.deltaTime * 3);
					}
					break;
				case AIBikeStatus.StandUp:
					if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.8f)
					{
						gettingOnBike = false;
						ComponentsStatus(true);
						getOut = false;
						states.anim.SetBool("Pulled", false);
						transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
						bikeStat = AIBikeStatus.Idle;
						aiState = AIStates.stay;
						gettingIntoOut = false;
						m_AIVehicle = null;

						if (target != null)
						{
							Reaction(target, null, true, true);
						}
					}
					break;
				case AIBikeStatus.Dead:
					break;
			}
		}

		/// <summary>
		/// Walks to the door handle, aligns with it, then plays the passenger clips. The steps are
		/// open door, get in, close door, sit until getOut, get out and close door. The ++ steps
		/// rely on the declaration order of AITaxi.
		/// </summary>
		void GetInTaxi()
		{
			switch (taxiStat)
			{
				case AITaxi.ToCar:
					states.AITick(delta);
					states.inp.moveAmount = 1;
					Vector3 v3 = handle.position - transform.position;
					states.inp.moveDirection = v3.normalized;
					states.inp.rotateDirection = states.inp.moveDirection;
					// fear keeps Reaction from interrupting the walk to the taxi.
					fear = true;
					// Within one unit (squared under 1) of the handle the character is parented to
					// the seat and becomes a rider.
					if (v3.sqrMagnitude < 1)
					{
						taxiStat++;
						transform.parent = sitPoint;
						ComponentsStatus(false);
					}
					break;
				case AITaxi.Idle:
					transform.position = Vector3.MoveTowards(transform.position, handle.position, Time.deltaTime * 3);
					transform.rotation = Quaternion.RotateTowards(transform.rotation, handle.rotation, Time.deltaTime * 250);
					// MoveTowards and RotateTowards land exactly on their targets once within one
					// step, so this comparison eventually passes.
					if (transform.position == handle.position && transform.rotation == handle.rotation)
					{
						states.anim.SetFloat("PasStatus", 0);
						states.anim.SetBool("PasTaxi", true);
						states.anim.CrossFade("Passenger", 0, -1, 0);
						m_VehicleControl.carSounds.openDoor.Play();
						taxiStat++;
					}
					break;
				case AITaxi.OpenDoor:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						states.anim.SetFloat("PasStatus", 1);
						states.anim.CrossFade("Passenger", 0, -1, 0);
						taxiStat++;
					}
					else
					{
						if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.6f)
						{
							door.localRotation = Quaternion.RotateTowards(door.localRotation, Quaternion.Euler(0, -45, 0), Time.deltaTime * 300);
						}
					}
					break;
				case AITaxi.inCar:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						states.anim.SetFloat("PasStatus", 2);
						states.anim.CrossFade("Passenger", 0, -1, 0);
						taxiStat++;
						// Releasing stopCar once seated lets the taxi move again.
						m_VehicleControl.stopCar = false;
					}
					else
					{
						if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.3f)
						{
							transform.position = Vector3.MoveTowards(transform.position, sitPoint.position, Time.deltaTime * 3);
							transform.rotation = Quaternion.RotateTowards(transform.rotation, sitPoint.rotation, Time.deltaTime * 250);
						}
						else
						{
							transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 500);
						}
					}
					break;
				case AITaxi.RollDoor:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						states.anim.SetFloat("PasStatus", 3);
						states.anim.CrossFade("Passenger", 0, -1, 0);
						m_VehicleControl.carSounds.closeDoor.Play();
						taxiStat++;
					}
					else
					{
						if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.5f)
						{
							door.localRotation = Quaternion.RotateTowards(door.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 250);
						}
					}
					break;
				case AITaxi.Sit:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						if (getOut)
						{
							states.anim.SetFloat("PasStatus", 4);
							states.anim.CrossFade("Passenger", 0, -1, 0);
							m_VehicleControl.carSounds.openDoor.Play();
							taxiStat++;
						}
					}
					break;
				case AITaxi.OutCar:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) >= 1)
					{
						states.anim.SetFloat("PasStatus", 5);
						states.anim.CrossFade("Passenger", 0, -1, 0);
						taxiStat++;
					}
					else
					{
						if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.3f)
						{
							transform.position = Vector3.MoveTowards(transform.position, handle.position, Time.deltaTime * 3);
							transform.rotation = Quaternion.RotateTowards(transform.rotation, handle.rotation, Time.deltaTime * 250);
						}
						else
						{
							if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.1f)
							{
								door.localRotation = Quaternion.RotateTowards(door.localRotation, Quaternion.Euler(0, -45, 0), Time.deltaTime * 250);
							}
						}
					}
					break;
				case AITaxi.CloseDoor:
					if ((states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime) > 0.5f)
					{
						onTaxi = false;
						transform.parent = null;
						ComponentsStatus(true);
						m_VehicleControl.carSounds.closeDoor.Play();
						transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
						m_VehicleControl.stopCar = false;
						// Resets the taxi machine for the next ride before walking away.
						taxiStat = AITaxi.ToCar;
						ChangeAIState(AIStates.walkAway);
					}
					else
					{
						if (states.anim.GetCurrentAnimatorStateInfo(4).normalizedTime > 0.2f)
						{
							door.localRotation = Quaternion.RotateTowards(door.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 250);
							states.anim.SetBool("PasTaxi", false);
						}
					}
					break;
				case AITaxi.Dead:
					break;
			}
		}

		/// <summary>
		/// Parks all three machines in their Dead step. The car step only clears its driving flags,
		/// and the bike and taxi steps do nothing.
		/// </summary>
		public void DeathInCar()
		{
			bikeStat = AIBikeStatus.Dead;
			carStat = AICarStatus.Dead;
			taxiStat = AITaxi.Dead;
		}
		#endregion
		#region Manager Navmesh

		/// <summary>
		/// A negative value means the navmesh bounds are not known yet. They are computed once per
		/// instance.
		/// </summary>
		float boundsSize = -Mathf.Infinity;
		Vector3 minBoundsPoint, maxBoundsPoint;

		/// <summary>
		/// Picks a new random destination whenever the agent has nearly stopped (speed under 0.3).
		/// </summary>
		void MuckAbout()
		{
			if (navAgent.desiredVelocity.magnitude < 0.3f && navAgent.isActiveAndEnabled)
			{
				navAgent.SetDestination(GetRandomTargetPoint());
			}
		}

		/// <summary>
		/// Scans every navmesh vertex for an axis-aligned box, picks a random point inside it, and
		/// snaps it to the navmesh within 1% of the box diagonal. It uses area mask 1. Example: a
		/// 500-unit diagonal gives a 5-unit search radius.
		/// </summary>
		Vector3 GetRandomTargetPoint()
		{
			if (boundsSize < 0)
			{
				minBoundsPoint = Vector3.one * Mathf.Infinity;
				maxBoundsPoint = -minBoundsPoint;
				var triangulation = NavMesh.CalculateTriangulation();

				for (int i = 0; i != triangulation.vertices.Length; ++i)
				{
					var vertex = triangulation.vertices[i];
					if (minBoundsPoint.x > vertex.x) minBoundsPoint = new Vector3(vertex.x, minBoundsPoint.y, minBoundsPoint.z);
					if (minBoundsPoint.y > vertex.y) minBoundsPoint = new Vector3(minBoundsPoint.x, vertex.y, minBoundsPoint.z);
					if (minBoundsPoint.z > vertex.z) minBoundsPoint = new Vector3(minBoundsPoint.x, minBoundsPoint.y, vertex.z);

					if (maxBoundsPoint.x < vertex.x) maxBoundsPoint = new Vector3(vertex.x, maxBoundsPoint.y, maxBoundsPoint.z);
					if (maxBoundsPoint.y < vertex.y) maxBoundsPoint = new Vector3(maxBoundsPoint.x, vertex.y, maxBoundsPoint.z);
					if (maxBoundsPoint.z < vertex.z) maxBoundsPoint = new Vector3(maxBoundsPoint.x, maxBoundsPoint.y, vertex.z);
				}
				boundsSize = Vector3.Distance(minBoundsPoint, maxBoundsPoint);
			}

			var randomPoint = new Vector3(Random.Range(minBoundsPoint.x, maxBoundsPoint.x),
										  Random.Range(minBoundsPoint.y, maxBoundsPoint.y),
										  Random.Range(minBoundsPoint.z, maxBoundsPoint.z));

			NavMeshHit sample;

			NavMesh.SamplePosition(randomPoint, out sample, (boundsSize / 100), 1);

			return sample.position;
		}

		/// <summary>
		/// Casts three 1-unit rays from waist height, straight ahead and 45 degrees to each side,
		/// on layers 0, 9 and 14, ignoring triggers. It adds a sideways push to moveDirection.
		/// </summary>
		void CheckBlock()
		{
			float f = 0, g = 0;
			Vector3 n = Vector3.zero;
			RaycastHit hit;

			bool hitFront = false;
			bool hitLeft = false;
			bool hitRight = false;

			for (int i = 0; i < 3; i++)
			{
				switch (i)
				{
					case 0:
						g = 0;
						f = 1;
						break;
					case 1:
						g = -1;
						f = 1;
						break;
					case 2:
						g = 1;
						f = 1;
						break;
				}
				if (Physics.Raycast(transform.position + (Vector3.up / 2f), transform.TransformDirection(g, 0, 1), out hit, f, (1 << 0) | (1 << 9) | (1 << 14), QueryTriggerInteraction.Ignore))
				{
					if (i == 0)
						hitFront = true;
					else if (i == 1)
						hitLeft = true;
					else if (i == 2)
						hitRight = true;
				}
			}

			// Front only, or front and right, steers left. Front and left gives a net push right.
			// All three give twice that. Without a front hit, a left hit pushes right, a right hit
			// pushes left, and both together cancel.
			if (hitFront)
			{
				n -= transform.right;

				if (hitLeft)
				{
					n += (transform.right * 2f);

					if (hitRight)
					{
						n += transform.right;
					}
				}
			}
			else
			{
				if (hitLeft)
				{
					n += transform.right;
				}

				if (hitRight)
				{
					n -= transform.right;
				}
			}

			states.inp.moveDirection += n;
		}

		/// <summary>
		/// Draws the same three probe directions in the editor for tuning.
		/// </summary>
		void OnDrawGizmos()
		{
			float f = 0, g = 0;

			Gizmos.color = Color.blue;
			for (int i = 0; i < 3; i++)
			{
				switch (i)
				{
					case 0:
						g = 0;
						f = 1;
						break;
					case 1:
						g = -1;
						f = 1;
						break;
					case 2:
						g = 1;
						f = 1;
						break;
				}
				Gizmos.DrawRay(transform.position + (Vector3.up / 2f), transform.TransformDirection(g * f, 0, (1 * f)));
			}
		}
		#endregion
	}
}
