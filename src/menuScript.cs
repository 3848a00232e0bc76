/*
 * Drives the main menu: it switches between the menu, settings, skin-picker and exit-prompt panels
 * and keeps every option in PlayerPrefs. Stars are the currency. Consumable purchases and plus100
 * add 100 each, and a rewarded video adds ten per reward; ballChanger spends them to unlock skins,
 * which are stored as bits of skinAvailability. Awake subscribes to PurchaseManager events. Start
 * then restores the sign-in, sound and music state from stored flags, marks the chosen and owned
 * skins, and syncs the "NoAds" flag. The rewarded-video callbacks only set checkreward, and Update
 * credits the stars on the next frame.
 */
using GooglePlayGames;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class menuScript : MonoBehaviour
{
    public GameObject ballchanger;

    public GameObject audioManager;

    public Image[] balls;
    public Button[] balls_b;
    public GameObject[] GOballs;

    public GameObject areyouwant;

    public GameObject settings;

    public GameObject MenuPanel;
    public GameObject Music;

    public GameObject Sound;

    public GameObject GPS;

    /// <summary>
    /// Dim grey given to every unselected skin image in ballChanger; the selected one is white.
    /// </summary>
    private Color basicColor = new Color(0.19f, 0.19f, 0.19f, 1);
    public AudioSource menuSound;

    public Button nomoreads;

    private Animator _animatorController;
    public GameObject Play;

    public Text MusText;
    public Text SoundText;
    public Text GPSText;

    /// <summary>
    /// Bit mask of owned skins: bit i set means skin i is unlocked. For example, 5 (binary 101)
    /// owns skins 0 and 2.
    /// </summary>
    public int skinAvailability;

    private bool soundOn = true;
    private bool musicOn = true;

    private RewardBasedVideoAd rewardBasedVideo;

    private const string adUnitId = "ca-app-pub-0000000000000000/0000000000";

    private int reward;

    #region GoogleLogin
    private const string leaderboards = "LEADERBOARD_ID_PLACEHOLDER";
    /// <summary>
    /// Set by the reward callback and read by Update, which adds ten stars and clears it, so each
    /// reward is credited once.
    /// </summary>
    private bool checkreward;

    private bool GPSon;
    #endregion

    void Awake()

    {
        skinAvailability = PlayerPrefs.GetInt("skinAvailability");
        // Purchase events from PurchaseManager feed the star balance and the ad-removal flag.
        PurchaseManager.OnPurchaseNonConsumable += PurchaseManager_OnPurchaseNonConsumable;
        PurchaseManager.OnPurchaseConsumable += PurchaseManager_OnPurchaseConsumable;
    }

    // Start is called before the first frame update

    private void Start()
    {
        gameStartSettings();
        // Highlights the last chosen skin; "b" reads as 0 when never stored, so a fresh install
        // selects the first skin.
        balls[PlayerPrefs.GetInt("b")].color = Color.white;
        if (!PlayerPrefs.HasKey("skinAvailability"))
        {
            // With no stored mask, skin 0 (bit 0) counts as owned, so a new player has one usable
            // skin.
            skinAvailability = 1;
        }
        else
        {
            skinAvailability = PlayerPrefs.GetInt("skinAvailability");
        }

        _animatorController = Play.GetComponent<Animator>();
        for (int i = 0; i < balls.Length; i++)
        {
            if ((skinAvailability & (1 << i)) == (1 << i))
            {
                // Hides the same child that ballChanger hides when a skin is bought.
                GOballs[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        // Either a recorded store purchase or the stored value 111 keeps ads off; writing 111 back
        // keeps PlayerPrefs in step for addScipt, which reads only the stored flag.
        if (PurchaseManager.CheckBuyState("no_more_ads") || PlayerPrefs.GetInt("NoAds") == 111)
        {
            PlayerPrefs.SetInt("NoAds", 111);
            nomoreads.interactable = false;
        }
        else 
        {
            // Any other stored value is normalised to 0.
            PlayerPrefs.SetInt("NoAds", 0);
        }
        // HandleRewardBasedVideoLoaded sets timeScale to 0, so it is reset to 1 here.
        Time.timeScale = 1;

    }


    public void onClickSettings()
    {
        _animatorController.Play("Perehoddd");
        menuSound.Play();
        settings.SetActive(true);
        MenuPanel.SetActive(false);
    }
    public void OnClickMusic()
    {
        menuSound.Play();
        audioManager = GameObject.Find("AudioManager");
        // Flips the music source's mute together with the stored 0/1 flag; gameStartSettings set
        // mute from this flag at start, so the two move in step. Any other stored value does
        // nothing.
        if (PlayerPrefs.GetInt("NoMusic") == 0)
        {

            audioManager.GetComponent<AudioSource>().mute =
                !audioManager.GetComponent<AudioSource>().mute;
            PlayerPrefs.SetInt("NoMusic", 1);
            MusText.text = "MUSIC OFF";

        }
        else if (PlayerPrefs.GetInt("NoMusic") == 1)
        {
            audioManager.GetComponent<AudioSource>().mute =
                !audioManager.GetComponent<AudioSource>().mute;
            PlayerPrefs.SetInt("NoMusic", 0);
            MusText.text = "MUSIC ON";

        }
    }

    public void OnClickSound()
    {
        menuSound.Play();
        // The 0/1 flag is stored so that gameStartSettings can restore the pause state next time;
        // other stored values leave sound unchanged.
        if (PlayerPrefs.GetInt("NoSound") == 1)
        {
            AudioListener.pause = false;
            PlayerPrefs.SetInt("NoSound", 0);
            SoundText.text = "SOUND ON";

        }
        else if (PlayerPrefs.GetInt("NoSound") == 0)
        {
            PlayerPrefs.SetInt("NoSound", 1);
            AudioListener.pause = true;
            SoundText.text = "SOUND OFF";

        }
    }

    #region GPlay

    public void OnClickGPS()
    {
        // "LogIn" is set to 1 and the button label changes only inside the authentication callback,
        // once sign-in has succeeded.
        if (PlayerPrefs.GetInt("LogIn") == 0)
        {
            // Activate makes Play Games the Social platform, so Social.localUser and the
            // achievement and leaderboard UI calls go to it.
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    PlayerPrefs.SetInt("LogIn", 1);
                    GPSText.text = "LOG OUT\nGOOGLE PLAY";
                }
                else
                {
                    PlayerPrefs.SetInt("LogIn", 0);
                }
            });
        }
        else if (PlayerPrefs.GetInt("LogIn") == 1)
        {
            // Sign-out has no callback, so the label and flag change at once.
            PlayGamesPlatform.Instance.SignOut();
            GPSText.text = "LOG IN\nGOOGLE PLAY";
            PlayerPrefs.SetInt("LogIn", 0);
        }
    }

    public void OnClickAchiv()
    {
        menuSound.Play();
        Social.ShowAchievementsUI();
    }

    public void OnClickLeader()
    {
        menuSound.Play();
        Social.ShowLeaderboardUI();
    }
    #endregion
    #region StarMaking

    public void OnClickTenStars()
    {
        menuSound.Play();
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);

        // Removing each handler before adding it means repeated clicks never stack duplicate
        // subscriptions on the shared RewardBasedVideoAd instance.
        rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called during the rewarded video ad playback.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
    }

    public void OnClickPlusSto()
    {
        menuSound.Play();
    }

    private void PurchaseManager_OnPurchaseConsumable(PurchaseEventArgs args)
    {
        // Every consumable purchase adds 100 stars, whatever the product id.
        int Stars = PlayerPrefs.GetInt("Stars");
        PlayerPrefs.SetInt("Stars", Stars + 100);
    }
    public void plus100()
    {
        // Adds the same 100 stars as a consumable purchase, but with no purchase involved.
        int Stars = PlayerPrefs.GetInt("Stars");
        PlayerPrefs.SetInt("Stars", Stars + 100);
    }
    private void PurchaseManager_OnPurchaseNonConsumable(PurchaseEventArgs args)
    {
        Debug.Log("Рекламы больше нет: " + args.purchasedProduct.definition.id);
        // 111 is the value that Start and addScipt check to keep ads off.
        PlayerPrefs.SetInt("NoAds", 111);
        nomoreads.interactable = false;
    }
    #endregion

    // Update is called once per frame
    private void Update()
    {
        if (checkreward)
        {
            // Credits ten stars per reward; the flag is cleared in the same frame, so one reward
            // is counted once.
            int stars = PlayerPrefs.GetInt("Stars") + 10;
            PlayerPrefs.SetInt("Stars", stars);
            checkreward = false;
        }

        // Escape closes whichever panel is open, checked in the order skin picker, settings, exit
        // prompt. With none open it opens the exit prompt, so two presses from the menu open and
        // then close the prompt.
        if (ballchanger.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            _animatorController.Play("Perehoddd");
            menuSound.Play();
            ballchanger.SetActive(false);
            MenuPanel.SetActive(true);
        }
        else if (settings.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            _animatorController.Play("Perehoddd");
            menuSound.Play();
            settings.SetActive(false);
            MenuPanel.SetActive(true);
        }
        else if (areyouwant.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            _animatorController.Play("Perehoddd");
            menuSound.Play();
            areyouwant.SetActive(false);
            MenuPanel.SetActive(true);
        }
        else if (!areyouwant.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            _animatorController.Play("Perehoddd");

            menuSound.Play();
            areyouwant.SetActive(true);
            MenuPanel.SetActive(false);
        }
    }
    /// <summary>
    /// Closes every overlay panel, not just the exit prompt, and returns to the menu.
    /// </summary>
    public void OnClickNoExit()
    {
        _animatorController.Play("Perehoddd");
        menuSound.Play();
        areyouwant.SetActive(false);
        ballchanger.SetActive(false);
        settings.SetActive(false);
        MenuPanel.SetActive(true);

    }
    public void OnClickPlay()
    {
        _animatorController.Play("Perehoddd");
        Time.timeScale = 1;
        _animatorController.Play("Perehoddd");
        // Loads the scene at build index 2, with time already unpaused.
        SceneManager.LoadScene(2);
    }

    public void OnClickExit()
    {
        _animatorController.Play("Perehoddd");
        menuSound.Play();
        areyouwant.SetActive(true);
        MenuPanel.SetActive(false);

    }

    public void OnClickYesExit()
    {
        menuSound.Play();
        Application.Quit();
    }

    /// <summary>
    /// Selects an owned skin or, if it is not owned, tries to buy it. For the bit test, ball 2 with
    /// mask 5 (101) gives 5 &amp; 4 = 4, so the skin is owned.
    /// </summary>
    public void ballChanger(int ball)
    {
        if ((skinAvailability & (1 << ball)) == (1 << ball))
        {
            menuSound.Play();
            PlayerPrefs.SetInt("b", ball);
            PlayerPrefs.Save();
            // Every image goes grey and the chosen one white, so only the selection stands out.
            for (int i = 0; i < balls.Length; i++)
            {
                balls[i].color = basicColor;
                balls[ball].color = Color.white;
            }
        }
        else
        {
            int stars = PlayerPrefs.GetInt("Stars");
            // The price is the number shown on the skin's button label; int.Parse throws if that
            // text is not a plain integer.
            int cost = int.Parse(balls_b[ball].GetComponentInChildren<Text>().text);
            // With too few stars nothing happens, not even the click sound.
            if (stars >= cost)
            {
                GOballs[ball].transform.GetChild(0).gameObject.SetActive(false);
                PlayerPrefs.SetInt("Stars", stars - cost);
                // Adding 1 << ball sets the bit because this branch runs only when the bit is
                // clear; for example, mask 1 buying skin 3 gives 1 + 8 = 9.
                skinAvailability += 1 << ball;
                // The new mask is stored, but the bought skin is not selected; a further click
                // selects it.
                PlayerPrefs.SetInt("skinAvailability", skinAvailability);
            }
        }
    }

    public void OnClickRate()
    {
        menuSound.Play();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.justcolorjump&hl=ru");

    }

    public void OnClickBalls()
    {
        _animatorController.Play("Perehoddd");
        menuSound.Play();
        ballchanger.SetActive(true);
        MenuPanel.SetActive(false);
    }
    public bool IsAnimationPlaying(string animationName)
    {
        // Checks only the current state of layer 0 by name; during a transition that is still the
        // state being left.
        if (_animatorController.GetCurrentAnimatorStateInfo(0).IsName(animationName))
        {
            return true;
        }
        return false;
    }

    #region StarVoid
    void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        // Game time is paused while the ad plays; the reward and close handlers both set it back
        // to 1.
        Time.timeScale = 0;
        rewardBasedVideo.Show();
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Time.timeScale = 1;
        // The star credit is deferred to Update through checkreward rather than written here.
        checkreward = true;
    }

    void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Time.timeScale = 1;
    }



    #endregion
    /// <summary>
    /// Brings the labels, AudioListener.pause and the music mute in line with the stored LogIn,
    /// NoSound and NoMusic flags. Unset keys read as 0, meaning signed out with sound and music on,
    /// and a value outside 0 and 1 leaves that label as the scene set it.
    /// </summary>
    void gameStartSettings()
    {
        if (PlayerPrefs.GetInt("LogIn") == 0)
        {
            GPSText.text = "LOG IN\nGOOGLE PLAY";
        }
        else if (PlayerPrefs.GetInt("LogIn") == 1)
        {
            GPSText.text = "LOG OUT\nGOOGLE PLAY";
        }
        if (PlayerPrefs.GetInt("NoSound") == 0)
        {
            AudioListener.pause = false;
            SoundText.text = "SOUND ON";
        }
        else if (PlayerPrefs.GetInt("NoSound") == 1)
        {
            AudioListener.pause = true;
            SoundText.text = "SOUND OFF";
        }
        // A GameObject named AudioManager with an AudioSource must exist in the loaded scenes;
        // otherwise Find returns null.
        audioManager = GameObject.Find("AudioManager");
        if (PlayerPrefs.GetInt("NoMusic") == 0)
        {
            MusText.text = "MUSIC ON";
            audioManager.GetComponent<AudioSource>().mute = false;
        }
        else if (PlayerPrefs.GetInt("NoMusic") == 1)
        {
            MusText.text = "MUSIC OFF";
            audioManager.GetComponent<AudioSource>().mute = true;
        }
    }

}
