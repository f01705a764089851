/*
 * The one-byte keys of TileData.Properties1. ReadProperties takes Layer and AnimationID from the
 * values stored under Layer and Animation; any other key byte is kept as its number.
 */
namespace Zalvazo.Package.ClientsCommons.Enums
{
    /// <summary>
    /// Keys of a tile record's primary property list.
    /// </summary>
    public enum TileArtProperties : byte
    {
        Layer = 1,
        Animation = 2,
    }
}
