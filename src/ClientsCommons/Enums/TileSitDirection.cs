/*
 * The 32-bit direction of a sitting record. SittingData parses any UInt32 into it and writes it
 * back as uint, so the unsigned underlying type keeps every value.
 */
namespace Zalvazo.Package.ClientsCommons.Enums
{
    /// <summary>
    /// Direction a mobile faces when sitting on the tile, kept as its stored number.
    /// </summary>
    public enum TileSitDirection : uint
    {
    }
}
