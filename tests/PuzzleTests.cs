/*
 * Parses one set exactly as the puzzle server sends it, with every field a string, and checks that
 * the resulting puzzle's start lists, side to move, stipulation text and solution tree all match
 * its FEN and PGN.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PuzzleTests
{
    // A set as the puzzle server sends it: strings throughout, PGN with headers and a blank line.
    const string SetJson = "{\"seed\":\"42\",\"size\":\"1\",\"created_at\":\"2026-12-01\",\"puzzles\":[{\"id\":\"9\",\"fen\":\"3r3k/6pp/7N/8/2Q5/8/8/6K1 w - - 0 1\",\"pgn\":\"[FEN \\\"3r3k/6pp/7N/8/2Q5/8/8/6K1 w - - 0 1\\\"]\\n\\n1. Qg8+ Rxg8 2. Nf7# *\",\"plycount\":\"3\",\"stipulation\":\"#2\"}]}";

    [Fact]
    public void ServedSetBecomesPuzzlesWithStartListsSideAndMoveTree()
    {
        CPBPuzzleSetJSON set = JsonUtility.FromJson<CPBPuzzleSetJSON>(SetJson);
        CPBPuzzle puzzle = new CPBPuzzle(set.puzzles[0]);

        // Each entry is the piece letter, uppercase for white and lowercase for black, followed by
        // the square, listed in FEN reading order from rank 8 down.
        Assert.Equal(new[] { "NH6", "QC4", "KG1" }, puzzle.whiteStart);
        Assert.Equal(new[] { "rD8", "kH8", "pG7", "pH7" }, puzzle.blackStart);
        Assert.False(puzzle.startingMoveIsBlack);
        Assert.Equal("White checkmates in 2", puzzle.stipulation);

        CPBMoveList first = Assert.Single(puzzle.currentMove.children);
        Assert.Equal(('Q', "G8", false), (first.pieceCode, first.destID, first.isBlack));
        CPBMoveList reply = Assert.Single(first.children);
        Assert.Equal(('R', "G8", true), (reply.pieceCode, reply.destID, reply.isBlack));
        CPBMoveList mate = Assert.Single(reply.children);
        // The mating knight move keeps turn 2 and ends the puzzle, while the opening queen
        // sacrifice does not.
        Assert.Equal(('N', "F7", 2), (mate.pieceCode, mate.destID, mate.turnCount));
        Assert.True(mate.isPuzzleEnd);
        Assert.False(first.isPuzzleEnd);
    }
}
