/*
 * A coin magnet whose active state is its 2D trigger collider. Enabling it resets the timer.
 * Update counts time and, once past MagnetTime, invokes OnMagnetFinished and disables the
 * collider. Coin pickups that enter the trigger are flagged to use the magnet.
 */
using System;
using UnityEngine;

public class Magnet : ScriptBase
{
	public static Magnet Instance;

	public float MagnetTime = 10;

    public event Action OnMagnetFinished = () => { };

	Collider2D _collider;
	float _timer = 0;
	public float NormalizedTimer
	{
		// Fraction of the magnet time that has elapsed, e.g. 5 s of 10 gives 0.5.
		get { return _timer / MagnetTime; }
	}

	public void EnableMagnet()
	{
		EnableMagnet(true);
	}
	public void EnableMagnet(bool value)
	{
		_collider.enabled = value;
		_timer = 0;
	}

	public bool HasMagnet { get { return _collider.enabled; } }

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		_collider = GetComponent<Collider2D>();
	}
	
	void Start ()
	{
        Skill magnetSkill =
         GameManager.Instance.Skills.FindWithName("Magnet");
        // An unlocked Magnet skill replaces the default duration with its Value.
        if (magnetSkill.Unlocked)
		    MagnetTime = magnetSkill.Value;
	}

	void Update()
	{
		if (_collider.enabled)
		{
			_timer += Time.deltaTime;
			if (_timer > MagnetTime)
			{
				OnMagnetFinished.Invoke();
				_collider.enabled = false;
			}
		}
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        PickUp pickUp = other.GetComponent<PickUp>();
        if (pickUp && pickUp.Type == PickUpType.Coin)
            pickUp.UseMagnet = true;
    }
}
