using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The line-blocking counts that the board's row and column drags rest on.
/// </summary>
public class BlockListTests
{
    [Fact]
    public void BlocksCountPerLineAndReleaseStopsAtZero()
    {
        var blocks = new BlockList(4, 3);
        blocks.SetRowBlockedStatus(1, true);
        blocks.SetRowBlockedStatus(1, true);
        blocks.SetColBlockedStatus(3, true);

        Assert.True(blocks.IsRowBlocked(1));
        Assert.False(blocks.IsColBlocked(1));
        Assert.True(blocks.IsColBlocked(3));
        Assert.False(blocks.IsRowBlocked(3));

        // Two blockers on one row: the row stays blocked until both let go.
        blocks.SetRowBlockedStatus(1, false);
        Assert.True(blocks.IsRowBlocked(1));
        blocks.SetRowBlockedStatus(1, false);
        blocks.SetRowBlockedStatus(1, false);
        Assert.False(blocks.IsRowBlocked(1));
        blocks.SetRowBlockedStatus(1, true);
        Assert.True(blocks.IsRowBlocked(1));

        Assert.False(blocks.IsRowBlocked(-1));
        Assert.False(blocks.IsColBlocked(4));
    }
}
