using System;
using System.Collections.Generic;
using Boardgame;

namespace BoardgameModelViewed
{
    public abstract class Piece : Square
    {
        /// <summary>Letter representation of the piece type.</summary>
        public abstract char Letter { get; }
        /// <summary>Enumerated piece type.</summary>
        public abstract Token Token { get; }
        
        /// <summary>
        /// Creates a new piece of the same type for the given side.
        /// </summary>
        internal abstract Piece Factory(Player newSide);
        
        /// <summary>Candidate moves of this Piece, before the king safety filter.</summary>
        internal abstract IEnumerable<Cell> GetMoves();
        
        /// <summary>The managing model instance.</summary>
        public ChessModelBase Game { get; internal set; }
        /// <summary>Black or White tag.</summary>
        public Player Side { get; protected set; }
        /// <summary>Board cell of this Piece.</summary>
        public Cell At { get; internal set; }
        /// <summary>True if Captured else false.</summary>
        public bool IsCaptured { get; internal set; }

        /// <summary>-1 if no move.  Otherwise the move number of its first move.</summary>
        /// <remarks>
        /// The count includes both white and black moves therefore it
        /// tracks with <seealso cref="ChessModelBase.Plies"/>.
        /// 0 is the earliest move 1 the second one and so on.
        /// </remarks>
        internal int firstMoved = -1;

        /// <summary>Creates a piece of the same type for the other side.</summary>
        public Piece MakeOpposite()
        {
            return Factory(ChessModelBase.Opponent(Side));
        }

        /// <summary>The first move hasn't happened yet.</summary>
        public bool NeverMoved
        {
            get
            {
                return firstMoved < 0;
            }
        }

        /// <summary>True if the piece belongs to a player other than the given one.</summary>
        public override bool IsOpponent(Player player)
        {
            // Same answer as NotPlayer for a piece; the two differ only on an empty square.
            return Side != player;
        }

        /// <summary>True if the piece does not belong to the given player.</summary>
        public override bool NotPlayer(Player player)
        {
            return Side != player;
        }

        /// <summary>
        /// True if the piece belongs to the given player.
        /// </summary>
        public override bool IsPlayer(Player player)
        {
            return Side == player;
        }

        /// <summary>
        /// Models each behave differently, and the board filter also applies.
        /// </summary>
        public IEnumerable<Cell> GetLegalMoves()
        {
            // Moves are only offered for the side to move in a running game; otherwise the
            // sequence is empty.
            if (!Game.IsUnderway || Side != Game.PlayerTurn)
                yield break;
            //why so complicated?  Because you must test each possible ply
            foreach (var to in GetMoves())
            {
                // Plays the candidate on the real board so the king check sees the resulting
                // position.
                Game.Plies.Push(this, to.X, to.Y);
                bool success = !Game.IsKingThreatened(Side);
                // Undone before yielding, so the board is restored even if the caller stops
                // enumerating early.
                Game.Plies.Pop();
                if (!success)
                    continue;
                yield return to;
            }
        }

        /// <summary>Uppercase if white, lowercase if black.</summary>
        public override string ToString()
        {
            // White keeps Letter as given; black always forces lowercase.
            return (Side == Player.Black ? char.ToLower(Letter) : Letter)
                .ToString();
        }

        /// <summary>Used only by the inheriting classes.</summary>
        protected Piece(Player side)
        {
            Game = null;
            Side = side;
            // (-1,-1) marks the piece as off the board until it is placed.
            At = new Cell(-1, -1); //is never on board
        }

        /// <summary>Used only by the inheriting classes.</summary>
        protected Piece(Piece piece)
        {
            // firstMoved and IsCaptured are not copied, so the copy counts as never moved and not
            // captured.
            Game = piece.Game;
            Side = piece.Side;
            At = piece.At;
        }
    }
}
