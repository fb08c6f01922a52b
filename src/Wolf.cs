/*
 * Wolf hazard that drives an Animator while following its path. Play and Stop flip the PathStarted
 * and PathFinished flags, and Play also sounds the attack. Each LateUpdate nudges the wolf forward
 * and flags whether it rose since the previous frame. During the two loop states it is tilted
 * along -Direction; otherwise it is kept upright.
 */
using UnityEngine;

public class Wolf : HazardFollowPath
{
    Vector3 _lastPos;
    Animator _animator;
    int _loopUpName, _loopDownName;

    public override void Play()
    {
        base.Play();
        _animator.SetBool("PathStarted", true);
        _animator.SetBool("PathFinished", false);
        AudioManager.Instance.Play("WolfAttack");
    }

    public override void Stop()
    {
        base.Stop();
        _animator.SetBool("PathFinished", true);
        _animator.SetBool("PathStarted", false);
    }

    protected override void Start()
    {
        _animator = GetComponent<Animator>();
        base.Start();
        _loopUpName = Animator.StringToHash("WolfLoopUp");
        _loopDownName = Animator.StringToHash("WolfLoopDown");
        GetComponentInChildren<CircleCollider2D>().enabled = true;
        transform.Find("CollisionBox").gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        transform.Translate(Vector3.forward * 0.1f);
        // Compares against the previous frame's position, which is stored at the end of this
        // method.
        _animator.SetBool("MoveUp", (transform.position - _lastPos).y > 0);

        int animationName = _animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        if (animationName == _loopDownName || animationName == _loopUpName)
        {
            // Local x faces away from Direction, then the wolf is rotated a further -20 degrees
            // about z.
            transform.right = -Direction;
            transform.Rotate(Vector3.forward * -20f);
        }
        else
        {
            transform.up = Vector3.up;
        }
        _lastPos = transform.position;
    }
}
