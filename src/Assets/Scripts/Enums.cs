// the names of the mission classes: Mission.Open makes the class from the name
public enum MissionType
{
    CollectCoin,
    CollectMagnet,
    CollectShield,
    CollectScore2X,
    CollectScoreAdd,
    CollectScoreAdd2,
    CollectScoreAdd3,
    CollectTorch,
    CollectTorch2,
    CollectTorch3,
    CollectTorchSlow,
    CollectTorchUnlimit,
    HitHazard0,
    HitHazard1,
    HitHazard2,
    HitHazard3,
    HitHazard4,
    HitHazard5,
    HitHazard6
}

// HitHazard0..6 count these by index
public enum HazardType
{
    Bush,
    Fly,
    Thunder,
    Bat,
    Water,
    Wolf,
    Spike
}

public enum PickUpType
{
    Coin,
    ScoreAdd,
    ScoreAdd2,
    ScoreAdd3,
    Torch,
    Torch2,
    Torch3,
    Score2X,
    Shield,
    Magnet,
    TorchSlow,
    TorchUnlimit,
    LifeSaver,
    Heaven
}

public enum BuffType
{
    Magnet,
    Shield,
    TorchSlow,
    Heaven,
    LifeSaver
}

// what a mission group gives: a buff has the same name in BuffType
public enum MissionReward
{
    Magnet,
    Shield,
    TorchSlow,
    Heaven,
    LifeSaver,
    None
}

public enum UIBuffType
{
    Magnet,
    Score2X,
    TorchSlow,
    Shield
}

public enum DailyRewardItem
{
    None,
    Coin,
    Ticket,
    Avatar
}

// index into World.ChunkPrefabs
public enum ChunkDifficulty
{
    Easy,
    Medium,
    Hard
}

// the control type as GameInput.InputType keeps it: 0 is tilt
public static class InputType
{
    public const int Tilt = 0;
    public const int New = 1;
}
