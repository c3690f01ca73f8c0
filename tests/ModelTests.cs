/*
 * Exercises ChessModel through its public calls. Moves go in as file and rank indices decoded from
 * strings such as "e2e4", and results are read back from the ply list, the board text, the status
 * text, the view's dialogs and the highlight and redraw events. ScriptedView stands in for the
 * players, so draw offers and claims are answered without a window. Each test builds fresh models,
 * so no state carries between tests. Two tests also run the same moves through
 * GameModel.ChessModel, which throws on a refused move, and ChessModelSpace.ChessModel, which
 * returns a message instead and null on success.
 */
using System;
using System.Collections.Generic;
using Boardgame;
using BoardgameModel;
using BoardgameModelViewed;
using Xunit;

namespace ChessTests
{
    /// <summary>The players' side of the dialogs: answers given in advance, messages kept.</summary>
    class ScriptedView : IChessView
    {
        /// <summary>
        /// Each ShowQuestion takes the next queued answer; with none queued, Queue.Dequeue throws
        /// InvalidOperationException, so a test that queues nothing fails if any question is asked.
        /// </summary>
        public Queue<bool> Answers = new Queue<bool>();
        /// <summary>
        /// Both lists prefix each text with the addressed player, as in "White: ...", which is the
        /// form the tests compare against.
        /// </summary>
        public List<string> Messages = new List<string>();
        public List<string> Questions = new List<string>();

        public void ShowMessage(string message, Player toPlayer)
        {
            Messages.Add(toPlayer + ": " + message);
        }

        public bool ShowQuestion(string message, Player toPlayer)
        {
            Questions.Add(toPlayer + ": " + message);
            return Answers.Dequeue();
        }
    }

    public class ModelTests
    {
        /// <summary>
        /// Put to the opponent when a draw claim is judged invalid; that player's answer still
        /// decides whether the game ends drawn.
        /// </summary>
        const string Invalid = "Your opponent requested a draw that was not valid.  As a result, you have the option of declaring the game a draw.  Declare a draw?";

        static ChessModel Game(ScriptedView view)
        {
            var game = new ChessModel();
            game.SetView(view);
            return game;
        }

        /// <summary>Plays moves written as from and to squares, such as "e2e4".</summary>
        static void Play(ChessModel game, params string[] moves)
        {
            // Letters and digits are offsets from 'a' and '1', so "e2e4" becomes MakeMove(4, 1, 4,
            // 3).
            foreach (string move in moves)
                game.MakeMove(move[0] - 'a', move[1] - '1', move[2] - 'a', move[3] - '1');
        }

        static string Status(ChessModel game)
        {
            // The three status parts are joined with "|", and an empty last part leaves a trailing
            // bar, as in "White|Go|".
            return string.Join("|", game.GetStatusText());
        }

        static string Row(ChessModel game, int y)
        {
            // Board text lists ranks from the highest down, one per line, so rank y is line SizeY
            // - 1 - y; on eight ranks, rank 0 is the last line.
            return game.Board.ToString().Split('\n')[game.Board.SizeY - 1 - y];
        }

        [Fact]
        public void StandardOpening()
        {
            var game = new ChessModel();
            Assert.Equal(
                "r n b q k b n r\np p p p p p p p\n. . . . . . . .\n. . . . . . . .\n" +
                ". . . . . . . .\n. . . . . . . .\nP P P P P P P P\nR N B Q K B N R",
                game.Board.ToString());
            Assert.Equal("White|Go|", Status(game));
            Assert.Equal(0, game.Plies.Count);
        }

        [Fact]
        public void MoveAndRefusals()
        {
            var game = new ChessModel();
            Play(game, "g1f3");
            // A piece move is written as the piece letter followed by both squares.
            Assert.Equal("Ng1f3", game.Plies.Top.ToString());
            Assert.Equal(Player.Black, game.PlayerTurn);
            // A pawn three squares forward is refused and Black keeps the turn, so the next try,
            // moving White's knight, fails on ownership instead.
            Assert.Equal("Illegal move",
                Assert.Throws<InvalidOperationException>(() => Play(game, "e7e4")).Message);
            Assert.Equal("Square not occupied by current player",
                Assert.Throws<InvalidOperationException>(() => Play(game, "f3e5")).Message);
            // Neither refusal adds a ply.
            Assert.Equal(1, game.Plies.Count);
        }

