/*
 * Endless scrolling world that spawns level chunk prefabs end to end and moves them left each
 * physics step. Stages loaded from the "Stages" resource list chunks with a difficulty and a
 * speed. generateNewChunk walks that list, drawing prefabs from per-difficulty shuffled bags.
 * FixedUpdate scrolls every chunk and every registered following object by the same delta. Once
 * the middle chunk is crossed, it spawns a new chunk and destroys the oldest, so three chunks stay
 * live with the current one at index 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class World : ScriptBase
{
    public static World Instance;
    public List<ChunkPrefabList> ChunkPrefabs = new List<ChunkPrefabList>();
    public GameObject TorchPrefab;
    public int SkipStage2OnReachScore = 500;

    /// <summary>
    /// Transforms added here receive the same per-step delta as the chunks.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public HashSet<Transform> WorldFollowingObjects = new HashSet<Transform>();
    private StageCollection _stages;
    /// <summary>
    /// One bag of remaining prefab indices per difficulty, refilled and reshuffled by getRandom
    /// when empty.
    /// </summary>
    private List<List<int>> _shuffledChunks = new List<List<int>>();
    private List<Transform> _chunksTransforms = new List<Transform>();
    /// <summary>
    /// After Start, the front entry is the speed of _chunksTransforms[1].
    /// </summary>
    private Queue<float> _speeds = new Queue<float>();
    private ChunkObject _lastChunkObject;
    /// <summary>
    /// Distance scrolled into _chunksTransforms[1], measured against its End's local x.
    /// </summary>
    private float _totalMovement;
    private int _currentStageIndex;
    private int _currentChunkIndex;

    public string CurrentChunkName
    {
        get
        {
            // Index 1 is the chunk being crossed; the "(Clone)" suffix that Instantiate adds is
            // stripped.
            if (_chunksTransforms.Count > 1 && _chunksTransforms[1] != null)
            {
                return _chunksTransforms[1].name.Replace("(Clone)", "");
            }
            return null;
        }
    }

    public float NormalizedStageProgress
    {
        get
        {
            // For example, stage index 2 of 5 stages gives 2/4 = 0.5.
            return (float)_currentStageIndex / (_stages.Count - 1);
        }
    }

    public Stage CurrentStage
    {
        get
        {
            return _stages[_currentStageIndex];
        }
    }

    public static Transform CurrentWorldTransform
    {
        get
        {
            // Checks this world first, then the tutorial world, and otherwise returns heaven.
            if (Instance && Instance.gameObject.activeInHierarchy)
            {
                return Instance.transform;
            }
            if (TutorialWorld.Instance && TutorialWorld.Instance.gameObject.activeInHierarchy)
            {
                return TutorialWorld.Instance.transform;
            }
            return Heaven.Instance.transform;
        }
    }

    [System.Serializable]
    public class ChunkPrefabList
    {
        public List<GameObject> Prefabs = new List<GameObject>();
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        _stages = Resources.Load<StageCollection>("Stages");
    }

    void Start()
    {
        for (int i = 0; i < ChunkPrefabs.Count; i++)
        {
            _shuffledChunks.Add(new List<int>());
        }
        // Three chunks: the one behind, the current one and the next.
        generateNewChunk();
        generateNewChunk();
        generateNewChunk();
        // Drops the first chunk's speed so the queue front matches the chunk at index 1.
        _speeds.Dequeue();
    }

    void FixedUpdate()
    {
        if (!GameManager.Instance.GameEnded)
        {
            float movement = _speeds.Peek() * Time.fixedDeltaTime;
            Transform end = _chunksTransforms[1].GetComponent<ChunkObject>().End;
            // For example, 5 units into a chunk whose End is at local x 20 gives 0.25.
            float normalizedPosition = _totalMovement / end.localPosition.x;
            float nextY = _chunksTransforms[1].position.y;
            float currentY = end.position.y;
            // Everything is moved down by the ground height interpolated between the chunk's
            // origin and its End.
            float targetY = Mathf.Lerp(nextY, currentY, normalizedPosition);
            Vector3 delta = new Vector3(-movement, -targetY, 0);
            for (int i = 0; i < _chunksTransforms.Count; i++)
            {
                _chunksTransforms[i].Translate(delta);
            }
            foreach (Transform trans in WorldFollowingObjects)
            {
                trans.Translate(delta);
            }

            _totalMovement += movement;
            // On passing End, a chunk is added and the oldest removed, and the overshoot is
            // carried over.
            if (_totalMovement > end.localPosition.x)
            {
                // Dequeuing first keeps the front aligned with the chunk that becomes index 1.
                _speeds.Dequeue();
                generateNewChunk();
                Destroy(_chunksTransforms[0].gameObject);
                _chunksTransforms.RemoveAt(0);
                _totalMovement -= end.localPosition.x;
            }
        }
    }

    int getRandom(ChunkDifficulty difficulty)
    {
        // The difficulty's int value selects both the prefab list and its bag.
        int index = (int)difficulty;
        List<int> possibleValues = _shuffledChunks[index];
        if (possibleValues.Count == 0)
        {
            for (int i = 0, n = ChunkPrefabs[index].Prefabs.Count; i < n; i++)
            {
                possibleValues.Add(i);
            }
            Util.Shuffle(possibleValues);
        }
        return Util.Pop(possibleValues);
    }

    private void generateNewChunk()
    {
        Stage stage = _stages[_currentStageIndex];
        Chunk chunk = stage.Chunks[_currentChunkIndex];
        // Speeds are queued in the same order as chunks are spawned.
        _speeds.Enqueue(chunk.Speed);
        List<GameObject> prefabs = ChunkPrefabs[(int)chunk.Difficulty].Prefabs;
        int next = getRandom(chunk.Difficulty);
        Vector3 position;
        if (_lastChunkObject != null)
        {
            // Starting at the previous chunk's End joins the chunks; z is flattened to 0.
            position = _lastChunkObject.End.position;
            position.z = 0;
        }
        else
        {
            // The first chunk is offset by minus its End's local position, cancelling that offset.
            position = -prefabs[next].GetComponent<ChunkObject>().End.localPosition;
        }
        Transform trans = Instantiate(prefabs[next], position, Quaternion.identity).GetComponent<Transform>();
        _chunksTransforms.Add(trans);
        trans.parent = transform;

        _lastChunkObject = trans.GetComponent<ChunkObject>();

        // When a stage's chunks run out, play moves to the next stage, or stays on the last stage
        // and repeats it.
        _currentChunkIndex++;
        if (_currentChunkIndex >= stage.Chunks.Count)
        {
            if (_currentStageIndex < _stages.Count - 1)
            {
                _currentStageIndex++;
                // Players whose best score exceeds SkipStage2OnReachScore skip stage index 1.
                if (_currentStageIndex == 1 && SaveData.BestScore > SkipStage2OnReachScore)
                {
                    _currentStageIndex++;
                }
            }
            _currentChunkIndex = 0;
        }
    }

    public void ClearChunksContent()
    {
        for (int i = 0; i < _chunksTransforms.Count; i++)
        {
            Transform chunk = _chunksTransforms[i];
            GroundMesh mesh = chunk.GetComponentInChildren<GroundMesh>();
            Transform end = chunk.GetComponent<ChunkObject>().End;
            // End and the ground mesh are detached so the destroy loop spares them; both are
            // reattached afterwards.
            end.parent = null;
            mesh.transform.parent = null;
            for (int j = chunk.childCount - 1; j >= 0; j--)
            {
                Destroy(chunk.GetChild(j).gameObject);
            }
            mesh.transform.parent = chunk;
            Path path = mesh.GetComponent<Path>();
            // Node 0 and node 1 get tangents a third and two thirds of the way between them,
            // making the ground straight.
            path.RemoveMedianNodes();
            Vector2 start = path.GetNodePosition(0);
            Vector2 end2 = path.GetNodePosition(1);
            path.SetNodeRightTangent(0, start + (end2 - start) * 0.33f);
            path.SetNodeRightTangent(1, start + (end2 - start) * 0.66f);
            mesh.UpdateMesh();
            end.parent = chunk;
        }
        // Earlier following objects stop scrolling and only the new torch follows.
        WorldFollowingObjects.Clear();
        Vector3 torchPosition = _chunksTransforms[_chunksTransforms.Count - 1].GetComponent<ChunkObject>().End.position;
        // The torch sits 2 units behind and 1 unit above the last chunk's End.
        torchPosition += new Vector3(-2, 1, 0);
        GameObject torch = Instantiate(TorchPrefab, torchPosition, Quaternion.identity);
        WorldFollowingObjects.Add(torch.transform);
    }
}
