namespace BoardGame
{
    /// <summary>A single square on the Board, which may be Empty or have a Piece in it.</summary>
    public class Square
    {
        protected Square()
        {
        }

        /// <summary>
        /// A single shared instance: every empty square on the Board refers to this one object.
        /// </summary>
        public static readonly Square Empty = new Square();

        public bool IsOccupied
        {
            // Only a subclass counts as occupied, so a plain Square is always empty.
            get { return GetType() != typeof(Square); }
        }

        public virtual bool IsOpponent(Player player)
        {
            return false;
        }

        public virtual bool NotPlayer(Player player)
        {
            return true;
        }

        public virtual bool IsPlayer(Player player)
        {
            return false;
        }

        public override string ToString()
        {
            return ".";
        }
    }
}
