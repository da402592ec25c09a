using UnityEngine;

/// <summary>
/// A hero figure in the hero menu: whether it can be picked and whether it is the current one.
/// The current figure is shown full size and hops once when it is picked.
/// </summary>
public class heroSelect : MonoBehaviour {
	public bool selected;
	private bool activeSW;

	public void setActiveSW(bool sw) {
		activeSW = sw;
	}

	public void setCurrentHero(bool sw) {
		selected = sw;
		transform.localScale = sw ? new Vector3(1.0f, 1.0f, 1.0f) : new Vector3(0.8f, 0.8f, 0.8f);
	}

	public void changeCurrentHero(bool sw) {
		setCurrentHero(sw);
		if (sw && activeSW) {
			LeanTween.moveY(gameObject, 0.5f, 0.1f).setOnComplete(landed);
		}
	}

	private void landed() {
		LeanTween.moveY(gameObject, 0f, 0.1f);
	}
}
