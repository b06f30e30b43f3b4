/*
 * Holds the scene's singleton and shared configuration, spawns the player aircraft, and builds
 * each level from pooled objects laid out in a row along x. The other scripts here read Instance
 * and Configuration statically, so this Awake must have run before they use them. Setting LevelID
 * clears the raft, submarine, gunboat and Zero pools and spawns the new level's objects. Setting
 * it past the last level only flags the game as complete. LateUpdate then frames the camera from
 * the player's position and pan value, after the player's Update has moved it this frame.
 */
using System.Linq;
using UnityEngine;

public class CatalinaGameManager : MonoBehaviour { 
    public static CatalinaGameManager Instance;
    public static CatalinaGameConfiguration Configuration;

    public PoolManager LifeBoatManager;
    public PoolManager SubmarineManager;
    public PoolManager GunBoatManager;
    public PoolManager ZeroManager;

    public PoolManager TorpedoManager;
    public PoolManager BombManager;
    public PoolManager ExplosionManager;

    public PoolManager EnemyFireManager;
    public PoolManager GuyManager;

    [SerializeField]
    CatalinaGameConfiguration GameConfiguration;

    public int GuysLeft;

    // ----------------------------------- FUNCTIONS -----------------------------------

    void Awake()
    {
        Instance = this;
        Configuration = GameConfiguration;

        // Create the Catalina instance.
        GameObject.Instantiate(Configuration.CatalinaPrefab, Configuration.CatalinaStartingPosition, Quaternion.identity);

        // Start the level.
        LevelID = 0;
    }

    int _levelID;
    public int LevelID
    {
        // An out-of-range value leaves _levelID and the spawned objects unchanged and only sets
        // isComplete, which the controller reads to force the aircraft down and slow it.
        set
        {
            // Detect if the last level was finished.
            if (value >= Configuration.Levels.Count)
            {
                isComplete = true;
                return;
            }

            // Set the level ID.
            _levelID = value;

            // Clear the previous level.
            LifeBoatManager.Clear();
            SubmarineManager.Clear();
            GunBoatManager.Clear();
            ZeroManager.Clear();

            // Create the level's objects.
            int index = 0;
            foreach (CatalinaGameLevel.LevelObjects lvl in Configuration.Levels[value].Level)
            {
                // Objects sit one slot apart. With FirstObjectDistance 20 and ObjectSeparation 10,
                // the third entry (index 2) spawns at x = 40 before its per-type offset. Index
                // counts every entry, including ones that match no case below.
                Vector3 offset = new Vector3(Configuration.FirstObjectDistance + Configuration.ObjectSeparation * index, 0, 0);
                
                switch (lvl)
                { 
                    case CatalinaGameLevel.LevelObjects.LifeRaft:
                        LifeBoatManager.Spawn(offset + new Vector3(0, 0, -2), Quaternion.identity);

                        // Increase the remaining guys by one for each child.
                        GuysLeft += LifeBoatManager.Prefab.transform.childCount;
                        break;

                    case CatalinaGameLevel.LevelObjects.Submarine:
                        SubmarineManager.Spawn(offset + new Vector3(0, 13.5f, 2), Quaternion.identity);
                        break;

                    case CatalinaGameLevel.LevelObjects.Gunboat:
                        GunBoatManager.Spawn(offset + new Vector3(0, 15, 2), Quaternion.identity);
                        break;

                    case CatalinaGameLevel.LevelObjects.Zero:
                        ZeroManager.Spawn(offset + new Vector3(0, 15, 0), Quaternion.identity);
                        break;
                }

                index++;
            }
        }

        get
        {
            return _levelID;
        }
    }

    public bool isComplete;

    void LateUpdate()
    {
        // If the player hits the ESC key, restart the level.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Reloading the active scene resets everything, and the return skips the camera update
            // for this frame.
            Application.LoadLevel(Application.loadedLevel);
            return;
        }

        // Keep the camera at a comfortable distance.
        float minCameraX = CatalinaController.Instance.transform.position.x - Configuration.CameraBox.x;
        float maxCameraX = minCameraX + Configuration.CameraBox.width;

        float minCameraY = CatalinaController.Instance.transform.position.y - Configuration.CameraBox.y;
        float maxCameraY = minCameraY + Configuration.CameraBox.height;

        // _cameraPan runs from 0 to 1, so 0.5 gives minCameraX plus half the box width and the
        // ends pin the camera to either edge of the box. The result is then kept MinimumCameraX
        // inside each end of the level.
        float desiredCameraX = Mathf.Lerp(minCameraX, maxCameraX, CatalinaController.Instance._cameraPan);
        desiredCameraX = Mathf.Max(Configuration.MinimumCameraX, desiredCameraX);
        desiredCameraX = Mathf.Min(Configuration.LevelWidth - Configuration.MinimumCameraX, desiredCameraX);

        float desiredCameraY = Mathf.Clamp(
            Camera.main.transform.position.y + CatalinaController.Instance.Velocity.y * Time.deltaTime * Configuration.CameraSensitivity.y, 
            minCameraY, 
            maxCameraY);

        // InverseLerp clamps to 0..1. With MinAltitude 0, MaximumCameraAltitude 20 and the plane
        // at y 5, lerp is 0.25, and a MinimumCameraAltitude of 4 gives a camera y of 4 + 0.25 * 16
        // = 8.
        float lerp = Mathf.InverseLerp(CatalinaController.Instance.Config.MinAltitude, Configuration.MaximumCameraAltitude, CatalinaController.Instance.transform.position.y);
        desiredCameraY = Mathf.Lerp(Configuration.MinimumCameraAltitude, Configuration.MaximumCameraAltitude, lerp);
        
        // CameraDistance is negated so the camera sits on the negative-z side of the play plane.
        Camera.main.transform.position = new Vector3(desiredCameraX, desiredCameraY, -Configuration.CameraDistance);
    }
}