        [Fact]
        public void CastlingBothSidesAndUndo()
        {
            var game = new ChessModel();
            // The knight and bishop have cleared f1 and g1, so e1g1 castles kingside.
            Play(game, "e2e4", "d7d5", "g1f3", "b8c6", "f1c4", "c8f5", "e1g1");
            Assert.Equal("O-O", game.Plies.Top.ToString());
            Assert.Equal("R N B Q . R K .", Row(game, 0));
            // The queen leaves d8 for d7, which d7d5 freed; b8 and c8 were cleared earlier, so
            // e8c8 castles queenside.
            Play(game, "d8d7", "d2d3", "e8c8");
            Assert.Equal("O-O-O", game.Plies.Top.ToString());
            Assert.Equal(". . k r . b n r", Row(game, 7));

            game.UndoMove();
            Assert.Equal("r . . . k b n r", Row(game, 7));
            // These undos take back d2d3, d8d7 and O-O; replaying e1g1 shows that undoing the
            // castle restored the right to castle.
            game.UndoMove();
            game.UndoMove();
            game.UndoMove();
            Assert.Equal("R N B Q K . . R", Row(game, 0));
            Play(game, "e1g1");
            Assert.Equal("R N B Q . R K .", Row(game, 0));
        }

        [Fact]
        public void NoCastlingOutOfCheck()
        {
            var game = new ChessModel();
            // After d2d4 vacates d2, the bishop on b4 checks e1 along the diagonal.
            Play(game, "e2e3", "e7e6", "g1f3", "g8f6", "f1c4", "f8c5", "d2d4", "c5b4");
            Assert.Equal("White|Check!|", Status(game));
            Assert.Throws<InvalidOperationException>(() => Play(game, "e1g1"));
        }

        [Fact]
        public void EnPassantAndUndo()
        {
            var game = new ChessModel();
            // d7d5 lands beside the pawn on e5 on the ply just before, so e5d6 captures en
            // passant; the capture is written with xP.
            Play(game, "e2e4", "a7a6", "e4e5", "d7d5", "e5d6");
            Assert.Equal("e5d6xP", game.Plies.Top.ToString());
            // Rank 5 empties, because the capturing pawn left e5 and the taken pawn stood on d5,
            // not on the target square d6.
            Assert.Equal(". . . . . . . .", Row(game, 4));
            Assert.Equal("p . . P . . . .", Row(game, 5));
            game.UndoMove();
            Assert.Equal(". . . p P . . .", Row(game, 4));

            // The pawn beside e5 came earlier; the last ply only left the square behind it.
            string[] earlier = { "e2e4", "d7d6", "e4e5", "c8d7", "a2a3", "d6d5", "a3a4", "d7f5" };
            game = new ChessModel();
            Play(game, earlier);
            Assert.Throws<InvalidOperationException>(() => Play(game, "e5d6"));
            var other = new GameModel.ChessModel();
            var master = new ChessModelSpace.ChessModel();
            foreach (string m in earlier)
            {
                other.MakeMove(m[0] - 'a', m[1] - '1', m[2] - 'a', m[3] - '1');
                // Every earlier ply must be accepted by both models before the capture is tried,
                // or the refusal would prove nothing.
                Assert.Null(master.MakeMove(m[0] - 'a', m[1] - '1', m[2] - 'a', m[3] - '1'));
            }
            // (4, 4, 3, 5) is e5d6 in index form.
            Assert.Throws<InvalidOperationException>(() => other.MakeMove(4, 4, 3, 5));
            Assert.Equal("Illegal move", master.MakeMove(4, 4, 3, 5));
        }

        [Fact]
        public void PromotionToChosenPieceAndUndo()
        {
            // The kings-only constructor puts the white king on e1 at (4, 0); the pawn is put on
            // a7, one step from promoting.
            var game = new ChessModel(4, 0, 7, 5);
            game.Put(new Pawn(Player.White), 0, 6);
            // A king is refused as the promotion choice, while the lowercase name "knight" is
            // accepted.
            Assert.Throws<ArgumentException>(() => game.SetPromotion("King"));
            game.SetPromotion("knight");
            Play(game, "a7a8");
            Assert.Equal("a8=N", game.Plies.Top.ToString());
            Assert.IsType<Knight>(game.Board[0, 7]);
            // Undo turns the knight back into the pawn on a7 and leaves a8 empty.
            game.UndoMove();
            Assert.IsType<Pawn>(game.Board[0, 6]);
            Assert.False(game.Board[0, 7].IsOccupied);
        }

