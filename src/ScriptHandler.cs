/*
 * Holds inspector-set references to the game's components, exposes most of them as read-only
 * properties and drives their setup: Awake calls each Init in a fixed order, and Start, which
 * Unity runs after all Awake calls, begins the opening sequence and the shape spawner.
 */
using UnityEngine;

public class ScriptHandler : MonoBehaviour
{
    [SerializeField] private StorageSystem storageSystem;
    [SerializeField] private GameController gameController;
    [SerializeField] private ObjectPooler objectPooler;
    [SerializeField] private CameraHandler cameraHandler;
    [SerializeField] private UIManager uiManager;
    [SerializeField] private PlatformHandler platformHandler;
    [SerializeField] private FlowerHandler flowerHandler;
    [SerializeField] private MaskHandler maskHandler;
    [SerializeField] private ColorHandler colorHandler;
    [SerializeField] private Server server;
    [SerializeField] private Client client;
    [SerializeField] private InputHandler inputHandler;
    [SerializeField] private PlayerHandler playerHandler;
    [SerializeField] private SlotHandler slotHandler;
    [SerializeField] private AudioHandler audioHandler;
    [SerializeField] private SpawnerShape spawnerShape;

    public StorageSystem StorageSystem => storageSystem;
    public GameController GameController => gameController;
    public ObjectPooler ObjectPooler => objectPooler;
    public CameraHandler CameraHandler => cameraHandler;
    public UIManager UIManager => uiManager;
    public PlatformHandler PlatformHandler => platformHandler;
    public FlowerHandler FlowerHandler => flowerHandler;
    public MaskHandler MaskHandler => maskHandler;

    public ColorHandler ColorHandler => colorHandler;
    public Server Server => server;
    public Client Client => client;

    public InputHandler InputHandler => inputHandler;

    public PlayerHandler PlayerHandler => playerHandler;

    public SlotHandler SlotHandler => slotHandler;

    public AudioHandler AudioHandler => audioHandler;

    public void Awake()
    {
        // Storage loads saved player data first, before any later Init runs.
        storageSystem.Init(this);
        // ObjectPooler.Init builds poolDictionary, which every pool method reads, so it runs
        // before all components listed after it.
        objectPooler.Init();
        server.Init(this);
        client.Init(this);
        audioHandler.Init(this);
        uiManager.Init(this);
        cameraHandler.Init();
        platformHandler.Init();
        flowerHandler.Init();
        maskHandler.Init();
        playerHandler.Init(this);
        inputHandler.Init(this);
        slotHandler.Init(this);
        spawnerShape.Init(this);
        // GameController is initialized last; its opening sequence calls mask and platform
        // handlers whose methods return early until their own Init has run.
        gameController.Init(this);
    }
    private void Start ()
    {
        gameController.OnStart();
        // The spawner is enabled once OnStart has started the opening coroutine, which continues
        // over later frames.
        spawnerShape.EnableSpawner();
    }
}
