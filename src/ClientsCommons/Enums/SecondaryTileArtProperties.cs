/*
 * The one-byte keys of TileData.Properties2, each kept as its stored number.
 */
namespace Zalvazo.Package.ClientsCommons.Enums
{
    /// <summary>
    /// Keys of a tile record's extended property list.
    /// </summary>
    public enum SecondaryTileArtProperties : byte
    {
    }
}
