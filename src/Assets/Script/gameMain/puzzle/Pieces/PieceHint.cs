/*
 * Passes a hint-finished call on to the linked piece, which stops its hint.
 */
using UnityEngine;

public class PieceHint : MonoBehaviour
{
    public Piece piece;

    public void OnHintDone()
    {
        piece.StopHint();
    }
}
