using System;
using System.Collections;
using System.Collections.Generic;
using ChessPresenterSpace;

namespace ChessModelViewSpace
{
	/// <summary>
	///   Holds a single step in the game
	/// </summary>
	public class Ply
	{
		/// <summary>
		///   Create a new Ply, all the parameters you need to describe a move
		/// </summary>
		internal Ply(Piece piece, int fromX, int fromY, int toX, int toY, Piece newCaptured)
		{
			this.From = new Coordinate(fromX, fromY);
			this.To = new Coordinate(toX, toY);
			this.Moving = piece;
			this.Captured = newCaptured;
			this.Promotion = null;
			// Stays Temp until the game stores the computed status on the top ply through
			// setStatus.
			this.PlyStatus = GameStatus.Temp;
		}
		/// <summary>
		///   Determines if the Ply is a caputer and en passont
		/// </summary>
		public bool IsCaptureEnPassant
		{
			get
			{
				// In a pawn-takes-pawn capture, the victim shares the mover's starting rank only
				// in en passant. This relies on a captured piece keeping its Place after capture.
				if (this.Moving is Pawn && this.Captured is Pawn)
					return this.Captured.Y == this.From.Y;
				return false;
			}
		}
		/// <summary>
		///   Determines if the Ply is a Pawn Promotion
		/// </summary>
		public bool IsPawnPromotion
		{
			get
			{
				return this.Promotion != null;
			}
		}
		/// <summary>
		///    Determines if the Ply is a Queenside Castle
		/// </summary>
		public bool IsQueensideCastle
		{
			get
			{
				// A king moving more than one file toward file 0 is a queenside castle; from file
				// 4 to 2 gives 2.
				if (this.Moving is King)
					return this.From.X - this.To.X > 1;
				return false;
			}
		}
		/// <summary>
		///   Determines if the Ply is a kingSide castle
		/// </summary>
		public bool IsKingsideCastle
		{
			get
			{
				// Kingside is the mirror case: file 4 to 6 gives -2.
				if (this.Moving is King)
					return this.From.X - this.To.X < -1;
				return false;
			}
		}
		/// <summary>
		///  Begin describing a ply of its from and to position on a chess board
		/// </summary>
		public Coordinate From { get; internal set; }
		/// <summary>
		///  Describing the destination of a ply on a chess board position
		/// </summary>
		public Coordinate To { get; internal set; }
		/// <summary>
		///  Describing the Piece that is captured by this move, if any
		/// </summary>
		public Piece Captured { get; internal set; }
		/// <summary>
		///  Describing whether the Ply is check, checkmate or stalemate
		/// </summary>
		public GameStatus PlyStatus { get; internal set; }
		/// <summary>
		///  Describing the Piece that this Pawn becomes, if it is a promotion
		/// </summary>
		public Piece Promotion { get; internal set; }
		/// <summary>
		///  Describing the Piece that makes this move
		/// </summary>
		public Piece Moving { get; internal set; }
		/// <summary>
		///   Returns the move in Standard Algebraic Notation(omits disambiguation)
		/// </summary>
		public override string ToString()
		{
			// Pawns show their origin only when the file changes, which means a capture. Capture
			// and promotion markers follow the destination, and Checkmate is tested before Check.
			string s = "";
			if (this.Moving is Pawn)
			{
				if (this.From.X != this.To.X)
					s += From.ToString();
				s += To.ToString();
			}
			else if (this.Moving is King)
			{
				if (IsQueensideCastle)
					s += "O-O-O";
				else if (IsKingsideCastle)
					s += "O-O";
				else
					s = s + this.Moving.Letter + To.ToString();
			}
			else
				s = s + this.Moving.Letter + From.ToString() + To.ToString();
			if (this.Captured != null)
				s = s + "x" + this.Captured.Letter;
			if (this.Promotion != null)
				s = s + "=" + this.Promotion.Letter;
			if (this.PlyStatus == GameStatus.Checkmate)
				s += "#";
			else if (this.PlyStatus == GameStatus.Check)
				s += "+";
			return s;
		}
	}
	/// <summary>
	///   Describes a pile of Plys, does not need a Player type because it can be
	///   Determined from a ply
	/// </summary>
	public class PlyStack
	{
		/// <summary>
		/// Needed to reach the board, piece lists and promotion choices when pushing or popping.
		/// </summary>
		ChessModelView game;
		internal List<Ply> items;
		internal PlyStack(ChessModelView newGame)
		{
			this.game = newGame;
			this.Clear();
		}
		/// <summary>
		///   Determines the Ply of an item
		/// </summary>
		public Ply this[int index]
		{
			get
			{
				return this.items[index];
			}
		}
		/// <summary>
		///   Determines the Ply on the head of the stack
		/// </summary>
		public Ply Top
		{
			get
			{
				// Throws on an empty stack, so callers check Count first.
				return this.items[this.items.Count - 1];
			}
		}
		/// <summary>
		///   Number of items in the stack
		/// </summary>
		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}
		internal void Clear()
		{
			if (this.items == null)
				this.items = new List<Ply>();
			else
				this.items.Clear();
		}
		/// <summary>
		/// Applies a move to the board and records it, and the order matters. The target is read
		/// before anything moves, and the Ply is built while the piece still holds its old Place.
		/// The origin is cleared before Place changes, since X and Y read from Place.
		/// </summary>
		internal void Push(Piece piece, int newX, int newY)
		{
			Piece captured = game.Board.squares[newX, newY] as Piece;
			// A pawn changing file onto an empty square is an en passant capture. The victim sits
			// beside the mover at (newX, piece.Y) and is cleared here.
			if (piece is Pawn && piece.X != newX && captured == null)
			{ // pawn capturing EnPassant
				captured = (Piece) game.Board.squares[newX, piece.Y];
				game.Board.squares[newX, piece.Y] = Square.Empty;
			}
			Ply ply = new Ply(piece, piece.X, piece.Y, newX, newY, captured);
			this.items.Add(ply);
			// The king has not moved yet, so castling moves the rook first. Queenside, the rook
			// goes from file 0 to the right of the king's target (king to 2, rook to 3). Kingside,
			// it goes from the last file to the left of it (king to 6, rook to 5).
			if (piece is King)
			{
				if (ply.IsQueensideCastle)
				{
					Rook rook = (Rook) game.Board.squares[0, ply.From.Y];
					game.Board.squares[ply.To.X + 1, ply.To.Y] = rook;
					game.Board.squares[0, ply.To.Y] = Square.Empty;
					rook.Place = new Coordinate(ply.To.X + 1, ply.To.Y);
				}
				else if (ply.IsKingsideCastle)
				{
					Rook rook = (Rook) game.Board.squares[this.game.Board.XSize - 1, ply.To.Y];
					game.Board.squares[this.game.Board.XSize - 1, ply.From.Y] = Square.Empty;
					game.Board.squares[ply.To.X - 1, ply.To.Y] = rook;
					rook.Place = new Coordinate(ply.To.X - 1, ply.To.Y);
				}
			}
			// Records the index of the ply that first moved this piece, so Pop can reset it when
			// exactly that ply is removed.
			if (piece.NeverMoved)
				piece.firstMoved = this.items.Count - 1;
			// The captured piece stays in the piece lists and keeps its Place; this flag makes
			// BoardPieces skip it.
			if (captured != null)
				captured.IsCaptured = true;
			game.Board.squares[piece.X, piece.Y] = Square.Empty;
			piece.Place = new Coordinate(newX, newY);
			if (piece is Pawn)
			{
				int promotionY = (piece.Player == Player.White ? this.game.Board.YSize - 1 : 0);
				if (piece.Y == promotionY)
				{ // we promote here!
					// Activator.CreateInstance throws if the chosen type has no public constructor
					// taking a Player.
					Type piecetype = game.Promotions[piece.Player.Index];
					object[] args = { piece.Player };
					Piece promotedPiece = (Piece) Activator.CreateInstance(piecetype, args);
					promotedPiece.Game = this.game;
					promotedPiece.Place = new Coordinate(newX, newY);
					// replace finds the pawn by coordinates, so this must come after the Place
					// update above.
					this.game.Pieces.replace(piece, promotedPiece); 
					ply.Promotion = promotedPiece;
					// Moving stays the pawn so Pop can put it back. The local switches so that the
					// promoted piece is what lands on the board below.
					ply.Moving = piece;
					piece = promotedPiece;
				}
			}
			game.Board.squares[newX, newY] = piece;
		}
		/// <summary>
		/// Undoes the top ply, reversing the steps of Push.
		/// </summary>
		internal void Pop()
		{
			Ply ply = this.items[this.items.Count - 1];
			// On a promotion this is the promoted piece, not the pawn.
			Piece piece = game.Board.squares[ply.To.X, ply.To.Y] as Piece;
			if (ply.Promotion != null)
			{ // the piece on the board is the promoted piece, so the pawn
				// replaces it in the piece lists again
				Piece pawn = ply.Moving;
				// replace matches the promoted piece by its coordinates at To and puts the pawn
				// back into the list.
				this.game.Pieces.replace(piece, pawn);
				piece = pawn;
			}
			if (piece is King)
			{
				if (ply.IsQueensideCastle)
				{
					Rook rook = (Rook) game.Board.squares[ply.To.X + 1, ply.To.Y];
					game.Board.squares[ply.To.X + 1, ply.To.Y] = Square.Empty;
					game.Board.squares[0, ply.To.Y] = rook;
					rook.Place = new Coordinate(0, ply.To.Y);
				}
				else if (ply.IsKingsideCastle)
				{
					Rook rook = (Rook) game.Board.squares[ply.To.X - 1, ply.To.Y];
					game.Board.squares[ply.To.X - 1, ply.To.Y] = Square.Empty;
					game.Board.squares[this.game.Board.XSize - 1, ply.To.Y] = rook;
					rook.Place = new Coordinate(this.game.Board.XSize - 1, ply.To.Y);
				}
			}
			// Place must be restored here, before the en passant step below reads it.
			game.Board.squares[ply.From.X, ply.From.Y] = piece;
			piece.Place = new Coordinate(ply.From.X, ply.From.Y);
			game.Board.squares[ply.To.X, ply.To.Y] = Square.Empty;
			if (ply.Captured != null)
			{
				if (ply.IsCaptureEnPassant)
				{
					// After the restore above, piece.Place.Y equals From.Y, the rank the en
					// passant victim stood on.
					ply.Captured.Place = new Coordinate(ply.To.X, piece.Place.Y);
					game.Board.squares[ply.To.X, piece.Place.Y] = ply.Captured;
				}
				else
				{
					ply.Captured.Place = new Coordinate(ply.To.X, ply.To.Y);
					game.Board.squares[ply.To.X, ply.To.Y] = ply.Captured;
				}
				// Makes BoardPieces list the piece again.
				ply.Captured.IsCaptured = false;
			}
			// After removal, Count equals the popped ply's index. A piece first moved by ply 3 was
			// marked when Count became 4 and is reset here when Count falls back to 3.
			this.items.RemoveAt(this.items.Count - 1);
			if (piece.firstMoved == this.items.Count)
				piece.firstMoved = -1;
		}
		/// <summary>
		///  Displays the stack of plys in a string form
		/// </summary>
		public override string ToString()
		{
			// Plies are joined with "; ". " 1/2-1/2" is appended only when moves exist and the
			// status carries the Tie bit.
			string s = "";
			foreach (Ply ply in this.items)
			{
				if (s.Length > 0)
					s = s + "; ";
				s = s + ply.ToString();
			}
			if (this.items.Count > 0 && (this.game.Status & GameStatus.Tie) != 0)
				s += " 1/2-1/2";
			return s;
		}
	}
	/// <summary>
	///   Holds a list of pieces for each player, can list them or count them per player
	/// </summary>
	public class PieceLists
	{
		/// <summary>
		/// Two lists indexed by Player.Index. Captured pieces remain in them and are told apart by
		/// IsCaptured.
		/// </summary>
		private List<Piece>[] items;
		internal PieceLists()
		{
			this.Clear();
		}
		/// <summary>
		///  Gets the pieces of a player, based on a player index for a piece type
		/// </summary>
		public List<Piece> this[Player player]
		{
			get
			{
				return this.items[player.Index];
			}
		}
		/// <summary>
		///  Gets the count of the number of pieces a player has
		/// </summary>
		public int Count(Player player)
		{
			return this.items[player.Index].Count;
		}
		internal void Add(Piece newPiece)
		{
			this.items[newPiece.Player.Index].Add(newPiece);
		}
		internal void Clear()
		{
			// Reuses the existing lists in place, as ChessModelView.Clear does.
			if (this.items == null || this.items.Length != 2)
				this.items = new List<Piece>[2] { new List<Piece>(), new List<Piece>() };
			else
			{
				this.items[0].Clear();
				this.items[1].Clear();
			}
		}
		/// <summary>
		/// Matches by current coordinates, not by reference. The first match wins, and nothing
		/// changes if none matches.
		/// </summary>
		internal void replace(Piece oldPiece, Piece newPiece)
		{
			for (int i = 0; i < this.Count(oldPiece.Player); i++)
			{
				if (this[oldPiece.Player][i].X == oldPiece.X && this[oldPiece.Player][i].Y == oldPiece.Y)
				{
					this[oldPiece.Player][i] = newPiece;
					return;
				}
			}
		}
	}
	/// <summary>
	///   Represents something that a piece might land on
	/// </summary>
	public class Square
	{
		/// <summary>
		///  An empty square on the chess board
		/// </summary>
		public static readonly Square Empty = new Square();
		/// <summary>
		///  Determines if there's a piece on the chess board
		/// </summary>
		public bool IsOccupied
		{
			get
			{
				// Only Piece subclasses count as occupied; board code tests for an empty cell by
				// comparing with Square.Empty.
				return this is Piece;
			}
		}
		/// <summary>
		/// Determines whether the square has a playable piece on it based on the argument
		/// in this case false
		/// </summary>
		public virtual bool IsOpponent(Player player)
		{
			return false;
		}
		/// <summary>
		/// Determines whether the square has a piece that is not of the player on it
		/// in this case true
		/// </summary>
		public virtual bool NotPlayer(Player player)
		{
			// An empty square belongs to nobody, so move generators accept it as a destination.
			return true;
		}
		/// <summary>
		/// Determines whether the square has a piece that is of this player on it
		/// in this case false
		/// </summary>
		public virtual bool IsPlayer(Player player)
		{
			return false;
		}
		/// <summary>
		///  Displays an empty square with a dot
		/// </summary>
		public override string ToString()
		{
			return ".";
		}
	}
	/// <summary>
	///  Is a square occupied by a single instance of a chesspiece
	/// </summary>
	public abstract class Piece : Square
	{
		/// <summary>
		///  Determines the letter that the piece is known as
		/// </summary>
		public abstract char Letter
		{
			get;
		}
		/// <summary>
		///  Determines the index that a piece is known as in the array of pieces
		/// </summary>
		public abstract int Index
		{
			get;
		}
		/// <summary>
		///  Determines the side of this piece
		/// </summary>
		public Player Player { get; protected set; }
		/// <summary>
		///  Determines the position of this in this piece
		/// </summary>
		public Coordinate Place { get; internal set; }
		// set true or false for captured or not
		/// <summary>
		///  Determines if this piece has been taken from the board
		/// </summary>
		public bool IsCaptured { get; internal set; }
		/// <summary>
		///   A game field so now we don't need to pass the game in for every single function
		///   as these are created/generated respectively.
		/// </summary>
		public ChessModelView Game { get; internal set; }
		/// <summary>
		/// -1 while the piece has never moved; otherwise the PlyStack index of the ply that first
		/// moved it.
		/// </summary>
		internal int firstMoved = -1;
		/// <summary>
		///   Creates a new piece, a newPiece initialization parameter is unusual if you don't know what you're doing
		/// </summary>
		protected Piece(Player newSide)
		{
			this.Game = null;
			this.Player = newSide;
			// (-1, -1) until the piece is placed on the board.
			this.Place = new Coordinate(-1, -1);
		}
		/// <summary>
		///   Creates a new piece with property of the old piece
		/// </summary>
		protected Piece(Piece oldPiece)
		{
			// Copies Game, Player and Place but not firstMoved or IsCaptured. Queen uses this to
			// build temporary movers on its own square.
			this.Game = oldPiece.Game;
			this.Player = oldPiece.Player;
			this.Place = oldPiece.Place;
		}
		/// <summary>
		///   Creates a new piece of the same kind for the opponent
		/// </summary>
		public Piece ConstructOppositePiece()
		{
			return Factory(this.Player.Opponent);
		}
		/// <summary>
		/// A reuslt-only reflection of the Piece.Place.X property
		/// </summary>
		public int X
		{
			get
			{
				return this.Place.X;
			}
		}
		/// <summary>
		/// A reuslt-only reflection of the Piece.Place.Y property
		/// </summary>
		public int Y
		{
			get
			{
				return this.Place.Y;
			}
		}
		/// <summary>
		/// A reuslt-only reflection of firstMoved, do not attempt tos set firstMoved manually
		/// </summary>
		public bool NeverMoved
		{
			get
			{
				return this.firstMoved < 0;
			}
		}
		/// <summary>
		/// Determines whether a piece has an Opponent, based on Piece.Player.IsOpposite()
		/// </summary>
		public override bool IsOpponent(Player player)
		{
			return this.Player != player;
		}
		/// <summary>
		/// Determines whether a piece is not of player, based on Piece.Player.IsOpposite()
		/// </summary>
		public override bool NotPlayer(Player player)
		{
			return this.Player != player;
		}
		/// <summary>
		/// Determines whether a piece is of player, based on Piece.Player.IsOpposite()
		/// </summary>
		public override bool IsPlayer(Player player)
		{
			return this.Player == player;
		}
		/// <summary>
		///   Text display for a chess piece, its letter in lower case for the black player
		/// </summary>
		public override string ToString()
		{
			char c = this.Letter;
			if (this.Player == Player.Black)
				c = char.ToLower(c); // case-sensitive
			return c.ToString();
		}
		/// <summary>
		/// Enumerable list of legal moves by the appropriate piece.
		/// </summary>
		public IEnumerable LegalMoves
		{
			// Tries each raw move on the real board with Push and Pop, and keeps it only if the
			// mover's king is not attacked afterward. The board is restored before each yield.
			// Yields nothing when it is not this piece's side to move.
			get
			{
				if (this.Player == this.Game.PlayerTurn)
				{
					foreach (Coordinate legal in moves)
					{
						this.Game.Plies.Push(this, legal.X, legal.Y);
						bool isThreatened = this.Game.isKingThreatened(this.Player);
						this.Game.Plies.Pop();
						if (!isThreatened)
							yield return legal;
					}
				}
			}
		}
		/// <summary>
		/// Raw moves follow movement rules alone, including captures, without checking the mover's
		/// own king.
		/// </summary>
		internal abstract IEnumerable moves
		{
			get;
		}
		/// <summary>
		///  Please don't use this, without supplying a new player as a dynamic argument
		/// </summary>
		internal abstract Piece Factory(Player newSide);
	}
	/// <summary>
	///  Describes a King Piece, actually not to shabby in terms of moves
	/// </summary>
	public class King : Piece
	{
		/// <summary>
		///  Creates a piece with a recording assigned to a valid player, and a player with a 
		///  record of this new piece
		/// </summary>
		public King(Player newSide)
			: base(newSide)
		{
		}
		/// <summary>
		///  Dynamically creates a new instance of the same class, only for a new player
		///  Please don't use this, that's the compiler's job
		/// </summary>
		internal override Piece Factory(Player newSide)
		{
			return new King(newSide);
		}
		/// <summary>
		/// Describes the letter of this piece by text, to be interpreted at a higher level including
		/// notation and placement on the board
		/// </summary>
		public override char Letter
		{
			get
			{
				return 'K';
			}
		}
		/// <summary>
		/// Determines the index/placement of a piece in a list of chesspieces
		/// </summary>
		public override int Index
		{
			get
			{
				return 1;
			}
		}
		internal override IEnumerable moves
		{
			get
			{
				// Clamps the file range so a king on an edge does not index off the board.
				int beg = this.X - 1;
				if (beg < 0) beg = 0;
				int fin = this.X + 1;
				if (fin >= this.Game.Board.XSize)
					fin = this.Game.Board.XSize - 1;
				if (this.Y > 0)
				{
					// Covers the ranks below and above; the same rank is handled at the end.
					for (int i = beg; i <= fin; i++)
						if (this.Game.Board[i, this.Y - 1].NotPlayer(this.Player))
							yield return new Coordinate(i, this.Y - 1);
				}
				if (this.Y < this.Game.Board.YSize - 1)
				{
					for (int i = beg; i <= fin; i++)
						if (this.Game.Board[i, this.Y + 1].NotPlayer(this.Player))
							yield return new Coordinate(i, this.Y + 1);
				}
				bool queenside = false;
				bool kingside = false;
				// Castling is offered only to a king that has never moved, and only while status
				// is exactly Go, so never out of check.
				if (this.NeverMoved && this.Game.Status == GameStatus.Go)
				{
					// Queenside needs an unmoved own rook on file 0 with files 1, X-1 and X-2
					// empty.
					Rook rook = this.Game.Board[0, this.Y] as Rook;
					if (rook != null && rook.Player == this.Player && rook.NeverMoved &&
						this.Game.Board[1, this.Y] == Square.Empty &&
						this.Game.Board[this.X - 1, this.Y] == Square.Empty &&
						this.Game.Board[this.X - 2, this.Y] == Square.Empty)
					{
						// A one-file king step is not a castle, so Push moves no rook here. Only
						// the crossed square is tested for attack.
						this.Game.Plies.Push(this, X - 1, Y);
						bool isX1Threatened = this.Game.isKingThreatened(this.Player);
						this.Game.Plies.Pop();
						if (!isX1Threatened)
						{
							queenside = true;
							yield return new Coordinate(X - 1, Y);
							yield return new Coordinate(X - 2, Y);
						}
					}
					// Kingside needs an unmoved own rook on the last file with files X+1 and X+2
					// empty.
					rook = this.Game.Board[this.Game.Board.XSize - 1, this.Y] as Rook;
					if (rook != null && rook.Player == this.Player && rook.NeverMoved &&
						this.Game.Board[this.X + 1, this.Y] == Square.Empty &&
						this.Game.Board[this.X + 2, this.Y] == Square.Empty)
					{
						this.Game.Plies.Push(this, X + 1, Y);
						bool isX1Threatened = this.Game.isKingThreatened(this.Player);
						this.Game.Plies.Pop();
						if (!isX1Threatened)
						{
							kingside = true;
							yield return new Coordinate(X + 1, Y);
							yield return new Coordinate(X + 2, Y);
						}
					}
				}
				// Same-rank steps are skipped on a side where castling already yielded that
				// square.
				if (!queenside && this.X > 0 && this.Game.Board[this.X - 1, this.Y].NotPlayer(this.Player))
					yield return new Coordinate(this.X - 1, this.Y);
				if (!kingside && this.X < this.Game.Board.XSize - 1 && this.Game.Board[this.X + 1, this.Y].NotPlayer(this.Player))
					yield return new Coordinate(this.X + 1, this.Y); // 8 directions
			}
		}
	}
	/// <summary>
	///  Describes a Queen Piece, essentially a rook and bishop in a body
	/// </summary>
	public class Queen : Piece
	{
		/// <summary>
		///  Creates a piece with a recording assigned to a valid player, and a player with a 
		///  record of this new piece
		/// </summary>
		public Queen(Player newSide)
			: base(newSide)
		{
		}
		/// <summary>
		///  Dynamically creates a new instance of the same class, only for a new player
		///  Please don't use this, that's the compiler's job
		/// </summary>
		internal override Piece Factory(Player newSide)
		{
			return new Queen(newSide);
		}
		/// <summary>
		/// Describes the letter of this piece by text, to be interpreted at a higher level including
		/// notation and placement on the board
		/// </summary>
		public override char Letter
		{
			get
			{
				return 'Q';
			}
		}
		/// <summary>
		/// Determines the index/placement of a piece in a list of chesspieces
		/// </summary>
		public override int Index
		{
			get
			{
				return 2;
			}
		}
		internal override IEnumerable moves
		{
			get
			{ // 8 directions... combining bishop and rook
				// The temporary pieces share this queen's Game, Player and Place, so their moves
				// start from the queen's square.
				foreach (Coordinate thisMove in new Bishop(this).moves)
					yield return thisMove;
				foreach (Coordinate thisMove in new Rook(this).moves)
					yield return thisMove;
			}
		}
	}
	/// <summary>
	///  Describes a rook chess piece, moves in straight lines
	/// </summary>
	public class Rook : Piece
	{
		/// <summary>
		///  Creates a piece with a recording assigned to a valid player, and a player with a 
		///  record of this new piece
		/// </summary>
		public Rook(Player newSide)
			: base(newSide)
		{
		}
		internal Rook(Queen queen)
			: base(queen)
		{
		}
		/// <summary>
		///  Dynamically creates a new instance of the same class, only for a new player
		///  Please don't use this, that's the compiler's job
		/// </summary>
		internal override Piece Factory(Player newSide)
		{
			return new Rook(newSide);
		}
		/// <summary>
		/// Describes the letter of this piece by text, to be interpreted at a higher level including
		/// notation and placement on the board
		/// </summary>
		public override char Letter
		{
			get
			{
				return 'R';
			}
		}
		/// <summary>
		/// Determines the index/placement of a piece in a list of chesspieces
		/// </summary>
		public override int Index
		{
			get
			{
				return StaticIndex;
			}
		}
		public static readonly int StaticIndex = 3;
		internal override IEnumerable moves
		{
			get
			{
				// Each ray yields squares up to the first occupied one, including it only when it
				// holds an opponent.
				for (int i = this.X - 1; i >= 0; i--)
				{
					Square square = this.Game.Board[i, this.Y];
					if (square.NotPlayer(this.Player))
						yield return new Coordinate(i, this.Y);
					if (square.IsOccupied)
						break;
				}
				for (int i = this.X + 1; i < this.Game.Board.XSize; i++)
				{
					Square square = this.Game.Board[i, this.Y];
					if (square.NotPlayer(this.Player))
						yield return new Coordinate(i, this.Y);
					if (square.IsOccupied)
						break;
				}
				for (int i = this.Y - 1; i >= 0; i--)
				{
					Square square = this.Game.Board[this.X, i];
					if (square.NotPlayer(this.Player))
						yield return new Coordinate(this.X, i);
					if (square.IsOccupied)
						break;
				}
				for (int i = this.Y + 1; i < this.Game.Board.YSize; i++)
				{
					Square square = this.Game.Board[this.X, i];
					if (square.NotPlayer(this.Player))
						yield return new Coordinate(this.X, i);
					if (square.IsOccupied)
						break;
				}
				// 4 directions
			}
		}
	}
}
