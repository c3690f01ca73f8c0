/*
 * Stores the squares of an 8 by 8 board, indexed [x, y], with both sizes read from the array
 * bounds. Outside code reads squares through the indexer, while the model writes the array
 * directly.
 */
namespace ChessModelViewSpace
{
    public class Chessboard
    {
        internal Square[,] squares;
        public int XSize
        {
            get
            {
                // GetUpperBound gives the last index, so 7 + 1 = 8.
                return squares.GetUpperBound(0)+1;
            }
        }
        public int YSize
        {
            get
            {
                return squares.GetUpperBound(1)+1;
            }
        }

        public Square this[int x, int y]
        {
            get
            {
                return squares[x, y];
            }
        }

        internal Chessboard()
        {
            squares=new Square[8,8];
            this.Clear();
        }

        internal void Clear()
        {
            for(int x=0;x<XSize;x++)
                for(int y=0;y<YSize;y++)
                    squares[x,y]=Square.Empty;
        }

        public override string ToString()
        {
            string result="";
            // Rows are printed from the highest y down, so row 0 is the last line. Squares are
            // separated by single spaces, with no trailing space and no final newline.
            for(int y=YSize-1;y>=0;y--)
            {
                for(int x=0; ; x++)
                {
                    result+=squares[x,y].ToString();
                    if(x>=XSize-1)break;
                    result+=" ";
                }
                if(y<=0)break;
                result+="\n";
            }
            return result;
        }
    }
}
