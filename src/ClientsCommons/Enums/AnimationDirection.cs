/*
 * The five drawn directions of an animation, 0 to 4. Animation.GetSpriteSheet multiplies the value
 * by FramesPerDirection to find the direction's first FrameIndex.
 */
namespace Zalvazo.Package.ClientsCommons.Enums
{
    /// <summary>
    /// Direction group of an animation's frames.
    /// </summary>
    public enum AnimationDirection
    {
        South,
        SouthWest,
        West,
        NorthWest,
        North,
    }
}
