/*
 * Records one move: the moving piece, its from and to squares, any captured piece, any promotion,
 * and a status that starts as Temp. It derives the kind of move and its text notation from these.
 */
using BoardGame;

namespace GameModelView
{
    /// <summary>
    /// A single ply move in a chess game.
    /// </summary>
    public class Ply
    {
        public Coordinate From { get; internal set; }
        public Coordinate To { get; internal set; }
        public Piece Captured { get; internal set; }
        public GameStatus PlyStatus { get; internal set; }
        public Piece Promotion { get; internal set; }

        public Piece Moving { get; internal set; }

        internal Ply(Piece piece, int fromX, int fromY, int toX, int toY, Piece newCaptured)
        {
            From = new Coordinate(fromX, fromY);
            To = new Coordinate(toX, toY);
            Moving = piece;
            Captured = newCaptured;
            Promotion = null;
            PlyStatus = GameStatus.Temp;
        }

        public bool IsCaptureEnPassant
        {
            // An en passant victim keeps its position on the mover's starting row, whereas a
            // normally captured piece sits on the destination.
            get { return Moving is Pawn && Captured is Pawn && Captured.At.Y == From.Y; }
        }

        /// <summary>This ply was a promotion of a pawn.</summary> 
        public bool IsPawnPromotion
        {
            get { return Promotion != null; }
        }

        public bool IsQueensideCastle
        {
            // A king moving two or more columns toward x = 0 counts as queenside: From.X 4 to To.X
            // 2 gives 4 - 2 = 2 > 1. The mirror test below gives kingside.
            get { return Moving is King && (From.X - To.X) > 1; }
        }

        public bool IsKingsideCastle
        {
            get { return Moving is King && (From.X - To.X) < -1; }
        }

        public override string ToString()
        {
            var str = "";

            if (Moving is Pawn)
            {
                if (From.X != To.X) str += From.ToString(); // pawn capture indicator
                str += To.ToString();
            }
            else if (Moving is King)
            {
                if (IsQueensideCastle)
                    str += "O-O-O";
                else if (IsKingsideCastle)
                    str += "O-O";
                else
                    str += Moving.Letter + To.ToString();
            }
            else
                str += Moving.Letter + From.ToString() + To.ToString();

            // Capture, promotion, and check or mate suffixes are appended in that order after the
            // move part.
            if (Captured != null)
                    str += "x" + Captured.Letter;

            if (Promotion != null)
                str += "=" + Promotion.Letter;

            if (PlyStatus == GameStatus.Checkmate)
                str += "#";
            else if (PlyStatus == GameStatus.Check)
                str += "+";

            return str;
        }
    }
}