        [Fact]
        public void CheckCheckmateAndStalemate()
        {
            var game = new ChessModel();
            // f7f6 opens the h5-e8 diagonal, so the queen gives check: + is added to the ply and
            // Check! to the status.
            Play(game, "e2e4", "f7f6", "d1h5");
            Assert.Equal("Black|Check!|", Status(game));
            Assert.Equal("Qd1h5+", game.Plies.Top.ToString());

            game = new ChessModel();
            // g2g4 opens the h4-e1 diagonal and Qh4 mates; # is added to the ply and the game
            // ends.
            Play(game, "f2f3", "e7e5", "g2g4", "d8h4");
            Assert.Equal("Qd8h4#", game.Plies.Top.ToString());
            Assert.Equal("GAME OVER|Checkmate|Black Wins!", Status(game));

            // With the other king on a8 at (0, 7), the queen moving from c5 to b6 covers a7, b7
            // and b8, so that king has no move yet is not in check.
            game = new ChessModel(2, 0, 0, 7);
            game.Put(new Queen(Player.White), 2, 4);
            Play(game, "c5b6");
            Assert.Equal("GAME OVER|Draw|Stalemate", Status(game));
        }

        [Fact]
        public void ShowMovesHilitesLegalTargets()
        {
            var game = new ChessModel();
            var hilites = new List<string>();
            // Cell's text is the square name, so a highlight switched on at e3 is recorded as
            // "e3+".
            game.HiliteChange += (x, y, on) => hilites.Add(new Cell(x, y) + (on ? "+" : "-"));
            game.HilitesClear += () => hilites.Add("clear");
            game.BeginShowMoves(4, 1);
            game.EndShowMoves();
            // The e2 pawn's two targets are preceded by a clear when shown, and a second clear
            // comes when showing ends.
            Assert.Equal(new[] { "clear", "e3+", "e4+", "clear" }, hilites);
        }

        [Fact]
        public void CastlingRedrawsKingAndRook()
        {
            var game = new ChessModel();
            Play(game, "e2e4", "e7e5", "g1f3", "b8c6", "f1c4", "g8f6");
            var redraw = new List<string>();
            game.TokenRemove += (x, y) => redraw.Add("-" + new Cell(x, y));
            game.TokenPlace += (x, y, p, t) => redraw.Add("+" + new Cell(x, y) + t);
            Play(game, "e1g1");
            // The king is redrawn before the rook, each as a remove followed by a place.
            Assert.Equal(new[] { "-e1", "+g1King", "-h1", "+f1Rook" }, redraw);
        }

        [Fact]
        public void OfferedDrawAgreedOrDenied()
        {
            var view = new ScriptedView();
            var game = Game(view);
            // Black is asked and refuses, White is told of the denial, and play continues with
            // White to move.
            view.Answers.Enqueue(false);
            game.RequestDraw();
            Assert.Equal("Black: Your opponent requested a draw.  Do you agree to end the game in a tie?", view.Questions[0]);
            Assert.Equal("White: Your request for a draw has been denied by your opponent.", view.Messages[0]);
            Assert.Equal("White|Go|", Status(game));

            view.Answers.Enqueue(true);
            game.RequestDraw();
            // An agreed draw leaves the third status part empty.
            Assert.Equal("GAME OVER|Draw|", Status(game));
        }

        [Fact]
        public void FiftyMoveRuleClaim()
        {
            var view = new ScriptedView();
            var game = Game(view);
            // A claim at the start is invalid, so White is told and Black gets the Invalid
            // question; Black's yes still ends the game drawn.
            view.Answers.Enqueue(true);
            game.RequestFiftyMovesRuleDraw();
            Assert.Equal("White: Your request for a draw on the fifty-moves rule is not valid!", view.Messages[0]);
            Assert.Equal("Black: " + Invalid, view.Questions[0]);
            Assert.Equal("GAME OVER|Draw|", Status(game));

            game = new ChessModel();
            // Each round is four knight plies with no capture or pawn move, so 25 rounds make 100
            // plies; the claim becomes available only after the last round.
            for (int i = 0; i < 25; i++)
            {
                Assert.False(game.IsFiftyMoveRuleClaimable);
                Play(game, "g1f3", "g8f6", "f3g1", "f6g8");
            }
            Assert.True(game.IsFiftyMoveRuleClaimable);
            game.RequestFiftyMovesRuleDraw();
            Assert.Equal("GAME OVER|Draw|Fifty-move rule", Status(game));
        }

