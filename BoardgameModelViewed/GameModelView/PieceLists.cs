/*
 * Keeps one list of pieces per player, indexed by the Player value cast to 0 or 1. A piece can be
 * swapped in place by its board position.
 */
using System.Collections.Generic;
using BoardGame;

namespace GameModelView
{
    /// <summary>Internal representation of the current location of the pieces on the board.</summary>
    public class PieceLists
    {
        private List<Piece>[] items;

        internal PieceLists()
        {
            Clear();
        }

        public List<Piece> this[Player player]
        {
            get { return items[(int)player]; }
        }

        public int Count(Player player)
        {
            return items[(int)player].Count;
        }

        internal void Add(Piece newPiece)
        {
            items[(int)newPiece.Side].Add(newPiece);
        }

        internal void Clear()
        {
            // The two lists are allocated once and later emptied in place.
            if (items == null || items.Length != 2) items = new List<Piece>[2] { new List<Piece>(), new List<Piece>() };
            else {
                items[0].Clear();
                items[1].Clear();
            }
        }

        internal void Replace(Piece oldPiece, Piece newPiece)
        {
            // Scans only oldPiece's side and replaces the first entry at oldPiece's coordinates.
            // If none matches, the lists are left unchanged.
            for (int iPiece = 0; iPiece < Count(oldPiece.Side); iPiece++)
            {
                if (this[oldPiece.Side][iPiece].At.X == oldPiece.At.X
                    && this[oldPiece.Side][iPiece].At.Y == oldPiece.At.Y)
                {
                    this[oldPiece.Side][iPiece] = newPiece;
                    break;
                }
            }
        }
    }
}
