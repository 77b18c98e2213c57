/*
 * Exercises the game rules on a Party with no screen. Start seeds its random generator and sets
 * the durations before posting "start", and from then on the tests act only by posting commands.
 * Drag turns two boxes into a "go" post that carries their centres as text, Tap drags a box onto
 * itself, and "step" moves the clock on by Party.step. Results are read back through port, with
 * keys such as "owner.add" and "guest.score", and through each cell's Chip. Each test builds its
 * own Party from a fixed seed.
 */
using System;
using System.Linq;
using DallaNo;
using Xunit;

// The rules, through Party driven as CtorEngine drives it: "start", "go" with screen coordinates, "step" and "done".
public class PartyTests
{
    /// <summary>
    /// Setup comes first, and the seed and durations are set before "start" is posted, so the game
    /// that starts runs with them; the fixed seed makes the computer's random choices the same from
    /// run to run.
    /// </summary>
    private static Party Start(int Seed, float PartyDuration = 5, int HandicapCount = 0)
    {
        var Party = new Party();
        Party.setup();
        Party.random = new Random(Seed);
        Party.PartyDuration = PartyDuration;
        Party.HandicapCount = HandicapCount;
        Party.post("start");

        return Party;
    }

    private static void Drag(Party Party, Box From, Box To)
    {
        // Each point is a box's centre, turned to text with the current culture: a box with left
        // 10, right 50, top 20 and bottom 60 gives "30" and "40".
        Party.post("go", String.Empty + (From.left + From.right) / 2, String.Empty + (From.top + From.bottom) / 2, String.Empty + (To.left + To.right) / 2, String.Empty + (To.top + To.bottom) / 2);
    }

    private static void Tap(Party Party, Box Cell)
    {
        Drag(Party, Cell, Cell);
    }

    private static Cell FirstEmpty(Party Party)
    {
        // Cast over the two-dimensional array visits cells in index order, [0, 0], [0, 1] and on;
        // First throws InvalidOperationException when every cell holds a chip.
        return Party.cells.Cast<Cell>().First(Cell => Cell.Chip == null);
    }

    [Fact]
    public void AddsOnAnEmptyCellUntilTheAddPowerRunsOut()
    {
        var Party = Start(1);

        // The second tap falls on the chip just added, and the add count still reading "1" shows
        // that this tap spent nothing.
        Tap(Party, Party.cells[4, 4]);
        Tap(Party, Party.cells[4, 4]);

        Assert.Equal(0, Party.cells[4, 4].Chip.Team);
        Assert.Equal("1", Party.port<string>("owner.add"));

        // The tap on [2, 2] spends the last add, so [6, 6] stays empty and the score counts two
        // chips.
        Tap(Party, Party.cells[2, 2]);
        Tap(Party, Party.cells[6, 6]);

        Assert.Null(Party.cells[6, 6].Chip);
        Assert.Equal(2, Party.port<int>("owner.score"));
        Assert.Equal("0", Party.port<string>("owner.add"));
    }

    [Fact]
    public void MovesAnOwnChipToAnAdjoiningEmptyCellAcrossTheWrappedEdgeToo()
    {
        var Party = Start(1);
        Tap(Party, Party.cells[4, 4]);
        Tap(Party, Party.cells[0, 3]);
        var Chip = Party.cells[4, 4].Chip;

        // A diagonal step and a two-cell step are both refused and spend no move.
        Drag(Party, Party.cells[4, 4], Party.cells[5, 5]);
        Drag(Party, Party.cells[4, 4], Party.cells[4, 6]);

        Assert.Same(Chip, Party.cells[4, 4].Chip);
        Assert.Equal("2", Party.port<string>("owner.move"));

        Drag(Party, Party.cells[4, 4], Party.cells[4, 5]);

        Assert.Null(Party.cells[4, 4].Chip);
        Assert.Same(Chip, Party.cells[4, 5].Chip);

        // Column 8 stands again, mirrored, left of column 0.
        Chip = Party.cells[0, 3].Chip;
        // A drop on the mirror's centre counts as cell [8, 3], which adjoins [0, 3] across the
        // edge; this second move leaves no moves.
        Drag(Party, Party.cells[0, 3], Party.cells[8, 3].Mirrors[0]);

        Assert.Null(Party.cells[0, 3].Chip);
        Assert.Same(Chip, Party.cells[8, 3].Chip);
        Assert.Equal("0", Party.port<string>("owner.move"));
    }

