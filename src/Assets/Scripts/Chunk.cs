// One chunk of a stage: its speed and which prefab list it comes from
[System.Serializable]
public class Chunk
{
    public float Speed;
    public ChunkDifficulty Difficulty;
}
