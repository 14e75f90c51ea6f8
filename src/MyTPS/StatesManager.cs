/*
 * Drives one character, either the player or an AI-driven one (isAI), through Init followed by
 * repeated Tick and FixedTick calls, which AITick runs together. Tick pushes the shared input and
 * state flags to the Animator, resizes the capsule when crouching changes and counts down
 * interaction locks. FixedTick turns the same inputs into Rigidbody velocity and rotation. The
 * equip methods switch the active weapon among those built by CreateRuntimeWeapon, and ShootWeapon
 * raycasts each pellet into HandleDamage, which calls GetHit on a struck character. GetHit and
 * ExplosionHit spend armour before health, the Flame coroutine takes health directly, and all
 * three end in CheckDeath, which switches to ragdoll and notifies score, AI and death listeners
 * once per life.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace MyTPS
{

  /// <summary>
  /// Holds an id string and a private current RuntimeWeapon that is reachable only through
  /// GetCurrent and SetCurrent.
  /// </summary>
  [System.Serializable]
  public class WeaponManager
  {
    public string mw_id;
    RuntimeWeapon curWeapon;
    public RuntimeWeapon GetCurrent() { return curWeapon; }
    public void SetCurrent(RuntimeWeapon rw) { curWeapon = rw; }
  }

  public class StatesManager : MonoBehaviour
  {
    public ResourcesManager r_manager;
    public ControllerStats stats;
    public ControllerStates states;

    public InputVariables inp;

    [HideInInspector]
    public HashContainer hashAnim;
    [HideInInspector]
    public RuntimeReferences runtime;
    [HideInInspector]
    public GameObject shadow;

    /// <summary>
    /// Invoked by ShootFlame and ShootWeapon with this transform, a null point and getHit false
    /// after each accepted shot.
    /// </summary>
    public delegate void ShootDelegate(Transform target, Transform point, bool getHit);
    public ShootDelegate shootEvent;
    /// <summary>
    /// Invoked from CheckDeath and DeathInVehicle; AI deaths pass fromGG through, while player
    /// deaths pass false.
    /// </summary>
    public delegate void DeathDelegate(bool fromGG = false);
    public DeathDelegate deathEvent;
    /// <summary>
    /// Invoked after health drops; GetHit passes the hitting weapon's id, and ExplosionHit passes
    /// the player's current weapon id.
    /// </summary>
    public delegate void HitDelegate(int weapID);
    public HitDelegate hitEvent;
    /// <summary>
    /// AI health is reset to this on Init, and TakeHeal clamps to it.
    /// </summary>
    public int maxHealth = 100;
    public int maxArmor = 50;

    [System.Serializable]
    public class InputVariables
    {
      public float horizontal;
      public float vertical;
      public float moveAmount;

      public Vector3 moveDirection;
      public Vector3 aimPosition;
      public Vector3 rotateDirection;

      public float targetSpread;
    }

    [System.Serializable]
    public class ControllerStates
    {
      public bool isAiming;
      public bool isCrouching;
      public bool isRunning;
      public bool isInteracting;
      public bool isDead;
    }

    /// <summary>
    /// Parameter IDs are hashed once so Animator calls need no string lookups; each string must
    /// match the Animator parameter name exactly, including the capitalised Flame and Falling.
    /// </summary>
    [System.Serializable]
    public class HashContainer
    {
      public int vertical = Animator.StringToHash("vertical");
      public int horizontal = Animator.StringToHash("horizontal");
      public int crouch = Animator.StringToHash("crouch");
      public int aiming = Animator.StringToHash("aiming");
      public int sprint = Animator.StringToHash("sprint");
      public int weaponType = Animator.StringToHash("weaponType");

      public int damageRandom = Animator.StringToHash("damageRandom");
      public int damage = Animator.StringToHash("damage");

      public int deathRandom = Animator.StringToHash("deathRandom");
      public int death = Animator.StringToHash("death");

      public int punch = Animator.StringToHash("punch");
      public int punchRandom = Animator.StringToHash("punchRandom");

      public int flame = Animator.StringToHash("Flame");
      public int falling = Animator.StringToHash("Falling");
    }

    public Animator anim;
    public GameObject activeModel;
    public GameObject root;
    [HideInInspector]
    public Vector3 offsetPelPos = Vector3.zero;

    public Transform pelColPos;
    [HideInInspector]
    public Vector3 offsetPelRot;

    [HideInInspector]
    public AnimatorHook a_hook;

    [HideInInspector]
    public Rigidbody rigid;
    [HideInInspector]
    public Collider controllerCollider;

    [HideInInspector]
    public ZombieAI aiManager;

    [SpaceAttribute(10)]
    [HeaderAttribute("Audio")]
    public AudioClip[] footstepAudio;
    public AudioClip[] hitAudio;
    public AudioClip[] screamAudio;
    public AudioClip[] deathAudio;
    public AudioClip[] flameAudio;

    [HideInInspector]
    public AudioSource source;

    //Particle Systems
    [HideInInspector]
    public ParticleSystem flameParticle;

    /// <summary>
    /// Filled only for the player in SetupRagdoll, with each collider at the same index as its
    /// body, so EnableRagdoolActual can walk both lists together.
    /// </summary>
    List<Rigidbody> ragdollRigids = new List<Rigidbody>();
    List<Collider> ragdollColliders = new List<Collider>();
    [HideInInspector]
    public LayerMask ignoreLayers;
    [HideInInspector]
    public LayerMask ignorePlayerLayers;
    [HideInInspector]
    public LayerMask ignoreEnemiesLayers;
    [HideInInspector]
    public LayerMask ignoreForGround;

    [HideInInspector]
    public Transform referencesParent;
    [HideInInspector]
    public Transform mTransform;
    public CharState curState;
    public float delta;
    public RuntimeWeapon curWeapon;
    /// <summary>
    /// Weapon id equipped by Init_WeaponManager on every Init.
    /// </summary>
    public int startWeaponID;
    public int curHealth;
    public int curArmor;

    /// <summary>
    /// Seconds spent in the current interaction, compared with timeInteraction in Tick.
    /// </summary>
    private float rT;
    [HideInInspector]
    public float timeInteraction;

    /// <summary>
    /// Holds the opposite of the capsule shape last applied, so Tick resizes only when
    /// states.isCrouching changes.
    /// </summary>
    private bool crouch;
    /// <summary>
    /// Standing capsule size, captured in Init and restored when crouching ends.
    /// </summary>
    private float m_height;
    private Vector3 m_center;
    private BloodScreen blood;
    private CapsuleCollider cc;
    /// <summary>
    /// Switches health reset, layer masks, ragdoll style, footsteps, ground checks and death
    /// handling between the AI and player paths.
    /// </summary>
    public bool isAI = false;
    /// <summary>
    /// Blocks GetHit, FlameHit and ExplosionHit calls with realExpl true.
    /// </summary>
    public bool godMod;

    /// <summary>
    /// Time accumulated by Punch calls since the last punch, used to clear the punch bool once it
    /// passes 0.1.
    /// </summary>
    private float a;
    private bool flame;
    /// <summary>
    /// Pending flame ticks: each FlameHit adds one, and each pass of Flame spends one.
    /// </summary>
    private int fl;
    /// <summary>
    /// fallPos is the height where falling was detected; ground is set by OnCollisionStay and
    /// cleared after each CheckGround.
    /// </summary>
    private bool isFalling;
    private float fallPos;
    private bool ground;
    /// <summary>
    /// 0 or 1, marking which half of the step cycle has already played its footstep.
    /// </summary>
    private float lastFoot;

    /// <summary>
    /// Order matters here: SetupAnimator must supply activeModel before the ragdoll pass, rigid
    /// must be known so that pass skips it, and a_hook must exist before Init_WeaponManager because
    /// equipping calls it. Only AI characters get health and armour reset.
    /// </summary>
    public void Init()
    {
      fl = 0;
      flame = false;
      states.isDead = false;
      states.isAiming = false;
      if (isAI)
      {
        curHealth = maxHealth;
        curArmor = 0;
      }
      crouch = false;
      isFalling = false;
      if (runtime == null)
      {
        // Created only on the first Init; later calls reuse the same references.
        runtime = new RuntimeReferences();
        runtime.Init();
      }

      mTransform = transform;
      SetupAnimator();

      if (rigid == null) { rigid = GetComponent<Rigidbody>(); }
      rigid.isKinematic = false;
      // Very high angular drag plus frozen rotation stop physics from turning the body;
      // RotationNormal sets rotation directly.
      rigid.angularDrag = 999;
      rigid.constraints = RigidbodyConstraints.FreezeRotation;

      SetupPelvis();

      if (cc == null) { cc = GetComponent<CapsuleCollider>(); }
      // The standing capsule shape is stored before any crouch resize so Tick can restore it.
      m_center = cc.center;
      m_height = cc.height;

      if (controllerCollider == null) { controllerCollider = GetComponent<Collider>(); }
      controllerCollider.enabled = true;

      if (source == null) { source = GetComponent<AudioSource>(); }
      if (flameParticle == null)
      {
        flameParticle = GetComponentInChildren<ParticleSystem>();
      }
      // Parented to the model so the flames follow it; CheckDeath moves it onto the pelvis when
      // the character dies.
      flameParticle.transform.parent = activeModel.transform;

      SetupRagdoll();

      // Each mask includes every layer except the listed ones. The two masks differ only in that
      // the player's leaves out layer 10 and the AI's leaves out layer 9, and ignoreLayers is what
      // the shooting raycast uses.
      ignorePlayerLayers = ~(1 << 20 | 1 << 19 | 1 << 17 | 1 << 15 | 1 << 12 | 1 << 10 | 1 << 8);
      ignoreEnemiesLayers = ~(1 << 20 | 1 << 19 | 1 << 17 | 1 << 15 | 1 << 12 | 1 << 9 | 1 << 8);
      if (isAI)
      {
        ignoreLayers = ignoreEnemiesLayers;
      }
      else
      {
        ignoreLayers = ignorePlayerLayers;
        blood = GetComponent<BloodScreen>();
      }

      // On a later Init the existing hook is only re-enabled, since death disables it.
      if (a_hook == null)
      {
        a_hook = activeModel.AddComponent<AnimatorHook>();
        a_hook.Init(this);
      }
      else
      {
        a_hook.enabled = true;
      }

      // Must follow the a_hook setup, since EquipRuntimeWeapon calls a_hook.EquipWeapon.
      Init_WeaponManager();
      if (isAI && aiManager == null) 
      { 
        aiManager = GetComponent<ZombieAI>(); 
      }
      if (shadow == null)
      {
        // Expects a child named Sprites; death hides it and each Init shows it again.
        shadow = transform.Find("Sprites").gameObject;
      }
      shadow.SetActive(true);
    }

    /// <summary>
    /// With no model assigned, the first Animator in the children defines activeModel. Root motion
    /// is off because FixedTick sets velocity itself.
    /// </summary>
    void SetupAnimator()
    {
      if (activeModel == null)
      {
        anim = GetComponentInChildren<Animator>();
        activeModel = anim.gameObject;
      }

      if (anim == null)
        anim = activeModel.GetComponent<Animator>();

      anim.enabled = true;
      anim.applyRootMotion = false;
    }

    /// <summary>
    /// For the player, every child body except the main rigid becomes kinematic with its collider
    /// disabled and set as trigger, moves to layer 20 and is stored for EnableRagdoolActual. For
    /// AI, child bodies are only zeroed and moved to layer 12, and root is deactivated until death.
    /// The lists are cleared only for the player, so a player re-init doesn't duplicate entries.
    /// </summary>
    void SetupRagdoll()
    {
      Rigidbody[] rigids = activeModel.GetComponentsInChildren<Rigidbody>();

      if (!isAI)
      {
        ragdollRigids.Clear();
        ragdollColliders.Clear();
      }
      for (int i = 0; i < rigids.Length; i++)
      {
        if (rigids[i] == rigid) continue;

        if (!isAI)
        {
          Collider c = rigids[i].GetComponent<Collider>();
          c.enabled = false;
          c.isTrigger = true;

          ragdollRigids.Add(rigids[i]);
          ragdollColliders.Add(c);
          rigids[i].isKinematic = true;
          rigids[i].drag = 1;
          rigids[i].gameObject.layer = 20;
        }
        else
        {
          rigids[i].velocity = Vector3.zero;
          rigids[i].gameObject.layer = 12;
        }
      }
      if (isAI)
        root.SetActive(false);
    }

    /// <summary>
    /// The first call records the pelvis local pose, and later calls put it back. Because
    /// Vector3.zero doubles as not recorded, a pelvis exactly at its local origin is recorded again
    /// on every call.
    /// </summary>
    public void SetupPelvis()
    {
      if (offsetPelPos == Vector3.zero)
      {
        offsetPelPos = pelColPos.localPosition;
        offsetPelRot = pelColPos.localEulerAngles;
      }
      else
      {
        pelColPos.localPosition = offsetPelPos;
        pelColPos.localEulerAngles = offsetPelRot;
      }
    }

    /// <summary>
    /// Stores delta for RotationNormal, checks ground only for the player, and picks aiming or
    /// normal movement; the car state does nothing here.
    /// </summary>
    public void FixedTick(float d)
    {
      delta = d;

      switch (curState)
      {
        case CharState.normal:
          if (!isAI)
          {
            CheckGround();
          }
          if (states.isAiming)
          {
            MovementAiming();
          }
          else
          {
            MovementNormal();
          }
          RotationNormal();
          break;
        case CharState.car:

          break;
      }
    }

    /// <summary>
    /// Moves along the body's facing, not along moveDirection, while RotationNormal turns the body
    /// toward the input. Horizontal velocity is replaced on each call, and y is kept so gravity
    /// still acts.
    /// </summary>
    void MovementNormal()
    {
      if (inp.moveAmount > 0.05f)
      {
        rigid.drag = 0;
        if (!isAI)
        {
          Footstep();
        }
      }
      else
      {
        rigid.drag = 0;
      }

      // Later checks win, so crouching overrides sprinting and sprinting overrides the base speed;
      // with isRunning and isCrouching both true, speed is crounhSpeed.
      float speed = stats.moveSpeed;
      if (states.isRunning)
      {
        speed = stats.sprintSpeed;
      }
      if (states.isCrouching)
      {
        speed = stats.crounhSpeed;
      }

      // moveAmount scales the speed, so an input of 0.5 at moveSpeed 4 gives 2 units per second
      // forward.
      Vector3 v = mTransform.forward * (speed * inp.moveAmount);
      rigid.velocity = new Vector3(v.x, rigid.velocity.y, v.z);
    }

    /// <summary>
    /// When not aiming, the body turns toward the move input; when aiming, rotateDirection keeps
    /// whatever was set elsewhere. The target is flattened to the horizontal plane, and a zero
    /// vector falls back to the current forward so LookRotation gets a valid direction. Slerp by
    /// rotateSpeed*delta covers a fraction of the turn on each call, for example 0.2 when
    /// rotateSpeed is 10 and delta is 0.02.
    /// </summary>
    void RotationNormal()
    {
      if (!states.isAiming)
      {
        inp.rotateDirection = inp.moveDirection;
      }

      Vector3 targetDir = inp.rotateDirection;
      targetDir.y = 0;
      if (targetDir == Vector3.zero)
        targetDir = mTransform.forward;
      Quaternion lookDir = Quaternion.LookRotation(targetDir);
      Quaternion targetRot = Quaternion.Slerp(mTransform.rotation, lookDir, stats.rotateSpeed * delta);
      mTransform.rotation = targetRot;
    }

    /// <summary>
    /// Aiming moves along moveDirection at aimSpeed, independent of facing, so the character can
    /// strafe while rotateDirection holds the aim.
    /// </summary>
    void MovementAiming()
    {
      if (inp.moveAmount > 0.05f)
      {
        rigid.drag = 0;
        if (!isAI)
        {
          Footstep();
        }
      }
      else
      {
        rigid.drag = 2;
      }

      float speed = stats.aimSpeed;
      Vector3 v = inp.moveDirection * speed;
      rigid.velocity = new Vector3(v.x, rigid.velocity.y, v.z);
    }

    /// <summary>
    /// In the car state only the animator hook is disabled; the normal state re-enables it on every
    /// call.
    /// </summary>
    public void Tick(float d)
    {
      delta = d;

      switch (curState)
      {
        case CharState.normal:
          a_hook.enabled = true;
          HandleAnimationsAll();
          a_hook.Tick();

          // Equality means isCrouching has just changed. For example, while standing with crouch
          // true, isCrouching turning true applies the 1.2 high crouch capsule and sets crouch
          // false, so later frames skip this block until the flag flips back.
          if (crouch == states.isCrouching)
          {
            if (states.isCrouching)
            {
              cc.center = new Vector3(0f, 0.6f, 0);
              cc.height = 1.2f;
            }
            else
            {
              cc.center = m_center;
              cc.height = m_height;
            }
            crouch = !crouch;
          }

          // isInteracting stays true until timeInteraction seconds have accumulated; equipping
          // sets 0.3, reloading 1.5 and burning 0.2.
          if (states.isInteracting)
          {
            rT += delta;

            if (rT > timeInteraction)
            {
              states.isInteracting = false;
              rT = 0;
            }
          }
          break;
        case CharState.car:
          a_hook.enabled = false;
          break;
      }
    }

    /// <summary>
    /// The punch bool is forced off outside aiming, so a punch started while aiming ends when
    /// aiming stops.
    /// </summary>
    void HandleAnimationsAll()
    {
      anim.SetBool(hashAnim.sprint, states.isRunning);
      anim.SetBool(hashAnim.aiming, states.isAiming);
      anim.SetBool(hashAnim.crouch, states.isCrouching);
      anim.SetBool(hashAnim.falling, isFalling);

      if (states.isAiming)
      {
        HandleAnimationsAiming();
      }
      else
      {
        HandleAnimationsNormal();
        anim.SetBool(hashAnim.punch, false);
      }
    }

    void HandleAnimationsNormal()
    {
      // Damped over 0.15 s so the blend value eases toward moveAmount rather than jumping.
      anim.SetFloat(hashAnim.vertical, inp.moveAmount, 0.15f, delta);
    }

    /// <summary>
    /// Aiming uses a two-axis blend from raw input, with a slightly longer 0.2 s damping.
    /// </summary>
    void HandleAnimationsAiming()
    {
      anim.SetFloat(hashAnim.horizontal, inp.horizontal, 0.2f, delta);
      anim.SetFloat(hashAnim.vertical, inp.vertical, 0.2f, delta);
    }

    /// <summary>
    /// A current weapon without an instance triggers creating all weapons from r_manager first; in
    /// both branches the start weapon is then equipped.
    /// </summary>
    public void Init_WeaponManager()
    {
      if (curWeapon.m_instance == null)
      {
        CreateRuntimeWeapon();
        EquipRuntimeWeapon(startWeaponID);

      }
      else
      {
        EquipRuntimeWeapon(startWeaponID);
      }
    }

    /// <summary>
    /// Instantiates every weapon prefab listed in r_manager and passes each one, with its instance
    /// and the animator, to runtime.WeaponToRuntimeWeapon.
    /// </summary>
    public void CreateRuntimeWeapon()
    {
      foreach (Weapon w in r_manager.all_weapons)
      {
        GameObject g = Instantiate(w.modelPrefab) as GameObject;
        runtime.WeaponToRuntimeWeapon(w, g, anim);
      }
    }

    /// <summary>
    /// Reselecting the current weapon only shows it again and resets the animator weapon type, with
    /// no lock or refill. Otherwise the 0.3 s lock starts, the previous weapon is hidden, and the
    /// match is shown, handed to a_hook and refilled to a full magazine. If no runtime weapon has
    /// w_id, curWeapon stays the same but the lock still starts.
    /// </summary>
    public void EquipRuntimeWeapon(int w_id)
    {
      if (curWeapon.w_actual != null && curWeapon.w_actual.id == w_id)
      {
        anim.SetInteger(hashAnim.weaponType, (int)curWeapon.w_actual.weaponType);
        curWeapon.m_instance.SetActive(true);
        return;
      }

      states.isInteracting = true;
      timeInteraction = 0.3f;

      foreach (RuntimeWeapon rw in runtime.runtime_weapons)
      {
        if (rw.w_actual.id == w_id)
        {
          //Disable last weapon
          if (curWeapon.w_actual != null)
          {
            UnEquipWeapon(curWeapon);
          }
          rw.m_instance.SetActive(true);

          a_hook.EquipWeapon(rw);
          anim.SetInteger(hashAnim.weaponType, (int)rw.w_actual.weaponType);
          curWeapon = rw;
          curWeapon.curAmmo = curWeapon.w_actual.magazineAmmo;
        }
      }
    }

    /// <summary>
    /// Cycles forward through runtime_weapons and wraps from the last back to index 0. A curWeapon
    /// missing from the list gives IndexOf -1, which also selects index 0. Unlike
    /// EquipRuntimeWeapon, the next weapon keeps its current ammo.
    /// </summary>
    public void EquipNextRuntimeWeapon()
    {
      states.isInteracting = true;
      timeInteraction = 0.3f;

      int last_index = runtime.runtime_weapons.IndexOf(curWeapon);

      UnEquipWeapon(curWeapon);

      if (last_index == runtime.runtime_weapons.Count - 1)
      {
        runtime.runtime_weapons[0].m_instance.SetActive(true);
        a_hook.EquipWeapon(runtime.runtime_weapons[0]);
        anim.SetInteger(hashAnim.weaponType, (int)runtime.runtime_weapons[0].w_actual.weaponType);
        curWeapon = runtime.runtime_weapons[0];
      }
      else
      {
        runtime.runtime_weapons[last_index + 1].m_instance.SetActive(true);
        a_hook.EquipWeapon(runtime.runtime_weapons[last_index + 1]);
        anim.SetInteger(hashAnim.weaponType, (int)runtime.runtime_weapons[last_index + 1].w_actual.weaponType);
        curWeapon = runtime.runtime_weapons[last_index + 1];
      }
    }

    /// <summary>
    /// Resets the animator weapon type to 0; the equip methods set the new type right after.
    /// </summary>
    public void UnEquipWeapon(RuntimeWeapon rw)
    {
      rw.m_instance.SetActive(false);
      anim.SetInteger(hashAnim.weaponType, 0);
    }

    /// <summary>
    /// Punches when more than fireRate seconds have passed since lastFired, picking one of five
    /// variants from 0 to 4. Between punches, the bool is cleared once a, which grows by
    /// Time.deltaTime on each call, exceeds 0.1.
    /// </summary>
    public void Punch(float t)
    {
      RuntimeWeapon rw = curWeapon;
      if (t - rw.lastFired > rw.w_actual.fireRate)
      {
        rw.lastFired = t;
        int rand = UnityEngine.Random.Range(0, 5);
        anim.SetFloat(hashAnim.punchRandom, rand);
        anim.SetBool(hashAnim.punch, true);
        a = 0;
      }
      else if (a > 0.1f)
      {
        anim.SetBool(hashAnim.punch, false);
      }
      else
        a += Time.deltaTime;
    }

    public void PunchSound()
    {
      curWeapon.PlayAudio();
    }

    /// <summary>
    /// Spends one ammo per accepted shot, paced by fireRate, and reloads instead of firing when
    /// empty. Returns true only when a shot went off: after a shot at t 1.00 with fireRate 0.1, a
    /// call at 1.05 returns false and one at 1.15 fires.
    /// </summary>
    public bool ShootFlame(float t)
    {
      bool retVal = false;
      RuntimeWeapon rw = curWeapon;
      if (rw.curAmmo > 0)
      {
        if (t - rw.lastFired > rw.w_actual.fireRate)
        {
          rw.lastFired = t;
          rw.curAmmo--;
          if (shootEvent != null)
          {
            shootEvent(transform, null, false);
          }
          retVal = true;
          rw.PlayAudio();
        }
      }
      else
      {
        Reload();
      }
      return retVal;
    }

    /// <summary>
    /// Uses the same pacing and empty-magazine reload as ShootFlame. After the event, weapon call
    /// and recoil, weapons without useGren also raycast here for damage.
    /// </summary>
    public bool ShootWeapon(float t)
    {
      bool retVal = false;
      if (curWeapon.curAmmo > 0)
      {
        if (t - curWeapon.lastFired > curWeapon.w_actual.fireRate)
        {
          curWeapon.lastFired = t;
          if (shootEvent != null)
          {
            shootEvent(transform, null, false);
          }
          retVal = true;
          curWeapon.ShootWeapon();

          a_hook.RecoilAnim();

          if (!curWeapon.w_actual.useGren)
          {
            HandleShootingLogic(curWeapon);
          }
        }
      }
      else
      {
        Reload();
      }
      return retVal;
    }

    /// <summary>
    /// Does nothing with a full magazine. Otherwise the magazine is refilled at once, and only the
    /// animation and a 1.5 s interaction lock mark the reload; rocket weapons use RPG_Reload, and
    /// every other type uses Rifle Reload.
    /// </summary>
    public void Reload()
    {
      if (curWeapon.curAmmo < curWeapon.w_actual.magazineAmmo)
      {
        curWeapon.curAmmo = curWeapon.w_actual.magazineAmmo;
        if (curWeapon.w_actual.weaponType == WeaponType.rocket)
        {
          anim.CrossFade("RPG_Reload", 0.2f);
        }
        else
        {
          anim.CrossFade("Rifle Reload", 0.2f);
        }
        if (curWeapon.w_actual.audio.reload != null)
          curWeapon.w_hook.PlayAudio(curWeapon.w_actual.audio.reload, 1);
        timeInteraction = 1.5f;
        states.isInteracting = true;
      }
    }

    /// <summary>
    /// Each of the bulletAmount pellets gets its own ray from 0.5 units in front of aimPivot.
    /// Spread is the weapon spread times 0.03 times inp.targetSpread, and the random offset is
    /// scaled by aim distance over range, so farther aim points scatter more. For example, spread
    /// 10, targetSpread 1 and an aim point 50 away with range 100 shift each axis by up to ±0.15.
    /// </summary>
    void HandleShootingLogic(RuntimeWeapon c)
    {
      Vector3 origin = a_hook.aimPivot.position;
      origin += a_hook.aimPivot.forward * 0.5f;

      for (int i = 0; i < c.w_actual.bulletAmount; i++)
      {
        Vector3 aimPosition = inp.aimPosition;
        Vector3 randVector = Vector3.one;
        float spread = c.w_actual.spread;
        spread *= 0.03f;

        // Values under 0.1 are replaced by 1 and written back to inp, so a zero spread input still
        // yields the weapon's base spread.
        if (inp.targetSpread < 0.1f)
        {
          inp.targetSpread = 1;
        }

        float distance = (aimPosition - origin).magnitude / c.w_actual.range;

        spread *= inp.targetSpread;
        randVector.x *= UnityEngine.Random.Range(-spread, spread);
        randVector.y *= UnityEngine.Random.Range(-spread, spread);
        randVector.z *= UnityEngine.Random.Range(-spread, spread);

        aimPosition += randVector * distance;
        Vector3 direction = aimPosition - origin;

        bool hitSomething = false;
        RaycastHit hit = Ballistics.RaycastShoot(origin, direction, c.w_actual.range, ref hitSomething, ignoreLayers);
        if (hitSomething)
        {
          HandleDamage(hit, c, direction);
        }
      }
    }

    /// <summary>
    /// Checks in this order: a character, a VehicleHit on the struck object's root, a TargetAI,
    /// then anything else. Only characters get the Blood effect and GetHit, with fromGG true when
    /// this shooter is not AI; every other target gets the Hit effect.
    /// </summary>
    void HandleDamage(RaycastHit h, RuntimeWeapon c, Vector3 d)
    {
      if (h.transform.GetComponent<StatesManager>())
      {
        ObjectPooler.instance.SpawnFromPool("Blood", h.point, Quaternion.LookRotation(h.normal, Vector3.up)).GetComponent<ParticleSystem>().Play();
        StatesManager m = h.transform.GetComponent<StatesManager>();
        m.GetHit(c, !isAI, h.point);

        // An AIManager on the victim is also told to react to this shooter.
        if (m.GetComponent<AIManager>())
        {
          m.GetComponent<AIManager>().Reaction(transform, null, true ,true);
        }
      }
      else if (h.transform.root.GetComponent<VehicleHit>())
      {
        h.transform.root.GetComponent<VehicleHit>().HitVehicle(c.w_actual.damage, transform, !isAI, false);
        ObjectPooler.instance.SpawnFromPool("Hit", h.point, Quaternion.LookRotation(h.normal, Vector3.up)).GetComponent<ParticleSystem>().Play();
      }
      else if (h.transform.GetComponent<TargetAI>())
      {
        h.transform.GetComponent<TargetAI>().Hit();
        ObjectPooler.instance.SpawnFromPool("Hit", h.point, Quaternion.LookRotation(h.normal, Vector3.up)).GetComponent<ParticleSystem>().Play();
      }
      else
      {
        ObjectPooler.instance.SpawnFromPool("Hit", h.point, Quaternion.LookRotation(h.normal, Vector3.up)).GetComponent<ParticleSystem>().Play();
      }
    }

    /// <summary>
    /// Hits are ignored under godMod and by the dead. Damage is the weapon damage plus a random
    /// amount within ±randomDamage, rounded and then taken from armour first.
    /// </summary>
    public void GetHit(RuntimeWeapon c, bool fromGG, Vector3 hit)
    {
      if (godMod)
      {
        return;
      }

      if (!states.isDead)
      {
        float damage = c.w_actual.damage;
        damage += UnityEngine.Random.Range(-c.w_actual.randomDamage, c.w_actual.randomDamage);

        int d = Mathf.RoundToInt(damage);

        // Armour absorbs up to what it holds: armour 30 against d 45 leaves armour 0 and takes 15
        // health, while armour 50 against d 20 leaves armour 30 and takes no health.
        if (curArmor != 0)
        {
          if (curArmor >= d)
          {
            curArmor -= d;
            d = 0;
          }
          else
          {
            d -= curArmor;
            curArmor = 0;
          }
        }
        curHealth -= d;

        if (hitEvent != null)
        {
          hitEvent(c.w_actual.id);
        }

        // A killing hit skips the hurt reaction. For AI, a hit above headHeight over the body's
        // origin hides the head and scores 25; any other kill scores 15.
        if (CheckDeath(fromGG))
        {
          if (isAI)
          {
            if (aiManager && hit.y >= transform.position.y + aiManager.headHeight)
            {
              aiManager.head.SetActive(false);
              ObjectPooler.instance.SpawnFromPool("HeadShot", hit, transform.rotation);
              if (SocialInstance.Instance)
              {
                SocialInstance.Instance.UnlockAchievement("HEADSHOT_ACHIEVEMENT_ID");
              }
              GameManager.instance.ListScore(25);
            }
            else
            {
              GameManager.instance.ListScore(15);
            }
          }
          return;
        }
        if (!isAI)
        {
          blood.Blood();
        }

        // Range(0,8) > 2 passes 5 times in 8, and PlayAudioShot itself plays only 2 times in 3.
        if (UnityEngine.Random.Range(0, 8) > 2)
        {
          PlayAudioShot(hitAudio);
        }
        // Picks one of three hurt variants, from 0 to 2, for the damage trigger.
        int r = UnityEngine.Random.Range(0, 3);

        anim.SetFloat(hashAnim.damageRandom, r);
        anim.SetTrigger(hashAnim.damage);
      }
    }

    /// <summary>
    /// Armour is applied the same way as in GetHit. realExpl false (as for fall damage) gets past
    /// godMod and gives no score. rig false lets death happen without a ragdoll. The dead take no
    /// more hits.
    /// </summary>
    public void ExplosionHit(float damage, bool fromGG, bool realExpl = true, bool rig = true)
    {
      if ((godMod && realExpl) || states.isDead)
      {
        return;
      }
      int d = Mathf.RoundToInt(damage);

      if (curArmor != 0)
      {
        if (curArmor >= d)
        {
          curArmor -= d;
          d = 0;
        }
        else
        {
          d -= curArmor;
          curArmor = 0;
        }
      }
      curHealth -= d;
      if (hitEvent != null)
      {
        // Reports the player's current weapon id, since no weapon is passed in.
        hitEvent(PlayerManager.inst.player.curWeapon.w_actual.id);
      }

      if (CheckDeath(fromGG, rig))
      {
        if (isAI && realExpl)
        {
          GameManager.instance.ListScore(15);
        }
        return;
      }
      if (!isAI)
      {
        blood.Blood();
      }
      // Range(0,5) > 2 passes 2 times in 5, before PlayAudioShot's own 2 in 3 chance.
      if (UnityEngine.Random.Range(0, 5) > 2)
      {
        PlayAudioShot(hitAudio);
      }
      int r = UnityEngine.Random.Range(0, 3);
      anim.SetFloat(hashAnim.damageRandom, r);
      anim.SetTrigger(hashAnim.damage);
    }

    #region MID

    /// <summary>
    /// Each hit queues one more flame tick. The flame flag, set as soon as the coroutine starts,
    /// keeps a second coroutine from running alongside.
    /// </summary>
    public void FlameHit()
    {
      if (godMod)
      {
        return;
      }
      fl++;
      if (!flame) 
      {
        StartCoroutine(Flame());
        PlayAudioShot(flameAudio);
      }
    }

    /// <summary>
    /// Each pass spends one queued tick, takes 8 health with no armour, sets the animator flame
    /// bool and a 0.2 s lock, then waits 0.2 s; the dead keep burning but lose no health. Three
    /// FlameHit calls in quick succession give three passes, 24 damage over about 0.6 s. Afterwards
    /// an AI resumes walking or running at even odds.
    /// </summary>
    IEnumerator Flame()
    {
      flame = true;
      flameParticle.Play();

      while (fl != 0) 
      {
        if (!states.isDead)
        {
          curHealth -= 8;
          // Scores 15 only when this tick kills an AI, because CheckDeath returns false once the
          // character is already dead.
          if (CheckDeath(true) && isAI)
          {
            GameManager.instance.ListScore(15);
          }
        }
        if (aiManager)
        {
          aiManager.ChangeAIState(ZombieState.onFire);
        }
        states.isInteracting = true;
        timeInteraction = 0.2f;
        anim.SetBool(hashAnim.flame, true);
        fl--;
        yield return new WaitForSeconds(0.2f);
      }
      flameParticle.Stop();
      if (aiManager)
      {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
          aiManager.ChangeAIState(ZombieState.walk);
        }
        else
        {
          aiManager.ChangeAIState(ZombieState.run);
        }
      }
      anim.SetBool(hashAnim.flame, false);
      flame = false;
    }

    #endregion MID

    /// <summary>
    /// Kills directly rather than through CheckDeath, so no death sound plays, and ragdolls at
    /// once. For the player it shifts one unit to the body's left, uses death camera 6, turns off
    /// the GUI and zombie creation, and calls the car and player death handlers.
    /// </summary>
    public void DeathInVehicle(bool fromGG)
    {
      curHealth = 0;
      states.isDead = true;
      anim.enabled = false;
      a_hook.enabled = false;
      controllerCollider.enabled = false;
      shadow.SetActive(false);
      EnableRagdoolActual();

      if (isAI)
      {
        // With a ZombieAI present its AIDeath is called without fromGG; otherwise the AIManager
        // receives it.
        if (aiManager) aiManager.AIDeath(); else GetComponent<AIManager>().AIDeath(fromGG);
        if (deathEvent != null)
        {
          deathEvent(fromGG);
        }
      }
      else
      {
        if (deathEvent != null)
        {
          deathEvent(false);
        }

        Analytics.CustomEvent("death_in_car");
        transform.position -= transform.right;
        FindObjectOfType<CameraHandler>().DeathCamera(6);
        GameManager.instance.OffGUI();
        CreateAI.inst.createZombie = false;
        GetComponent<DriveVehicle>().DeathInCar();
        PlayerManager.inst.Death(true);
      }
    }

    /// <summary>
    /// Acts only on the transition to dead, so it returns true once per life and false on later
    /// calls. Position is saved and restored around the ragdoll switch. Player deaths use death
    /// camera 3.2 and PlayerManager.Death(false).
    /// </summary>
    bool CheckDeath(bool fromGG, bool rig = true)
    {
      if (curHealth <= 0 && !states.isDead)
      {
        PlayAudioShot(deathAudio);
        states.isDead = true;
        a_hook.enabled = false;
        anim.enabled = false;
        shadow.SetActive(false);

        Vector3 savePosition = transform.position;

        flameParticle.transform.parent = pelColPos.transform;

        if (rig)
        {
          EnableRagdoolActual();
        }
        transform.position = savePosition;

        if (isAI)
        {
          PlayerManager.inst.ZombieUpdate();
          if (aiManager) aiManager.AIDeath(); else GetComponent<AIManager>().AIDeath(fromGG);
          if (deathEvent != null)
          {
            deathEvent(fromGG);
          }
        }
        else
        {
          if (deathEvent != null)
          {
            deathEvent(false);
          }

          Analytics.CustomEvent("death_without_mis");
          FindObjectOfType<CameraHandler>().DeathCamera(3.2f);
          PlayerManager.inst.Death(false);
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Falling starts when the body is off the ground and descending faster than 4 units per
    /// second, and that height is recorded. On the next grounded check, a drop over 2 costs 10 per
    /// unit minus 20, capped at 300: a 5 unit drop costs 30, and drops of 32 or more hit the cap.
    /// It goes through ExplosionHit with realExpl false, so it scores nothing.
    /// </summary>
    void CheckGround()
    {
      if (!isFalling)
      {
        if (!ground)
        {
          if (rigid.velocity.y < -4)
          {
            isFalling = true;
            fallPos = transform.position.y;
          }
        }
      }
      else if (ground)
      {
        isFalling = false;
        if (fallPos - transform.position.y > 2)
        {
          float fallDamage = (10 * (fallPos - transform.position.y) - 20);
          if (fallDamage > 300)
          {
            fallDamage = 300;
          }
          ExplosionHit(fallDamage, false, false, true);
        }
      }
      // Cleared on every check, so only contacts reported again by OnCollisionStay keep the body
      // grounded.
      ground = false;
    }

    void OnCollisionStay(Collision collision)
    {
      // Any collision contact, with any surface, counts as ground.
      ground = true;
    }

    /// <summary>
    /// AI ragdolls appear by activating root, while the player's stored child bodies get solid
    /// colliders and become non-kinematic. In both cases the main collider is disabled and the main
    /// rigid made kinematic.
    /// </summary>
    void EnableRagdoolActual()
    {
      if (isAI)
      {
        root.SetActive(true);
      }
      controllerCollider.enabled = false;
      rigid.isKinematic = true;

      if (!isAI)
      {
        for (int i = 0; i < ragdollColliders.Count; i++)
        {
          ragdollColliders[i].enabled = true;
          ragdollColliders[i].isTrigger = false;
          ragdollRigids[i].isKinematic = false;
        }
      }
    }

    /// <summary>
    /// Plays on 2 calls in 3, with System.Random choosing a pitch of 0.9, 1.0 or 1.1 and a random
    /// clip; s is the volume scale.
    /// </summary>
    public void PlayAudioShot(AudioClip[] clips, float s = 1)
    {
      if (UnityEngine.Random.Range(0, 3) != 0)
      {
        System.Random rnd = new System.Random();
        source.pitch = (float)rnd.Next(9, 12) / 10;
        source.PlayOneShot(clips[rnd.Next(0, clips.Length)], s);
      }
    }

    /// <summary>
    /// Wraps the base layer's normalized time to 0..1 and plays one step past 0.6 and one back
    /// above 0.1, with lastFoot stopping the same half from repeating. Starting from lastFoot 0, t
    /// 0.3 plays nothing, 0.7 plays and sets 1, and 0.2 plays and sets 0.
    /// </summary>
    void Footstep()
    {
      var state = anim.GetCurrentAnimatorStateInfo(0);
      float t = Mathf.Repeat(state.normalizedTime, 1);

      if (t > 0.6f)
      {
        if (lastFoot != 1)
        {
          lastFoot = 1;
          PlayAudioShot(footstepAudio, 0.5f);
        }
      }
      else if (t > .1f && lastFoot != 0)
      {
        lastFoot = 0;
        PlayAudioShot(footstepAudio, 0.5f);
      }
    }

    /// <summary>
    /// The total is clamped at maxArmor, so 40 plus 25 gives 50.
    /// </summary>
    public void TakeArmor(int value)
    {
      curArmor += value;
      if (curArmor > maxArmor)
      {
        curArmor = maxArmor;
      }
    }

    /// <summary>
    /// The total is clamped at maxHealth, so 90 plus 25 gives 100.
    /// </summary>
    public void TakeHeal(int value)
    {
      curHealth += value;
      if (curHealth > maxHealth)
      {
        curHealth = maxHealth;
      }
    }

    /// <summary>
    /// The animation, collider and interaction updates run before movement, using the same delta
    /// and state.
    /// </summary>
    public void AITick(float d)
    {
      delta = d;
      Tick(delta);
      FixedTick(delta);
    }
  }
}
