// Stand-ins for the service plug-ins: Google Play Games, AdMob (GoogleMobileAds), Unity Ads,
// Unity Analytics, Everyplay video recording, SocialConnector sharing and the Facebook namespaces.
// Each logs what it was asked and answers the simplest way that lets the game go on: sign-in
// fails, no AdMob ad is ever loaded, a Unity ad answers Failed (none shown), recording is
// supported and keeps no video.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
		readonly ILocalUser user = Social.Active.localUser;

		public ILocalUser localUser { get { return user; } }

		public static void Activate() {
			Debug.Log("PlayGamesPlatform.Activate");
			Social.Active = instance;
		}

		public void SignOut() { Debug.Log("PlayGamesPlatform.SignOut"); }

		public void ReportProgress(string id, double progress, Action<bool> callback) {
			Debug.Log("PlayGamesPlatform.ReportProgress " + id + " " + progress);
			// Every report answers false here, unlike Play Games, which sends it to the service
			// and passes on whether it succeeded.
			callback(false);
		}

		public void IncrementAchievement(string id, int steps, Action<bool> callback) {
			Debug.Log("PlayGamesPlatform.IncrementAchievement " + id + " " + steps);
			callback(false);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Debug.Log("PlayGamesPlatform.ReportScore " + board + " " + score);
			callback(false);
		}

		public void ShowLeaderboardUI(string board) { Debug.Log("PlayGamesPlatform.ShowLeaderboardUI " + board); }
		public void ShowAchievementsUI() { Debug.Log("PlayGamesPlatform.ShowAchievementsUI"); }
	}
}

namespace GoogleMobileAds.Api {
	public enum AdPosition { Top, TopLeft, Bottom }

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize(0, 0);
		public AdSize(int width, int height) { }
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView {
		public BannerView(string unitId, AdSize size, AdPosition position) { Debug.Log("AdMob: banner " + position); }
		public void LoadAd(AdRequest request) { Debug.Log("AdMob: banner load asked, no ad"); }
		public void Show() { }
		public void Hide() { }
		public void Destroy() { }
	}

	public class InterstitialAd {
		public event EventHandler<EventArgs> AdClosed;
		public InterstitialAd(string unitId) { }
		public void LoadAd(AdRequest request) { Debug.Log("AdMob: interstitial load asked, no ad"); }
		public bool IsLoaded() { return false; }
		/// <summary>
		/// Raises AdClosed at once, though IsLoaded is always false; AdMob shows only a loaded ad
		/// and raises AdClosed when the player closes it.
		/// </summary>
		public void Show() { if (AdClosed != null) AdClosed(this, EventArgs.Empty); }
		public void Destroy() { }
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		public static void Initialize(string gameId) { Debug.Log("Unity Ads: Initialize"); }
		/// <summary>
		/// Always true here, though Show never shows an ad; in Unity Ads it is true only once an ad
		/// is ready.
		/// </summary>
		public static bool isReady() { return true; }

		public static void Show(string placement, ShowOptions options) {
			Debug.Log("Unity Ads: Show asked, no ad shown (Failed)");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
		}
	}
}

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string name, IDictionary<string, object> data) {
			Debug.Log("Analytics: " + name + " " + string.Join(",", data));
		}
	}
}

public class Everyplay {
	public delegate void ReadyForRecordingDelegate(bool enabled);
	public delegate void RecordingStartedDelegate();
	public delegate void RecordingStoppedDelegate();
	public delegate void FaceCamRecordingPermissionDelegate(bool granted);

	static ReadyForRecordingDelegate readyForRecording;
	static bool recording, paused, faceCamGranted, faceCamSession;

	/// <summary>The device is ready to record: a handler hears so when it is added.</summary>
	public static event ReadyForRecordingDelegate ReadyForRecording {
		add { readyForRecording += value; value(true); }
		remove { readyForRecording -= value; }
	}
	public static event RecordingStartedDelegate RecordingStarted;
	public static event RecordingStoppedDelegate RecordingStopped;
	public static event FaceCamRecordingPermissionDelegate FaceCamRecordingPermission;

	static void Log(string what) { Debug.Log("Everyplay: " + what); }

	public static void SetDisableSingleCoreDevices(bool disable) { Log("SetDisableSingleCoreDevices"); }
	public static bool IsSupported() { return true; }
	public static bool IsRecordingSupported() { return true; }
	public static bool FaceCamIsVideoRecordingSupported() { return true; }
	public static bool FaceCamIsRecordingPermissionGranted() { return faceCamGranted; }
	public static void FaceCamRequestRecordingPermission() {
		Log("FaceCamRequestRecordingPermission: granted");
		faceCamGranted = true;
		if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(true);
	}
	public static void FaceCamSetPreviewPositionY(int y) { }
	public static void FaceCamSetPreviewSideWidth(int w) { }
	public static void FaceCamStartSession() { Log("FaceCamStartSession"); faceCamSession = true; }
	public static bool FaceCamIsSessionRunning() { return faceCamSession; }
	public static void FaceCamStopSession() { Log("FaceCamStopSession"); faceCamSession = false; }
	public static void StartRecording() {
		Log("StartRecording");
		recording = true;
		if (RecordingStarted != null) RecordingStarted();
	}
	public static void StopRecording() {
		Log("StopRecording (no video is kept)");
		recording = false;
		if (RecordingStopped != null) RecordingStopped();
	}
	public static bool IsRecording() { return recording; }
	public static bool IsPaused() { return paused; }
	public static void PauseRecording() { Log("PauseRecording"); paused = true; }
	public static void ResumeRecording() { Log("ResumeRecording"); paused = false; }
	public static void SetMetadata(string key, object value) { Log("SetMetadata " + key + "=" + value); }
	public static void PlayLastRecording() { Log("PlayLastRecording"); }
	public static void ShowSharingModal() { Log("ShowSharingModal"); }
	public static void Show() { Log("Show"); }
}

public class EveryplayThumbnailPool : MonoBehaviour {
	Texture2D[] thumbs = new Texture2D[] { new Texture2D(2, 2) };
	public Texture2D[] thumbnailTextures { get { return thumbs; } }
}

public class SocialConnector {
	public static void Share(string text, string url) { Debug.Log("SocialConnector.Share: " + text + " " + url); }
	public static void Share(string text, string url, string imagePath) { Debug.Log("SocialConnector.Share: " + text + " " + url + " " + imagePath); }
}

namespace Facebook { class Placeholder { } }
namespace Facebook.MiniJSON { class Placeholder { } }
