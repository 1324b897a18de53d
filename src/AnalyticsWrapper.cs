/*
 * Sends app usage events to Firebase Analytics through static methods that the Activated flag
 * gates, except the video and image view reports, which have no such check. Most events carry one
 * event name, one parameter name and one string value, with numbers and bools turned into text
 * through ToString. The video and image views instead build a parameter array, so one event
 * carries several named values. Screen reports set the current screen name rather than logging an
 * event.
 */
using UnityEngine;
using Firebase.Analytics;
using Newtonsoft.Json;

public class AnalyticsWrapper : MonoBehaviour
{
    /// <summary>
    /// Read at the start of each gated report; setting it to false turns those calls into no-ops
    /// for the whole app.
    /// </summary>
    public static bool Activated = true;

    /// <summary>
    /// Shares the Face_Scan event and state parameter with ReportCompletedFaceScan, so the two are
    /// told apart only by the value Abandoned or Completed.
    /// </summary>
    public static void ReportAbandonedProfile()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Face_Scan",
            "state",
            "Abandoned");
    }
    
    /// <summary>
    /// The count is sent as decimal text, for example 3 becomes "3", under the Total_Videos
    /// parameter that ReportVideoNotification also uses with a different event name.
    /// </summary>
    public static void ReportInAppContentNotification(int count)
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Video_in_app_content_notification",
            "Total_Videos",
            count.ToString());
    }
    
    public static void ReportVideoNotification(int count)
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Video_Notifications",
            "Total_Videos",
            count.ToString());
    }
    
    /// <summary>
    /// bool.ToString gives True or False, so the parameter value is always one of those two words.
    /// </summary>
    public static void ReportReturningUser(bool _profileComplete)
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Returning_User",
            "profile_complete", 
            _profileComplete.ToString());
    }

    /// <summary>
    /// Four named parameters go into one Video_View event; the time text is passed on as the caller
    /// formatted it, and complete becomes True or False.
    /// </summary>
    public static void ReportVideoView(string id, string title, string _time, bool complete)
    {
        Parameter[] parameters = {
            new Parameter("title", title),
            new Parameter("id", id),
            new Parameter("time", _time),
            new Parameter("complete", complete.ToString())
        };

        FirebaseAnalytics.LogEvent(
            "Video_View",
            parameters);
    }
    
    /// <summary>
    /// Uses the same title and id keys as ReportVideoView, under its own event name.
    /// </summary>
    public static void ReportImageView(string id, string title)
    {
        Parameter[] parameters = {
            new Parameter("title", title),
            new Parameter("id", id)
        };

        FirebaseAnalytics.LogEvent(
            "Image_View",
            parameters);
    }
    
    /// <summary>
    /// Logs Firebase's predefined app-open event with no parameters.
    /// </summary>
    public static void ReportAppLaunched()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAppOpen);
    }
    
    /// <summary>
    /// string.Empty is passed as the screen class, so only the screen name is set.
    /// </summary>
    public static void ReportScreen(string title)
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.SetCurrentScreen(title, string.Empty);
    }
    
    public static void ReportCompletedFaceScan()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Face_Scan",
            "state",
            "Completed");
    }
    
    /// <summary>
    /// A true value is sent as On and a false value as Off.
    /// </summary>
    public static void ReportBrightnessAdjustment(bool value)
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Brightness_Adjustment",
            "state",
            value ? "On" : "Off");
    }
    
    /// <summary>
    /// The zoom level is sent as integer text under a parameter named Changed.
    /// </summary>
    public static void ReportZoomChanged(int value)
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Zoom",
            "Changed",
            value.ToString());
    }
    
    /// <summary>
    /// Logs the Feed event with parameter Updated and an empty value, so the meaning rests on the
    /// parameter name; ReportFeedOpened uses the same event with Opened.
    /// </summary>
    public static void ReportProfileUpdated()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Feed",
            "Updated", 
            string.Empty);
    }
    
    public static void ReportFeedOpened()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Feed",
            "Opened", 
            string.Empty);
    }
    
    /// <summary>
    /// In the Selfie group the action is the parameter name, and the value stays empty except in
    /// Deleted, which carries a count.
    /// </summary>
    public static void ReportSelfieTaken()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Selfie",
            "Taken", 
            string.Empty);
    }
    
    /// <summary>
    /// When quantity is omitted it defaults to 0, which is still sent as "0".
    /// </summary>
    public static void ReportSelfieDeleted(int quantity = 0)
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Selfie",
            "Deleted", 
            quantity.ToString());
    }
    
    public static void ReportSelfieShared()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Selfie",
            "Shared", 
            string.Empty);
    }
    
    public static void ReportSelfieSaved()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Selfie",
            "Saved", 
            string.Empty);
    }
    
    public static void ReportSelfieSavedToPhone()
    {
        if (!Activated)
        {
            return;
        }

        // Told apart from ReportSelfieSaved only by the parameter name Saved to Gallery, which
        // contains spaces.
        FirebaseAnalytics.LogEvent(
            "Selfie",
            "Saved to Gallery", 
            string.Empty);
    }
    
    /// <summary>
    /// The Timelapse methods mirror the Selfie ones under the event name Timelapse, and Deleted
    /// again carries a count that defaults to 0.
    /// </summary>
    public static void ReportTimelapseTaken()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Timelapse",
            "Taken", 
            string.Empty);
    }
    
    public static void ReportTimelapseDeleted(int quantity = 0)
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Timelapse",
            "Deleted", 
            quantity.ToString());
    }
    
    public static void ReportTimelapseShared()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Timelapse",
            "Shared", 
            string.Empty);
    }
    
    public static void ReportTimelapseSaved()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Timelapse",
            "Saved", 
            string.Empty);
    }
    
    public static void ReportTimelapseSavedToPhone()
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Timelapse",
            "Saved to Gallery", 
            string.Empty);
    }

    /// <summary>
    /// The content id is sent unchanged as the value of the Content Viewed parameter under the
    /// Reach event.
    /// </summary>
    public static void ReportContentViewed(string id)
    {
        if (!Activated)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(
            "Reach",
            "Content Viewed", 
            id);
    }
    
}
