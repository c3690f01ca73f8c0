/*
 * Holds the shared game state: board, pieces, ply stack, promotion choices and the status before
 * the first ply. It also declares the events through which that state is reported to a view.
 * Status is read from the top ply, or from firstStatus when no ply exists, and turn order comes
 * from the ply count alone. The rule checks for king threat, mate or stalemate, 50 plies without
 * progress and repeated moves read this state after each push. GetStatus turns the current status
 * into three display strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ChessModelViewSpace
{
    public class ChessModelView
    {
        public event GameCreatedEventHandler GameCreated;
        public event StatusUpdateEventHandler StatusUpdate;
        public event TokenRemoveEventHandler TokenRemove;
        public event TokenPlaceEventHandler TokenPlace;
        public event MoveProcessEventHandler MoveProcess;
        public event UndoPreviewEventHandler UndoPreview;
        public event HiliteChangeEventHandler HiliteChange;
        public event HilitesClearEventHandler HilitesClear;
        /// <summary>
        /// Clear creates Plies and Pieces once and afterwards only empties them, so the same
        /// instances are kept across resets. firstStatus is the status used while no ply exists.
        /// </summary>
        public PlyStack Plies;public PieceLists Pieces;internal GameStatus firstStatus;
        /// <summary>
        /// Internal, so only code in the same assembly can construct it; the game starts cleared.
        /// </summary>
        internal ChessModelView()
        {
            this.Clear();
        }
        /// <summary>
        /// Each On method raises its event only when a handler is attached. OnGameCreated ignores
        /// its argument.
        /// </summary>
        public void OnGameCreated(ChessModelView newChessView)
        {
            if(this.GameCreated!=null)this.GameCreated();
        }
        public void OnStatusUpdate()
        {
            if(this.StatusUpdate!=null)this.StatusUpdate();
        }
        public void OnTokenPlace(int x,int y,int player,int tokenIndex)
        {
            if(this.TokenPlace!=null)this.TokenPlace(x,y,player,tokenIndex);
        }
        public void OnTokenRemove(int x,int y)
        {
            if(this.TokenRemove!=null)this.TokenRemove(x,y);
        }
        public void OnPieceMoved()
        {
            if(this.MoveProcess!=null)this.MoveProcess();
        }
        public void OnUndoPreview()
        {
            if(this.UndoPreview!=null)this.UndoPreview();
        }
        public void OnHiliteChange(int x,int y,bool newHilite)
        {
            if(this.HiliteChange!=null)this.HiliteChange(x,y,newHilite);
        }
        public void OnHilitesClear()
        {
            if(this.HilitesClear!=null)this.HilitesClear();
        }
        public Chessboard Board{get;private set;}
        public bool Same6Moves{get;internal set;}public bool NoCapturesFor50{get;
            // Promotions holds one promotion type per player index; Clear keeps its length at two.
            internal set;}public Type[] Promotions{get;internal set;
        }internal void Clear()
        {
            // Resets to an empty Setup game. Existing collections are reused, both promotion
            // choices go back to Queen, and the two draw flags are cleared.
            if(this.Pieces==null)this.Pieces=new PieceLists();
            else this.Pieces.Clear();
            if(this.Plies==null)this.Plies=new PlyStack(this);
            else this.Plies.Clear();
            if(this.Board==null)this.Board=new Chessboard();
            else this.Board.Clear();
            if(this.Promotions==null||this.Promotions.Length!=2)
            {
                this.Promotions=new Type[2];
            }this.Promotions[0]=typeof(Queen);this.Promotions[
                1]=typeof(Queen);this.Same6Moves=false;this.
                NoCapturesFor50=false;this.firstStatus=GameStatus.Setup;
        }        public GameStatus Status{get{if(this.Plies.Count>0)return this.Plies.Top.
                    PlyStatus;return this.firstStatus;}}        public bool IsUnderway{
            // Status comes from the latest ply or, with no ply, from firstStatus. The game is
            // underway only while none of Setup, Win, Tie or Loss is set, so Go and Check both
            // count. PlayerTurn is player index Plies.Count % 2; for example, 3 plies gives index
            // 1.
            get{return(this.Status&(GameStatus.Setup|GameStatus.Win|GameStatus.Tie|
                    GameStatus.Loss))==0;}}        public Player PlayerTurn{get{return Player.
                    GetPlayer(this.Plies.Count%2);}}        public bool IsMovable(int x,int y){return this.Board[x,y].IsPlayer(
                this.PlayerTurn);}        public string CurrentPlayerPromotionName
        {get{return this.Promotions[this.PlayerTurn.Index].Name;}
        }public IEnumerable BoardPieces(Player player)
        {for(int index=0;index<this.Pieces[player].
                    Count;index++){Piece piece=this.Pieces[player][index];if(piece.IsCaptured)continue;
                // BoardPieces skips pieces flagged as captured, so Pieces may still hold them.
                yield return piece;}}
        internal bool isNoCapsIn50()
        {int plyCount=50;if(this.Plies.Count<plyCount)return false;
            // Looks at the last 50 plies; any capture, pawn move or promotion among them returns
            // false. With fewer than 50 plies it also returns false; with exactly 50 it checks
            // indices 49 down to 0.
            for(int x=this.Plies.Count-1;x>=this.Plies.Count-plyCount;x--)
            {if(this.Plies[x].Captured!=null||this.Plies[x].Moving is Pawn||this.Plies[x].
                        Promotion!=null)return false;}return true;
        }internal bool isSame6Moves()
        {int moveCount=6;if(this.Plies.Count<moveCount+2)return false;for(int x=this.Plies.Count-1;x>=
                this.Plies.Count-moveCount+2;x--)
            {Coordinate from=this.Plies[x].From;if(from.X==this.Plies[x-4].From.X&&from.Y==this.Plies[x-4].From.Y)
                {Coordinate to=this.Plies[x].To;if(to.X==this.Plies[x-4].To.X&&to.Y==this.Plies[x-4].To.Y)continue;}
                // isSame6Moves needs at least 8 plies. It compares each of the last four plies
                // with the ply four earlier, by origin and by target. Example with 10 plies:
                // indices 9 to 6 are checked against 5 to 2, and any mismatch returns false.
                return false;}return true;
        }internal void setStatus(GameStatus newStatus)
        {if(this.Plies.Count==0)this.firstStatus=newStatus;else this.Plies.Top.PlyStatus=
                newStatus;
        }internal GameStatus calcStatus()
        {bool isThreatened=this.isKingThreatened(this.PlayerTurn);foreach(Piece piece in 
                this.BoardPieces(this.PlayerTurn))
            {foreach(Coordinate move in piece.LegalMoves)
                {if(isThreatened)return GameStatus.Check;return GameStatus.Go;}
            }if(isThreatened)return GameStatus.Checkmate;return GameStatus.Stalemate;
        }internal bool isKingThreatened(Player kingPlayer)
        {foreach(Piece piece in this.BoardPieces(
                            kingPlayer.Opponent))
            {foreach(Coordinate opponentMove in piece.moves)
                {if(this.Board[opponentMove.X,opponentMove.Y]is King)return true;}}
            // calcStatus judges the side to move: the first legal move found gives Check or Go,
            // depending on the king threat, and no legal move gives Checkmate or Stalemate.
            // isKingThreatened scans the moves list, not LegalMoves, of the opponent's uncaptured
            // pieces for any square holding a King.
            return false;
        }public string[]GetStatus()
        {string resultTitle="",resultDesc="",resultWinner="";
            // The three strings are a title, a description, and a third line for the winner or the
            // draw reason. "Check!" is shown only for the exact Check value, so Checkmate falls to
            // the Loss branch, where the side to move has lost and its opponent is named. An
            // agreed draw matches no specific reason and leaves the third string empty.
            GameStatus status=this.Status;if(this.IsUnderway)resultTitle=this.PlayerTurn.
                    ToString();else if((status&GameStatus.Setup)!=0)resultTitle="";else resultTitle=
                    "GAME OVER";if(status==GameStatus.Check)resultDesc="Check!";else if((status&GameStatus.
                    Win)!=0)resultDesc=this.PlayerTurn.ToString()+" Wins!";else if((status&GameStatus.Loss)!=
                    0){if(status==GameStatus.Checkmate)resultDesc="Checkmate";else if((status&GameStatus.
                        Resign)==GameStatus.Resign)resultDesc="Resignation";resultWinner=this.
                        PlayerTurn.Opponent.ToString()+" Wins!";}else if((status&GameStatus.Tie)!=0)
            {resultDesc="Draw";if(status==GameStatus.Stalemate)resultWinner="Stalemate";else if(
                        status==GameStatus.NoCaptures)resultWinner="No captures";else if(status==GameStatus.Repetitive)
                    resultWinner="3 turns same";}else resultDesc="Go";string[]result=new string[3];
            result[0]=resultTitle;result[1]=resultDesc;result[2]=resultWinner;
            return result;
        }
    }
}
