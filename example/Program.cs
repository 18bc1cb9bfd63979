// The start: builds the scene, runs frames and passes on typed lines as buttons.
using UnityEngine;
using UnityEngine.UI;

// The first argument becomes the banner API address; with no arguments FirstOrDefault gives null,
// and the scene then keeps the banner component's own address.
Scene scene = new Scene(args.FirstOrDefault());
(HelliController helli, SoundManager sounds, JsonParsing banner) = (scene.helli, scene.sounds, scene.banner);
AudioClip[] clips = [new AudioClip { name = "crash" }, new AudioClip { name = "horn" }];

// Prints one line of state. The car shown is the one at the stored selectedCar index, which is 0
// if never stored, and the image size prints empty while the banner has no sprite.
void Status()
{
    (GameObject car, Texture2D image) = (GameManager.instance.playerCarsArr[PlayerPrefs.GetInt("selectedCar")], banner.im.sprite?.texture);
    string Shown(Button button) => button.GetComponent<Image>().sprite.name;
    Console.WriteLine($"helli {helli.transform.position} drop {helli.downHelliBtn.activeSelf} carInHelli {car.transform.parent != null} gravity {car.GetComponent<Rigidbody>().useGravity}"
        + $" | volumes {sounds.efxSource.volume}/{sounds.driftSource.volume}/{sounds.musicSource.volume} buttons {Shown(sounds.soundBtn)}/{Shown(sounds.musicBtn)}"
        + $" efx {sounds.efxSource.clip?.name}@{sounds.efxSource.pitch:0.00} drifting {sounds.driftSource.isPlaying} | banner {banner.panel.activeSelf} {image?.width}x{image?.height} id {banner.BannerID}");
}

Dictionary<string, Action> buttons = new()
{
    ["drop"] = helli.ExtendEndPos,
    ["sound"] = sounds.SoundBtn,
    ["music"] = sounds.MusicBtn,
    ["single"] = sounds.PlaySingle,
    ["sfx"] = () => sounds.RandomizeSfx(false, clips),
    ["drift on"] = () => sounds.PlayDriftSfx(true),
    ["drift off"] = () => sounds.PlayDriftSfx(false),
    ["banner"] = banner.onCLick,
};
// This first frame runs Start on every behaviour after the scene has wired their fields, so the
// first status already shows their starting state.
Engine.Frame(.1f);
Status();
for (string line; (line = Console.ReadLine()) != null; Status())
{
    if (line.StartsWith("wait ") && float.TryParse(line[5..], out float seconds))
    {
        // Waits run as 0.1-second frames, rounded up: "wait 2" runs 20 frames, "wait 0.25" runs 3
        // (frames 0, 1 and 2 are below 2.5), and zero or a negative number runs none.
        for (int frame = 0; frame < seconds * 10; frame++)
        {
            Engine.Frame(.1f);
        }
    }
    else if (buttons.TryGetValue(line.Trim(), out Action press))
    {
        press();
    }
    else
    {
        Console.WriteLine("unknown line: " + line);
    }
}

// The scene as the game wires it.
public class Scene
{
    /// <summary>
    /// The engine calls Awake inside AddComponent, and field initializers run before the
    /// constructor body, so each Awake runs before any of these references are filled in; Start
    /// waits for the first Engine.Frame.
    /// </summary>
    public HelliController helli = new GameObject().AddComponent<HelliController>();
    public SoundManager sounds = new GameObject().AddComponent<SoundManager>();
    public JsonParsing banner = new GameObject().AddComponent<JsonParsing>();

    public Scene(string bannerApiUrl)
    {
        // Adding the GameManager sets GameManager.instance when it is still null; the stored
        // selectedCar indexes these two cars.
        GameObject[] cars = new GameObject().AddComponent<GameManager>().playerCarsArr = [new GameObject(), new GameObject()];
        // Every car starts carried by the helicopter with gravity off; the tests expect a drop to
        // unparent the selected car and turn its gravity on.
        foreach (GameObject car in cars)
        {
            car.transform.parent = helli.transform;
            car.AddComponent<Rigidbody>().useGravity = false;
        }
        (helli.startMarker, helli.endMarker, helli.speed) = (new GameObject().transform, new GameObject().transform, 4);
        helli.endMarker.position = new Vector3(0, 0, 20);
        (helli.gameplayPanel, helli.downHelliBtn, banner.panel) = (new(), new(), new());
        (sounds.efxSource, sounds.musicSource, sounds.driftSource) = (Source(), Source(), Source());
        (sounds.soundBtn, sounds.musicBtn) = (SwitchButton(), SwitchButton());
        sounds.soundBtnArr = [new Sprite { name = "off" }, new Sprite { name = "on" }];
        sounds.driftClip = new AudioClip { name = "drift" };
        helli.downHelliBtn.SetActive(false);
        banner.panel.SetActive(false);
        banner.im = banner.panel.AddComponent<Image>();
        banner.bannerApiUrl = bannerApiUrl ?? banner.bannerApiUrl;
    }

    private static AudioSource Source() => new GameObject().AddComponent<AudioSource>();

    /// <summary>
    /// The Image sits on the same object as the Button, so GetComponent&lt;Image&gt; on the button
    /// finds the sprite whose "on" or "off" name Status and the tests read.
    /// </summary>
    private static Button SwitchButton() => new GameObject().AddComponent<Image>().gameObject.AddComponent<Button>();
}
