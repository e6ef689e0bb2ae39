/*
 * Holds shared constants and settings for the chess puzzle game: board and piece colors, file and
 * rank labels, piece-letter lookups, and timing and scoring values. Every field is public static
 * and none is readonly, so an assignment anywhere changes the value for all readers.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CPBDefaults
{
    public static Color white = new Color(1f, 1f, 1f);
    public static Color black = new Color(0f, 0f, 0f);

    /// <summary>
    /// Colors are given as 0–255 channel values divided by 255f, so 235 becomes about 0.92.
    /// </summary>
    public static Color tileWhite = new Color(235 / 255f, 235 / 255f, 210 / 255f);
    public static Color tileBlack = new Color(115 / 255f, 150 / 255f, 85 / 255f);
    public static Color tileSelected = new Color(220 / 255f, 230 / 255f, 60 / 255f);
    public static Color tileHint = new Color(205 / 255f, 30 / 255f, 55 / 255f);

    public static Color pieceShadow = new Color(0.7578125f, 0.7578125f, 0.7578125f);
    public static Color pieceSelected = new Color(0.7578125f, 0.7578125f, 0f);

    public static char[] cols = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H' };
    public static char[] rows = { '1', '2', '3', '4', '5', '6', '7', '8' };

    /// <summary>
    /// These hold the same characters in opposite order, so colsReversed[i] equals cols[7 - i]; for
    /// i = 0 that is 'H'.
    /// </summary>
    public static char[] colsReversed = { 'H', 'G', 'F', 'E', 'D', 'C', 'B', 'A' };
    public static char[] rowsReversed = { '8', '7', '6', '5', '4', '3', '2', '1' };

    /// <summary>
    /// Maps piece letters of either case, plus 'd', 'D', 's' and 'S', to piece names. Several
    /// letters share a name, so changeSyntax cannot recover the original letter: 'S' gives Knight,
    /// which gives back 'n'.
    /// </summary>
    public static Dictionary<char, string> syntaxChange = new Dictionary<char, string>
    {
        { 'k' , "King"},
        { 'q', "Queen"},
        { 'r' , "Rook"},
        { 'b', "Bishop" },
        { 'n', "Knight" },
        { 'p', "Pawn" },
        { 'd', "Pawn" },

        { 'D', "Pawn" },
        { 'K' , "King"},
        { 'Q', "Queen"},
        { 'R' , "Rook"},
        { 'B', "Bishop" },
        { 'N', "Knight" },
        { 'P', "Pawn" },
        //special knight notation
        { 'S', "Knight" },
        { 's', "Knight" }

    };

    /// <summary>
    /// Only lowercase keys exist, so indexing with an uppercase letter throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<char, string> syntaxSymbol = new Dictionary<char, string>
    {
        { 'k' , "♚"},
        { 'q', "♛"},
        { 'r' , "♜"},
        { 'b', "♝" },
        { 'n', "♞" },
        { 'p', "♟" },
    };

    public static Dictionary<string, char> changeSyntax = new Dictionary<string, char>
    {
        { "King" , 'k'},
        { "Queen" , 'q'},
        { "Rook",  'r'},
        { "Bishop" , 'b' },
        { "Knight" , 'n'},
        { "Pawn" , 'p' }
    };



    /// <summary>
    /// Declared double but initialized from float literals, which widen without loss for these
    /// values.
    /// </summary>
    public static double timePerGame = 120f;
    public static double pawnSelectionTransitionAnimationTime = 0.3;

    public static float hintMoveScoreScale = 0.5f;

    public static int numberOfPuzzlesPerMatch = 10;

    public static double timeLossForPuzzleSkip = 10f;

    public static float moveSpeed = 10f;

    public static int incorrectMoveScore = -20;
    public static int validMoveBase = 100;
    public static int validMoveMaxTime = 200;
    public static float validMoveTimeTic = 6;
    public static float hintUsedModifier = 0.5f;
    public static int puzzleCompleteScore = 400;
    public static int numberOfForcedEasyGames = 3;
    public static int leftOverBonus = 100;
}
