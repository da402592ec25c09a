/*
 * Demonstrates LeanTween on a UI button at Start. Four value tweens run together for one second:
 * the button slides to (200,100), a logged number falls from 1 to 0.5, this object rises one unit,
 * and the button's Image fades from red to green. Move, rotate, scale and an elastic
 * counter-rotation then follow at 1, 2, 3 and 4 second delays, so each one-second tween starts as
 * the previous one ends.
 */
using UnityEngine;

public class GeneralSimpleUiCS : MonoBehaviour
{
	public RectTransform button;

	// Use this for initialization
	void Start ()
	{
		Debug.Log( "For better examples see the 4.6_Examples folder!" );

		// Returning here skips every tween, including those that only touch this object.
		if( button==null ) {
			Debug.LogError( "Button not assigned! Create a new button via Hierarchy->Create->UI->Button. Then assign it to the button variable" );
			return;
		}
		
		
		// Animate
		LeanTween.value( button.gameObject, button.anchoredPosition, new Vector2(200, 100), 1.0f ).setOnUpdate( ( Vector2 val )=>{
			button.anchoredPosition = val;
		});

		// VOLUME ANIMATION
		LeanTween.value( gameObject, 1, 0.5f, 1.0f ).setOnUpdate( (float volume)=>{
			Debug.Log( "volume:" + volume );
		});

		LeanTween.value( gameObject, gameObject.transform.position,  gameObject.transform.position + new Vector3(0,1,0) , 1.0f ).setOnUpdate( ( Vector3 val )=>{
			gameObject.transform.position = val;
		});

		LeanTween.value( gameObject, Color.red, Color.green, 1.0f ).setOnUpdate( ( Color val )=>{
			// The Image is looked up again on every update step of the one-second fade.
			UnityEngine.UI.Image sprite = (UnityEngine.UI.Image)button.gameObject.GetComponent(typeof(UnityEngine.UI.Image));
			sprite.color = val;
		});
					
		// Move
		LeanTween.move( button, new Vector3(200, -100, 0), 1.0f).setDelay(1f);


		// Rotate
		LeanTween.rotateAround( button, Vector3.forward, 90, 1.0f).setDelay(2f);


		// Scale
		LeanTween.scale( button, button.transform.localScale*2, 1.0f).setDelay(3f);


		// Custom Ease equation
		LeanTween.rotateAround( button, Vector3.forward, -90, 1.0f).setDelay(4f).setEase( LeanTweenType.easeInOutElastic);
	}
}
