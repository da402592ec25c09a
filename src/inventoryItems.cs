/*
 * Button that, when clicked, sends its id to the "clickItem" method of the object named
 * "inventory". Each call to initialize adds one more listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class inventoryItems : MonoBehaviour {
	
	public int myid;

	// Use this for initialization
	public void initialize (int id) {
		myid = id;


		Button btn = gameObject.GetComponent<Button>();
		btn.onClick.AddListener(() =>
        {
			clickSelect();
        });
	}

	public void clickSelect(){
		GameObject.Find ("inventory").SendMessage ("clickItem",myid);
	}

}
