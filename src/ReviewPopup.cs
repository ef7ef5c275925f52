/*
 * Review prompt whose button opens the store page for the running platform, iPhone or Android,
 * then closes; on any other platform it only closes.
 */
using UnityEngine;

public class ReviewPopup : PopupUI
{
    public void onClick()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_ID");
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID");
        }

        HideUI();
    }
}
