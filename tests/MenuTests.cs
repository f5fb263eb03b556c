/*
 * Drives the menu scene through World's helpers and checks the weapons store, mission selection,
 * more-games feed, level scroller, screen fader and sound settings. Start builds the menu,
 * optionally with saved prefs, and Do runs scripted commands whose log text it returns. Card moves
 * and pop-up growth take time, so most tests wait between presses to let a tween finish. The
 * more-games test runs a small local HTTP server for the feed and its images and removes the
 * environment variable it sets once it is done.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using FPSWeapons;
using SelnoRel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>Scene 0's jobs, through the menu the host builds.</summary>
public class MenuTests
{
    static WeaponsStore Store => Get<WeaponsStore>("WeaponsStore");
    /// <summary>
    /// Reads a card's price text through Engine.Get's field path.
    /// </summary>
    static string Price(int card) => ((Text)Engine.Get(Get<WeaponDetail>("Card" + card), "priceText")).text;

    [Fact]
    public void StoreBrowsing_SlidesTheNextCardIn_ShowsItsStatsAndItsGun()
    {
        Start();
        // The second Next press comes while the first slide is still running and leaves the index
        // at 1.
        Do("wait 1.2", "press NextButton", "press NextButton");
        Assert.Equal(1, Store.currentIndex);
        Do("wait 1.2");
        Assert.True(Obj("Card1").transform.localPosition == Store.mainPos.localPosition);
        Assert.True(Obj("Card0").transform.localPosition == Store.endPos.localPosition);
        // A gun not yet owned shows its cash and gold prices; an owned one shows Purchased.
        Assert.Equal("100 $   |   5Gold", Price(1));
        Assert.Equal("Purchased", Price(0));
        Assert.Equal(0.4f, ((Image)Engine.Get(Get<WeaponDetail>("Card1"), "damageFiller")).fillAmount, 3);
        // A card whose gun has no zoom stat hides the filler's grandparent row.
        Assert.False(((Image)Engine.Get(Get<WeaponDetail>("Card2"), "zoomFiller")).transform.parent.parent.gameObject.activeSelf);
        Assert.True(Active("PlayerGun1") && Active("StoreGun1"));
        Assert.False(Active("PlayerGun0"));
    }

    [Fact]
    public void StoreBrowsing_WrapsRoundBothWays()
    {
        Start();
        // A centre mark whose float difference from the card's start rounds.
        Do("move MainPos 0.3 0 0", "wait 1.2", "press PrevButton");
        // Browsing wraps: Prev from card 0 goes to the last card, 5, and Next from 5 returns to 0.
        Assert.Equal(5, Store.currentIndex);
        Do("wait 1.2", "press NextButton");
        Assert.Equal(0, Store.currentIndex);
        Assert.True(Obj("Card0").transform.localPosition.x > 0.3f);
    }

    [Fact]
    public void Buying_WithCash_KeepsTheGunAndHidesTheBuyButton()
    {
        Start();
        Do("wait 1.2", "press NextButton", "press BuyButton");
        // The carbine costs the 100 cash in hand, leaving 0.
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCash"));
        Assert.Equal(1, PlayerPrefs.GetInt("Carbine"));
        Assert.Equal("Purchased", Price(1));
        Assert.False(Active("BuyButton"));
    }

    [Fact]
    public void Buying_PaysWithGoldWhenCashFallsShort_ThenShowsNotEnough()
    {
        // With only 50 cash the shotgun is paid in gold, which leaves gold at 0 while cash stays
        // at 50.
        Start(("TotalCash", 50));
        Do("wait 1.2", "press NextButton", "wait 1.2", "press NextButton", "press BuyButton");
        Assert.Equal(50, PlayerPrefs.GetInt("TotalCash"));
        Assert.Equal(0, PlayerPrefs.GetInt("TotalGold"));
        Assert.Equal(1, PlayerPrefs.GetInt("Shotgun"));
        Do("wait 1.2", "press NextButton", "press BuyButton");
        // With neither enough cash nor gold, the assault rifle is refused and the buy button
        // stays.
        Assert.True(Active("NotEnoughPanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("AssaultRifle"));
        Assert.True(Active("BuyButton"));
    }

    [Fact]
    public void Selecting_SavesTheGunThatTheNextStartReads()
    {
        Start();
        Do("wait 1.2", "press NextButton", "press SelectButton");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentGun"));
        // Selecting clears every other card's selection, so exactly one is selected.
        Assert.Equal(1, Store.weapons.Count(w => w.isSelected));
        // Reloading scene 0 shows that the saved CurrentGun is read back on start.
        Do("load 0");
        Assert.True(Get<WeaponDetail>("Card1").isSelected);
        Assert.False(Get<WeaponDetail>("Card0").isSelected);
    }

    [Fact]
    public void WatchingTheStoreVideo_Adds100Cash()
    {
        Start();
        string log = Do("press WatchVideoButton");
        // Cash goes from 100 to 200.
        Assert.Equal(200, PlayerPrefs.GetInt("TotalCash"));
        Assert.Contains("Event watch Video {Cash: 100}", log);
    }

    [Fact]
    public void PlayButton_SwapsTheStoreForTheMissionPanel()
    {
        Start();
        Do("press PlayButton");
        Assert.False(Active("WeaponsStore"));
        Assert.True(Active("MissionPanel") && Active("Background"));
        Assert.False(Active("StoreBackground"));
    }

    [Fact]
    public void MissionCards_OpenThePopUp_WhichGrowsFromTheCard()
    {
        Start();
        // A pop-up place and a card place whose float difference rounds.
        Do("move MissionPopUp 0.3 0 0", "press PlayButton", "move Mission1 100 0 0", "press Mission2Button");
        // A mission above the unlocked one shows as locked and gives no play button.
        Assert.Equal("Locked", Get<MissionDetail>("Mission2").titleText.text);
        Assert.Equal("LOCKED", Get<MissionSelection>("MissionPanel").missionPopUp.titleText.text);
        Assert.False(Active("PlayMissionButton"));
        Do("press Mission1Button");
        Assert.True(Obj("MissionPopUp").transform.localScale.x < 1);
        // The first card's growth stops: the second grows at its own pace.
        Do("wait 0.2");
        Assert.True(Obj("MissionPopUp").transform.localScale.x < 0.6f);
        Do("wait 1");
        MissionSelection.MissionPopUp popUp = Get<MissionSelection>("MissionPanel").missionPopUp;
        Assert.Equal("MISSION :1", popUp.titleText.text);
        Assert.True(Active("PlayMissionButton"));
        Assert.StartsWith("$ ", popUp.cashText.text);
        Assert.EndsWith(" sec", popUp.timeText.text);
        Assert.Equal("Mission1", popUp.bgImage.sprite.name);
        Assert.True(popUp.PopUp.transform.localScale == Vector3.one && popUp.PopUp.transform.position == popUp.endPosition);
        // The growth has ended, so it no longer holds the pop-up in place.
        Do("move MissionPopUp 5 5 0", "wait 0.1");
        Assert.True(popUp.PopUp.transform.position == new Vector3(5, 5, 0));
    }

    [Fact]
    public void MissionCards_OpenUpToTheUnlockedMission()
    {
        // With mission 2 unlocked, cards up to 2 open and mission 3 stays locked.
        Start(("UnlockedMission", 2));
        Do("press PlayButton");
        Assert.Equal("Mission :2", Get<MissionDetail>("Mission2").titleText.text);
        Assert.Equal("Locked", Get<MissionDetail>("Mission3").titleText.text);
        Assert.True(Get<MissionDetail>("Mission3").isLocked);
    }

    [Fact]
    public void PlayingAMission_SavesItAndLoadsTheGameScene()
    {
        Start(("UnlockedMission", 2));
        Do("press PlayButton", "press Mission2Button", "press PlayMissionButton");
        // The chosen mission is saved before the game scene loads, and the new GameController
        // reads it.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentMission"));
        Do("wait 0.1");
        Assert.Equal(2, GameController.Instance.missionNo);
        Assert.Null(Obj("WeaponsStore"));
    }

    [Fact]
    public void MoreGames_LoadsTheFeedsScreenshotsAndOpensTheirLinks()
    {
        // Binding port 0 lets the system pick a free port, which is freed again for the HTTP
        // listener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string url = "http://127.0.0.1:" + port + "/";
        // Both games share one screenshot URL on the local server; only the first gets a store
        // link.
        string game = "<Game><Title>{0}</Title><GameScreenshot>" + url + "shot.png</GameScreenshot><GameIcon>i</GameIcon>{1}</Game>";
        string feed = "<MoreGames><Android><SelnoRel><AllGames>" + string.Format(game, "One", "<PlayStoreLink>https://store.example/one</PlayStoreLink>")
            + string.Format(game, "Two", "") + "</AllGames></SelnoRel></Android></MoreGames>";
        // A PNG header is all the stand-in reads: 40 x 30.
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 40, 0, 0, 0, 30 };
        using HttpListener server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // Its own thread: GetContext blocks, and the pool threads must stay free for the requests.
        Task.Factory.StartNew(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context = server.GetContext();
                // Paths ending in .png get the image bytes; every other path gets the feed.
                byte[] body = context.Request.Url.AbsolutePath.EndsWith(".png") ? png : Encoding.UTF8.GetBytes(feed);
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        }, TaskCreationOptions.LongRunning);
        // The variable is set for this test only and cleared in finally, so other tests in the
        // process do not see it.
        Environment.SetEnvironmentVariable("MORE_GAMES_URL", url + "feed.xml");
        try
        {
            Start();
            // A cold machine may take seconds for the first request; frames only wait while it is pending.
            Do("wait 10");
            Assert.Contains("Not Found", Log.ToString());
            Assert.Equal(new[] { "One", "Two" }, Get<ReadData>("MoreGames").Title);
            Assert.Equal(40, Get<Image>("MoreGame0").overrideSprite.rect.width);
            // Pressing the first game opens its store link.
            Assert.Contains("OpenURL: https://store.example/one", Do("press MoreGame0"));
        }
        finally { Environment.SetEnvironmentVariable("MORE_GAMES_URL", null); }
    }

    [Fact]
    public void LevelScroller_TweensThePages_WithinItsBounds()
    {
        Start();
        Do("press LeftButton", "press LeftButton", "wait 0.5");
        LevelScroller scroller = Get<LevelScroller>("LevelScroller");
        // Two Left presses move the scroller to page 1; two Right presses later bring it back to
        // 0.
        Assert.Equal(1, scroller.CurrentIndex);
        // Pages left behind move out, the current page takes the first left place at Scale1 size,
        // and the next page waits at scale2.
        Assert.True(scroller.ContentList[0].localPosition == scroller.MoveOut);
        Assert.True(scroller.ContentList[1].localPosition == scroller.MoveLeft[0] && scroller.ContentList[1].localScale == scroller.Scale1);
        Assert.True(scroller.ContentList[2].localScale == scroller.scale2);
        Do("press RightButton", "press RightButton", "wait 0.5");
        Assert.Equal(0, scroller.CurrentIndex);
        Assert.True(scroller.ContentList[0].localPosition == scroller.MoveLeft[0]);
    }

    [Fact]
    public void ScreenFader_FadesInWaitsAndFadesOut()
    {
        Start();
        // The fade reaches full black within about 1.1 seconds, holds for the next 0.8 and is
        // clear again 1.3 seconds later.
        Do("click ScreenFader.Fade", "wait 1.1");
        Assert.True(Get<Image>("ScreenFader").color.a > 0.95f);
        Do("wait 0.8");
        Assert.True(Get<Image>("ScreenFader").color.a > 0.95f);
        Do("wait 1.3");
        Assert.True(Get<Image>("ScreenFader").color.a < 0.05f);
    }

    [Fact]
    public void SoundController_PlaysClicks_WithTheStoredVolumes()
    {
        Start();
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        PlayerPrefs.SetFloat("Sensitivity", 0.7f);
        // Starting again after the prefs change makes the new SoundController read the stored
        // values.
        Program.Start();
        SoundController sound = SoundController.Instance;
        Assert.Equal(0.3f, sound.musicVolume);
        Assert.Equal(0.7f, sound.getSensitivity());
        // The effects source is read through Engine.Get; its last played clip shows the click
        // sound.
        AudioSource effects = (AudioSource)Engine.Get(sound, "soundSource");
        Do("press NextButton");
        Assert.Equal("Click", effects.played.Last().name);
    }
}
