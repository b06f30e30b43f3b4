/*
 * Plays a teleport-in sequence that introduces the player. Restart applies the one-time scene
 * setup (object lists, dialogue clearing, music, subtitle) and arms the sequence. LateUpdate steps
 * starterState from 0 to 3 along one timer. The teleporter pops in, idles and pops out while the
 * player is pinned inside it and the camera is held on it. The player is then released with a
 * jump, camera control is handed back, and the sequence ends once the pop-out is done.
 */
using UnityEngine;

public class TeleporterIn : MonoBehaviour
{
    [Header("Level ID for analytics")]
    public float LevelID;

    [Header("Music")]
    public AudioClip Music;

    [Header("Starting teleport?")]
    public bool Starter;

    [Header("Starting state")]
    public GameObject[] EnableThese;
    public GameObject[] DisableThese;
    public DialogueZoneManager[] FinishTheseDialogues;

    [Header("Teleporter Animation Timings (these are relative times, one after another in order)")]
    public float InitialDelay = 0.5f;
    public float PopInTime = 2.0f; // Includes swelling on overshoot and back
    public float PopInTrim = -0.5f;
    public float IdleTime = 2.0f;
    public float PopOutTime = 0.5f;

    [Header("Player Timings (These are all absolute times from the start of the animation)")]
    public float TeleportAfterXSeconds = 2.25f;
    public float RegainCameraControlAfterXSeconds = 3f;

    [Header("Subtitle text")]
    public string SubtitleText;

    private float timer = 0f;
    /// <summary>
    /// 0 = setup pending, 1 = player hidden, 2 = player released, 3 = camera released.
    /// </summary>
    private int starterState = 0;

    private Vector3 originalScale;

    private CharacterBehavior player;
    private CameraController camera;

    // Use this for initialization
	void Start ()
    {
        originalScale = transform.localScale;

        // Only a starter teleporter runs automatically, and only when the menu selected level 0.
        if (Starter && Menu.SelectedLevel == 0)
        {
            Restart();
        }
    }

    public void Restart()
    {
        InventoryManager.Instance.Clear();

        PersistentSingleton<CentralGameManager>.Instance.PlayTeleport();

        AnalyticsManager.StartLevel(LevelID.ToString());

        Starter = true;
        starterState = 0;
        timer = 0f;

        if (DisableThese != null)
        {
            foreach (GameObject obj in DisableThese)
            {
                obj.gameObject.SetActive(false);
            }
            // Nulling each list makes the enable/disable changes apply on the first Restart only.
            DisableThese = null;
        }

        if (EnableThese != null)
        {
            foreach (GameObject obj in EnableThese)
            {
                obj.gameObject.SetActive(true);
            }
            EnableThese = null;
        }

        if (FinishTheseDialogues != null)
        {
            foreach (DialogueZoneManager obj in FinishTheseDialogues)
            {
                obj.IWant.Clear();
                obj.IWillGiveThese.Clear();
                obj.IWillSell = null;
                obj.IWillBuy = null;
            }
            FinishTheseDialogues = null;
        }

        
        if (Music != null)
        {
            PersistentSingleton<CentralGameManager>.Instance.Music.clip = Music;
            PersistentSingleton<CentralGameManager>.Instance.Music.loop = true;
            PersistentSingleton<CentralGameManager>.Instance.Music.Play();
        }

        if (!string.IsNullOrEmpty(SubtitleText))
        {
            PersistentSingleton<CentralGameManager>.Instance.SetSubtitleText(SubtitleText);
        }
    }

    void LateUpdate()
    {
        if (player == null)
            player = GameObject.FindObjectOfType<CharacterBehavior>();
        if (camera == null)
            camera = GameObject.FindObjectOfType<CameraController>();

        // References are cached because the player is deactivated below, and FindObjectOfType does
        // not find inactive objects.
        if (player == null || camera == null)
            return;

        if (Starter)
        {
            timer += Time.deltaTime;

            Vector3 cameraPos = camera.transform.position;
            cameraPos.x = transform.position.x;
            cameraPos.y = transform.position.y;

            // Setup runs once per sequence, on the first frame after Restart.
            if (starterState == 0)
            {
                transform.localScale = Vector3.zero;
                player.gameObject.SetActive(false);
                camera.OverrideCamera = true;

                starterState = 1;
            }

            bool teleporterOutInAnimation = false;

            if (timer > InitialDelay)
            {
                // A negative trim ends the elastic pop early and snaps to full size. With the
                // defaults, the 2 s tween is cut at 1.5 s, so pop-in spans 0.5–2.0 s, idle lasts
                // until 4.0 s and pop-out until 4.5 s.
                if (timer <= InitialDelay + PopInTime + PopInTrim)
                {
                    float t = Tweening.Tween(Tweening.Equations.ElasticEaseOut, timer - InitialDelay, 0f, 1f, PopInTime);

                    transform.localScale = originalScale * t;
                }
                else
                {
                    transform.localScale = originalScale;
                }
            }

            if (timer > InitialDelay + PopInTime + PopInTrim + IdleTime)
            {
                float timeSince = timer - (InitialDelay + PopInTime + PopInTrim + IdleTime);
                // If PopOutTime is 0, the division gives +Infinity, timeSince becomes -Infinity,
                // and the teleporter vanishes at once.
                timeSince /= PopOutTime;

                timeSince = 1f - timeSince;

                if (timeSince >= 0f)
                {
                    transform.localScale = originalScale * timeSince;
                }
                else
                {
                    transform.localScale = Vector3.zero;
                    teleporterOutInAnimation = true;
                }
            }


            // Until release, the inactive player is kept on the teleporter so it appears there.
            if (timer <= TeleportAfterXSeconds)
            {
                player.transform.position = transform.position;
            }
            
            if (timer > TeleportAfterXSeconds && starterState == 1)
            {
                player.gameObject.SetActive(true);

                // The upward speed needed to reach JumpHeight is v = √(2h|g|); for example, h = 2
                // and g = -25 give 10.
                float vf = Mathf.Sqrt(2 * player.BehaviorParameters.JumpHeight * Mathf.Abs(player._controller.Parameters.Gravity));
                player._controller.SetVerticalForce(vf);

                starterState = 2;
            }

            if (timer <= RegainCameraControlAfterXSeconds)
            {
                camera.transform.position = cameraPos;
            }

            // With the default times, this happens at 3 s, before the pop-out ends at 4.5 s.
            if (timer > RegainCameraControlAfterXSeconds && starterState == 2)
            {
                starterState = 3;
                camera.OverrideCamera = false;
                camera.Start();
            }

            // The sequence ends only when the camera has been released and the pop-out has
            // finished, whichever comes last.
            if (starterState == 3 && teleporterOutInAnimation)
            {
                Starter = false;
                starterState = 0;
                transform.localScale = Vector3.zero;
            }

        }
    }
}
