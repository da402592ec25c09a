/*
 * Wraps the static Everyplay plug-in for recording gameplay video, gated by GM flags. Start
 * subscribes the handlers. everyPlayON turns true only when the plug-in reports it is ready on a
 * supported device; until then the recording, metadata and replay calls do nothing. The recording
 * flags follow the plug-in's start and stop callbacks, and stopRecording acts only while
 * isRecording is set.
 */
using UnityEngine;

public class evryPlayController : MonoBehaviour {

	public bool everyPlayON = false;

	public bool everyPlayFaceCam = false;

	public bool isRecording=false;
	public bool isPaused=false;
	public bool isRecordingFinished=false;

	void Start () {

		if (GM.EVRYPLAY) {

			// Cleared so every gated call stays off until OnReadyForRecording reports in.
			everyPlayON = false;
			Everyplay.ReadyForRecording += OnReadyForRecording;

			Everyplay.SetDisableSingleCoreDevices(true);
			Everyplay.RecordingStarted += RecordingStarted;
			Everyplay.RecordingStopped += RecordingStopped;

			faceCamInit ();
		}

	}

	void Update () {
	
	}

	// The plug-in's events are static: a destroyed controller leaves them.
	void OnDestroy () {
		Everyplay.ReadyForRecording -= OnReadyForRecording;
		Everyplay.RecordingStarted -= RecordingStarted;
		Everyplay.RecordingStopped -= RecordingStopped;
		Everyplay.FaceCamRecordingPermission -= CheckForRecordingPermission;
	}

	void OnReadyForRecording(bool enabled)
	{
		if(Everyplay.IsSupported()){
			everyPlayON = enabled;
		}
	}

	void RecordingStarted(bool enabled)
	{
		Debug.Log ("OnReadyForRecording enabled "+enabled +"is support "+Everyplay.IsRecordingSupported());
	}

	void RecordingStopped(bool enabled)
	{
		Debug.Log ("OnReadyForRecording enabled "+enabled +"is support "+Everyplay.IsRecordingSupported());
	}

	public void faceCamInit()
	{
		if (GM.facecam) {
			if (Everyplay.FaceCamIsVideoRecordingSupported () && !Everyplay.FaceCamIsRecordingPermissionGranted ()) {
				Everyplay.FaceCamRecordingPermission += CheckForRecordingPermission;
				Everyplay.FaceCamRequestRecordingPermission ();
				// Both values come from screen height and are truncated to int: a height of 1334
				// gives 133. They are set only in this branch, while permission is still being
				// requested.
				Everyplay.FaceCamSetPreviewPositionY ((int)(GM.ScreenHeight * 0.1f));
				Everyplay.FaceCamSetPreviewSideWidth ((int)(GM.ScreenHeight * 0.1f));
			}
		}
	}

	void CheckForRecordingPermission(bool granted) {
		if (granted) {
			Debug.Log("Microphone access was granted");
		} else {
			Debug.Log("Microphone access was DENIED");
		}
	}

	/// <summary>
	/// The bool overloads above only log; these parameterless ones are the only methods in this
	/// class that change the recording flags.
	/// </summary>
	void RecordingStarted () {
		isRecording = true;
		isPaused = false;
		isRecordingFinished = false;
	}

	void RecordingStopped () {
		isRecording = false;
		isRecordingFinished = true;
	}

	public void   startRecording(){//start recording
		if (everyPlayON && GM.recVideo) {
			// Permission is checked again at each start, so a grant that arrives after faceCamInit
			// still enables the face camera.
			if (GM.facecam && Everyplay.FaceCamIsRecordingPermissionGranted()) {
				Everyplay.FaceCamStartSession ();
			}

			Everyplay.StartRecording ();
		}
	}

	public void stopRecording(){//stop recording
		if (everyPlayON && isRecording && GM.recVideo) {

			if (GM.facecam && Everyplay.FaceCamIsSessionRunning ()) {
				Everyplay.FaceCamStopSession ();
			}

			Everyplay.StopRecording ();
		}
	}

	/// <summary>
	/// ID and Level come from the dungeon entry, and Score comes from the caller.
	/// </summary>
	public void setMeta(int score, dungeonList dl){
		if (everyPlayON && GM.recVideo) {
			Everyplay.SetMetadata("ID",dl.id);
			Everyplay.SetMetadata("Level",dl.name);
			Everyplay.SetMetadata("Score",score);
		}
	}

	public void playLastRecording(){// Try to play the last recording if there are recorded by app
		if (everyPlayON && GM.recVideo) {
			Everyplay.PlayLastRecording ();
		}
	}



	/// <summary>
	/// Unlike the calls above, these two skip the everyPlayON and GM.recVideo checks.
	/// </summary>
	public void showSharing(){//open modal for sharing
		Everyplay.ShowSharingModal ();
	}

	public void showEveryPlay(){//open everyplay modal showcase
		Everyplay.Show ();
	}
}
