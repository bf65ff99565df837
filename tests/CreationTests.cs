using System.IO;
using System.Linq;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

// Saving, opening and sharing creations, and the full version's checks.

public class CreationTests : Game
{
    /// <summary>
    /// shared is the toggle's argument, on or off; an empty name writes nothing, as
    /// AnEmptyNameSavesNothing shows.
    /// </summary>
    void SaveNew(string name, string shared)
    {
        Run($"ui SaveDialog.Show\ntype SaveNewDialog.inputName {name}\ntoggle SaveNewDialog.inputShared {shared}\nui SaveNewDialog.Save");
    }

    [Fact]
    public void SavingWritesListsAndOverwritesACreation()
    {
        BuyFullVersion();
        Run("click Line\ndrag 860 540 1060 540");
        SaveNew("Tower", "off");

        // The cid names the folder under data that holds creation.xml, info.xml and thumbnail.png.
        string cid = CreationManager.info.cid;
        XMLCreations list = XMLUtility.Deserialize<XMLCreations>(Path.Combine(data, "creations.xml"));
        Assert.Equal(new[] { "Tower" }, list.creations.Select(c => c.name));
        // 9 is what the Line tool lays for this drag, the same count ToolTests checks.
        Assert.Equal(9, list.creations[0].dominoCount);
        Assert.True(File.Exists(Path.Combine(data, cid, "thumbnail.png")));
        Assert.Equal("Tower", UIManager.instance.infoText.text);
        // With shared off, nothing is uploaded.
        Assert.Empty(server.Services.GetService<DominoServer.Store>().Creations);

        // Save without the name dialog overwrites the open creation, so creation.xml holds both
        // lines while creations.xml still lists one entry.
        Run("drag 860 640 1060 640\nui SaveDialog.Show\nui SaveDialog.Save");
        Assert.Equal(20, XMLUtility.Deserialize<XMLCreation>(Path.Combine(data, cid, "creation.xml")).dominoes.Count);
        Assert.Single(XMLUtility.Deserialize<XMLCreations>(Path.Combine(data, "creations.xml")).creations);
    }

    [Fact]
    public void OpeningLoadsASavedCreationAfterNewAndDeletesIt()
    {
        BuyFullVersion();
        // Colour 4 and place 2 go into the creation; before snapshots positions and angles ahead
        // of the save.
        Run("click Color 4\nclick Line\ndrag 860 540 1060 540\nui PlacesDialog.Show\nui PlacesDialog.Place 2");
        string before = string.Join("\n", Dominoes().Select(d => d.transform.position + " " + d.transform.eulerAngles));
        SaveNew("Arc", "off");
        string cid = CreationManager.info.cid;
        Run("ui NewDialog.Show\nui NewDialog.New\nui PlacesDialog.Show\nui PlacesDialog.Place 0\nui FileDialog.Show");
        Assert.Contains($"creation {cid} Arc", Run("show"));

        // Picking colour 2 first shows that loaded dominoes keep their saved colour 4 instead of
        // the current one.
        Run("click Color 2\nclick UICreation");
        Assert.Equal(before, string.Join("\n", Dominoes().Select(d => d.transform.position + " " + d.transform.eulerAngles)));
        Assert.All(Dominoes(), d => Assert.Equal(4, d.GetComponent<DominoScript>().GetColor()));
        Assert.Equal(2, DominoManager.place);
        Assert.Equal("Arc", UIManager.instance.infoText.text);
        Assert.False(IsOpen("File Dialog"));

        // Delete removes both the list entry and the creation's folder.
        Run("ui FileDialog.Show\nui UICreation.Delete");
        Assert.DoesNotContain("creation ", Run("show"));
        Assert.False(Directory.Exists(Path.Combine(data, cid)));
    }

    [Fact]
    public void NewShowsANewCreationsName()
    {
        BuyFullVersion();
        SaveNew("Alpha", "off");
        Run("ui NewDialog.Show\nui NewDialog.New");
        Assert.Equal("New creation", UIManager.instance.infoText.text);
    }

    [Fact]
    public void OverwritingACreationInAnotherPlaceSavesThatPlace()
    {
        BuyFullVersion();
        SaveNew("Tower", "off");
        // Overwriting after moving to place 2 records place 2 in info.xml and in the info inside
        // creation.xml.
        Run("ui PlacesDialog.Show\nui PlacesDialog.Place 2\nui SaveDialog.Show\nui SaveDialog.Save");
        Assert.Equal(2, XMLUtility.Deserialize<XMLInfo>(Path.Combine(data, CreationManager.info.cid, "info.xml")).place);
        Assert.Equal(2, XMLUtility.Deserialize<XMLCreation>(Path.Combine(data, CreationManager.info.cid, "creation.xml")).info.place);
    }

