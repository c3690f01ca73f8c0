/*
 * Drives a chess game on top of ChessModelView. It places pieces, checks and applies moves through
 * the ply stack, and raises view events so a listener can redraw tokens, highlights and status. A
 * game starts either from the standard layout, which is playable at once, or from two kings only,
 * which stays in Setup status until the first move recomputes it. MakeMove and UndoMove change
 * game state only through Plies.Push and Plies.Pop, and describe each visible change to listeners
 * as token place and remove events.
 */
using System;
using ChessModelViewSpace;

namespace ChessModelSpace
{
    public class ChessModel:ChessModelView
    {
        /// <summary>
        /// The base constructor has already cleared everything; SetupStandard clears again and then
        /// fills the standard position.
        /// </summary>
        public ChessModel()
        {
            this.SetupStandard();
        }

        /// <summary>
        /// Builds a kings-only position without calling Clear, since the base constructor has just
        /// done so. firstStatus stays Setup, so MakeMove checks the position before the first move.
        /// Callers must pass two different in-range squares, because Setup overwrites whatever a
        /// square held.
        /// </summary>
        public ChessModel(int whiteKingX,int whiteKingY,
            int blackKingX,int blackKingY)
        {
            this.Setup(new King(Player.Black),blackKingX,blackKingY);
            this.Setup(new King(Player.White),whiteKingX,whiteKingY);
        }

        /// <summary>
        /// Same as the kings-only constructor but usable on an existing game: base.Clear first
        /// drops all pieces, plies and promotion choices.
        /// </summary>
        public void SetupKings(int whiteKingX,int whiteKingY,
            int blackKingX,int blackKingY)
        {
            base.Clear();
            this.Setup(new King(Player.Black),blackKingX,blackKingY);
            this.Setup(new King(Player.White),whiteKingX,whiteKingY);
        }

        public void SetupStandard()
        {
            this.Clear();

            //White pieces...
            //White King...
            this.Setup(new King(Player.White),4,
                0);
            this.Setup(new Rook(Player.White),0,
                0);
            this.Setup(new Knight(Player.White),1,
                0);
            this.Setup(new Bishop(Player.White),2,
                0);
            this.Setup(new Queen(Player.White),3,
                0);
            this.Setup(new Bishop(Player.White),5,
                0);
            this.Setup(new Knight(Player.White),6,
                0);
            this.Setup(new Rook(Player.White),7,
                0);
            //White Pawns...
            for(int x=0;x<this.Board.XSize;x++)
                this.Setup(new Pawn(Player.White),x,1);

            //Black pieces...
            for(int x=0;x<this.Board.XSize;x++)
                for(int y=0;y<this.Board.YSize/2;y++)
                {
                    // Mirrors each white piece vertically. Only the lower half of the rows is
                    // scanned, so the black pieces placed in the upper half are never mirrored
                    // again. Example on 8 rows: the rook at (0,0) yields a black rook at (0,7),
                    // and the pawn at (3,1) yields a black pawn at (3,6).
                    Piece p=this.Board[x,y] as Piece;
                    if(p!=null)
                    {
                        Piece oppositeP=p.ConstructOppositePiece();
                        this.Setup(oppositeP,x,this.Board.YSize-y-1);
                    }
                }

            // The standard layout is marked Go at once, so MakeMove skips its first-move check.
            // Listeners are told the game exists before the first status refresh.
            this.firstStatus=GameStatus.Go;

            this.OnGameCreated(this);
            this.OnStatusUpdate();
        }

        /// <summary>
        /// Links the piece to this game, records its coordinate, puts it on the square and
        /// registers it in Pieces. The square's previous content is overwritten without any check.
        /// </summary>
        public void Setup(Piece newPiece,int newX,int newY)
        {
            newPiece.Game=this;
            newPiece.Place=new Coordinate(newX,newY);
            this.Board.squares[newX,newY]=newPiece;
            this.Pieces.Add(newPiece);
        }