    [Fact]
    public void TakesAChipWithFiveOrMoreOwnNeighboursAndNotWithFewer()
    {
        var Party = Start(1);
        Party.post("done");
        var Target = Party.cells.Cast<Cell>().First(Cell => Cell.Chip != null && Cell.Chip.Team == 1);

        // Four own chips round Cloud's chip, two a turn, and a fifth in the next turn.
        for (var Added = 1; Added <= 4; Added++)
        {
            // Each tap adds on the first cell that get_neighbors gives for Target with -1; the
            // "done" after the second add passes the turn and gets the adds back.
            Tap(Party, Party.get_neighbors(Target, -1)[0]);
            if (Added == 2)
            {
                Party.post("done");
            }
        }
        // With only four own neighbours the tap leaves Cloud's chip as it is.
        Tap(Party, Target);

        Assert.Equal(1, Target.Chip.Team);

        Party.post("done");
        // The fifth neighbour lets the take succeed: five added chips and the taken one give the
        // score of 6.
        Tap(Party, Party.get_neighbors(Target, -1)[0]);
        Tap(Party, Target);

        Assert.Equal(0, Target.Chip.Team);
        Assert.Equal(6, Party.port<int>("owner.score"));
    }

    [Fact]
    public void TheTurnPassesToTheComputerAndBackOnDoneAndWhenItsTimeRunsOut()
    {
        var Party = Start(1);
        Tap(Party, Party.cells[4, 4]);

        Party.post("done");

        // The computer plays as soon as "done" is posted: the turn is back at 0, Cloud has two
        // chips and the player's adds are renewed.
        Assert.Equal(0, Party.turn);
        Assert.Equal(2, Party.port<int>("guest.score"));
        Assert.Equal("2", Party.port<string>("owner.add"));

        // Posting one step fewer than a turn's length leaves the player's turn running, so Cloud's
        // score holds.
        for (var Steps = 1; Steps < Party.TurnDuration / Party.step; Steps++)
        {
            Party.post("step");
        }

        Assert.Equal(2, Party.port<int>("guest.score"));

        Party.post("step");
        Party.post("step");

        Assert.Equal(4, Party.port<int>("guest.score"));
    }

    [Fact]
    public void ChipsLoseLifeAndDie()
    {
        var Party = Start(1, PartyDuration: 1);
        Tap(Party, Party.cells[4, 4]);
        var Chip = Party.cells[4, 4].Chip;
        var Life = Chip.Life;
        // The cast truncates, and the loop stops one step short of that count, so the chip is
        // still there but has lost at least half its life.
        var Steps = (int)(Chip.Duration / Party.step);

        for (var Step = 1; Step < Steps; Step++)
        {
            Party.post("step");
        }

        Assert.Same(Chip, Party.cells[4, 4].Chip);
        Assert.InRange(Chip.Life, 0.001F, 0.5F * Life);

        // Two more steps run past its duration, and its removal takes its point off the score.
        Party.post("step");
        Party.post("step");

        Assert.Null(Party.cells[4, 4].Chip);
        Assert.Equal(0, Party.port<int>("owner.score"));
    }

    [Fact]
    public void TheGameEndsOnTime()
    {
        // Both add two chips a turn; with this seed the computer's takes even the score out.
        var Party = Start(3, PartyDuration: 1);
        var Steps = 0;

        while (!Party.finished)
        {
            // Chips are added only on steps where TurnElapsed reads 0.
            if (Party.TurnElapsed == 0)
            {
                Tap(Party, FirstEmpty(Party));
                Tap(Party, FirstEmpty(Party));
            }
            Party.post("step");
            Steps++;
        }

        // One minute of the player's clock, 0.2 s a step.
        Assert.Equal(300, Steps);
        // When time runs out the timer shows "00:00", and equal scores give "DEUCE" on both sides.
        Assert.Equal("00:00", Party.port<string>("owner.timer"));
        Assert.Equal(Party.port<int>("owner.score"), Party.port<int>("guest.score"));
        Assert.Equal("DEUCE", Party.port<string>("owner.result"));
        Assert.Equal("DEUCE", Party.port<string>("guest.result"));
    }

    [Fact]
    public void TheGameEndsAtTheTopScore()
    {
        var Party = Start(6, HandicapCount: 12);

        // Each round adds two chips, hands the turn over with "done" and posts one step, until the
        // score ends the game.
        while (!Party.finished)
        {
            Tap(Party, FirstEmpty(Party));
            Tap(Party, FirstEmpty(Party));
            Party.post("done");
            Party.post("step");
        }

        var Score = Party.port<int>("owner.score");

        Assert.InRange(Score, Party.max_score, 81);
        Assert.Equal("WIN", Party.port<string>("owner.result"));
        Assert.Equal("LOST", Party.port<string>("guest.result"));

        // Once the game is finished, "done" and a further tap change nothing, and the score stays
        // where it ended.
        Party.post("done");
        Tap(Party, FirstEmpty(Party));

        Assert.Equal(Score, Party.port<int>("owner.score"));
    }
}
