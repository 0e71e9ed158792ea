/*
 * Tests of the pen's skin settings: locks and unlock prefs, searching a player's skin, turning it
 * into a pig skin, default skins, skin packs and the rider switch. The static constructor starts
 * SkinServer.Serve on a background thread at a free loopback port and makes it
 * HttpClient.DefaultProxy, so the game's skin requests reach that server whatever host they name;
 * it holds only alice.png and answers 404 to other names. From reads one pixel's red and green
 * back as whole numbers, which with this image are the source x and y that the pixel came from.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using BigGustave;
using UnityEngine;
using Xunit;

public class SkinTests : Play
{
    /// <summary>The skin server's stand-in, reached as the game's proxy, holding alice.png: a skin whose
    /// every pixel's red and green are its own x and y (y from the bottom).</summary>
    static SkinTests()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // 64 by 32 with no alpha channel.
        var png = PngBuilder.Create(64, 32, false);
        for (int x = 0; x < 64; x++)
            for (int row = 0; row < 32; row++) png.SetPixel((byte)x, (byte)(31 - row), 0, x, row);
        File.WriteAllBytes(Path.Combine(folder, "alice.png"), png.Save());
        // Port 0 lets the system pick a free port, read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // A background thread doesn't keep the test process alive after the tests end.
        new Thread(() => SkinServer.Serve(listener, folder)) { IsBackground = true }.Start();
        HttpClient.DefaultProxy = new WebProxy($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
    }

    static (int x, int y) From(Texture texture, int x, int y)
    {
        var c = ((Texture2D)texture).GetPixels(x, y, 1, 1)[0];
        // Channels run 0 to 1, so scaling by 255 and rounding recovers the stored byte, e.g. 5/255
        // gives 5.
        return ((int)MathF.Round(c.r * 255), (int)MathF.Round(c.g * 255));
    }

    static bool Shown(string name) => Named(name).activeInHierarchy;

    [Fact]
    public void SettingsWindowsShowLocksUnlessUnlocked()
    {
        Run("click openMainButton");
        Assert.Equal((true, false), (Shown("mainWindow"), Shown("mainUI")));
        Run("click chooseRiderButton");
        Assert.Equal((true, true, false), (Shown("changeRiderSkinWindow"), Shown("riderLock"), Script<UIButton>("searchButton").isEnabled));
        Run("type searchTextBox alice", "click closeChangeSkinButton");
        Assert.Equal((false, true), (Shown("changeRiderSkinWindow"), Shown("mainUI")));
        // Typed search text is not kept after the window is closed.
        Assert.NotEqual("alice", Script<UILabel>("searchTextBox").text);
        Run("click openMainButton", "click chooseAnimalButton");
        Assert.Equal((true, true, false), (Shown("changePigSkinWindow"), Shown("pigLock"), Script<UIButton>("searchButtonPig").isEnabled));
        Run("click pigLock");
        Assert.Equal((true, false), (Shown("storeWindow"), Shown("changePigSkinWindow")));

        // The unlock keys take effect after the pen is reloaded.
        PlayerPrefs.SetInt("unlockrider", 1);
        PlayerPrefs.SetInt("unlockpig", 1);
        Application.LoadLevel("pig");
        Run("wait 0.1", "click openMainButton", "click chooseRiderButton");
        Assert.Equal((false, true), (Shown("riderLock"), Script<UIButton>("searchButton").isEnabled));
        Run("click closeChangeSkinButton", "click openMainButton", "click chooseAnimalButton");
        Assert.Equal((false, true), (Shown("pigLock"), Script<UIButton>("searchButtonPig").isEnabled));
        Run("click closeChangePigSkinButton", "click openMainButton", "click closeMainButton");
        Assert.Equal((false, true), (Shown("mainWindow"), Shown("mainUI")));
    }

    [Fact]
    public void SearchDressesTheRiderOrSaysUsernameNotFound()
    {
        PlayerPrefs.SetInt("unlockrider", 1);
        Run("click openMainButton", "click chooseRiderButton", "type searchTextBox alice", "click searchButton", "wait 0.1");
        // Pixel (5, 7) still holds (5, 7), so the rider wears the downloaded image unchanged.
        Assert.Equal((5, 7), From(Named("steve").renderer.material.mainTexture, 5, 7));
        Assert.Equal((false, true), (Shown("changeRiderSkinWindow"), Shown("mainUI")));

        Run("click openMainButton", "click chooseRiderButton", "type searchTextBox nobody", "click searchButton", "wait 0.1");
        // An unknown name gets a 404 and shows usernameNotFound in place of the search window;
        // closing it returns there.
        Assert.Equal((true, false), (Shown("usernameNotFound"), Shown("changeRiderSkinWindow")));
        Run("click closeUsernameNotFoundButton");
        Assert.Equal((false, true), (Shown("usernameNotFound"), Shown("changeRiderSkinWindow")));
    }

    [Fact]
    public void PigSkinIsConvertedFromThePlayerSkin()
    {
        PlayerPrefs.SetInt("unlockpig", 1);
        Run("click openMainButton", "click chooseAnimalButton", "type pigSearchTextBox alice", "click searchButtonPig", "wait 0.1");
        Assert.Same(Skins.pigTexture, Named("pigBody").renderer.material.mainTexture);
        // Pig (16, 24) comes from source (23, 31), and one step right in the pig, (17, 24), goes
        // one row down in the source, (23, 30).
        Assert.Equal((23, 31), From(Skins.pigTexture, 16, 24));
        Assert.Equal((23, 30), From(Skins.pigTexture, 17, 24));
        // One step up in the pig, (16, 25), goes one column left in the source, (22, 31).
        Assert.Equal((22, 31), From(Skins.pigTexture, 16, 25));
        // Pig (15, 11) comes from source (15, 5), and pig (60, 10) from source (37, 6).
        Assert.Equal((15, 5), From(Skins.pigTexture, 15, 11));
        Assert.Equal((37, 6), From(Skins.pigTexture, 60, 10));
    }

    [Fact]
    public void DefaultSkinsDressTheRiderAndThePig()
    {
        Run("click openMainButton", "click chooseRiderButton", "click defaultCowgirlButton");
        Assert.Equal("defaultCowgirlSkin", Named("steve").renderer.material.mainTexture.name);
        Run("click openMainButton", "click chooseRiderButton", "click defaultCowboyButton");
        Assert.Equal("defaultCowboySkin", Named("steve").renderer.material.mainTexture.name);
        Run("click openMainButton", "click chooseAnimalButton", "click setDefaultSkinButton");
        Assert.Equal(("defaultPigTexture", "defaultPigTexture"), (Named("pigBody").renderer.material.mainTexture.name, Skins.pigTexture.name));
        Assert.Equal((false, true), (Shown("changePigSkinWindow"), Shown("mainUI")));
    }

    [Fact]
    public void SkinPacksDressTheRiderWhenTheirKeyIsHeldElseOpenTheStore()
    {
        Run("click openMainButton", "click chooseRiderButton", "wait 0.5");
        var labels = Named("theListBox").transform;
        // After half a second the list box holds ten entries.
        Assert.Equal(10, Engine.objects.Count(o => o.transform.parent == labels));
        Run("pick Girl Pack");
        // Without its key the pack opens the store and the rider keeps the texture named steve.
        Assert.Equal((true, "steve"), (Shown("storeWindow"), Named("steve").renderer.material.mainTexture.name));

        PlayerPrefs.SetInt("girlpack", 1);
        Application.LoadLevel("pig");
        Run("wait 0.1", "click openMainButton", "click chooseRiderButton", "wait 0.5", "pick Girl Pack");
        Assert.Equal((false, "girl"), (Shown("storeWindow"), Named("steve").renderer.material.mainTexture.name));
        // The girlpack key doesn't unlock the zombie pack.
        Run("click openMainButton", "click chooseRiderButton", "pick Zombie Pack");
        Assert.True(Shown("storeWindow"));

        // unlockall alone is enough for the zombie pack.
        PlayerPrefs.SetInt("unlockall", 1);
        Application.LoadLevel("pig");
        Run("wait 0.1", "click openMainButton", "click chooseRiderButton", "wait 0.5", "pick Zombie Pack");
        Assert.Equal((false, "zombie"), (Shown("storeWindow"), Named("steve").renderer.material.mainTexture.name));
    }

    [Fact]
    public void RiderOffHidesTheRiderInThePenAndTheRun()
    {
        Run("click openMainButton", "click riderCheckbox");
        Assert.Equal((false, false), (Shown("steve"), Script<UIButton>("chooseRiderButton").isEnabled));
        Run("click closeMainButton", "click flyButton", "wait 3");
        // The rider switch holds in the run as well: the runner is shown without steve.
        Assert.Equal((true, false), (Shown("runner"), Shown("steve")));
    }
}
