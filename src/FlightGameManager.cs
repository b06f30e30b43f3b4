/*
 * Runs one flight level: it holds the tuning values that FlightAircraft reads, flips IsPlaying and
 * the win and lose panels in StartGame, WinGame and LoseGame, and respawns the aircraft at the
 * last checkpoint passed in PlayAgain. UpdateCamera, called from the aircraft's LateUpdate, moves
 * the camera and redraws the progress marker, the fuel and repair bars and the rescue counter.
 * IsCatalinaGame picks between two courses with different checkpoints, finish lines, camera limits
 * and next scenes. Instance is assigned in Awake, before any script's Start reads it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlightGameManager : MonoBehaviour
{
    /// <summary>
    /// Picks the Catalina course: its finish at 2050, its one checkpoint at 1000, its camera limit,
    /// the rescue text and the next scene.
    /// </summary>
    [HideInInspector]
    public bool IsCatalinaGame = false;

    public static FlightGameManager Instance;
    public Image FuelBar;

    public Image RepairBar;
    public Text RescueText;

    public RectTransform Brass;
	/// <summary>
	/// How far the camera trails the aircraft's base x; also the negative of the camera's leftmost
	/// x.
	/// </summary>
	public float X;

   
	/// <summary>
	/// Gates all aircraft movement, fuel use and input; StartGame sets it, and WinGame and LoseGame
	/// clear it.
	/// </summary>
	public bool IsPlaying;

    

    public float CameraDistance = 30;

    public float Y = 15;

    // Constants
    public float MaxFuel = 1500;
    /// <summary>
    /// Health cap used by the aircraft's setter, smoke scaling and fire threshold.
    /// </summary>
    public float MaxHealth = 100;

    public float MinAltitude = 1;
    public float MaxAltitude = 25;

    public float MinVelocityX = 1;
    public float MaxVelocityX = 10;
    public float VelocityXOffset = 10;
    /// <summary>
    /// Largest forward lead the player can push; at this lead the aircraft flies at MaxVelocityX.
    /// </summary>
    public float XOffsetMax = 20;
    
    public float MaxVelocityY = 10;
    
	public GameObject WinPanel;
	public GameObject LosePanel;

    public Text WinText;
    public Text LoseText;

    int crashes;

    /// <summary>
    /// Counted by the aircraft on each life raft pickup; shown on the HUD and inserted into the win
    /// text.
    /// </summary>
    public int Rescues { get; set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Reports the level start under a name chosen by the course flag, so the flag must be set
        // before Start.
        AnalyticsManager.StartLevel(IsCatalinaGame ? "Catalina" : "GypsyMoth", true);
    }

	/// <summary>
	/// Reloads the current scene, which resets every object in the level.
	/// </summary>
	public void FinishGame() 
	{
        Application.LoadLevel(Application.loadedLevel);

	}

	/// <summary>
	/// The order matters: IsPlaying is set first, so the aircraft's AircraftUpdate moves it into
	/// place at once instead of returning early.
	/// </summary>
	public void StartGame() 
	{
        IsPlaying = true;
        LosePanel.SetActive(false);
        WinPanel.SetActive(false);
     
        FlightAircraft.Instance.Start();
		FlightAircraft.Instance.AircraftUpdate();

	    // Every BirdStrike in the scene is reset for the new attempt.
	    BirdStrike[] birds = FindObjectsOfType<BirdStrike>();
	    foreach (var bird in birds)
	    {
	        bird.Restart();
	    }
      

	}

	public void WinGame()
	{

        IsPlaying = false;

        if (IsCatalinaGame && WinText)
        {
            // The win text is used as a format string, with the rescue count filling its {0} slot.
            WinText.text = string.Format(WinText.text, Rescues);
        }


        WinPanel.SetActive(true);
	}

    /// <summary>
    /// Loads the next scene: the level enum value for one course, after setting Menu.SelectedLevel,
    /// or build index 4 for the Catalina course after reporting rescues.
    /// </summary>
    public void Finished()
    {
        AnalyticsManager.FinishLevel(false);
        if (!IsCatalinaGame)
        {
            Menu.SelectedLevel = 5;
            Application.LoadLevel((int)GameLevels.Level1);
            return;
        }

        AnalyticsManager.RescuedSailors(Rescues);
        Application.LoadLevel(4);

    }

	/// <summary>
	/// Zero health counts as a crash; any other loss is reported as running out of fuel. The
	/// checkpoint named in the message uses the same x thresholds as PlayAgain.
	/// </summary>
	public void LoseGame() 
	{

        AnalyticsManager.ShotDown(Mathf.RoundToInt(FlightAircraft.Instance.transform.position.x));

        CentralGameManager.Instance.PlayFail();
        IsPlaying = false;

        LosePanel.SetActive(true);


        if (FlightAircraft.Instance.Health <= 0)
        {
            LoseText.text =  "Oh no, you've crashed the plane!" + System.Environment.NewLine + System.Environment.NewLine;
        }
        else
        {
            LoseText.text = "Oh no, you've ran out of fuel!" + System.Environment.NewLine + System.Environment.NewLine;
        }

        float x = FlightAircraft.Instance.transform.position.x;

        string where = "Auckland";
        if (!IsCatalinaGame)
        {
            // The checks run in order and the last one passed wins: x 1800 passes 500 and 1500 but
            // not 2500, so the message names the 1500 checkpoint.
            if (x > 500)
            {
                where = "Parengarenga Harbour";
            }
            if (x > 1500)
            {
                where = "Norfolk Island";
            }
            if (x > 2500)
            {
                where = "Lord Howe Island";
            }

            LoseText.text += "You will be taken back to " + where + " for fuel and repairs.";
        }
        else
        {
            where = "Home Base";

            if (x > 1000)
            {
                where = "halfway point";
            }
            LoseText.text += "You will be taken back to the " + where + " for repairs.";
        }
	}

    /// <summary>
    /// Respawns at the last checkpoint passed: x 1800 restarts at 1500 on the first course, and x
    /// 1200 restarts at 1000 on the Catalina course. The y of 0 is raised to MinAltitude by the
    /// AircraftUpdate inside StartGame.
    /// </summary>
    public void PlayAgain()
    {
        float x = FlightAircraft.Instance.transform.position.x;
        int forward = 0;
        if (!IsCatalinaGame)
        {
            if (x > 500)
            {
                forward = 500;
            }
            if (x > 1500)
            {
                forward = 1500;
            }
            if (x > 2500)
            {
                forward = 2500;
            }
        }
        else
        {
            if (x > 1000)
            {
                forward = 1000;
            }
        }

        FlightAircraft.Instance.transform.position = new Vector3(forward, 0, 0);

        StartGame();
    }

    /// <summary>
    /// Splits the course into three equal legs for the progress marker: x 2000 lies halfway through
    /// the 1500–2500 leg, giving 1/3 + 0.5 × 1/3 = 0.5. At x 3450 or more, progress stays at 1, and
    /// InverseLerp clamps negative x to 0.
    /// </summary>
    public void UpdateCamera()
    {
        float progress = 1;
        float xLoc = FlightAircraft.Instance.transform.localPosition.x;
        
        if (xLoc < 1500)
        {
            progress = Mathf.InverseLerp(0, 1500, xLoc) * 1 / 3.0f;

        }
        else if (xLoc < 2500)
        {
            progress = (1 / 3.0f) + (Mathf.InverseLerp(1500, 2500, xLoc) * 1 / 3.0f);
        }
        else if (xLoc < 3450)
        {
            progress = (2 / 3.0f) + (Mathf.InverseLerp(2500, 3450, xLoc) * 1 / 3.0f);
        }

        if (Brass)
        {
            float left = -261.7875f;
            float right = 256.66873f;
            // The marker's end points are multiplied by the screen aspect ratio, so its track
            // stretches with wider screens.
            left *= Screen.width / (float) Screen.height;
            right *= Screen.width / (float)Screen.height;
            Brass.anchoredPosition = new Vector2(Mathf.Lerp(left, right, progress), Brass.anchoredPosition.y);
        }

        if (FuelBar)
        {
            // A full tank is 200 units wide: 750 of 1500 fuel gives 100.
            FuelBar.rectTransform.sizeDelta = new Vector2(((FlightAircraft.Instance.Fuel / MaxFuel) * 200), FuelBar.rectTransform.sizeDelta.y);
        }

        if (RescueText)
        {
            RescueText.text = Rescues + " / 30";
        }
       
        // The repair bar divides by a fixed 100 rather than MaxHealth, so 60 health gives a width
        // of 120.
        RepairBar.rectTransform.sizeDelta = new Vector2((FlightAircraft.Instance.Health / 100.0f) * 200, RepairBar.rectTransform.sizeDelta.y);

        // The camera stops at x 3400, or at 2000 on the Catalina course, so it halts just before
        // each finish line.
        int maxCameraX = 3400;

        if (IsCatalinaGame)
        {

			maxCameraX = 2000;
        }
		// The camera follows the plane without the XOffset lead, so pushing forward moves the
		// plane ahead on screen. The camera is kept within -X to maxCameraX.
		float cameraX =  Mathf.Clamp(FlightAircraft.Instance.transform.position.x - X - FlightAircraft.Instance.XOffset, -X, maxCameraX);

		Camera.main.transform.position = new Vector3(cameraX, Y, -CameraDistance);
    }

   
   
}
