/*
 * Execute normalises a typed command and turns it into a press from GameScene.buttons, an
 * OnMouseDown on a piece or tile, a broadcast or a run of frames. Most commands then call Settle,
 * which advances the game through the step delegate until it rests. Screen picks the screen from
 * the camera's position and builds the text only from the scene components' current state. Nothing
 * is cached between calls: each property looks its components up again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns typed commands into the taps and button presses a player gives, lets the game settle,
/// and prints the screen from the components' own state.
/// </summary>
public class Session
{
    /// <summary>
    /// A thirtieth of a second, about 0.0333 s; Program paces its frames with the same value.
    /// </summary>
    public const float FrameTime = 1f / 30;
    readonly GameScene scene;
    readonly Action step;

    /// <summary>step runs one frame: by wall-clock time in Host, by a fixed step in tests.</summary>
    public Session(GameScene scene, Action step)
    {
        this.scene = scene;
        this.step = step;
    }

    public static readonly string Help =
        "commands: play, tap <square>, promote q|r|b|n, hint, skip, submit, retry, tutorial, next,\n" +
        "          pause, resume, exit, debug puzzle|handcrafted|sets, wait <seconds>, look, quit";

    /// <summary>Runs one command; false when the player quits.</summary>
    public bool Execute(string line)
    {
        // Lower-cased and split on runs of spaces, so "TAP  e2" gives tap and e2; a blank line
        // does nothing.
        string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "quit": return false;
            case "look": return true;
            case "play": Press("Play"); break;
            case "hint": Press("Tip On Puzzle"); break;
            case "skip": Press("Skip Puzzle Button"); break;
            case "submit": Press("Submit Score"); break;
            case "retry": Press("Retry"); break;
            case "tutorial": Press("Tutorial Button"); break;
            case "next": Press("Next"); break;
            // Squares may be typed in any case and are looked up upper-cased, e.g. e2 as E2.
            case "tap": Tap(arg.ToUpperInvariant()); break;
            case "promote":
                if (PromotionOpen) Press("Promote " + arg.ToUpperInvariant());
                else Console.WriteLine("(no promotion to choose)");
                break;
            // Sends OnApplicationFocus with false or true, as Unity calls it when the application
            // loses or regains focus.
            case "pause": EngineLoop.Broadcast("OnApplicationFocus", false); break;
            case "resume": EngineLoop.Broadcast("OnApplicationFocus", true); break;
            case "exit": SkillzCrossPlatform.ExitSkillz(); break;
            case "debug":
                if (arg == "puzzle") Press("Debug Puzzle");
                else if (arg == "handcrafted") Press("Debug Hand Crafted");
                else if (arg == "sets") Press("Debug Sets");
                else Console.WriteLine("debug puzzle|handcrafted|sets");
                break;
            case "wait":
                // A missing or unparsable number means 1 second; the invariant culture makes the
                // decimal mark a dot.
                float seconds = float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s) ? s : 1;
                // Frames run straight through EngineLoop, not through step, so in Host they are
                // not paced by the wall clock; wait 1 runs about 30 frames, and no Settle follows.
                for (float t = 0; t < seconds; t += FrameTime) EngineLoop.RunFrame(FrameTime);
                return true;
            default:
                Console.WriteLine(Help);
                return true;
        }
        // Every acting command reaches here, so the game is advanced until it waits for the player
        // before Screen is printed.
        Settle();
        return true;
    }

    CPBBoard Board { get { return scene.board.GetComponent<CPBBoard>(); } }

    /// <summary>The promotion panel is shown and done growing.</summary>
    bool PromotionOpen
    {
        get { return Board.pawnChangePanel.isVisible && Board.pawnChangePanel.transform.localScale.x >= 0.0399f; }
    }

    void Press(string button)
    {
        if (!scene.buttons[button].Press()) Console.WriteLine("(" + button + " can't be pressed now)");
    }

    /// <summary>As Unity's input: the piece's collider when it is live, else the tile's.</summary>
    void Tap(string square)
    {
        if (!Board.tiles.TryGetValue(square, out CPBTile tile))
        {
            Console.WriteLine("(no square " + square + ")");
            return;
        }
        CPBPiece piece = tile.piece;
        // A piece whose collider is disabled is passed over, and the tap reaches the tile under
        // it.
        if (piece != null && piece.GetComponent<BoxCollider2D>().enabled) piece.SendMessage("OnMouseDown");
        else tile.SendMessage("OnMouseDown");
    }

    /// <summary>Runs frames until the game has waited for the player for three frames, at most ten seconds.</summary>
    void Settle()
    {
        // States in which the game waits for input; any other state of the main animator counts as
        // busy.
        string[] restingStates = { "Menu", "Idle", "LoadingError", "ScoreScreen" };
        int still = 0;
        // 10 / FrameTime is 300, so at most 300 frames; the loop also stops after three resting
        // frames in a row, and any busy frame resets the count to zero.
        for (int frame = 0; frame < 10 / FrameTime && still < 3; frame++)
        {
            step();
            // An open promotion panel ends settling at once so the choice can be made.
            if (PromotionOpen) return;
            AnimatorStateInfo state = scene.gameAnimator.GetCurrentAnimatorStateInfo(0);
            bool resting = !Board.isMoving && !Singleton<CPBNetwork>.Instance.isMakingNetworkCall && restingStates.Any(state.IsName);
            still = resting ? still + 1 : 0;
        }
    }

    /// <summary>The text of the named child's Text.</summary>
    public static string Text(GameObject root, string child)
    {
        // Only direct children are searched and the first with the name wins; no such child gives
        // the empty string.
        foreach (Transform t in root.transform)
            if (t.gameObject.name == child) return t.GetComponent<Text>().text;
        return "";
    }

    public string Screen()
    {
        StringBuilder o = new StringBuilder();
        Vector3 at = scene.camera.transform.position;
        // y below -1 means the tutorial, else x below -1 the menu, x above 1 the score screen,
        // anything else the game; the start position (-36, 0) prints MENU.
        string screen = at.y < -1 ? "TUTORIAL" : at.x < -1 ? "MENU" : at.x > 1 ? "SCORE" : "GAME";
        o.AppendLine("===== " + screen + " =====");
        CPBOverlayDisplay overlay = scene.overlay.GetComponent<CPBOverlayDisplay>();
        if (overlay.loadingText.enabled) o.AppendLine(overlay.loadingText.text);
        if (overlay.gameStartCountDownText.enabled) o.AppendLine("Starting in " + overlay.gameStartCountDownText.text);
        // GameObject.Find returns only active objects, so this line appears only while the
        // LoadingError state shows the panel.
        GameObject errorPanel = GameObject.Find("Loading Error Panel");
        if (errorPanel != null) o.AppendLine(Text(errorPanel, "Message") + " - retry");
        if (screen == "MENU") o.AppendLine("Play | Tutorial | Debug: puzzle, handcrafted, sets");
        if (screen == "TUTORIAL")
        {
            CPBTutorialButton tutorial = GameObject.Find("Tutorial").GetComponent<CPBTutorialButton>();
            o.AppendLine("Page " + tutorial.page + " (" + tutorial.sprite.sprite?.name + ") - next");
        }
        if (screen == "GAME") GameScreen(o);
        if (screen == "SCORE") ScoreScreen(o);
        return o.ToString();
    }

    void GameScreen(StringBuilder o)
    {
        CPBGameManager game = Singleton<CPBGameManager>.Instance;
        // The hint count gets " (off)" when the hint button is not interactable; the puzzle id is
        // the Text of the Puzzle ID object's child named Text.
        o.AppendLine((game.toMoveIcon.isBlack ? "Black" : "White") + " to move   Clock " + game.clockDisplay.display.text +
            "   Score " + game.scoreDisplay.display.text + "   Hints " + game.hintButton.countDisplay.text +
            (game.hintButton.GetComponent<Button>().interactable ? "" : " (off)") + "   " + Text(GameObject.Find("Puzzle ID"), "Text"));
        if (scene.stipulation.activeSelf) o.AppendLine("Banner: " + scene.stipulation.GetComponent<CPBStipulation>().stipulation);
        CPBTimeDelayHints tips = scene.tips.GetComponent<CPBTimeDelayHints>();
        if (tips.isVisible) o.AppendLine("Tip: " + tips.text.text);
        CPBBoard board = Board;
        if (board.puzzle != null)
        {
            // A board turned 180 degrees about z, within one degree, is printed from Black's side:
            // files from colsReversed and ranks from rows instead of cols and rowsReversed.
            bool black = Math.Abs(board.transform.eulerAngles.z - 180) < 1;
            char[] files = black ? CPBDefaults.colsReversed : CPBDefaults.cols;
            char[] ranks = black ? CPBDefaults.rows : CPBDefaults.rowsReversed;
            o.AppendLine("   " + string.Join("  ", files.Select(char.ToLower)));
            foreach (char rank in ranks)
            {
                o.Append(rank + " ");
                foreach (char file in files) o.Append(Square(board.tiles["" + file + rank]));
                o.AppendLine();
            }
            o.AppendLine("[X] selected  *: possible move  x: tried  !X! hint");
        }
        if (PromotionOpen) o.AppendLine("Promote: promote q|r|b|n");
        string[] rows = LogRows();
        // Only the last eight rows print: with eleven rows the first three are skipped. Rows
        // starting "Puzzle " that contain a slash stay flush left; the others are indented two
        // spaces.
        foreach (string row in rows.Skip(Math.Max(0, rows.Length - 8))) o.AppendLine(row.StartsWith("Puzzle ") && row.Contains('/') ? row : "  " + row);
        // Sprite names puzzleSolvedHex and puzzleSkippedHex print as [v] and [s]; any other name,
        // or none, prints [ ].
        o.AppendLine("Puzzles " + string.Concat(Boxes().Select(b => b == "puzzleSolvedHex" ? "[v]" : b == "puzzleSkippedHex" ? "[s]" : "[ ]")));
    }

    /// <summary>The move log's rows, top to bottom, as their texts read.</summary>
    public string[] LogRows()
    {
        List<string> rows = new List<string>();
        foreach (Transform row in scene.moveLogContent.transform)
        {
            if (row.GetComponent<CPBNewPuzzleLog>() is CPBNewPuzzleLog start) rows.Add(start.msgText.text);
            if (row.GetComponent<CPBPuzzleFinished>() is CPBPuzzleFinished end) rows.Add((end.msgText.text + " " + end.scoreDeltaText.text).Trim());
            if (row.GetComponent<CPBMoveRecord>() is CPBMoveRecord move)
                rows.Add((move.moveCountText.text + " " + (move.isBlack ? "Black " : "White ") + move.pieceSymbol.sprite?.name + " " +
                    move.fromIDText.text + "-" + move.toIDText.text + " " + move.scoreDeltaText.text).Trim());
        }
        return rows.ToArray();
    }

    /// <summary>The puzzle boxes' sprite names, left to right.</summary>
    public string[] Boxes()
    {
        // GetComponentsInChildren leaves out inactive objects by default, and boxes are printed in
        // order of anchored x, not hierarchy order.
        return scene.checkBoxes.GetComponentsInChildren<Image>()
            .OrderBy(b => ((RectTransform)b.transform).anchoredPosition.x).Select(b => b.sprite?.name).ToArray();
    }

    static string Square(CPBTile tile)
    {
        CPBPiece piece = tile.piece;
        // The letter comes from changeSyntax by the piece's kind; white pieces are upper-cased,
        // black ones printed as given.
        string mark = piece == null ? "." : "" + CPBDefaults.changeSyntax[piece.kind];
        if (piece != null && !piece.isBlack) mark = mark.ToUpper();
        // Selection wins over hint and hint over possible move: a selected white piece with letter
        // n prints [N].
        if (tile.isSelected) return "[" + mark + "]";
        if (tile.isHint) return "!" + mark + "!";
        // A possible move already tried prints " x ", an empty one " * ", and one onto a piece
        // marks that piece, as *q*.
        if (tile.isPosibleMove) return tile.isPreviouslyTriedPosibleMove ? " x " : piece == null ? " * " : "*" + mark + "*";
        return " " + mark + " ";
    }

    static void ScoreScreen(StringBuilder o)
    {
        CPBScoreCard card = GameObject.Find("Score Card").GetComponent<CPBScoreCard>();
        o.AppendLine("Puzzles solved  " + card.puzzleCompleteText.text);
        o.AppendLine("Correct moves   " + card.correctMoveText.text);
        o.AppendLine("Accuracy bonus  " + card.accuracyBonusText.text);
        o.AppendLine("Speed bonus     " + card.speedBonusText.text);
        o.AppendLine("Wrong moves     " + card.wrongMoveText.text);
        o.AppendLine("Hints left      " + card.leftOverHintText.text);
        o.AppendLine("Final score     " + card.FinialScoreText.text + "   (FinalScore " + GameObject.Find("FinalScore").GetComponent<Text>().text + ")");
        o.AppendLine("Today's best " + card.TodaysBestText.text + "   This week's best " + card.ThisWeeksBestText.text + "   All-time best " + card.AllTimeBestText.text);
        o.AppendLine("[" + Text(GameObject.Find("Submit Score"), "Label") + "]");
    }
}
