/*
 * Checks that StorageSystem writes names and volumes to PlayerData.dat in the data folder and
 * reads them back on the next Play.Start. It also checks that a file which cannot be read leaves
 * the default values.
 */
using System.IO;
using Xunit;

public class StorageTests
{
    [Fact]
    public void SavedNamesAndVolumesComeBackOnTheNextStart()
    {
        string folder = Play.NewDataFolder();
        GameScene scene = Play.Start(newFolder: false);
        StorageSystem storage = scene.ScriptHandler.StorageSystem;
        storage.data.Player1Name = "ANN";
        storage.data.Player2Name = "BOB";
        storage.data.MusicVolume = 0.3f;
        storage.data.SfxVolume = 0.6f;
        storage.SaveData();
        // The saved file must not hold the name as plain text.
        Assert.DoesNotContain("ANN", File.ReadAllText(Path.Combine(folder, "PlayerData.dat")));

        PlayerData loaded = Play.Start(newFolder: false).ScriptHandler.StorageSystem.data;
        Assert.Equal("ANN", loaded.Player1Name);
        Assert.Equal("BOB", loaded.Player2Name);
        Assert.Equal(0.3f, loaded.MusicVolume);
        Assert.Equal(0.6f, loaded.SfxVolume);
    }

    [Fact]
    public void AFileThatCannotBeDecryptedLeavesTheDefaults()
    {
        string folder = Play.NewDataFolder();
        // WriteAllBytes does not create missing folders, so the folder is made first. Five
        // arbitrary bytes then make a file the loader cannot read, and the defaults must survive.
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "PlayerData.dat"), new byte[] { 1, 2, 3, 4, 5 });

        PlayerData loaded = Play.Start(newFolder: false).ScriptHandler.StorageSystem.data;
        Assert.Equal("PLAYER 1", loaded.Player1Name);
        Assert.Equal("PLAYER 2", loaded.Player2Name);
        Assert.Equal(0.4f, loaded.SfxVolume);
    }
}
