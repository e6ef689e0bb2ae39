/*
 * Animates one piece sliding to a destination tile at constant speed; the constructor starts the
 * clock, measures the distance and plays the move sound. Each Update call places the piece by
 * elapsed time and clears the board's isMoving flag on arrival.
 */
using UnityEngine;

public class CPBMove
{
    public CPBTile origin;
    public CPBTile destination;
    public CPBPiece piece;
    private float startTime;
    private float journeyLength;
    public bool isCastle; 


    public CPBMove(CPBPiece p, CPBTile dest)
    {
        piece = p;
        startTime = Time.time;
        origin = p.tile;
        destination = dest;
        journeyLength = Vector3.Distance(origin.gameObject.transform.position, dest.gameObject.transform.position);
        Singleton<CPBGameManager>.Instance.SFX.playMove();
    }

    public void Update()
    {
        float distCovered = (Time.time - startTime) * CPBDefaults.moveSpeed;
        // For example, a distance of 4 at a moveSpeed of 8 arrives after 0.5 seconds; Vector3.Lerp
        // clamps fractions above 1 to the destination.
        float fractionOfJourney = distCovered / journeyLength;
        piece.gameObject.transform.position = Vector3.Lerp(origin.gameObject.transform.position, destination.gameObject.transform.position, fractionOfJourney);
        if (fractionOfJourney >= 1)
        {
            Singleton<CPBGameManager>.Instance.board.isMoving = false;
        }
    }
}
