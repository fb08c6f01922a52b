// The heaven world: drops coins while the player is in heaven
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each frame `_timer` counts up, and a coin drops once per 1/CoinRate seconds. With CoinRate 2,
/// that is one coin every 0.5 s.
/// </summary>
public class Heaven : MonoBehaviour
{
  public static Heaven Instance;
  public GameObject CoinPrefab;
  public float CoinRate = 2; // coins per second
  public float DropWidth = 8;
  public float DropHeight = 6;
  public float FallSpeed = 3;

  List<PickUp> _coins = new List<PickUp>();
  float _timer;

  void Awake()
  {
    Instance = this;
  }

  void Start()
  {
    Skill coinRate = GameManager.Instance.Skills.FindWithName("HeavenCoinRate");
    // An unlocked skill's Value replaces the inspector rate.
    if (coinRate.Unlocked)
      CoinRate = coinRate.Value;
  }

  void Update()
  {
    _timer += Time.deltaTime;
    if (_timer >= 1 / CoinRate)
    {
      // `_timer` is set back to zero instead of having the interval subtracted, so any time left
      // over past the interval is lost.
      _timer = 0;
      // The coin starts DropHeight above this object, offset sideways by at most half of DropWidth
      // either way.
      Vector3 position = transform.position + new Vector3(Random.Range(-0.5f, 0.5f) * DropWidth, DropHeight, 0);
      GameObject coin = Instantiate(CoinPrefab, position, Quaternion.identity);
      coin.transform.parent = transform;
      _coins.Add(coin.GetComponent<PickUp>());
    }

    // Coins that were picked up or destroyed test as false. They are pruned here so the loop never
    // touches a destroyed transform.
    _coins.RemoveAll(c => !c);
    foreach (PickUp coin in _coins)
    {
      // Magnetised coins are moved toward the player by PickUp.Update instead of falling.
      if (!coin.UseMagnet)
        coin.transform.Translate(Vector3.down * (FallSpeed * Time.deltaTime));
      // A coin dies once it is DropHeight below this object, so it falls 2 × DropHeight in total.
      if (coin.transform.position.y < transform.position.y - DropHeight)
        Destroy(coin.gameObject);
    }
  }

  public void RemoveAllDropedCoins()
  {
    foreach (PickUp coin in _coins)
    {
      if (coin)
        Destroy(coin.gameObject);
    }
    _coins.Clear();
  }
}
