/*
 * Holds the state a chess game shares with its views: the board, per-side piece lists, the ply
 * stack, promotion choices and the status before the first ply. The game status is not stored
 * separately; it is read from the top ply or, with no plies, from firstStatus, and the ply count
 * alone decides whose turn it is. Check, checkmate, stalemate, the 50-move claim and repeated
 * moves are derived here from the pieces and plies. The On methods forward changes to whichever
 * listeners subscribed to the events.
 */
using System;
using BoardGame;
using System.Collections;

namespace GameModelView
{
    public delegate void GameCreatedEventHandler();
    
    public delegate void StatusUpdateEventHandler();
    
    /// <summary>
    /// Token events describe visual changes only: a square is cleared or given a side's token.
    /// </summary>
    public delegate void TokenRemoveEventHandler(int x, int y);
    
    public delegate void TokenPlaceEventHandler(int x, int y, Player player, Token token);
    
    public delegate void MoveProcessEventHandler();
    
    public delegate void UndoPreviewEventHandler();
    
    public delegate void HiliteChangeEventHandler(int x, int y, bool newHilite);
    
    public delegate void HilitesClearEventHandler();
    
    public class ChessModelView
    {
        public Board Board { get; private set; }
        /// <summary>
        /// Indexed by Player; entries flagged IsCaptured are skipped by GetBoardPieces.
        /// </summary>
        public PieceLists Pieces;
        /// <summary>
        /// Its Count gives the turn and its Top ply holds the current status.
        /// </summary>
        public PlyStack Plies;
        public bool Is50MoveRuleClaimable { get; protected set; }
        /// <summary>
        /// Two slots indexed by (int)Player; Clear resets both to Queen.
        /// </summary>
        public Type[] Promotions { get; internal set; }
        public bool Same6Moves { get; internal set; }
        /// <summary>
        /// Status used while no ply exists; Clear sets it to Setup.
        /// </summary>
        internal GameStatus firstStatus;
        
        public event GameCreatedEventHandler GameCreated;
        
        public event StatusUpdateEventHandler StatusUpdate;
        
        public event TokenRemoveEventHandler TokenRemove;
        
        public event TokenPlaceEventHandler TokenPlace;
        
        public event MoveProcessEventHandler MoveProcess;
        
        public event UndoPreviewEventHandler UndoPreview;
        
        public event HiliteChangeEventHandler HiliteChange;
        
        public event HilitesClearEventHandler HilitesClear;
        
        /// <summary>
        /// Clear builds the empty collections, so Board, Pieces and Plies are non-null after
        /// construction.
        /// </summary>
        internal ChessModelView()
        {
            Clear();
        }
        
        public void OnGameCreated(ChessModelView chessGame)
        {
            // Raises only when a listener is attached; with none the call does nothing. The
            // chessGame argument is not passed on.
            if (GameCreated!=null) GameCreated();
        }
        
        public void OnStatusUpdate()
        {
            if (StatusUpdate!=null) StatusUpdate();
        }
        
        public void OnTokenPlace(int x, int y, Player player, Token token)
        {
            if (TokenPlace!=null) TokenPlace(x, y, player, token);
        }
        
        public void OnTokenRemove(int x, int y)
        {
            if (TokenRemove!=null) TokenRemove(x, y);
        }
        
        public void OnPieceMoved()
        {
            if (MoveProcess!=null) MoveProcess();
        }
        
        public void OnUndoPreview()
        {
            if (UndoPreview!=null) UndoPreview();
        }
        
        public void OnHiliteChange(int x, int y, bool newHilite)
        {
            if (HiliteChange!=null) HiliteChange(x, y, newHilite);
        }
        
        public void OnHilitesClear()
        {
            if (HilitesClear!=null) HilitesClear();
        }
        
        /// <summary>
        /// Existing collections are emptied in place rather than replaced; a Promotions array of
        /// any length other than two is reallocated. firstStatus Setup leaves the game not underway
        /// until play starts.
        /// </summary>
        protected void Clear()
        {
            if (Pieces==null) 
            {
                Pieces = new PieceLists();
            }
            else 
            {
                Pieces.Clear();
            }
            if (Plies==null) 
            {
                Plies = new PlyStack(this);
            }
            else 
            {
                Plies.Clear();
            }
            if (Board==null) 
            {
                Board = new Board();
            }
            else 
            {
                Board.Clear();
            }
            if (Promotions==null || Promotions.Length!=2) 
            {
                Promotions = new Type[2];
            }
            Promotions[(int)Player.White] = typeof(Queen);
            Promotions[(int)Player.Black] = typeof(Queen);
            Same6Moves = false;
            Is50MoveRuleClaimable = false;
            firstStatus = GameStatus.Setup;
        }
        
        /// <summary>
        /// Example: after a checkmating move the top ply holds Checkmate, so Status reports it even
        /// though firstStatus is Go.
        /// </summary>
        public GameStatus Status
        {
            get
            {
                if (Plies.Count>0) 
                {
                    return Plies.Top.PlyStatus;
                }
                return firstStatus;
            }
        }
        
        public bool IsUnderway
        {
            get
            {
                // Check and NoMoves alone keep the game going; any Setup, Win, Tie or Loss bit
                // ends it, so Checkmate (includes Loss) and Stalemate (includes Tie) both stop
                // play.
                return (Status & (GameStatus.Setup | GameStatus.Win | GameStatus.Tie | GameStatus.Loss))==0;
            }
        }
        
        public Player PlayerTurn
        {
            get
            {
                // White moves on an even ply count, Black on an odd one; with 3 plies it is
                // Black's turn.
                return (Player)(Plies.Count%2);
            }
        }
        
