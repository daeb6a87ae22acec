/*
 * Shows a selected piece's legal moves: each X-button move gets a highlight sprite that slides
 * from the piece's square to the move's square, and a Y-button move is kept in YMove.
 */
using System;
using System.Linq;
using UnityEngine;
using Chess2;
using WeltaVan;

public class AvailableMovesView : VelrotoObject {
	public AvailableMovesView(Situation model, Piece selectedPiece, Square selectedPieceAt) {
		foreach (var move in model.Turn.LegalMoves(model, selectedPiece, selectedPieceAt)) {
			switch ((MoveButton)move.RepresentativeButton()) {
			case MoveButton.Y:
				// If several moves map to Y, the last one enumerated is kept.
				YMove = move;
				break;
			case MoveButton.X:
				var rectangle = BoardView.AddBoardSprite("SquareSelect");
				rectangle.Parent(this);
				
				var from = BoardView.MoveTo(rectangle.gameObject.transform.localPosition, selectedPieceAt);
				var to = BoardView.MoveTo(rectangle.gameObject.transform.localPosition, move.RepresentativeSquare());
				// The duration comes from the offset between the two positions.
				var time = BoardView.SpeedTime(to - from);
				
				rectangle.gameObject.transform.Animate("localPosition", from, to, time, false);
				break;
			case MoveButton.B:
				break;
			default:
				throw new NotImplementedException();
			}
		}
	}
	
	public Move YMove;
}
