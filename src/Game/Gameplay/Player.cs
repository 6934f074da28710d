/*
 * Controls the first-person player as it holds items, hides, crouches, breathes and shakes its
 * camera, and forces it to face an enemy when paralyzed. Movement and look input go through
 * GameplayDirector's InputController, and crouch, item and paralysis changes are announced through
 * Messages. The camera moves into a hiding place's holder and, on leaving, back to the parent
 * recorded at initialization. Crouch state and CanStand work together: UpdateCrouchingState
 * refreshes CanStand with an overhead raycast every quarter second while crouched, and Crouch
 * stands up only when that check passed or the call is forced.
 */
namespace Game.Gameplay {

  using System.Collections;
  using UnityEngine;
  using UnityStandardAssets.ImageEffects;
  using Game.Settings;

  public class Player : Agent, IAttractivePoint {

    /// <summary>
    /// Controller heights for standing and crouching; with the defaults, crouching halves the
    /// capsule from 1.8 to 0.9.
    /// </summary>
    [SerializeField]
    private float m_StandingHeight = 1.8f;
    [SerializeField]
    private float m_CrouchingHeight = 0.9f;
    /// <summary>
    /// Distance the first-person model is shifted on each crouch or stand.
    /// </summary>
    [SerializeField]
    private float m_CrouchModelOffset = 0.45f;
    [SerializeField]
    private Transform m_ItemHolder = null;
    /// <summary>
    /// First person view model.
    /// </summary>
    [SerializeField]
    private GameObject m_FPVModel = null;
    /// <summary>
    /// Third person view model.
    /// </summary>
    [SerializeField]
    private GameObject m_3PVModel = null;
    [SerializeField]
    private Transform m_TargetPosition = null;
    [SerializeField]
    private Breating m_BreathingData;

    public PlayerSettings Settings { get; private set; }
    public HDK_DigitalCamera DigitalCamera { get; private set; }
    public HDK_PlayerHealth PlayerHealth { get; private set; }
    public HDK_WeaponsManager WeaponManager { get; private set; }
    public HDK_MouseLook MouseLook { get; private set; }
    public CharacterController CharacterController { get; private set; }
    public PlayerAnimationComponent AnimationComponent { get; private set; }
    public Camera Camera { get; private set; }
    public Animator CameraAnimator { get; private set; }
    public IPlayerItem HoldingItem { get; private set; }

    public Transform ItemHolder {
      get { return m_ItemHolder; }
    }

    public Vector3 TargetPosition {
      get { return GetTargetPosition(); }
    }

    public HidingPlace HidingPlace { get; private set; }
    public AudioSource AudioSource { get; private set; }
    public Collider Collider { get; private set; }
    private float m_NextCrouchTestTime;

    /// <summary>
    /// Flag that determines if this player is crouching.
    /// </summary>
    public bool IsCrouching { get; private set; }

    /// <summary>
    /// Flag that determines if the player can stand.
    /// </summary>
    public bool CanStand { get; private set; }
    public bool IsHidden { get; private set; }

    public bool IsParalyzed { get; private set; }

    public bool IsInsideTrap { get; set; }

    private Transform m_CameraHolder;
    private Coroutine m_BreathingCoroutine;
    private Coroutine m_CameraShakeCoroutine;

    private const float CROUCH_TEST_INTERVAL = 0.25f;

    /// <summary>
    /// While hidden nothing is taken. Storable items are taken and announced but not held, so
    /// DropItem does not act on them.
    /// </summary>
    public void TakeItem(IPlayerItem item) {
      if (IsHidden) {
        return;
      }

      if (!(item is IStorableItem)) {
        HoldingItem = item;
      }

      item.Take(this);
      Messages.Send(MessageID.Player.ItemTaken, this, item);
    }

    /// <summary>
    /// Does nothing with an empty hand or while hidden; the item is released before HoldingItem is
    /// cleared and the drop is announced.
    /// </summary>
    public void DropItem() {
      if (HoldingItem == null) {
        return;
      }

      if (IsHidden) {
        return;
      }

      var item = HoldingItem;
      item.Drop(this);
      HoldingItem = null;
      Messages.Send(MessageID.Player.ItemDropped, this, item);
    }

    /// <summary>
    /// Moves the camera into the hiding place's holder, stops animation and movement, and hides the
    /// models before marking the player hidden; while hidden, TakeItem and DropItem do nothing.
    /// </summary>
    public void UseHidingPlace(HidingPlace hidingPlace) {
      HidingPlace = hidingPlace;
      hidingPlace.Use();
      SetCameraParent(hidingPlace.CameraHolder);
      AnimationComponent.IsStopped = true;
      DisableMovement(true);
      ShowPlayer(false);
      IsHidden = true;
    }

