using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating label for gold found in the town map, as UInumber is: it rises over 0.9s and is then
/// destroyed.
/// </summary>
public class buyGolds : MonoBehaviour {

	public void setPositionTownmap(string tx) {
		GetComponent<Text>().text = tx;
		GetComponent<Text>().color = new Color(1, 1, 0);
		GetComponent<RectTransform>().localPosition = new Vector3(0, 120, 0);

		iTween.MoveTo(gameObject, iTween.Hash(
			"position", new Vector3(0, 260, 0),
			"easeType", "linear",
			"islocal", true,
			"time", 0.9f,
			"oncomplete", "endAnime"
		));
	}

	void endAnime() {
		Destroy(gameObject);
	}
}
