/// <summary>
/// Animation of the hero avatar on the map: idle, or moving up or down while the map scrolls.
/// </summary>
public interface IHeroAnimationController
{
    bool IsInIdle();

    void StartIdle();

    void StartMovement(bool isUp);
}