    /// <summary>
    /// Reverses UseHidingPlace: the camera returns to its original holder and horizontal look turns
    /// the player again.
    /// </summary>
    public void LeaveHidingPlace(HidingPlace hidingPlace) {
      hidingPlace.Leave();
      HidingPlace = null;
      ReturnCamera();
      AnimationComponent.IsStopped = false;
      ShowPlayer(true);
      EnableMovement();
      ResetCameraAngle();
      IsHidden = false;
    }

    public void EnableMovement() {
      GameplayDirector.Scene.InputController.EnableMovementControl(true);
    }

    public void DisableMovement(bool affectControlVisibility = false) {
      GameplayDirector.Scene.InputController.EnableMovementControl(false, affectControlVisibility);
    }

    /// <summary>
    /// Toggles between the two heights. Crouching always succeeds, but standing needs CanStand or
    /// force. With the defaults, crouching sets the controller to 0.9, switches to crouch speed and
    /// raises the first-person model by 0.45; standing reverses both.
    /// </summary>
    public void Crouch(bool force = false) {
      var headPosition = m_FPVModel.transform.position;

      if (!IsCrouching) {
        CharacterController.height = m_CrouchingHeight;
        SetMovementSpeed(GameplayDirector.GameSettings.Player.CrouchSpeed);
        headPosition.y += m_CrouchModelOffset;
        m_FPVModel.transform.position = headPosition;
        IsCrouching = true;

        Messages.Send(MessageID.Player.Crouch, this, IsCrouching);
        return;
      }

      if (CanStand || force) {
        CharacterController.height = m_StandingHeight;
        SetMovementSpeed(GameplayDirector.GameSettings.Player.WalkSpeed);
        headPosition.y -= m_CrouchModelOffset;
        m_FPVModel.transform.position = headPosition;
        IsCrouching = false;

        Messages.Send(MessageID.Player.Crouch, this, IsCrouching);
      }
    }

    /// <summary>
    /// Acts once until a spawn clears IsParalyzed: it calls Kill with all flags false, blocks
    /// movement and look input, announces the paralysis and turns the player toward the enemy's
    /// LookAt.
    /// </summary>
    public void Paralyze(Enemy enemy) {
      if (IsParalyzed) {
        return;
      }

      IsParalyzed = true;
      Kill(false, false, false);

      var inputController = GameplayDirector.Scene.InputController;

      inputController.EnableMovementControl(false, true);
      inputController.EnableLookControl(false);

      Messages.Send(MessageID.Player.Paralyzed, this, null);

      StartCoroutine(ForceLookAt(enemy.LookAt));
    }

    /// <summary>
    /// A breathing run already in progress is stopped first, so only one coroutine drives the
    /// breath source.
    /// </summary>
    public void StartBreathing(float duration, float initialDelay = 0.0f) {
      if (m_BreathingCoroutine != null) {
        StopBreathing();
      }

      m_BreathingCoroutine = StartCoroutine(Breathing_Coroutine(duration, initialDelay));
    }

    /// <summary>
    /// Halts the breathing coroutine where it is, without the fade-out that Breathing_Coroutine
    /// performs when it ends on its own.
    /// </summary>
    public void StopBreathing() {
      StopCoroutine(m_BreathingCoroutine);
      m_BreathingCoroutine = null;
    }

    /// <summary>
    /// ResetPlayerCamera stops any shake already running before the new one starts, provided a
    /// camera animator exists.
    /// </summary>
    public void StartCameraShake(float duration, float delay) {
      ResetPlayerCamera();
      m_CameraShakeCoroutine = StartCoroutine(CameraShake_Coroutine(duration, delay));
    }

    #region IAttractivePoint implementation

    Transform IAttractivePoint.Transform {
      get { return transform; }
    }

    #endregion

    #region IEntity implementation

    public override float Health {
      get { return PlayerHealth.Health; }
    }

    #endregion

    protected override void OnInitialized() {
      base.OnInitialized();

      DigitalCamera = GetComponent<HDK_DigitalCamera>();
      PlayerHealth = GetComponent<HDK_PlayerHealth>();
      Camera = GetComponentInChildren<Camera>(true);
      CameraAnimator = Camera.GetComponent<Animator>();
      WeaponManager = GetComponentInChildren<HDK_WeaponsManager>(true);
      MouseLook = GetComponentInChildren<HDK_MouseLook>(true);
      CharacterController = GetComponent<CharacterController>();
      AudioSource = GetComponent<AudioSource>();
      AnimationComponent = GetComponent<PlayerAnimationComponent>();
      // Keeps the camera's original parent so ReturnCamera can restore it after hiding.
      m_CameraHolder = Camera.transform.parent;
      Settings = GameplayDirector.GameSettings.Player;
      Collider = GetComponent<Collider>();
    }

