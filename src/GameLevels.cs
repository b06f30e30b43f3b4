/// <summary>
/// The scene numbers of the build, as Application.LoadLevel takes them.
/// </summary>
public enum GameLevels
{
    Title = 0,
    Level1 = 1,
    CharSelect,
    AboutScreen,
}
