/*
 * Shows a self-promotion image ad from a remote JSON feed. Awake fetches the feed when the stored
 * time check allows, and otherwise shows the cached image. RandomAd picks a random feed entry,
 * saves it and downloads its image; CallBackAds writes the image to persistent storage and ShowAd
 * displays it. PlayerPrefs keys hold the feed, the chosen entry and the last fetch time. A static
 * counter lets the ad appear at most once while it lives. Closing or clicking hides the canvas
 * group and prepares the next random ad.
 */
using SimpleJSON;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GetAds : MonoBehaviour
{
    public Image imgAd;
    private string TYPE_LARGE = "large";
    private string DATE_EX = "jsonadsex";
    private string JSON_DATA = "jsonads";
    /// <summary>
    /// PlayerPrefs key for the single feed entry chosen by RandomAd, which ShowAd reads back for
    /// the package and short link.
    /// </summary>
    private string JSON_SAVE = "jsonsave";
    /// <summary>
    /// Static, so it is shared by all GetAds instances and survives scene loads; ShowAd stops once
    /// it reaches 1.
    /// </summary>
    private static int countShow = 0;
    public enum AdType
    {
        Large,
        Small
    };
    private string SCENES = "scenes";
    private string packageName, linkGP;
    private Animator animator;
    private CanvasGroup canGroup;

    void Awake()
    {
        canGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        // When a fetch is due, ShowAd is not called here; it runs after the feed and image
        // downloads finish, through RandomAd and CallBackAds.
        if (CheckLoadJsonData())
        {
            StartCoroutine(LoadJSonData());
        }
        else
        {
            ShowAd();
        }
    }

    private void LoadMyAds(string linkImg, AdType type, Action<Texture2D> callback)
    {
        switch (type)
        {
            case AdType.Large:
                StartCoroutine(GetAdsByURL(linkImg, callback));
                break;

            // Small ads start no download and never call back, so nothing is saved or shown.
            case AdType.Small:
                break;

            default:
                break;
        }
    }

    public void CloseAd()
    {
        // The next download goes through CallBackAds to ShowAd, which returns early once countShow
        // has reached 1.
        RandomAd();
        ShowHideCanGroup(false);
    }

    public void LinkAd()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + packageName);
        // The short link is requested in the background and its response is not read; the next ad
        // is picked only after it completes.
        StartCoroutine(ActiveCount(linkGP));
        ShowHideCanGroup(false);
    }

    IEnumerator ActiveCount(string link)
    {
        WWW url = new WWW(link);
        yield return url;
        RandomAd();
    }

    IEnumerator GetAdsByURL(string link, Action<Texture2D> callback)
    {
        WWW url = new WWW(link);
        yield return url;
        // A failed download still gives a placeholder texture, so it is passed on as null.
        Texture2D texture = string.IsNullOrEmpty(url.error) ? url.texture : null;
        callback(texture);
    }

    /// <summary>
    /// A null texture leaves the old file in place and shows nothing. A failed write shows nothing
    /// rather than downloading again.
    /// </summary>
    private void CallBackAds(Texture2D data)
    {
        if (data != null)
        {
            DeleteFileFromResource(TYPE_LARGE);
            if (SaveImageToResource(data, TYPE_LARGE))
            {
                ShowAd();
            }
        }   
    }

    private bool SaveImageToResource(Texture2D texture, string fileName)
    {
        try
        {
            // The same .jpg name is built by the save, read and delete helpers, so they all act on
            // one file per name.
            var bytes = texture.EncodeToJPG();
            var path = System.IO.Path.Combine(Application.persistentDataPath, fileName + ".jpg");
            System.IO.File.WriteAllBytes(path, bytes);
            return true;
        }
        catch (Exception e) { }
        return false;
    }

    private void DeleteFileFromResource(string fileName)
    {
        var path = System.IO.Path.Combine(Application.persistentDataPath, fileName + ".jpg");
        try
        {
            System.IO.File.Delete(path);
        }
        catch (Exception e) { }
    }

    private Texture2D GetImageFromResource(string fileName)
    {
        var path = System.IO.Path.Combine(Application.persistentDataPath, fileName + ".jpg");
        try
        {
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            if (bytes == null) return null;
            // The 0 by 0 size is only a start; LoadImage resizes the texture to the decoded image.
            // A missing file makes ReadAllBytes throw, which returns null below.
            Texture2D texture = new Texture2D(0, 0);
            texture.LoadImage(bytes);
            return texture;
        }
        catch (Exception e) { }
        return null;
    }

    void ShowAd()
    {
        if (countShow >= 1) return;
        JSONNode DATA = JSON.Parse(PlayerPrefs.GetString(JSON_SAVE));
        // Nothing is saved yet when the first fetch failed; the image is then missing too.
        if (DATA != null)
        {
            packageName = DATA["package"];
            linkGP = DATA["sortlink"];
        }
        Texture2D texLarge = GetImageFromResource(TYPE_LARGE);
        if (texLarge != null)
        {
            countShow++;
            ShowHideCanGroup(true);
            // Vector2.one puts the sprite's pivot at its top-right corner.
            imgAd.sprite = Sprite.Create(texLarge, new Rect(0, 0, texLarge.width, texLarge.height), Vector2.one);
        }
        else
        {
            // With no stored image, an entry is picked or the feed is fetched again, and ShowAd is
            // reached later through CallBackAds.
            RandomAd();
        }
    }

    void RandomAd()
    {
        // "jsonads" holds the raw feed as a JSON array; a missing list or an empty array triggers a
        // refetch, which calls back here.
        JSONArray DATA = (JSONArray)JSON.Parse(PlayerPrefs.GetString(JSON_DATA));
        if(DATA != null && DATA.Count != 0)
        {
            // The integer Range excludes its upper bound, so with Count 3 rd is 0, 1 or 2.
            int rd = UnityEngine.Random.Range(0, DATA.Count);
            LoadMyAds(DATA[rd]["img"].Value, AdType.Large, CallBackAds);
            // The entry is saved when its image is requested, before the download has finished.
            PlayerPrefs.SetString(JSON_SAVE, DATA[rd].ToString());
        }
        else
        {
            StartCoroutine(LoadJSonData());
        }
    }

    IEnumerator LoadJSonData()
    {
        WWW url =
           new WWW("https://promo-feed.example/adsgp-v1");
        yield return url;
        // An empty response keeps the old feed and stops here, with no further attempt in this
        // path.
        if (!string.IsNullOrEmpty(url.text))
        {
            PlayerPrefs.SetString(JSON_DATA, url.text);
            RandomAd();
        }    
    }

    /// <summary>
    /// Returns true on the first run, or when the saved time fails the near-date check; the saved
    /// time is refreshed only when a fetch is due.
    /// </summary>
    bool CheckLoadJsonData()
    {
        string dateEx = PlayerPrefs.GetString(DATE_EX);
        if (!string.IsNullOrEmpty(dateEx))
        {
            bool isLoad = CheckEqualDate(dateEx);
            if (isLoad)
            {
                PlayerPrefs.SetString(DATE_EX, DateTime.Now.Ticks.ToString());
            }
            return isLoad;
        }
        else
        {
            PlayerPrefs.SetString(DATE_EX, DateTime.Now.Ticks.ToString());
            return true;
        }
    }
    
    bool CheckEqualDate(string saveDate)
    {
        // The stored ticks come from CheckLoadJsonData. If they were saved on the 10th, the 9th to
        // 11th of that month skip the fetch, while the 12th or any day in another month or year
        // fetches; the 31st followed by the 1st also fetches.
        DateTime dt = new DateTime(long.Parse(saveDate));
        if (dt.Year == DateTime.Now.Year)
        {
            if (dt.Month == DateTime.Now.Month)
            {
                if (Mathf.Abs(DateTime.Now.Day - dt.Day) <= 1)
                {
                    return false;
                }

            }
        }
        return true;
    }

    /// <summary>
    /// Hiding makes the group invisible and blocks input; showing only enables the animator and
    /// leaves the group's values unchanged.
    /// </summary>
    void ShowHideCanGroup(bool isShow)
    {
        if (!isShow)
        {
            canGroup.alpha = 0f;
            canGroup.blocksRaycasts = false;
            canGroup.interactable = false;
        }
        animator.enabled = isShow;
    }
}