    protected override void ResetAgent() {
      base.ResetAgent();
      // Revive runs once health has run out, at zero or below.
      if (PlayerHealth.Health <= 0.0f) {
        PlayerHealth.Revive();
      }

      SetActive(true);
      ResetPlayerCamera();
      IsInsideTrap = false;
    }

    protected override void OnUpdate() {
      base.OnUpdate();

      UpdateCrouchingState();
    }

    /// <summary>
    /// Spawning clears the paralysis and trap flags, forces a stand even under a ceiling, puts away
    /// the current gun and restores walking speed.
    /// </summary>
    protected override void OnSpawn(SpawnPoint spawnPoint) {
      base.OnSpawn(spawnPoint);

      IsParalyzed = false;
      IsInsideTrap = false;

      if (IsCrouching) {
        Crouch(force: true);
      }

      if (WeaponManager.currentGun != null) {
        WeaponManager.gun_Putdown(instant: false, skipRaise: true);
      }

      SetMovementSpeed(GameplayDirector.GameSettings.Player.WalkSpeed);

      Quaternion currentRotation = Quaternion.LookRotation(VectorExtensions.To2D(transform.forward));
      Quaternion targetRotation = Quaternion.LookRotation(VectorExtensions.To2D(spawnPoint.Forward));
      // A 360 degree step always reaches targetRotation, so this snaps to the spawn point's flat heading.
      Quaternion rotation = Quaternion.RotateTowards(currentRotation, targetRotation, 360.0f);
      transform.rotation = rotation;
    }

    /// <summary>
    /// Any held item is dropped before the damage reaches PlayerHealth.
    /// </summary>
    protected override void OnTakeDamage(float damage) {
      base.OnTakeDamage(damage);
      DropItem();
      PlayerHealth.TakeDamage(damage);
    }

    protected override void OnAttack() {
      base.OnAttack();

      var firearm = WeaponManager.CurrentFireWeapon;
      if (firearm == null) {
        return;
      }

      firearm.FireSemi();
    }

    /// <summary>
    /// Turns toward the target for at most one second, stopping early once the flat angle is under
    /// 10 degrees, then waits up to two more seconds; if the player is still alive after that,
    /// damage equal to current health is applied. The direction is taken once, so a moving target
    /// is not followed.
    /// </summary>
    private IEnumerator ForceLookAt(Transform toTransform) {
      bool isRotated = false;
      float duration = 1.0f;
      var targetDir = toTransform.position - transform.position;

      ResetPlayerCamera();

      while (!isRotated && duration > 0.0f) {
        transform.rotation = RotateToDirection(targetDir, Time.deltaTime);
        float angle = Vector3.Angle(Forward.To2D(), targetDir.To2D());
        isRotated = angle < 10.0f;
        duration -= Time.deltaTime;
        yield return null;
      }

      // Force kill if not recovered.
      duration = 2.0f;
      while (duration > 0.0f && IsAlive) {
        duration -= Time.deltaTime;
        yield return null;
      }

      if (duration <= 0.0f && IsAlive) {
        TakeDamage(Health);
      }
    }

    /// <summary>
    /// A lerp factor of 10 × deltaTime moves a fixed share of the remaining turn each frame, about
    /// 0.17 at 60 frames per second, so the turn slows as it closes.
    /// </summary>
    private Quaternion RotateToDirection(Vector3 targetDir, float deltaTime) {
      Quaternion currentRotation = Quaternion.LookRotation(transform.forward.To2D());
      Quaternion targetRotation = Quaternion.LookRotation(targetDir.To2D());
      return Quaternion.Lerp(currentRotation, targetRotation, 10 * deltaTime);
    }

    /// <summary>
    /// Casts straight up from Position over twice the current controller height, against the
    /// Default layer only and ignoring triggers; while crouched with the defaults that is 1.8
    /// units. Any hit means there is no room to stand.
    /// </summary>
    private bool GetCanStand() {
      float height = CharacterController.height * 2f;
      RaycastHit hit;

      bool hitted = Physics.Raycast(Position, Vector3.up, out hit, height, LayerMask.GetMask("Default"), QueryTriggerInteraction.Ignore);
      return !hitted;
    }

