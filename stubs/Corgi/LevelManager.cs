// Stands in for the Corgi Engine (which is not rebuilt here): loads levels by name and keeps the
// character choice.
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// true when the boy was chosen on the character select screen
    public static bool BoySelected;

    private static LevelManager _instance;

    /// the level manager of the scene
    public static LevelManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LevelManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public void GotoLevel(string levelName)
    {
        Application.LoadLevel(levelName);
    }
}
