/*
 * Runs a star-rating panel. Clicking a star stores a rate from 1 to 5 and recolours the five star
 * buttons. Send then opens a prefilled feedback email for rates 1–3, or the store page for rates
 * 4–5, and closes the panel. Opening and closing the panel fade the overlay's alpha between 0 and
 * 0.5 and slide its child "BG" in from y 2000 or out to y -2000, both over 0.4 seconds, while
 * updating GameUIManager's active screen. A separate share method sends the store link through an
 * Android share intent.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateController : MonoBehaviour 
{
    public GameObject RatePanel;
    public Color grayStar,yellowStar;

	public Button Star1, Star2, Star3, Star4, Star5;

    /// <summary>
    /// Starts at 0 and is set only by ClickStarButton, so Send does nothing until a star has been
    /// clicked.
    /// </summary>
    int Rate;

	void Start () {

	}
		
	public void SendMail()
	{
		string email = "feedback@puzzlestudio.example";

		string subject = MyEscapeURL ("FEEDBACK/SUGGESTION of 248");

		// The device model and OS from SystemInfo are appended below the divider, and the whole
		// body is escaped so its newlines and spaces survive inside the mailto URL.
		string body = MyEscapeURL ("Please Enter your message here" + "\n" + "\n" + "\n" + "\n" + "________" + "\n" + "\n" +  "Please Do Not Modify This" + "\n" + "\n" + "Model: " +  SystemInfo.deviceModel
			+ "\n" + "\n" + "OS: " + SystemInfo.operatingSystem + "\n" + "\n" +  "________");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	private string MyEscapeURL (string url)
	{
		// EscapeURL turns spaces into '+', which a mailto URL does not read as a space, so each
		// '+' becomes %20. A literal '+' in the input is already encoded as %2B before the swap,
		// so it is left alone.
		return WWW.EscapeURL(url).Replace("+","%20");    
	}

    private void GotoStore()
    {
        SoundManager.instance.PlayButtonClick();
        Application.OpenURL("market://details?id=" + "com.puzzlestudio.numberspuzzle248");
	}

    public void Send()
    {
        // A rate of 0, or any value outside 1–5, matches neither branch, so the panel stays open.
        if (Rate > 0 && Rate < 4)
        {
            SendMail();
            CloseRatePanel();
        }


        if (Rate == 4 || Rate == 5)
        {

            GotoStore();
            CloseRatePanel();
        }

    }
    
    public void ClickStarButton(int rate)
    {
        SoundManager.instance.PlayButtonClick();

        Rate = rate;

        // Each case colours stars 1 through rate yellow and the rest gray; for example, rate 3
        // gives Star1–3 yellow and Star4–5 gray. A rate outside 1–5 is still stored but changes no
        // colours.
        switch (rate)
        {

            case 1:
                Star1.GetComponent<Image>().color = yellowStar;
                Star2.GetComponent<Image>().color = grayStar;
                Star3.GetComponent<Image>().color = grayStar;
                Star4.GetComponent<Image>().color = grayStar;
                Star5.GetComponent<Image>().color = grayStar;
                break;
            case 2:
                Star1.GetComponent<Image>().color = yellowStar;
                Star2.GetComponent<Image>().color = yellowStar;
                Star3.GetComponent<Image>().color = grayStar;
                Star4.GetComponent<Image>().color = grayStar;
                Star5.GetComponent<Image>().color = grayStar;
                break;
            case 3:
                Star1.GetComponent<Image>().color = yellowStar;
                Star2.GetComponent<Image>().color = yellowStar;
                Star3.GetComponent<Image>().color = yellowStar;
                Star4.GetComponent<Image>().color = grayStar;
                Star5.GetComponent<Image>().color = grayStar;
                break;
            case 4:
                Star1.GetComponent<Image>().color = yellowStar;
                Star2.GetComponent<Image>().color = yellowStar;
                Star3.GetComponent<Image>().color = yellowStar;
                Star4.GetComponent<Image>().color = yellowStar;
                Star5.GetComponent<Image>().color = grayStar;
                break;
            case 5:
                Star1.GetComponent<Image>().color = yellowStar;
                Star2.GetComponent<Image>().color = yellowStar;
                Star3.GetComponent<Image>().color = yellowStar;
                Star4.GetComponent<Image>().color = yellowStar;
                Star5.GetComponent<Image>().color = yellowStar;
                break;
        }
    }


    public void OpenRatePanel()
    {
        GameUIManager.instance.ActiveScreen = GameUIManager.Screens.RatePanel;

        SoundManager.instance.PlaySwipemenu();
        var bg = RatePanel.transform.Find("BG");
        // BG is moved 2000 units up before the panel is activated, so the slide-in starts
        // off-screen instead of flashing at its rest position.
        bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
        // The overlay's RGB is captured once, so the tweens below change only its alpha.
        var color = RatePanel.GetComponent<Image>().color;
        RatePanel.gameObject.SetActive(true);

        LeanTween.value(0, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            RatePanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });

        // Runs alongside the fade: BG drops from 2000 to 0 with an overshooting ease-out-back.
        LeanTween.value(2000, 0f, 0.4f).setOnUpdate((float val) =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);
        }).setEaseOutBack().setOnComplete(() =>
        {
            
        });
    }
    public void CloseRatePanel()
    {
        GameUIManager.instance.ActiveScreen = GameUIManager.Screens.Gameplayscreen;
        SoundManager.instance.PlaySwipemenu();
 

        var bg = RatePanel.transform.Find("BG");

        GameUIManager.instance.ActiveScreen = GameUIManager.Screens.Gameplayscreen;

        // The fade always starts from alpha 0.5, whatever the overlay's current alpha is.
        var color = RatePanel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0, 0.4f).setOnUpdate((float val) =>
        {
            RatePanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });

        LeanTween.value(0, -2000, 0.4f).setOnUpdate((float val) =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);
        }).setEaseInBack().setOnComplete(() =>
        {
            // Once BG has slid out, it is put back at 2000 and the panel is deactivated, so the
            // next open starts from the same state.
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
            RatePanel.gameObject.SetActive(false);
        });
    }





    public void shareMessage()
    {

        string body =
   "https://play.google.com/store/apps/details?id=com.puzzlestudio.numberspuzzle248";

        // Create the intent
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        // The intent is built as ACTION_SEND with type text/plain, a fixed subject, and the store
        // link as its text. These calls go through Android's Java classes, so they work only in an
        // Android player.
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        // Start the share activity
        var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // The share sheet is started from Unity's current activity.
        var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
        // FindObjectOfType returns an active SettingsController in the scene, and its settings
        // panel is closed after the share is launched.
        FindObjectOfType<SettingsController>().CloseSettingsPanel();

    }

}