    [Fact]
    public void ASharedCreationUploadsAndLoadsBackAsAnOnlineOneThatCannotBeSaved()
    {
        BuyFullVersion();
        Run("click Line\ndrag 860 540 1060 540");
        SaveNew("Shared", "on");
        DominoServer.Upload upload = server.Services.GetService<DominoServer.Store>().Creations.Single();
        Assert.Equal(("Shared", PlayerManager.uid), (upload.Name, upload.Uid));

        // SelectCreations 1 switches to the online list, where the upload carries an (online)
        // suffix.
        Run("ui NewDialog.Show\nui NewDialog.New\nui FileDialog.Show\nui FileDialog.SelectCreations 1");
        Assert.Contains($"creation {upload.Cid} Shared (online)", Run("show"));
        Run("ui UICreation.Vote 0");
        Assert.Equal((PlayerManager.uid, upload.Cid), server.Services.GetService<DominoServer.Store>().Votes.Single());

        Run("click UICreation");
        Assert.Equal(9, Dominoes().Count);
        Assert.Equal("Shared (online)", UIManager.instance.infoText.text);
        // An opened online creation refuses saving with a message, and the name dialog never
        // opens.
        Run("ui SaveDialog.Show");
        Assert.Equal("You can't save an online creation.", MessageDialog.instance.textMessage.text);
        Assert.False(IsOpen("Save New Dialog"));
    }

    [Fact]
    public void TheGalleryShowsPagesOfTwelve()
    {
        using HttpClient http = new HttpClient();
        // Thirteen uploads, each a cid field and three one-byte files, go straight to the server,
        // one more than a page holds.
        for (int i = 0; i < 13; i++)
        {
            MultipartFormDataContent form = new MultipartFormDataContent { { new StringContent("c" + i), "cid" } };
            foreach (string file in new[] { "info", "creation", "thumbnail" }) form.Add(new ByteArrayContent(new byte[1]), file, file);
            http.PostAsync(Utility.dominoesPath + "/creations", form).Wait();
        }

        Run("ui FileDialog.Show\nui FileDialog.SelectCreations 1");
        Assert.Equal(12, FileDialog.instance.onlineContentPanel.transform.childCount);
        Run("ui FileDialog.Page 1");
        // Page 1 holds the single leftover, c0, the first one posted, so the list puts older
        // uploads last.
        Assert.Equal("c0", FileDialog.instance.onlineContentPanel.transform.GetChild(0).GetComponent<UICreation>().cid);
        Assert.Equal(1f, FileDialog.instance.pageImages[0].color.a);
        // Paging forward and back refills page 0 with 12.
        Run("ui FileDialog.Page 1\nui FileDialog.Page 0");
        Assert.Equal(12, FileDialog.instance.onlineContentPanel.transform.childCount);
    }

    [Fact]
    public void AnEmptyNameSavesNothing()
    {
        BuyFullVersion();
        SaveNew("", "off");
        Assert.True(IsOpen("Save New Dialog"));
        Assert.False(File.Exists(Path.Combine(data, "creations.xml")));
    }
}

public class LicenceTests : Game
{
    /// <summary>
    /// The server is started with 20, which the game takes as maxDominoes, as StartTest shows with
    /// 300.
    /// </summary>
    protected override int dominoCount => 20;

    [Fact]
    public void ATrialPlayerIsRefusedSavingAndPlacesAndAPurchaseUnlocksThem()
    {
        Run("ui SaveDialog.Show");
        Assert.Equal("Saving is not yet enabled.", UpgradeDialog.instance.textReason.text);
        Run("ui UpgradeDialog.Hide\nui PlacesDialog.Show\nui PlacesDialog.Place 1");
        Assert.Equal("This place is not available.", UpgradeDialog.instance.textReason.text);
        Assert.Equal(0, DominoManager.place);

        // With StoreController.paid false the purchase fails quietly, with no premium and no
        // message; BuyFullVersion sets paid first.
        Run("ui UpgradeDialog.Hide\nui StoreManager.BuyProductID com.telrivia.dominoessandbox.activate3");
        Assert.False(PlayerManager.instance.IsPremium());
        Assert.False(IsOpen("Message Dialog"));

        BuyFullVersion();
        Run("ui PlacesDialog.Show\nui PlacesDialog.Place 1\nui SaveDialog.Show");
        Assert.Equal(1, DominoManager.place);
        // Changing place shows that place's object and hides the others.
        Assert.True(DominoManager.instance.places[1].activeSelf && !DominoManager.instance.places[0].activeSelf);
        Assert.True(IsOpen("Save New Dialog"));
    }

