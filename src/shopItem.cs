/*
 * Button that, when clicked, sends its id to the "clickBuy" method of the object named "itemShop".
 * Each call to initialize adds one more listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class shopItem : MonoBehaviour {
	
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
		GameObject.Find ("itemShop").SendMessage ("clickBuy",myid);
	}
	
}
