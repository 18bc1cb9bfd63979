/*
 * Shows a banner ad fetched from a remote API on some launches and opens its link when clicked.
 * Start keeps a launch counter in PlayerPrefs and, when it reaches a multiple of five, getData
 * posts the game's settings as a form. WaitForRequest waits for the reply and hands its text to
 * Processjson. Processjson stores the link and banner ID and starts loadimage, which downloads the
 * picture, shows the panel and puts the picture on the Image. The link field ties the reply to
 * onCLick, which opens whatever link was stored last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class JsonParsing : MonoBehaviour
{
    [Tooltip("The Image of banner place.")]
    public Image im;
    [Tooltip("The Image Panel.")]
    public GameObject panel;
    /// <summary>
    /// Null until a reply has been processed, so onCLick passes null to OpenURL before then.
    /// </summary>
    private string link;
    /// <summary>
    /// Overwritten by each processed reply, and sent back as recent_banner on the next getData call
    /// made by this component.
    /// </summary>
    [Tooltip("Banner ID for this game comes from Jordan after send 0 as request.")]
    public int BannerID;
    [Tooltip("Screen orientation, 1 for Horizontal OR 2 for Verticle.")]
    public int screenOrientation = 1;
    [Tooltip("Store type, (android) OR (ios).")]
    public string AndroidORiOS = "android";
    [Tooltip("Game ID for this game, that's unique int value from Jordan.")]
    public int GameID = 101;
    [Tooltip("Store ID for app store,(p) PlayStore OR (a) Amazon OR (s) Samsung.")]
    public string store = "a";
    [Tooltip("Address of the banner API.")]
    public string bannerApiUrl = "http://www.banner-server.example/advertisement_portal/api/androidBanners";
    #region MonoBehaviour Methods
    /// <summary>
    /// Trace of the "SelfAdNo" counter: the first run finds no key and stores 1. Later runs store
    /// 2, 3, 4, 5, and at 5 a fetch starts and the counter resets to 1. After that, every fourth
    /// Start fetches.
    /// </summary>
    private void Start()
    {
        if (PlayerPrefs.HasKey("SelfAdNo"))
        {
            PlayerPrefs.SetInt("SelfAdNo", PlayerPrefs.GetInt("SelfAdNo") + 1);
            if (PlayerPrefs.GetInt("SelfAdNo") % 5 == 0)
            {
                getData();
                PlayerPrefs.SetInt("SelfAdNo", 1);
            }
        }
        else
        {
            PlayerPrefs.SetInt("SelfAdNo", 1);
        }
    }
    #endregion

    /// <summary>
    /// Function to get the picture from api
    /// </summary>
    public void getData()
    {
        WWWForm form = new WWWForm();
        form.AddField("key", AndroidORiOS);
        form.AddField("game_id", GameID);
        form.AddField("recent_banner", BannerID);
        form.AddField("imageType", screenOrientation);
        form.AddField("banner_type", store);
        // A WWW built with a form sends a POST, and the coroutine only yields while the request
        // runs.
        StartCoroutine(WaitForRequest(new WWW(bannerApiUrl, form)));
    }

    IEnumerator WaitForRequest(WWW www)
    {
        // Suspends here until the request finishes, so the error and text below are final.
        yield return www;
        // check for errors
        if (www.error == null)
        {
            Processjson(www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

    /// <summary>
    /// Function to process the required fetched data to get banner ID, string link, and url of image
    /// </summary>

    private void Processjson(string jsonString)
    {
        // The reply must be a JSON object with link, banner_id and image keys; int.Parse throws if
        // banner_id is not integer text.
        var jsonData = JsonMapper.ToObject(jsonString);
        link = jsonData["link"].ToString();
        BannerID = int.Parse(jsonData["banner_id"].ToString());
        Debug.Log("JSON Response: " + BannerID);
        StartCoroutine(loadimage(jsonData["image"].ToString()));
    }

    /// <summary>
    /// Function to fetch the image and place it onto place holder
    /// </summary>
    /// <param name="url">url of image to fetch </param>
    /// <returns></returns>

    IEnumerator loadimage(string url)
    {
        // A 4x4 placeholder; LoadImageIntoTexture resizes it to the downloaded image.
        Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error != null)
            {
                // Ends silently, so the panel stays in its earlier state and the sprite is
                // unchanged.
                yield break;
            }
            Debug.Log("loaded");
            // The panel is activated only after a successful download.
            panel.SetActive(true);
            www.LoadImageIntoTexture(tex);
            // The rect covers the whole loaded texture, and the pivot (0,0) is its bottom-left
            // corner.
            im.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0), 0.01f);

        }
    }
    /// <summary>
    /// Function to get the open link into browser
    /// </summary>
    public void onCLick()
    {
        Application.OpenURL(link);
    }
}
