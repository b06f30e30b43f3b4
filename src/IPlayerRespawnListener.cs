/// <summary>
/// Declares one callback taking a checkpoint and the respawning player character.
/// </summary>
public interface IPlayerRespawnListener
{
	void onPlayerRespawnInThisCheckpoint(CheckPoint checkpoint, CharacterBehavior player);
}
