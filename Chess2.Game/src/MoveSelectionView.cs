/*
 * Lets the player pick a move with a board cursor that starts on the attacker's king. The cursor
 * moves by axis input, adjusted for the camera's facing, or by clicking square buttons. Each
 * cursor move rebuilds the context shown to the player. The first select picks a piece that has
 * legal moves and shows a marker and its available moves. The second select either answers with
 * the move at the cursor or drops the selection. SelectedPiece is the state that decides which of
 * the two modes a cursor move or click uses, and the king's pass move, if any, fills any empty
 * Cancel slot.
 */
using System;
using System.Linq;
using Chess2;
using WeltaVan;
using UnityEngine;


/// <summary>
/// The user selecting which move to show.
/// </summary>
internal class MoveSelectionView : GameScreen
{
    /// <summary>
    /// Called with the chosen move; this view does not remove itself afterward.
    /// </summary>
    protected readonly Action<Move> Answer;
    /// <summary>
    /// Root of every object this view creates, so destroying it in OnRemoved clears the cursors,
    /// input handlers and square buttons.
    /// </summary>
    GameObject Parent = new GameObject();
    Situation Model;
    // move indicator
    MoveViewCursor Cursor;
    // piece selection indicator
    MoveViewCursor SelectCursor;
    // selected piece
    Piece SelectedPiece;
    Square SelectedPieceAt;

    /// <summary>
    /// The king's pass move found in the constructor, or null if there is none; UpdateContext uses
    /// it as the fallback Cancel.
    /// </summary>
    ControllerContextBase
        <ControllerContext.ContextValues>.ContextValue AMove;
    AvailableMovesView AvailableMoves;

    Transform ForwardView;

    public MoveSelectionView(Situation situation, Action<Move> answer)
    {
        Model = situation;
        Answer = answer;

        AddComposition(new ContextScreen());

        if (Platforms.Current.Input().Pointy())
            AddComposition(new WarriorKingPointyView());

        var parent = new VelrotoObject();
        parent.Parent(Parent);

        // Move indicator
        var kingSquare = situation.Position.Kings(situation.Round.Attacker.Color).First();
        Cursor = new MoveViewCursor(kingSquare, "Cursor", 1f);
        Cursor.Moved = CursorMoved;
        Cursor.Parent(Parent);
        AddCursorControls();

        // Get the King's passing move, if any
        foreach (var move in
            situation.Turn.LegalMoves(situation, situation.Position.GetPiece(kingSquare), kingSquare))
            if ((MoveButton)move.RepresentativeButton() == MoveButton.Pass)
            {
                Action leavePass = () => SelectMove(move);

                AMove = new ControllerContext.ContextValue
                    {
                        Text = move.GetType().Name,
                        What = leavePass,
                    };

                var pointy = Composition<WarriorKingPointyView>();
                if (pointy != null)
                    pointy.SetPass(leavePass);
                break;
            }

        // Builds the first context for the king's square before any input arrives.
        CursorReEnter();
    }


    /// <summary>
    /// Turns board-relative steps into screen-relative ones using the camera's forward direction.
    /// Example: with forward (1,0,0), |x| &gt; |z|, so input (1,0) swaps to (0,1), and because
    /// forward.x &gt; 0 it becomes (0,-1). With forward (0,0,-1), input (1,0) becomes (-1,0).
    /// </summary>
    void MoveCursor(int x, int y)
    {
        // Adjust for the rotation pointing the cursor in some
        // crazy direction.
        var forward = ForwardView.forward;
        if (Mathf.Abs(forward.x) > Mathf.Abs(forward.z))
        {
            Util.Swap(ref x, ref y);
            if (forward.x > 0)
                y *= -1;
            else
                x *= -1;
        }
        else
        {
            if (forward.z > 0)
                // unadjusted thanks!
            {}
            else
            {
                x *= -1;
                y *= -1;
            }
        }

        Cursor.Move(x, y);
    }