        /// <summary>
        /// Sets the Promotion depending on the string
        /// </summary>
        public void SetPromotion(string newPieceName)
        {
            // The choice applies to whoever is to move now. Names are matched against the class
            // names ignoring case, so "queen" or "KNIGHT" work; any other name, pawn and king
            // included, throws.
            Player currentPlayerTurn = this.PlayerTurn;
            if(newPieceName.Equals(typeof(Queen).Name,StringComparison.OrdinalIgnoreCase))
            {
                this.SetPromotion(currentPlayerTurn,typeof(Queen));
                return;
            }
            if(newPieceName.Equals(typeof(Rook).Name,StringComparison.OrdinalIgnoreCase))
            {
                this.SetPromotion(currentPlayerTurn,typeof(Rook));
                return;
            }
            if(newPieceName.Equals(typeof(Bishop).Name,StringComparison.OrdinalIgnoreCase))
            {
                this.SetPromotion(currentPlayerTurn,typeof(Bishop));
                return;
            }
            if(newPieceName.Equals(typeof(Knight).Name,StringComparison.OrdinalIgnoreCase))
            {
                this.SetPromotion(currentPlayerTurn,typeof(Knight));
                return;
            }
            throw new ArgumentException("Unknown promotion '"+newPieceName+"'");
        }
        
        
        public void SetPromotion(Player player,Type newPromotion)
        {
            // Only the four promotable types are accepted. The choice is stored per player index,
            // and ChessModelView.Clear resets it to Queen for both sides.
            if(newPromotion!=typeof(Queen)&&
                newPromotion!=typeof(Rook)&&
                newPromotion!=typeof(Bishop)&&
                newPromotion!=typeof(Knight))
            {
                throw new ArgumentException("Invalid promotion piece");
            }
            this.Promotions[player.Index]=newPromotion;
        }

        public string MakeMove(int fromX,int fromY,
            int toX,int toY)
        {
            // A kings-only game stays in Setup until its first move. The move is refused if the
            // black king is already attacked; otherwise the real starting status is computed for
            // the side to move, which can end the game at once, for example as stalemate.
            if(this.Plies.Count==0&&this.firstStatus==GameStatus.Setup)
            {
                if(this.isKingThreatened(Player.Black))
                    return "Cannot begin with opposing king threat";
                this.firstStatus=this.calcStatus();
            }

            if(!this.IsUnderway)
                return "Cannot move piece when game is complete";

            Piece p = this.Board[fromX,fromY] as Piece;
            if(p==null||p.Player!=this.PlayerTurn)
                return "Square not occupied by current player";

            // Move returns false on success, so this branch handles an applied move. Listeners
            // first see the moving token removed from its origin, then placed at its target.
            if(!this.Move(fromX,fromY,toX,toY))//Move succeeded
            {
                Ply lastPly=this.Plies.Top;
                this.OnTokenRemove(fromX,fromY);
                // A promoting pawn is drawn with the promoted piece's token index.
                if(lastPly.IsPawnPromotion)
                {
                    this.OnTokenPlace(toX,toY,
                        lastPly.Moving.Player.Index,
                        lastPly.Promotion.Index);
                }
                else
                {
                    this.OnTokenPlace(toX,toY,
                        lastPly.Moving.Player.Index,
                        lastPly.Moving.Index);
                    // En passant: the captured pawn stands on the target file and the origin rank,
                    // so that square is cleared.
                    if(lastPly.IsCaptureEnPassant)
                        this.OnTokenRemove(toX,fromY);
                    else if(lastPly.IsQueensideCastle)
                    {
                        // Castling moves the rook too. Queenside it leaves file 0 and lands just
                        // right of the king's target; kingside it leaves the last file and lands
                        // just left of it. Example: with toX 2, the rook is placed on file 3.
                        this.OnTokenRemove(0,fromY);
                        this.OnTokenPlace(toX+1,toY,lastPly.Moving.Player.Index,
                            Rook.StaticIndex);
                    }
                    else if(lastPly.IsKingsideCastle)
                    {
                        this.OnTokenRemove(this.Board.XSize-1,fromY);
                        this.OnTokenPlace(toX-1,toY,lastPly.Moving.Player.Index,
                            Rook.StaticIndex);
                    }
                }
                this.OnPieceMoved();
                this.OnStatusUpdate();
                return null;
            }
            else
            {
                return "Illegal move";
            }
        }

