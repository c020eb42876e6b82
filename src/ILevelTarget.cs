/// <summary>
/// What a level root must have unlocked before the player may leave it.
/// </summary>
public interface ILevelTarget
{
    bool IsUnlock { get; }
}
