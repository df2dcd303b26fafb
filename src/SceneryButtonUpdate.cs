using UnityEngine;

/// <summary>
/// Shows the held amount of one scenery object on its button.
/// </summary>
public class SceneryButtonUpdate : MonoBehaviour {

	public MapController.ObjectTypes sceneryCutObject;
	public tk2dTextMesh buttonAmountLabel;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Refreshed only on enable, not while the button stays shown.
	/// </summary>
	void OnEnable () {
		buttonAmountLabel.text = ObjectAmounts.Instance ().GetObject (sceneryCutObject).ToString ();
	}
	
	// Update is called once per frame
	void Update () {

	}
}