        /// <summary>
        /// Applies the move only if the target is among the piece's LegalMoves. Returns false on
        /// success and true when nothing matched. The origin must be occupied, because src is used
        /// without a null check; MakeMove checks this first.
        /// </summary>
        private bool Move(int fromX,int fromY,int toX,int toY)
        {
            Piece src = this.Board[fromX,fromY] as Piece;
            foreach(Coordinate to in src.LegalMoves)
            {
                if(to.X==toX && to.Y==toY)
                {
                    this.Plies.Push(src,toX,toY);
                    // The ply is pushed before the status is computed, so PlayerTurn has already
                    // flipped. calcStatus therefore judges the opponent, who now has to move, for
                    // check, mate or stalemate.
                    this.Plies.Top.PlyStatus=calcStatus();
                    // The repetition and 50-ply flags are refreshed only while the game goes on;
                    // after mate or stalemate they keep their earlier values.
                    if(this.IsUnderway)//not adjudicated
                    {
                        this.Same6Moves=isSame6Moves();
                        this.NoCapturesFor50=isNoCapsIn50();
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reverses the top ply for listeners, then pops it. Undo is refused before the first move
        /// and once the game has ended, so a mate, draw or resignation cannot be taken back.
        /// </summary>
        public string UndoMove()
        {
            if(!this.IsUnderway||
                this.Plies.Count==0)
                return "Cannot undo";

            Ply ply=this.Plies.Top;

            int restoreMovingPieceIndex;
            int playerIndex=ply.Moving.Player.Index;

            //restore captured piece
            if(ply.Captured==null)
                this.OnTokenRemove(ply.To.X,ply.To.Y);
            else
            {
                // With a capture, the victim's token comes back. A normal capture reappears on the
                // target square. En passant removes the capturing pawn's token there and restores
                // the victim on the target file and origin rank.
                if(ply.IsCaptureEnPassant)
                {
                    this.OnTokenRemove(ply.To.X,ply.To.Y);
                    this.OnTokenPlace(ply.To.X,ply.From.Y,
                        ply.Captured.Player.Index,ply.Captured.Index);
                }
                else
                    this.OnTokenPlace(ply.To.X,ply.To.Y,
                        ply.Captured.Player.Index,ply.Captured.Index);
            }

            // A ply with a promotion always restores a pawn token at the origin.
            if(ply.Promotion!=null)
                restoreMovingPieceIndex=Pawn.StaticIndex;
            else
                restoreMovingPieceIndex=ply.Moving.Index;
            //restore moved piece
            this.OnTokenPlace(ply.From.X,ply.From.Y,
                playerIndex,restoreMovingPieceIndex);

            //restore castling, which has two moved pieces
            if(ply.Moving is King)
            {
                // Castling is undone by returning the rook to its corner file and clearing the
                // square next to the king's target, mirroring MakeMove.
                if(ply.IsQueensideCastle)
                {
                    this.OnTokenPlace(0,ply.To.Y,
                        playerIndex,Rook.StaticIndex);
                    this.OnTokenRemove(ply.To.X+1,ply.To.Y);
                }
                else if(ply.IsKingsideCastle)
                {
                    this.OnTokenPlace(this.Board.XSize-1,ply.To.Y,
                        playerIndex,Rook.StaticIndex);
                    this.OnTokenRemove(ply.To.X-1,ply.To.Y);
                }
            }

            // UndoPreview fires while the ply is still on top of Plies, so handlers can still read
            // it; Pop follows.
            this.OnUndoPreview();

            this.Plies.Pop();

            this.OnStatusUpdate();
            return null;
        }

        public void DrawGame()
        {
            if(!this.IsUnderway)
                throw new ArgumentException("Cannot draw a completed game.");

            // setStatus writes to the top ply, or to firstStatus before any move. Adding the Tie
            // bit makes IsUnderway false.
            this.setStatus(this.Status|GameStatus.Tie);
            this.OnStatusUpdate();
        }

        public void ResignGame()
        {
            if(!this.IsUnderway)
                throw new ArgumentException("Cannot resign a completed game.");

            // Resign already contains the Loss bit. The resigning side is the one to move, and
            // GetStatus names its opponent as the winner.
            this.setStatus(this.Status|GameStatus.Loss|GameStatus.Resign);
            this.OnStatusUpdate();
        }

        public void BeginShowMoves(int x,int y)
        {
            // Highlights the legal targets of whatever piece stands on the square, whichever side
            // owns it. An empty square only clears highlights.
            this.OnHilitesClear();

            Piece piece=this.Board[x,y] as Piece;
            if(piece!=null)
            {
                foreach(Coordinate move in piece.LegalMoves)
                {
                    this.OnHiliteChange(move.X,move.Y,true);
                }
            }
        }

        public void EndShowMoves()
        {
            this.OnHilitesClear();
        }
    }
}
