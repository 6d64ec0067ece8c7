/*
 * Runs the whole program, expecting exit code zero and twenty kids.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void ExamplePlaysTheLevelUntilTheJanitorBanksTheZappedKid()
    {
        Assert.Equal(0, Program.Main());
        Assert.Equal("20 Kids", Level.current.manager.kidsText.text);
    }
}
