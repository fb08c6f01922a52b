/*
 * Defines one collect mission per pickup kind. Each one gives CollectItem a saved progress key,
 * the MissionManager delegate it listens on, and its MissionType. CollectHook reads and writes a
 * delegate field of MissionManager.Instance, so the += and -= in CollectItem add and remove the
 * handler on that field. Most kinds count 1 per pickup, while the coin and score-add kinds count
 * the current badge buff instead.
 */
using System;
using UnityEngine;

[Serializable]
public class CollectCoin : CollectItem
{
    /// <summary>
    /// Progress across rounds is kept under this key unless the mission is one-round.
    /// </summary>
    public override string SaveKey { get { return "MSN_COIN_CNT"; } }
    /// <summary>
    /// Both the getter and the setter go through MissionManager.Instance, so it must exist when the
    /// mission is opened and when it closes.
    /// </summary>
    public override System.Action CollectHook { get { return MissionManager.Instance.CoinCollected; } set { MissionManager.Instance.CoinCollected = value; } }
    public override MissionType Type { get { return MissionType.CollectCoin; } }
    public override int CollectAmount
    {
        // Each coin pickup counts as the current coin badge buff. For example, a buff of 2
        // finishes a 50-coin mission after 25 pickups.
        get { return MissionManager.Instance.CurrentCoinBadgeBuff; }
    }
}

[Serializable]
public class CollectMagnet : CollectItem
{
    public override string SaveKey { get { return "MSN_MAGNET_CNT"; } }
    /// <summary>
    /// Counts one per magnet picked up, which is the default CollectAmount.
    /// </summary>
    public override System.Action CollectHook { get { return MissionManager.Instance.MagnetCollected; } set { MissionManager.Instance.MagnetCollected = value; } }
    public override MissionType Type { get { return MissionType.CollectMagnet; } }
}

[Serializable]
public class CollectShield : CollectItem
{
    public override string SaveKey { get { return "MSN_SHIELD_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.ShieldCollected; } set { MissionManager.Instance.ShieldCollected = value; } }
    public override MissionType Type { get { return MissionType.CollectShield; } }
}
[Serializable]
public class CollectScore2X : CollectItem
{
    public override string SaveKey { get { return "MSN_SCR2X_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.Score2XCollected; } set { MissionManager.Instance.Score2XCollected = value; } }
    public override MissionType Type { get { return MissionType.CollectScore2X; } }
}
[Serializable]
public class CollectScoreAdd : CollectItem
{
    public override string SaveKey { get { return "MSN_SCRADD_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.ScoreAddCollected; } set { MissionManager.Instance.ScoreAddCollected = value; } }
    public override MissionType Type { get { return MissionType.CollectScoreAdd; } }
    public override int CollectAmount {
        // Each score-add pickup counts as the score-add badge buff. The other two score-add kinds
        // use the same buff.
        get { return MissionManager.Instance.CurrentScoreAddBadgeBuff;  }
    }
}
[Serializable]
public class CollectScoreAdd2 : CollectItem
{
    /// <summary>
    /// Has its own key, so its progress is kept apart from the other score-add kinds.
    /// </summary>
    public override string SaveKey { get { return "MSN_SCRADD2_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.ScoreAdd2Collected; } set { MissionManager.Instance.ScoreAdd2Collected = value; } }
    public override MissionType Type { get { return MissionType.CollectScoreAdd2; } }
    public override int CollectAmount
    {
        get { return MissionManager.Instance.CurrentScoreAddBadgeBuff; }
    }
}
[Serializable]
public class CollectScoreAdd3 : CollectItem
{
    public override string SaveKey { get { return "MSN_SCRADD3_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.ScoreAdd3Collected; } set { MissionManager.Instance.ScoreAdd3Collected = value; } }
    public override MissionType Type { get { return MissionType.CollectScoreAdd3; } }
    public override int CollectAmount
    {
        get { return MissionManager.Instance.CurrentScoreAddBadgeBuff; }
    }
}

[Serializable]
public class CollectTorch : CollectItem
{
    /// <summary>
    /// Each torch kind listens on its own delegate and saves under its own key, so progress on one
    /// torch kind never counts toward another.
    /// </summary>
    public override string SaveKey { get { return "MSN_TORCH_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.TorchCollected; } set { MissionManager.Instance.TorchCollected = value; } }
    public override MissionType Type { get { return MissionType.CollectTorch; } }
}

[Serializable]
public class CollectTorch2 : CollectItem
{
    public override string SaveKey { get { return "MSN_TORCH2_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.Torch2Collected; } set { MissionManager.Instance.Torch2Collected = value; } }
    public override MissionType Type { get { return MissionType.CollectTorch2; } }
}

[Serializable]
public class CollectTorch3 : CollectItem
{
    public override string SaveKey { get { return "MSN_TORCH3_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.Torch3Collected; } set { MissionManager.Instance.Torch3Collected = value; } }
    public override MissionType Type { get { return MissionType.CollectTorch3; } }
}

[Serializable]
public class CollectTorchSlow : CollectItem
{
    public override string SaveKey { get { return "MSN_TORCHSLW_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.TorchSlowCollected; } set { MissionManager.Instance.TorchSlowCollected = value; } }
    public override MissionType Type { get { return MissionType.CollectTorchSlow; } }
}

[Serializable]
public class CollectTorchUnlimit : CollectItem
{
    /// <summary>
    /// Follows the same pattern as the other torch kinds and counts one per pickup.
    /// </summary>
    public override string SaveKey { get { return "MSN_TORCHUNL_CNT"; } }
    public override System.Action CollectHook { get { return MissionManager.Instance.TorchUnlimitCollected; } set { MissionManager.Instance.TorchUnlimitCollected = value; } }
    public override MissionType Type { get { return MissionType.CollectTorchUnlimit; } }
}
