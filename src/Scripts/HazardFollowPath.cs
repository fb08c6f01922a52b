/*
 * Moves the object along Path at Speed path units per second while playing, setting the sampled
 * position each frame.
 */
using UnityEngine;

/// <summary>
/// hazard following path
/// </summary>
public class HazardFollowPath : ScriptBase
{
  public Path Path;
  // serialized
  public float Speed = 1;
  public bool PlayOnAwake = true;
  public bool Loop = false;
  float _f;

  public bool IsPlaying { get; private set; }

  // direction of movement along the path
  public Vector3 Direction
  {
    get
    {
      return (Vector3)(Path.SamplePosition(_f + 0.1f) - Path.SamplePosition(_f)).normalized;
    }
  }


  public virtual void Play()
  {
    IsPlaying = true;
  }

  public virtual void Pause()
  {
    IsPlaying = false;
  }

  public virtual void Stop()
  {
    IsPlaying = false;
    _f = 0;
  }

  protected virtual void Start()
  {
    if (PlayOnAwake)
      Play();
  }

  protected virtual void Update()
  {
    if (IsPlaying)
    {
      _f += Time.deltaTime * Speed;
      transform.position = Path.SamplePosition(_f);
      if (!Loop)
      {
        // Open paths end at NodesCount - 1 and loops at NodesCount; with 5 open nodes, play stops
        // once _f reaches 4 and _f returns to 0.
        int nodecount = Path.IsLoop ? Path.NodesCount : Path.NodesCount - 1;
        if (_f >= nodecount)
        {
          Stop();
        }
      }
    }
  }
}
