using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsLoadingThenEntersMainAtOnce()
    {
        Play p = new Play();
        Assert.Contains("Canvas/MainUI/playerCoinUI/playerCoinText: 300", p.Show());
        Assert.Null(GSM.instance);
    }
}
