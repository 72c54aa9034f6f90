/*
 * Shares images through the platform share sheet, signs the user into Twitter through Fabric, and
 * asks a web endpoint whether the signed-in user follows. Login and follow checks each keep a
 * single pending callback in a static field; the completion handler calls it once and then clears
 * it. CheckIfFollow reads the session, so it needs a completed login first.
 */
using UnityEngine;
using SA.Common.Pattern;
using System;
using UnityEngine.UI;
using Fabric;
using Fabric.Twitter;

public class MGSocial {

	public static event System.Action ShareComplete = delegate { };

    private const string followerIDsURL = "https://api.twitter.com/1.1/followers/ids.json";
    private const string requestScreenName = "?cursor=-1&screen_name=";
    private const string requestCount = "&count=";

	public static void Initialize()
	{
        InitializeAndroid();
	}


	public static void ShareImage(string msg, Texture2D img)
	{
		ShareImageAndroid(msg, img);
	}



	//--------------------------------------
	// IOS
	//--------------------------------------

	public static void InitializeIOS()
	{
	}

	public static void ShareImageIOS(string msg, Texture2D img)
	{
	    SA.Common.Pattern.Singleton<IOSSocialManager>.Instance.ShareMedia(msg, img);
		ShareComplete();
	}



	//--------------------------------------
	// Android
	//--------------------------------------
	public static void InitializeAndroid()
	{
		//nothing here
	}

	public static void ShareImageAndroid(string msg, Texture2D img)
	{
		AndroidSocialGate.StartShareIntent(GE_CopyDeck.Share, msg, img);
		// ShareComplete is raised as soon as the share intent is started, without waiting for the
		// user to finish sharing.
		ShareComplete();
	}

    static Action<bool> OnLoginComplete;
    public static void LoginTwitter(Action<bool> onComplete)
    {
        Debug.Log("TWTR: LoginTwitter");
        var session = Fabric.Twitter.Twitter.Session;
        // The callback is stored before either branch runs; with an existing session it completes
        // immediately without a new login.
        OnLoginComplete = onComplete;
        if (session == null)
        {
            Twitter.LogIn(LoginComplete, LoginFailure);
        }
        else
        {
            LoginComplete(session);
        }
    }

    static internal bool IsTwitterConnected() {
        return !(Fabric.Twitter.Twitter.Session == null);
    }

    public static void LoginComplete(TwitterSession session)
    {
        UnityEngine.Debug.Log("TWTR: LoginCompleteuserName=" + session.userName + " session.id="+session.id);

        // The callback is cleared after one call, so a later login event cannot fire a callback
        // from an earlier request.
        if (OnLoginComplete!=null)
        {
            OnLoginComplete(true);
            OnLoginComplete=null;
        }
    }
    
    public static void LoginFailure(ApiError error)
    {
        UnityEngine.Debug.Log("TWTR: code=" + error.code + " msg=" + error.message);

        if (OnLoginComplete != null)
        {
            OnLoginComplete(false);
            OnLoginComplete = null;
        }
    }

    static Action<bool> OnCompleteResult;

    public static void CheckIfFollow(Action<bool> ResultFunction)
    {
        OnCompleteResult = ResultFunction;

        Debug.Log("TWTR: CheckIfFollow: userid=" + Fabric.Twitter.Twitter.Session.id + ", username=" + Fabric.Twitter.Twitter.Session.userName);

        // Sends the session id as a query parameter; the reply is read in OnGetComplete.
        GE_Main.instance.GET("http://follow.example/follow.php?id=" + Fabric.Twitter.Twitter.Session.id, OnGetComplete);
    }

    public static void OnGetComplete()
    {
        Debug.Log("TWTR: OnGetComplete: " + GE_Main.instance.GETPOSTResults);
        if (OnCompleteResult != null)
        {
            // Only a response body of exactly "1" counts as following; any other body yields
            // false.
            OnCompleteResult(GE_Main.instance.GETPOSTResults == "1");
            OnCompleteResult = null;
        }
    }
}
