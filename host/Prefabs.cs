// What the game's prefabs hold, which the engine loads with them and the source does not have: the
// script from src/ that receives what the code sends to the object, the tag the code compares or
// clears floors by, the children it finds, and the colliders that the contacts need, in cells of
// GM.datasizei. A numbered family (event/fallFloor1, event/fallFloor2, ...) holds the same. In the
// sample world mapchips/m2 is the wall block; the other chips are floors.
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs {
	/// <summary>Fills the blank prefab loaded from path.</summary>
	public static void Fill(string path, GameObject prefab) {
		string folder = path.Substring(0, path.IndexOf('/'));
		string name = path.Substring(path.IndexOf('/') + 1);
		string family = name.TrimEnd("0123456789".ToCharArray());
		switch (folder) {
		case "mapchips":
			prefab.tag = "mapchips";
			if (name == "m2") Box(prefab, 1f);
			break;
		case "monsters":
			prefab.tag = "monster";
			prefab.AddComponent<monsterController>();
			Box(prefab, 1f);
			break;
		case "UIparts":
			if (family == "dungeonListButton") Script<dungeonListButton>(prefab).AddComponent<Button>();
			if (family == "goods") Script<shopItem>(prefab).AddComponent<Button>();
			if (family == "itembox") Script<inventoryItems>(prefab).AddComponent<Button>();
			if (family == "purchaseButton") Script<purchaseButton>(prefab).AddComponent<Button>();
			if (family == "levelUp") prefab.AddComponent<levelUP>();
			if (family == "itemGetText") prefab.AddComponent<UIitemGet>();
			if (family == "buyGolds") prefab.AddComponent<buyGolds>();
			if (family == "baloon" || family == "exclamation") prefab.AddComponent<worldspaceUI>();
			break;
		case "effects":
			prefab.tag = family == "bomball" ? "bomb" : "effects";
			if (family == "arrow") Unit(Script<itemArrow>(prefab));
			if (family == "bomball") prefab.AddComponent<itemBomball>();
			if (family == "bom") Unit(Script<itemBom>(prefab).transform.FindChild("bom_fbx").gameObject);
			if (family == "shell") Unit(Script<shell>(prefab));
			if (family == "smokeEffect") Box(Script<smokeAttack>(prefab), 1f);
			if (family == "ripple") Unit(Script<ripple>(prefab));
			break;
		case "event":
			prefab.tag = "event";
			if (family == "needletrap") {
				GameObject needle = prefab.transform.FindChild("needle").gameObject;
				needle.AddComponent<needletrap>();
				needle.AddComponent<Animator>();
				Box(needle, 0.5f);
			}
			if (family == "fallFloor") {
				prefab.tag = "floor";
				prefab.AddComponent<fallFloor>();
			}
			if (family == "shooter") prefab.AddComponent<shooter>();
			if (family == "ball") {
				Box(Script<ball>(prefab), 1f);
				prefab.transform.FindChild("ballobj").gameObject.AddComponent<Animator>();
			}
			if (family == "brokenwall") {
				prefab.tag = "brokable";
				Box(Script<brokable>(prefab), 1f);
			}
			if (family == "raft") {
				prefab.tag = "raft";
				BoxCollider deck = Script<raft>(prefab).AddComponent<BoxCollider>();
				deck.size = new Vector3(GM.datasizei, 0.4f, GM.datasizei) * 0.95f;
			}
			if (family == "lever") {
				prefab.tag = "switch";
				Box(Script<arrowTarget>(prefab), 1f);
			}
			if (family == "box") {
				prefab.AddComponent<box>();
				if (name == "box1") {
					prefab.tag = "icebox";
					Box(prefab, 1f);
				}
			}
			if (family == "bloodRemover") prefab.AddComponent<bloodRemover>();
			if (family == "meteo") prefab.AddComponent<meteo>();
			if (family == "meteoPoint") prefab.AddComponent<meteoPoint>();
			break;
		}
	}

	static GameObject Script<T>(GameObject prefab) where T : Component {
		prefab.AddComponent<T>();
		return prefab;
	}

	/// <summary>A box just under a cell wide (neighbouring cells never touch) and height cells high, standing on the floor.</summary>
	public static void Box(GameObject g, float height) {
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = new Vector3(1f, height, 1f) * GM.datasizei * 0.95f;
		b.center = new Vector3(0, b.size.y / 2f, 0);
	}

	static void Unit(GameObject g) { g.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1); }
}
