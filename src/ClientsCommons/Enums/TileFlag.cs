/*
 * The 64-bit flag words of a tile record. TileData.ReadFlags parses any Int64 into it and
 * WriteFlags writes it back as long, so every bit combination is kept.
 */
using System;

namespace Zalvazo.Package.ClientsCommons.Enums
{
    /// <summary>
    /// Tile flags, a bit set kept as its stored number.
    /// </summary>
    [Flags]
    public enum TileFlag : long
    {
    }
}
