using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BlockListTests
{
    [Fact]
    public void Placeholder()
    {
    }
}
