using UnityEngine;
using UnityEngine.UI;

public class DebugScreen : MonoBehaviour {

	const float INTERVAL = 0.5f; // fps更新間隔
	float oldTime; // 一つ前の更新時間
	int frame; // 測定開始からのフレーム数
	float frameRate; // フレームレート
	
	Text ScreenText;
	private float time;
	
	void Start () {
		// When GM.DEBUG is off the overlay removes itself. GM.Awake must run first, or DEBUG is
		// still false.
		if (!GM.DEBUG) {
			Destroy(gameObject);
			Destroy(this);
		} else {
			oldTime = Time.realtimeSinceStartup;
			
			ScreenText = transform.FindChild ("Panel/Text").GetComponent<Text> ();
		}
	}
	
	void Update ()
	{
		frame++;
		
		time = Time.realtimeSinceStartup - oldTime;
		// 経過時間がINTERVALを超えたら
		if(time >= INTERVAL)
		{
			// Example: 31 frames over 0.5 s gives 62 FPS, rounded to two decimal places.
			frameRate = frame / time;
			
			// The heap figure is usedHeapSize in MB, beside the system memory size in MB.
			ScreenText.text = "DEBUG\n"+(Mathf.Round(frameRate*100)/100).ToString()+" FPS"+"\n HEAP:"+Mathf.Round(Profiler.usedHeapSize/1048576f)+" / "+SystemInfo.systemMemorySize+" MB";
			
			oldTime = Time.realtimeSinceStartup;
			frame = 0;
		}
	}
}
