// The start job through the host's scenes: splash, then the map from a new save.
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewDataFolderReachesMapWithFirstLevelOpen()
    {
        HostFixture.Boot(4f, "", true);

        string screen = HostFixture.Show();
        Assert.Contains("Scene: MapScene", screen);
        Assert.Contains("Popups: MainUI", screen);
        Assert.Contains("Level buttons: 1 open, 2 locked", screen);
        Assert.Contains("ShopButton, Level1\n", screen);
        Assert.True(File.Exists(GameData.GetSavePath()));
    }
}
