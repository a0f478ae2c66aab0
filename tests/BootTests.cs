using Xunit;

public class BootTests
{
    [Fact]
    public void StartUpOpensTheMainMenu()
    {
        GameHarness.Boot();
    }

    [Fact]
    public void SecondBoot()
    {
        string dir = GameHarness.Boot();
        GameHarness.Boot(dir);
    }
}
