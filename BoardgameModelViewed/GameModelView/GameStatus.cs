/*
 * Status flags; composite outcomes combine Loss or Tie with detail bits, and Go is zero, meaning
 * no flag set.
 */
using System;

namespace GameModelView
{
    [Flags]
    public enum GameStatus
    {
        Go =        0x000,
        Temp =      0x001,
        Setup =     0x002,
	    Check =     0x004,
        NoMoves =   0x008,
        Win =       0x010,
        Tie =       0x020,
        Loss =      0x040,
        /// <summary>
        /// Checkmate sets 0x4C.
        /// </summary>
        Checkmate =     Loss | Check | NoMoves,
        Stalemate =     Tie  | NoMoves,
        Resign =        Loss | 0x080,
        NoCaptures =    Tie  | 0x100,
        Repetitive =    Tie  | 0x200
    }
}
