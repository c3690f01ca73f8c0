/*
 * Keeps one list of pieces per side, indexed by the integer value of Player. Add files each piece
 * under its own Side, and Clear either allocates both lists or empties them in place.
 */
using System.Collections.Generic;
using Boardgame;

namespace BoardgameModelViewed
{
    public class PieceLists
    {
        /// <summary>White, Black static piece lists.</summary>
        public List<Piece> this[Player player]
        {
            get
            {
                return items[(int) player];
            }
        }

        internal void Add(Piece newPiece)
        {
            items[(int) newPiece.Side].Add(newPiece);
        }

        internal void Clear()
        {
            if (items == null || items.Length != 2)
                items = new List<Piece>[]
                {
                    new List<Piece>(), new List<Piece>(),
                };
            else
            {
                items[0].Clear();
                items[1].Clear();
            }
        }

        /// <summary>
        /// Swaps only the first reference-equal match in the old piece's side list and does nothing
        /// if none is found; the new piece is stored under the old piece's side.
        /// </summary>
        internal void Replace(Piece oldPiece, Piece newPiece)
        {
            for (int i = 0; i < this[oldPiece.Side].Count; i++)
                if (this[oldPiece.Side][i] == oldPiece)
                {
                    this[oldPiece.Side][i] = newPiece;
                    return;
                }
        }

        List<Piece>[] items;

        /// <summary>
        /// Clear allocates the two lists, so the indexer works right after construction.
        /// </summary>
        internal PieceLists()
        {
            Clear();
        }
    }
}
