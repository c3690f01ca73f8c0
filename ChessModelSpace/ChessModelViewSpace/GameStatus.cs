/*
 * Flag values for game state; compound results such as Checkmate or Resign include the Loss or Tie
 * bit that ends play.
 */
using System;

namespace ChessModelViewSpace
{
    [Flags]
    public enum GameStatus
    {
        Go = 0,
        Temp = 1 << 0,
        Setup = 1 << 1,
        Check = 1 << 2,
        NoMoves = 1 << 3,
        Win = 1 << 4,
        Tie = 1 << 5,
        Loss = 1 << 6,
        Checkmate = Check|NoMoves|Loss,
        Stalemate = NoMoves|Tie,
        Resign = (1 << 7)|Loss,
        NoCaptures = (1 << 8)|Tie,
        Repetitive = (1 << 9)|Tie
    }
}
