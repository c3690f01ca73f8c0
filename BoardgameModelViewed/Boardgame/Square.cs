namespace Boardgame
{
    /// <summary>
    /// Base class for a piece, or else <seealso cref="Empty"/>
    /// Indivudal pieces models are defined in external libraries.
    /// </summary>
    public class Square
    {
        /// <summary>A square that is never a piece.</summary>
        public static readonly Square Empty = new Square();

        /// <summary>A square different to empty.</summary>
        public bool IsOccupied
        {
            get
            {
                // Exact type test: any derived type counts as occupied, so only a plain Square,
                // reachable as Empty, is unoccupied.
                return GetType() != typeof(Square);
            }
        }

        /// <summary>If this square is not occupied the answer is false.</summary>
        public virtual bool IsOpponent(Player player)
        {
            return false;
        }

        /// <summary>If this square is not occupied the answer is true.</summary>
        public virtual bool NotPlayer(Player player)
        {
            // Unlike IsOpponent, an empty square answers true, since no player owns it.
            return true;
        }

        /// <summary>Only false if empty square or different piece side belons.</summary>
        public virtual bool IsPlayer(Player player)
        {
            return false;
        }

        /// <summary>printable character providing piece type and owner.</summary>
        public override string ToString()
        {
            // A dot marks an empty cell in board text.
            return ".";
        }

        /// <summary>
        /// Disallow public altering board without update views; Empty is not a Piece.
        /// </summary>
        protected Square()
        {
        }
    }
}