    void AddCursorControls()
    {
        ForwardView = GameObject.Find("GameCameras").transform;

        // Both axes repeat every 0.125 seconds, or every 0.115 seconds on Ouya.
        const float repeat = 0.125f;
        var fasterRepeat = repeat;
        if (Platforms.Current == Platforms.Ouya)
            fasterRepeat = 0.115f;

        var horizontal = Parent.AddComponent<AxisHandler>();
        horizontal.GetValue = () => InputMappingsOld.Move().x;
        horizontal.RepeatThreshold = fasterRepeat;
        horizontal.OnRepeatPositive = () => MoveCursor(1, 0);
        horizontal.OnRepeatNegative = () => MoveCursor(-1, 0);
        var vertical = Parent.AddComponent<AxisHandler>();
        vertical.GetValue = () => InputMappingsOld.Move().y;
        vertical.RepeatThreshold = fasterRepeat;
        vertical.OnRepeatPositive = () => MoveCursor(0, 1);
        vertical.OnRepeatNegative = () => MoveCursor(0, -1);

        // Board Squares
        if (Platforms.Current != Platforms.Ouya)
        {
            foreach (var square in Board.All())
            {
                // Each call captures its own square, so each button's second action sets the
                // cursor to that button's square.
                Func<Square, Action> forward = (s) => () => Cursor.SetSquare(s);

                // A flat 4.75 by 4.75 area centred on the square; activating it runs SelectSquare
                // for that square.
                var button = new Button(new Bounds(new Vector3(0, 0, 0),
                            new Vector3(4.75f, 0, 4.75f)),
                    SelectSquare(square), forward(square));
                BoardView.MoveTo(button, square);
                button.Parent(Parent);
                // Named after its square, as a pointer over the board finds it.
                button.gameObject.name = square.Notation();
            }
        }
    }


    /// <summary>
    /// Fills an empty Cancel with the pass move, which may itself be null; this changes the values
    /// object that was passed in.
    /// </summary>
    protected void UpdateContext(
        ControllerContext.ContextValues values)
    {
        if (values.Cancel == null)
            values.Cancel = AMove;
        Composition<ContextScreen>().UpdateContext(values);
    }


    /// <summary>
    /// Calls CursorMoved with the same square as old and new, so the context is rebuilt after the
    /// selection state changes.
    /// </summary>
    void CursorReEnter()
    {
        CursorMoved(Cursor.Position, Cursor.Position);
    }


    /// piece selected ? move select : piece select
    void CursorMoved(Square oldCursor, Square newCursor)
    {
        if (SelectedPiece == null)
        {
            // The context is cleared even for an empty square, which leaves only the pass move as
            // Cancel.
            OnPieceExit(oldCursor);
            var at = Model.Position.GetPiece(newCursor);
            if (at != null)
                OnPieceEnter(newCursor);
        }
        else
            MoveEnter(newCursor);
    }


    /// Highlight on a specific move
    void MoveEnter(Square at)
    {
        var move = FindMove(at);

        // Update context
        var values = new ControllerContext.ContextValues();
        // In move mode, Cancel always deselects, so the pass fallback in UpdateContext does not
        // apply here.
        values.Cancel = new ControllerContext.ContextValue
                        {
                            Text = "Cancel",
                            What = DeselectPiece,
                        };

        if (move != null)
        {
            var description = (MoveButton)move.RepresentativeButton() == MoveButton.Select
                ? move.Notation()
                : move.GetType().Name;
            values.Select = new ControllerContext.ContextValue
                {
                    Text = description,
                    What = () => SelectMove(move),
                };
        }
        // When the selected piece's available moves include a YMove, it is offered as Other
        // wherever the cursor is, and it is also wired to the pointer whirlwind action.
        if (AvailableMoves.YMove != null)
        {
            Action whirl = () => SelectMove(AvailableMoves.YMove);
            values.Other = new ControllerContext.ContextValue
                {
                    Text = AvailableMoves.YMove.GetType().Name,
                    What = whirl,
                };

            var pointy = Composition<WarriorKingPointyView>();
            if (pointy != null)
                pointy.SetWhirlwind(whirl);
        }

        UpdateContext(values);
    }


