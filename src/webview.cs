using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game web view: shows one of the game's pages over the menu until it is closed. Closing
/// hands the buttons back to main.
/// </summary>
public class webview : MonoBehaviour {
	private string[] pages = new string[] {"news", "help"};
	public string url;

	public void showWeb(int page) {
		url = "http://game-site.example/" + pages[page] + "/" + GM.LANGUAGE;
		Debug.Log("webview: " + url);
		transform.FindChild("url").GetComponent<Text>().text = url;
		gameObject.SetActive(true);
	}

	public void closeWebview() {
		gameObject.SetActive(false);
		GameObject.Find("main").GetComponent<main>().nowButtonPressed = false;
	}
}
