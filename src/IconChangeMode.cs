/// <summary>
/// What a ButtonIcon changes when its button changes state: the colour, the sprite or both.
/// </summary>
public enum IconChangeMode
{
    Color,
    Sprite,
    SpriteAndColor
}