        [Fact]
        public void ThreefoldRepetitionClaims()
        {
            // Seven plies; the eighth, f6g8, brings back the start position a third time: at the
            // start, after ply 4 and after ply 8.
            string[] twice = { "g1f3", "g8f6", "f3g1", "f6g8", "g1f3", "g8f6", "f3g1" };
            var game = new ChessModel();
            Play(game, twice);
            Assert.False(game.IsThreefoldRepRuleClaimable);
            Play(game, "f6g8");
            Assert.True(game.IsThreefoldRepRuleClaimable);
            game.RequestThreefoldRepetitionDrawNow();
            Assert.Equal("GAME OVER|Draw|3fold repetition", Status(game));

            game = new ChessModel();
            Play(game, twice);
            // A claim set before a move is judged when that move is made, and here it ends the
            // game at once.
            game.IsThreefoldRepDrawOnMoveRequested = true;
            Play(game, "f6g8");
            Assert.Equal("GAME OVER|Draw|3fold repetition", Status(game));

            var view = new ScriptedView();
            game = Game(view);
            // A pending claim without any repetition: White is told, Black is asked and refuses,
            // the claim is cleared and play passes to Black.
            game.IsThreefoldRepDrawOnMoveRequested = true;
            view.Answers.Enqueue(false);
            Play(game, "e2e4");
            Assert.Equal("White: Your threefold repetition draw request is not valid and is denied!", view.Messages[0]);
            Assert.Equal("Black: " + Invalid, view.Questions[0]);
            Assert.False(game.IsThreefoldRepDrawOnMoveRequested);
            Assert.Equal("Black|Go|", Status(game));

            // A move that ends the game leaves a pending claim unasked.
            view = new ScriptedView();
            game = Game(view);
            Play(game, "f2f3", "e7e5", "g2g4");
            game.IsThreefoldRepDrawOnMoveRequested = true;
            Play(game, "d8h4");
            // Nothing was queued, so asking would also have thrown from Dequeue.
            Assert.Empty(view.Questions);
            Assert.Equal("GAME OVER|Checkmate|Black Wins!", Status(game));
        }

        [Fact]
        public void OtherVersionsSame6MovesNeedTheSameMoves()
        {
            // Plies four apart share start file and target rank in the first list, yet are other moves.
            string[] differing = { "g1f3", "g8f6", "f3h4", "f6h5", "g2g3", "g7g6", "f2f4", "f7f5" };
            string[] repeated = { "g1f3", "g8f6", "f3g1", "f6g8", "g1f3", "g8f6", "f3g1", "f6g8" };
            foreach (string[] moves in new[] { differing, repeated })
            {
                var game = new GameModel.ChessModel();
                var master = new ChessModelSpace.ChessModel();
                foreach (string m in moves)
                {
                    game.MakeMove(m[0] - 'a', m[1] - '1', m[2] - 'a', m[3] - '1');
                    Assert.Null(master.MakeMove(m[0] - 'a', m[1] - '1', m[2] - 'a', m[3] - '1'));
                }
                // Same6Moves must be true for the repeated list only, in both models.
                Assert.Equal(moves == repeated, game.Same6Moves);
                Assert.Equal(moves == repeated, master.Same6Moves);
            }
        }

        [Fact]
        public void ResignationEndsTheGame()
        {
            var game = new ChessModel();
            Play(game, "e2e4");
            // After White's e2e4 it is Black's turn, so the resignation is Black's and White wins.
            game.ResignGame();
            Assert.Equal("GAME OVER|Resignation|White Wins!", Status(game));
            // Once the game is over, undo is refused with this message even though a ply was made,
            // and a second resignation is refused too.
            Assert.Equal("Nothing to undo",
                Assert.Throws<InvalidOperationException>(() => game.UndoMove()).Message);
            Assert.Throws<InvalidOperationException>(() => game.ResignGame());
        }

        [Fact]
        public void BoardOfAnotherSize()
        {
            // Ten files by eight ranks, with a second knight on each side.
            var game = new ChessModel(10, 8);
            Assert.Equal("R N N B Q K B N N R", Row(game, 0));
            Assert.Equal("r n n b q k b n n r", Row(game, 7));
            Play(game, "j2j4");
            // A pawn move is written as its target square only.
            Assert.Equal("j4", game.Plies.Top.ToString());
            Assert.Throws<ArgumentOutOfRangeException>(() => new ChessModel(5, 8));
        }

        [Fact]
        public void KingsOnlyStartWithPut()
        {
            var game = new ChessModel(4, 0, 4, 7);
            // With only kings on the board, the first status part is empty.
            Assert.Equal("|Go|", Status(game));
            game.Put(new Rook(Player.White), 0, 0);
            // Put refuses a second white king, an already occupied square and file index 8 on
            // eight files; putting both kings on one square is refused at construction.
            Assert.Throws<ArgumentException>(() => game.Put(new King(Player.White), 3, 3));
            Assert.Throws<InvalidOperationException>(() => game.Put(new Rook(Player.Black), 0, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => game.Put(new Rook(Player.Black), 8, 0));
            Assert.Throws<InvalidOperationException>(() => new ChessModel(4, 0, 4, 0));
            // The rook put on a1 lets the king castle queenside from e1.
            Play(game, "e1c1");
            Assert.Equal("O-O-O", game.Plies.Top.ToString());
            // Once a move has been made, Put is refused.
            Assert.Equal("Game is underway",
                Assert.Throws<InvalidOperationException>(() => game.Put(new Rook(Player.Black), 7, 7)).Message);
        }
    }
}