    /// <summary>
    /// CanStand is refreshed only while crouched, and at most once every CROUCH_TEST_INTERVAL
    /// seconds of level time.
    /// </summary>
    private void UpdateCrouchingState() {
      if (!IsCrouching) {
        return;
      }

      var time = Time.timeSinceLevelLoad;
      if (m_NextCrouchTestTime > time) {
        return;
      }

      m_NextCrouchTestTime = time + CROUCH_TEST_INTERVAL;
      CanStand = GetCanStand();
    }

    /// <summary>
    /// Centres the camera on the new parent, copies the parent's world rotation, and makes
    /// horizontal look turn that parent.
    /// </summary>
    private void SetCameraParent(Transform parent) {
      Camera.transform.SetParent(parent);
      Camera.transform.localPosition = Vector3.zero;
      Camera.transform.rotation = parent.rotation;
      GameplayDirector.InputController.SetHorizontalLookTransform(parent);
    }

    private void ReturnCamera() {
      SetCameraParent(m_CameraHolder);
      GameplayDirector.InputController.SetHorizontalLookTransform(transform);
    }

    /// <summary>
    /// The third-person model is touched only when third-person animation is enabled.
    /// </summary>
    private void ShowPlayer(bool show) {
      m_FPVModel.SetActive(show);
      if (AnimationComponent.IsEnabledThirdPerson) {
        m_3PVModel.SetActive(show);
      }
    }

    private void SetMovementSpeed(float speed) {
      GameplayDirector.Scene.InputController.SetMovementSpeed(speed);
    }

    /// <summary>
    /// When standing, the target is the camera; when crouched, it is Position plus the controller's
    /// centre offset, or Position alone when there is no controller.
    /// </summary>
    private Vector3 GetTargetPosition() {
      if (!IsCrouching) {
        return Camera.transform.position;
      }

      if (CharacterController == null) {
        return Position;
      }

      return Position + CharacterController.center;
    }

    /// <summary>
    /// Fades the breath source in at one volume unit per second and starts a random clip whenever
    /// the previous clip's length has run out. Once duration is used up, it fades out at the same
    /// rate, so each full fade takes about one second.
    /// </summary>
    private IEnumerator Breathing_Coroutine(float duration, float delay) {
      if (delay > 0.0f) {
        yield return new WaitForSeconds(delay);
      }

      var audio = GameplayDirector.AudioManager.Breath;
      var wait = 0.0f;
      audio.volume = 0.0f;

      while (duration > 0.0f) {
        var dtime = Time.deltaTime;

        if (audio.volume < 1.0f) {
          audio.volume += dtime;
        }

        if (wait <= 0.0f) {
          var clip = m_BreathingData.Sounds.GetRandomClip();
          wait = clip.length;
          audio.PlayOneShot(clip);
        }

        wait -= dtime;
        duration -= dtime;
        yield return null;
      }

      while (audio.volume > 0.0f) {
        audio.volume -= Time.deltaTime;
        yield return null;
      }

      m_BreathingCoroutine = null;
    }

    /// <summary>
    /// Sets the camera animator's shake flag for duration seconds after the delay, then clears the
    /// flag and the handle.
    /// </summary>
    private IEnumerator CameraShake_Coroutine(float duration, float delay) {
      if (delay > 0.0f) {
        yield return new WaitForSeconds(delay);
      }

      SetCameraShake(true);
      yield return new WaitForSeconds(duration);
      SetCameraShake(false);
      m_CameraShakeCoroutine = null;
    }

    private void SetCameraShake(bool shake) {
      if (CameraAnimator == null) {
        return;
      }

      CameraAnimator.SetBool("shake", shake);
    }

    /// <summary>
    /// The angle is reset even without an animator; a running shake is stopped and the flag cleared
    /// only when an animator exists.
    /// </summary>
    private void ResetPlayerCamera() {
      ResetCameraAngle();

      if (CameraAnimator == null) {
        return;
      }

      if (m_CameraShakeCoroutine != null) {
        StopCoroutine(m_CameraShakeCoroutine);
        m_CameraShakeCoroutine = null;
      }

      SetCameraShake(false);
    }

    /// <summary>
    /// Zeroes the x component of the camera parent's local rotation quaternion and leaves the other
    /// components as they are.
    /// </summary>
    private void ResetCameraAngle() {
      if (Camera == null) {
        return;
      }

      if (Camera.transform.parent == null) {
        return;
      }

      var rotation = Camera.transform.parent.localRotation;
      rotation.x = 0.0f;
      Camera.transform.parent.localRotation = rotation;
    }

    [System.Serializable]
    public class Breating {
      public SoundData Sounds;
    }
  }
}
