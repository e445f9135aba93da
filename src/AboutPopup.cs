/*
 * About screen that fills its labels once in Start and opens an external web page for whichever
 * named button is clicked. Clicks are routed by the clicked GameObject's name, so renaming a
 * button in the scene silently disconnects it. The close button is the only one that closes the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutPopup : GenericPopup
{
    [SerializeField]
    private Text youtubeText;
    [SerializeField]
    private Text privacyPolicyText;
    [SerializeField]
    private Text selvonexTextText;

    public override void Start()
    {
        // The base Start runs first so that the shared popup setup is in place before the labels
        // are written.
        base.Start();
        // Each label is built from two separately colored segments; the channel values are divided
        // by 255 because Unity's Color takes components in the 0–1 range.
        youtubeText.text = GeneralFunctions.ColoredText("YOU", new Color(231.0f / 255.0f, 46.0f / 255.0f, 25.0f / 255.0f, 255.0f / 255.0f)) + GeneralFunctions.ColoredText("TUBE", new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f));
        // The privacy policy caption comes from the localized text table rather than a literal, so
        // it follows the selected language.
        privacyPolicyText.text = TextLoaderManager.GetText(TextIds.PrivacyPolicy.ToString(), true);
        selvonexTextText.text = GeneralFunctions.ColoredText("EXAMPLE", new Color(231.0f / 255.0f, 46.0f / 255.0f, 25.0f / 255.0f, 255.0f / 255.0f)) + GeneralFunctions.ColoredText("STUDIO", new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f));

    }

    public override void PerformClickActionsPopup(GameObject button,int id)
    {
        // The base handler runs before the name checks; every check below is an independent if, so
        // a single click can match at most one name.
        base.PerformClickActionsPopup(button, id);

        if (button.name == "CloseButton")
        {
            ClosePopup();
        }

        if (button.name == "SelvonexButton")
        {
            // Opening a link leaves the popup open, so the player returns to the same screen after
            // visiting the page.
            Application.OpenURL("http://www.studio.example/");
        }

        if (button.name == "FacebookButton")
        {
            Application.OpenURL("https://fb.com/examplestudio");
        }

        if (button.name == "InstagramButton")
        {
            Application.OpenURL("https://www.instagram.com/examplestudio/");
        }

        if (button.name == "YoutubeButton")
        {
            Application.OpenURL("https://www.youtube.com/user/examplestudio");
        }

        if (button.name == "GooglePlusButton")
        {
            Application.OpenURL("https://plus.google.com/+ExampleStudio/posts");
        }

        if(button.name == "PrivacyPolicyButton")
        {
            Application.OpenURL("http://www.studio.example/privacy-policy/");
        }
    }
}
