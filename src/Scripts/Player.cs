// The runner: moves sideways by GameInput, jumps (and double-jumps) with its own vertical motion
using UnityEngine;

public class Player : MonoBehaviour
{
  public static Player Instance;
  public SpriteRenderer PlayerSprite;
  public GameObject Shield; // shown while shielded
  public bool DoubleJumpEnabled = true;
  public float Speed = 1;
  public float MinX = -4;
  public float MaxX = 4;
  public float JumpSpeed = 9;
  public float Gravity = 30;

  Animator _animator;
  bool _shielded;
  bool _inAir;
  bool _doubleJumped;
  float _groundY;
  float _ySpeed;

  public bool Shielded
  {
    get { return _shielded; }
    set
    {
      _shielded = value;
      if (Shield)
        Shield.SetActive(value);
    }
  }

  void Awake()
  {
    Instance = this;
    _animator = GetComponent<Animator>();
    // Replaces whatever jump handler GameInput held before.
    GameInput.OnJumpPressed = onJumpPressed;
  }

  void Start()
  {
    Skill moveSpeed = GameManager.Instance.Skills.FindWithName("MoveSpeed1");
    // An unlocked skill's Value replaces the inspector speed.
    if (moveSpeed.Unlocked)
      Speed = moveSpeed.Value;
  }

  void FixedUpdate()
  {
    Vector3 p = transform.position;
    // x moves by Movement × Speed × dt and stays within [MinX, MaxX].
    p.x = Mathf.Clamp(p.x + GameInput.Movement * Speed * Time.fixedDeltaTime, MinX, MaxX);
    if (_inAir)
    {
      // Speed updates before position. With JumpSpeed 9 and Gravity 30, the rise peaks after 0.3 s
      // at about 1.35 units.
      _ySpeed -= Gravity * Time.fixedDeltaTime;
      p.y += _ySpeed * Time.fixedDeltaTime;
      // Landing means returning to the height where the first jump began. Landing also re-arms the
      // double jump.
      if (p.y <= _groundY)
      {
        p.y = _groundY;
        _inAir = _doubleJumped = false;
      }
    }
    transform.position = p;
  }

  void onJumpPressed()
  {
    // A ground jump always works; in the air, one extra jump is allowed while DoubleJumpEnabled is
    // set.
    if (!_inAir)
    {
      Jump();
    }
    else if (DoubleJumpEnabled && !_doubleJumped)
    {
      _doubleJumped = true;
      Jump();
    }
  }

  // also the bounce after killing a hazard
  public void Jump()
  {
    // Ground height is recorded only when leaving the ground. A double jump or bounce keeps the
    // original height.
    if (!_inAir)
      _groundY = transform.position.y;
    _inAir = true;
    // Every jump resets vertical speed to JumpSpeed instead of adding to it.
    _ySpeed = JumpSpeed;
    _animator.SetTrigger("Jump");
  }

  public void OnCollisionWithHazard()
  {
    _animator.SetTrigger("Hit");
  }
}
