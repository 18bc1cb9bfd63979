/*
 * Builds the whole scene and checks several behaviours: the helicopter flight and car drop, the
 * sound switches and how their state carries over, the rule that a later SoundManager destroys its
 * own object, and the banner fetched from a local banner server. Start rebuilds the scene and runs
 * one frame, and the tests store levels and cars in PlayerPrefs around it. Console output is
 * captured so that error lines and opened links can be checked.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test starts from no prefs and no instances.
public class JobTests
{
    private const string Address = "http://127.0.0.1:18085/";
    private readonly StringWriter log = new();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every one: deleting the prefs
    /// file makes every GetInt return 0, and clearing the statics lets the next scene's managers
    /// become the instances.
    /// </summary>
    public JobTests()
    {
        File.Delete("PlayerPrefs.txt");
        (SoundManager.instance, GameManager.instance) = (null, null);
        Console.SetOut(log);
    }

    private static Scene Start()
    {
        Scene scene = new Scene(Address + "advertisement_portal/api/androidBanners");
        Engine.Frame(.1f);
        return scene;
    }

    [Fact]
    public void HelicopterFliesOnLevelZeroWhilePanelShownAndStopsAtEndMarker()
    {
        PlayerPrefs.SetInt("currentLevel", 1);
        HelliController helli = Start().helli;
        PlayerPrefs.SetInt("currentLevel", 0);
        helli.gameplayPanel.SetActive(false);
        Engine.Frame(1);
        // The scene hid the drop button; after one second with the gameplay panel hidden, the
        // button must show while the helicopter has not moved.
        Assert.Equal((true, 0f), (helli.downHelliBtn.activeSelf, helli.transform.position.z));
        helli.gameplayPanel.SetActive(true);
        Engine.Frame(1.4f);
        Assert.Equal(10, helli.transform.position.z, 0.01);
        Engine.Frame(5);
        Assert.Equal(new Vector3(0, 0, 20), helli.transform.position);
    }

    [Fact]
    public void DropOnLevelZeroReleasesSelectedCarAndRaisesEndMarkerTwoSecondsLater()
    {
        HelliController helli = Start().helli;
        GameObject car = GameManager.instance.playerCarsArr[1];
        PlayerPrefs.SetInt("currentLevel", 2);
        PlayerPrefs.SetInt("selectedCar", 1);
        helli.ExtendEndPos();
        Engine.Frame(3);
        // On level 2 the press changes nothing: the button still shows, the car is still carried
        // and the marker is still at height 0.
        Assert.Equal((true, helli.transform, 0f), (helli.downHelliBtn.activeSelf, car.transform.parent, helli.endMarker.position.y));
        PlayerPrefs.SetInt("currentLevel", 0);
        helli.ExtendEndPos();
        Assert.Equal((false, null, true), (helli.downHelliBtn.activeSelf, car.transform.parent, car.GetComponent<Rigidbody>().useGravity));
        Engine.Frame(1.5f);
        Assert.Equal(0, helli.endMarker.position.y);
        // The marker is raised two seconds after the drop, which falls between these frames (1.5
        // s, then 2.5 s). The 9-second frame then gives the helicopter time to reach height 15.
        Engine.Frame(1);
        Engine.Frame(9);
        Assert.Equal((15f, 15f), (helli.endMarker.position.y, helli.transform.position.y));
    }

    private static object State(SoundManager sounds) => (sounds.efxSource.volume, sounds.driftSource.volume, sounds.musicSource.volume,
        sounds.soundBtn.GetComponent<Image>().sprite.name, sounds.musicBtn.GetComponent<Image>().sprite.name);

    [Fact]
    public void SoundAndMusicSwitchOffAndOnAndAreRestored()
    {
        SoundManager sounds = Start().sounds;
        Assert.Equal((.5f, .4f, .6f, "on", "on"), State(sounds));
        sounds.SoundBtn();
        sounds.MusicBtn();
        Assert.Equal((0f, 0f, 0f, "off", "off"), State(sounds));
        // With the instance cleared, the next scene's SoundManager takes over and must start
        // muted, so the off state outlives the object that set it.
        SoundManager.instance = null;
        Assert.Equal((0f, 0f, 0f, "off", "off"), State(Start().sounds));
        sounds.SoundBtn();
        sounds.MusicBtn();
        Assert.Equal((.5f, .4f, .6f, "on", "on"), State(sounds));
    }

    [Fact]
    public void EffectsPlayTheirClipsAtPitchesInRange()
    {
        SoundManager sounds = Start().sounds;
        sounds.PlaySingle();
        Assert.Equal((sounds.driftClip, true), (sounds.efxSource.clip, sounds.efxSource.isPlaying));
        AudioClip[] clips = [new(), new()];
        sounds.RandomizeSfx(false, clips);
        Assert.Contains(sounds.efxSource.clip, clips);
        Assert.InRange(sounds.efxSource.pitch, sounds.lowPitchRange, sounds.highPitchRange);
        sounds.PlayDriftSfx(true);
        sounds.driftSource.pitch = 2;
        sounds.PlayDriftSfx(true);
        Assert.Equal((sounds.driftClip, true, 2f), (sounds.driftSource.clip, sounds.driftSource.isPlaying, sounds.driftSource.pitch));
        sounds.PlayDriftSfx(false);
        Assert.False(sounds.driftSource.isPlaying);
    }

    [Fact]
    public void LaterSoundManagerDestroysItsOwnObject()
    {
        SoundManager first = Start().sounds;
        // The engine drops a destroyed object's behaviours, so the later manager never gets Start
        // and its button keeps no sprite.
        Assert.Null(Start().sounds.soundBtn.GetComponent<Image>().sprite);
        Assert.Same(first, SoundManager.instance);
    }

    [Fact]
    public void BannerIsShownOnEveryFifthStartWhenTheServerAnswersAndItsLinkOpens()
    {
        for (int start = 1; start < 5; start++)
        {
            Assert.False(Start().banner.panel.activeSelf);
        }
        // Nothing is listening yet, so any request made on the first four starts would have logged
        // a WWW Error.
        Assert.DoesNotContain("WWW Error", log.ToString());
        var server = BannerServer.Start(Address);
        JsonParsing banner = Start().banner;
        // The server computes the id as recent_banner % 2 + 1, so id 1 means no number or an even
        // one was sent; banner1.png is 64 by 32.
        Assert.Equal((true, 1, 64, 32, 1), (banner.panel.activeSelf, banner.BannerID, banner.im.sprite.texture.width, banner.im.sprite.texture.height, PlayerPrefs.GetInt("SelfAdNo")));
        banner.onCLick();
        Assert.Contains("OpenURL " + Address + "banner/1", log.ToString());
        banner.getData();
        // An odd recent_banner such as 1 gives 1 % 2 + 1 = 2, and banner2.png is 32 wide.
        Assert.Equal((2, 32), (banner.BannerID, banner.im.sprite.texture.width));
        banner.AndroidORiOS = "";
        banner.getData();
        server.Stop();
        banner.getData();
        // Three parts means exactly two WWW Error lines, one for each of the two requests after
        // the last good answer: the one after AndroidORiOS is emptied and the one after the server
        // stops. BannerID keeps 2.
        Assert.Equal((3, 2), (log.ToString().Split("WWW Error").Length, banner.BannerID));
    }
}
