/*
 * Shows one randomly chosen banner when the quit menu opens, and opens that banner's store link
 * when it is tapped. Start may replace the default list with a single entry, depending on a
 * remotely read flag, so OnShow should run after Start.
 */
using UnityEngine;

public class QuitBannerMenu : MonoBehaviour {
    struct Banner
    {
        public string spriteName;
        public string link;

        public Banner(string n, string l)
        {
            spriteName = n;
            link = l;
        }
    };
    private int currentBannerID;
    public UISprite banner;
    private Banner[] banners = new Banner[] {
        new Banner("basketball-banner", "market://details?id=com.example.basketball3d"),
        new Banner("archery-banner", "market://details?id=com.example.archery"),
        new Banner("airhockey-banner", "market://details?id=com.example.airhockeyultimate")
    };

    void Start()
    {
        bool atmosFeature = AdController.GetAppbrainBool("atmosFeature", false);
        if (atmosFeature)
        {
            banners = new Banner[] {
                new Banner("atmos-banner", "market://details?id=com.example.partnerapp")
            };
        }
    }

    public void OnShow()
    {
        
        // Integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
        // OnClickBanner reuses it.
        currentBannerID = Random.Range(0,banners.Length);
        banner.spriteName = banners[currentBannerID].spriteName;
    }

    public void OnClickBanner()
    {
        Application.OpenURL(banners[currentBannerID].link);
    }
}
