    /*
     * Produces queen destinations as the bishop's diagonal cells followed by the rook's
     * straight-line cells, each computed by a Bishop or Rook constructed from this queen.
     */
    using System.Collections.Generic;

    using Boardgame;

    namespace BoardgameModelViewed
    {
        // queen combines the moves of bishop and rook...
        public class Queen : Piece
        {
            public Queen(Player player) : base(player) { }

            internal override Piece Factory(Player player)
            {
                return new Queen(player);
            }

            public override char Letter
            {
                get { return 'Q'; }
            }

            public override Token Token
            {
                get { return Token.Queen; }
            }

            internal override IEnumerable<Cell> GetMoves()
            {
                // Diagonal and straight-line walks share no cells, so the combined sequence holds
                // no duplicates.
                foreach (var cell in new Bishop(this).GetMoves())
                    yield return cell;

                foreach (var cell in new Rook(this).GetMoves())
                    yield return cell;
            }
        }
    }
