using System;
using System.Collections.Generic;
using System.Linq;
using Chess2;
using WeltaVan;
using UnityEngine;


/// <summary>
/// The player choosing what a promoting pawn becomes. Each legal choice is shown as a piece
/// floating over the pawn's file, strongest first from the promotion square back toward the
/// player; a click on one chooses it, and on a pad Other moves the cursor along the column and
/// Select chooses the piece under it.
/// </summary>
internal class PromotionView : GameScreen
{
    /// <summary>
    /// Height over the board, one square's width, so the choices stand clear of the pieces on
    /// their squares.
    /// </summary>
    const float Lift = 5f;

    protected readonly Action<PromotionRank> Answer;
    GameObject Parent = new GameObject();
    Situation Model;
    List<PromotionRank> Choices;
    List<Square> Squares = new List<Square>();
    MoveViewCursor Cursor;
    int Current;

    public PromotionView(Game game, Square at, Action<PromotionRank> answer)
    {
        Answer = answer;
        Model = game.Situation;
        // Only the side whose round it is promotes, so it is also the side the board is seen from.
        var viewFrom = Model.Round.Attacker.Color;

        AddComposition(new ContextScreen());

        // Armies list their promotions weakest first (knight to queen), so the order is reversed.
        Choices = Model.Turn.LegalPromotions(Model, at).Reverse().ToList();
        // The column runs back into the board: down from the top rank, up from the bottom one.
        var step = at.Y >= 4 ? -1 : 1;
        foreach (var choice in Choices.Enumerate())
        {
            var square = new Square(at.X, at.Y + step * choice.Index);
            Squares.Add(square);

            var piece = new PieceView(choice.Element.ToPiece(Model), viewFrom);
            Place(piece, square);

            // The rank is read from the enumeration now, so each button chooses its own piece.
            var rank = choice.Element;
            var button = new Button(new Bounds(new Vector3(0, 0, 0), new Vector3(4.75f, 0, 4.75f)),
                () => Answer(rank));
            Place(button, square);
            // Named after its choice, as a pointer over it finds it.
            button.gameObject.name = rank.ToString();
        }

        Cursor = new MoveViewCursor(Squares[0], "Cursor", 1f);
        // The cursor is moved only from here, so its square changes need no other answer.
        Cursor.Moved = (from, to) => UpdateContext();
        Place(Cursor, Squares[0]);

        UpdateContext();
    }

    void Place(VelrotoObject view, Square square)
    {
        BoardView.MoveTo(view, square);
        view.gameObject.transform.localPosition += new Vector3(0, Lift, 0);
        view.Parent(Parent);
    }

    /// <summary>
    /// Select names the piece under the cursor; Other is offered only when there is another to
    /// move to, and wraps from the last back to the first.
    /// </summary>
    void UpdateContext()
    {
        var rank = Choices[Current];
        var values = new ControllerContext.ContextValues
        {
            Select = new ControllerContext.ContextValue
            {
                Text = rank.ToPiece(Model).NiceName(),
                What = () => Answer(rank),
            },
        };
        if (Choices.Count > 1)
            values.Other = new ControllerContext.ContextValue
            {
                Text = "Next",
                What = () =>
                {
                    Current = (Current + 1) % Choices.Count;
                    Cursor.SetSquare(Squares[Current]);
                },
            };
        Composition<ContextScreen>().UpdateContext(values);
    }

    protected override void OnRemoved()
    {
        base.OnRemoved();
        Parent.Destroy(true);
    }
}