        public bool IsMovable(int x, int y)
        {
            return Board[x, y].IsPlayer(PlayerTurn);
        }
        
        public string CurrentPlayerPromotionName
        {
            get
            {
                return Promotions[(int)PlayerTurn].Name;
            }
        }
        
        /// <summary>
        /// Lazy iterator: nothing runs until enumerated, and pieces flagged IsCaptured are skipped.
        /// </summary>
        public IEnumerable GetBoardPieces(Player player)
        {
            for (int i = 0; i < Pieces[player].Count; i++)
            {
                Piece p = Pieces[player][i];
                if (!p.IsCaptured)
                {
                    yield return p;
                }
            }
        }
        
        protected bool GetIs50MoveRuleClaimable()
        {
            // 100 plies make 50 moves per side. Example: with 120 plies, plies 119 down to 20 are
            // checked, and any capture, pawn move or promotion among them makes the claim
            // unavailable.
            int moveCount = 100;
            if (Plies.Count<moveCount) 
            {
                return false;
            }
            for (int i = Plies.Count-1; i >= Plies.Count-moveCount; i--)
            {
                if (Plies[i].Captured!=null || Plies[i].Moving is Pawn || Plies[i].Promotion!=null) 
                {
                    return false;
                }
            }
            return true;
        }
        
        internal bool IsSame6Moves()
        {
            int moveCount = 6;
            // Needs 8 plies. With Count 8 the loop compares ply 7 with 3, 6 with 2, 5 with 1 and 4
            // with 0, so the last four plies must repeat the four before them square for square.
            if (Plies.Count<moveCount+2) 
            {
                return false;
            }
            for (int i = Plies.Count-1; i >= Plies.Count-moveCount+2; i--)
            {
                if (Plies[i].From.X!=Plies[i-4].From.X || Plies[i].From.Y!=Plies[i-4].From.Y || Plies[i].To.X!=Plies[i-4].To.X || Plies[i].To.Y!=Plies[i-4].To.Y) 
                {
                    return false;
                }
            }
            return true;
        }
        
        internal void SetStatus(GameStatus newStatus)
        {
            // Writes where Status reads: firstStatus before any move, otherwise the top ply.
            if (Plies.Count==0) 
            {
                firstStatus = newStatus;
            }
            else 
            {
                Plies.Top.PlyStatus = newStatus;
            }
        }
        
        internal GameStatus CalcStatus()
        {
            // Evaluated for PlayerTurn, so after a push it describes the side now to move. The
            // first legal move found ends the search with Check if the king is attacked, else Go;
            // with no legal move at all the result is Checkmate or Stalemate.
            bool kingThreatened = IsKingThreatened(PlayerTurn);
            foreach (Piece p in GetBoardPieces(PlayerTurn))
            {
                foreach (Coordinate c in p.GetLegalMoves())
                {
                    return kingThreatened?(GameStatus.Check):(GameStatus.Go);
                }
            }
            return kingThreatened?(GameStatus.Checkmate):(GameStatus.Stalemate);
        }
        
        internal bool IsKingThreatened(Player kingPlayer)
        {
            foreach (Piece p in GetBoardPieces(Opponent(kingPlayer)))
            {
                // Uses GetMoves, not GetLegalMoves, of every enemy piece on the board; any target
                // square holding a King counts as a threat.
                foreach (Coordinate c in p.GetMoves())
                {
                    if (Board[c.X, c.Y] is King) 
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns three strings: the turn or GAME OVER label (empty in Setup), a message, and a
        /// winner or draw reason. Exact equality picks the specific cases, so Check | Tie falls to
        /// the Tie branch and reports a plain Draw.
        /// </summary>
        public string[] GetStatus()
        {
            const string EMPTY_STATUS = "";
            string listStatus;
            string statusMessage = EMPTY_STATUS;
            string winner = EMPTY_STATUS;
            GameStatus status = Status;
            if (IsUnderway) 
            {
                listStatus = PlayerTurn.ToString();
            }
            else 
            {
                listStatus = ((status & GameStatus.Setup)!=0)?(EMPTY_STATUS):("GAME OVER");
            }
            if (status==(GameStatus.Check)) 
            {
                statusMessage = "Check!";
            }
            else if ((status & GameStatus.Win)!=0) 
            {
                statusMessage = PlayerTurn.ToString() + " Wins!";
            }
            else if ((status & GameStatus.Loss)!=0) 
            {
                if (status==GameStatus.Checkmate) 
                {
                    statusMessage = "Checkmate";
                }
                else if ((status & GameStatus.Resign)==GameStatus.Resign) 
                {
                    statusMessage = "Resignation";
                }
                // PlayerTurn is the side that was mated or resigned, so the opponent is named
                // winner.
                winner = PlayerName(Opponent(PlayerTurn)) + " Wins!";
            }
            else if ((status & GameStatus.Tie)!=0) 
            {
                statusMessage = "Draw";
                if (status==GameStatus.Stalemate) 
                {
                    winner = "Stalemate";
                }
                else if (status==GameStatus.NoCaptures) 
                {
                    winner = "No captures";
                }
                else if (status==GameStatus.Repetitive) 
                {
                    winner = "3 turns same";
                }
            }
            else 
            {
                statusMessage = "Go";
            }
            return new string[] {listStatus, statusMessage, winner};
        }
        
        public static Player Opponent(Player player)
        {
            // White 0 and Black 1 swap by subtraction from 1.
            return (Player)(1 - (int)player);
        }
        
        public static string PlayerName(Player player)
        {
            return (player==Player.White)?("White"):("Black");
        }
    }
}