    [Fact]
    public void TheUpgradeDialogLeadsToAnActivationKeyThatIsRefused()
    {
        Run("ui UpgradeDialog.Show 0\nui UpgradeDialog.Upgrade");
        Assert.True(IsOpen("Activation Dialog"));
        Run("type ActivationDialog.inputFields[0] ab12\ntype ActivationDialog.inputFields[1] cd34");
        Assert.Equal("AB12", ActivationDialog.instance.inputFields[0].text);
        Assert.True(ActivationDialog.instance.inputFields[2].isFocused);

        Run("ui ActivationDialog.ValidateKey");
        Assert.True(IsOpen("Invalid Key"));
        Assert.False(PlayerManager.instance.IsPremium());
        Run("frames 310");
        Assert.False(IsOpen("Invalid Key"));
    }

    [Fact]
    public void ATrialPlayerPastTheLimitGetsTheUpgradeDialogAndTheDragIsRemoved()
    {
        // The Line lays 9; the Semicircle's 28 would make 37, over 20, so its drag is removed.
        Run("click Line\ndrag 860 540 1060 540\nclick Semicircle\ndrag 860 540 1060 540\nframes 1");
        Assert.Equal(9, Dominoes().Count);
        Assert.Equal("You have run out of dominoes.", UpgradeDialog.instance.textReason.text);

        BuyFullVersion();
        Run("ui UpgradeDialog.Hide\ndrag 860 540 1060 540");
        // 37 is the 9 already laid plus the Semicircle's 28, laid by the same drag after buying.
        Assert.Equal(37, Dominoes().Count);
    }

    [Fact]
    public void ATrialPlayersDuplicatePastTheLimitMakesNoCopies()
    {
        // 9 plus 9 copies makes 18, within 20; a second copy drag would make 27, so it lays
        // nothing.
        Run("click Line\ndrag 860 540 1060 540\nclick Select\ndrag 100 1000 1800 100\nui ToolsPanel.Duplicate\ndrag 960 540 1060 540\ndrag 960 440 1060 440");
        Assert.Equal(18, Dominoes().Count);
        Assert.Equal("You have run out of dominoes.", UpgradeDialog.instance.textReason.text);

        BuyFullVersion();
        Run("ui UpgradeDialog.Hide\ndrag 960 440 1060 440");
        Assert.Equal(27, Dominoes().Count);
    }

    [Fact]
    public void ATrialPlayerCannotOpenACreationOfAFullVersionPlace()
    {
        BuyFullVersion();
        // Shared is on so the creation sits in both the local and the online list, and the loop
        // tries both.
        Run("ui PlacesDialog.Show\nui PlacesDialog.Place 2\nclick Line\ndrag 860 540 1060 540\nui SaveDialog.Show\ntype SaveNewDialog.inputName Far\ntoggle SaveNewDialog.inputShared on\nui SaveNewDialog.Save");
        // Clearing the premium pref and restarting makes this data folder a trial player's again.
        PlayerPrefs.SetInt("premium", 0);
        PlayerPrefs.Save();
        Restart();
        Run("ui SplashDialog.Hide");
        foreach (string list in new[] { "", "\nui FileDialog.SelectCreations 1" })
        {
            Run("ui FileDialog.Show" + list + "\nclick UICreation");
            Assert.True(IsOpen("Upgrade Dialog"));
            Assert.Equal("This place is not available.", UpgradeDialog.instance.textReason.text);
            Assert.Equal(0, DominoManager.place);
            Assert.Empty(Dominoes());
            Run("ui UpgradeDialog.Hide");
        }
    }

    [Fact]
    public void TheCameraStaysInsideEachPlacesBounds()
    {
        BuyFullVersion();
        foreach (int place in new[] { 0, 2 })
        {
            Run($"ui PlacesDialog.Show\nui PlacesDialog.Place {place}\nkey a 600\nkey e 600\nframes 60");
            Vector3 p = Camera.main.transform.position;
            // place / 2 picks the first expected value for place 0 and the second for place 2,
            // checked to 2 decimals.
            Assert.Equal(new[] { 4.95f, 14.95f }[place / 2], -p.x, 2);
            Assert.Equal(new[] { 4.5f, 10f }[place / 2], p.y, 2);
        }
    }

    [Fact]
    public void ARequestThatFailsLeavesTheTrialDefaults()
    {
        // With the server stopped and the prefs file gone, the start gets no uid, the limit keeps
        // the 500 that Restart sets, and the online list stays empty.
        server.StopAsync().Wait();
        File.Delete(Path.Combine(data, "PlayerPrefs.json"));
        Restart();
        Assert.Equal("", PlayerPrefs.GetString("uid"));
        Assert.Equal(500, DominoManager.maxDominoes);
        Run("ui SplashDialog.Hide\nui FileDialog.Show\nui FileDialog.SelectCreations 1");
        Assert.Equal(0, FileDialog.instance.onlineContentPanel.transform.childCount);
    }
}
