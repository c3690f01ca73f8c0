    /*
     * Lists king destinations: up to three cells in each adjacent row, the two castling cells on
     * either side when allowed, and the single left and right neighbours. Castling is offered only
     * while the king has never moved and the game status is Go. It also needs an unmoved same-side
     * rook in the edge column and empty squares between it and the king. Before offering castling,
     * it pushes a one-step king move onto Game.Plies, asks Game.IsKingThreatened and pops the move
     * again, so the board is back as it was before enumeration continues.
     */
    using System;
    using System.Collections.Generic;

    using Boardgame;

    namespace BoardgameModelViewed
    {
        // The King
        public class King : Piece
        {
            public King(Player player) : base(player) { }

            internal override Piece Factory(Player player)
            {
                return new King(player);
            }

            public override char Letter
            {
                get { return 'K'; }
            }

            public override Token Token
            {
                get { return Token.King; }
            }

            internal override IEnumerable<Cell> GetMoves()
            {
                // King moves:
                var minX = Math.Max(At.X - 1, 0);
                var maxX = Math.Min(At.X + 1, Game.Board.SizeX - 1);

                // row lower:
                if (At.Y > 0)
                    for (var x = minX; x <= maxX; x++)
                        if (Game.Board[x, At.Y - 1].NotPlayer(Side))
                            yield return new Cell(x, At.Y - 1);

                // row upper:
                if (At.Y < Game.Board.SizeY - 1)
                    for (var x = minX; x <= maxX; x++)
                        if (Game.Board[x, At.Y + 1].NotPlayer(Side))
                            yield return new Cell(x, At.Y + 1);

                // castling:
                var kingSideCastling = false;
                // These flags record which side offered castling, so the one-step left or right
                // move at the end is not yielded a second time for the same cell.
                var queenSideCastling = false;
                if (NeverMoved && Game.Status == GameStatus.Go)
                {
                    // Queen-side castling uses the rook in column 0; with the king at X = 4 this
                    // requires squares 1, 3 and 2 of the king's row to be empty.
                    var rook = Game.Board[0, At.Y] as Rook;
                    if (rook != null && rook.Side == Side && rook.NeverMoved)
                        if (Game.Board[1, At.Y] == Square.Empty)
                            if (Game.Board[At.X - 1, At.Y] == Square.Empty)
                                if (Game.Board[At.X - 2, At.Y] == Square.Empty)
                                {
                                    // Check for check while introducing move:
                                    Game.Plies.Push(this, At.X - 1, At.Y);
                                    // Push and Pop must stay paired: the threat test runs with the
                                    // king one square over, and Pop undoes that before anything is
                                    // yielded.
                                    bool isThreatened = Game.IsKingThreatened(Side);
                                    Game.Plies.Pop();

                                    if (isThreatened == false)
                                    {
                                        queenSideCastling = true;
                                        // Both the one-step and the two-step cells are yielded
                                        // here, and the flag set above suppresses the one-step
                                        // cell in the final left check.
                                        yield return new Cell(At.X - 1, At.Y);
                                        yield return new Cell(At.X - 2, At.Y);
                                    }
                                }


                    // King-side castling uses the rook in the last column; on an 8-wide board with
                    // the king at X = 4, squares 5 and 6 must be empty and the rook sits at 7.
                    rook = Game.Board[Game.Board.SizeX - 1, At.Y] as Rook;
                    if (rook != null && rook.Side == Side && rook.NeverMoved)
                        if (Game.Board[At.X + 1, At.Y] == Square.Empty)
                            if (Game.Board[At.X + 2, At.Y] == Square.Empty)
                            {
                                // Check for check while introducing move:
                                Game.Plies.Push(this, At.X + 1, At.Y);
                                var isThreatened = Game.IsKingThreatened(Side);
                                Game.Plies.Pop();

                                if (isThreatened == false)
                                {
                                    kingSideCastling = true;
                                    yield return new Cell(At.X + 1, At.Y);
                                    yield return new Cell(At.X + 2, At.Y);
                                }
                            }
                }

                // left:
                if (!queenSideCastling && At.X > 0 && Game.Board[At.X - 1, At.Y].NotPlayer(Side))
                    yield return new Cell(At.X - 1, At.Y);

                // right:
                if (!kingSideCastling && At.X < Game.Board.SizeX - 1 && Game.Board[At.X + 1, At.Y].NotPlayer(Side))
                    yield return new Cell(At.X + 1, At.Y);
            }
        }
    }