    /// <summary>
    /// When the piece has no legal moves, the Select text stays empty but still calls SelectSquare,
    /// which then only plays the error sound for the side to act.
    /// </summary>
    void OnPieceEnter(Square at)
    {
        var piece = Model.Position.GetPiece(at);

        var select = string.Empty;
        if (Model.Turn.LegalMoves(Model, piece, at).Any())
            select = "{0}".FormatX(piece.NiceName());

        UpdateContext(new ControllerContext.ContextValues
            {
                Select = new ControllerContext.ContextValue
                            {
                                Text = select,
                                What = SelectSquare(at),
                            }
            });
    }


    void OnPieceExit(Square at)
    {
        UpdateContext(new ControllerContext.ContextValues());
        var pointy = Composition<WarriorKingPointyView>();
        if (pointy != null)
            pointy.SetWhirlwind(null);
    }


    /// <summary>
    /// Returns the first legal move of the selected piece that uses the Select button and whose
    /// representative square equals at; returns null if there is none.
    /// </summary>
    Move FindMove(Square at)
    {
        var piece = SelectedPiece;
        foreach (var move in Model.Turn.LegalMoves(Model, piece, SelectedPieceAt))
            if ((MoveButton)move.RepresentativeButton() == MoveButton.Select)
            {
                var moveAt = move.RepresentativeSquare();
                if (moveAt.Equals(at))
                    return move;
            }
        return null;
    }


    /// <summary>
    /// Removes the selection marker and the available moves, then rebuilds the context, which puts
    /// the cursor back into piece mode.
    /// </summary>
    void DeselectPiece()
    {
        SelectCursor.Destroy(false);
        SelectedPiece = null;
        AvailableMoves.Destroy(false);
        CursorReEnter();

        Sound.Play(SoundBanks.GamePieceDown, Cursor.gameObject);
    }


    /// <summary>
    /// Clicking a square that holds no move of the selected piece cancels the selection instead.
    /// </summary>
    void AttemptSelectMove(Square at)
    {
        var move = FindMove(at);
        if (move != null)
            SelectMove(move);
        else
            DeselectPiece();
    }


    /// <summary>
    /// Empty squares are ignored; a piece with no legal moves stays unselected.
    /// </summary>
    void AttemptSelectPiece(Square at)
    {
        var selectPiece = Model.Position.GetPiece(at);
        if (selectPiece == null)
            return;

        var legalMoves = Model.Turn.LegalMoves(Model, selectPiece, at);
        if (legalMoves.Any() == false)
        {
            // Show an error only for the side to act
            if (Model.ToAct() == selectPiece.Team)
                Sound.Play(SoundBanks.BadSelection, Cursor.gameObject);
            return;
        }

        // The state is set before CursorReEnter, so CursorMoved takes the MoveEnter branch for the
        // square under the cursor.
        SelectedPiece = selectPiece;
        SelectedPieceAt = at;
        SelectCursor = new MoveViewCursor(at, string.Empty, 1f);
        SelectCursor.Parent(Parent);

        AvailableMoves = new AvailableMovesView(Model, selectPiece, at);
        AvailableMoves.Parent(Parent);

        CursorReEnter();
    }


    /// <summary>
    /// SelectedPiece is read when the action runs, not when it is built, so the same button picks a
    /// piece or a move depending on the current mode.
    /// </summary>
    Action SelectSquare(Square at)
    {
        return () =>
        {
            if (SelectedPiece != null)
                AttemptSelectMove(at);
            else
                AttemptSelectPiece(at);
        };
    }


    void SelectMove(Move move)
    {
        Answer(move);
    }


    protected override void OnRemoved()
    {
        base.OnRemoved();

        // Deselecting here also plays the piece-down sound before everything under Parent is
        // destroyed.
        if (SelectedPiece != null)
            DeselectPiece();
        Parent.Destroy(true);
    }
}
