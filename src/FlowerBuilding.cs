/*
 * Grows bugs on a flower: each time bugTime passes since lastTime, a bug prefab is spawned onto
 * the map sprite, up to GlobalConstants.maxBugs. Below the cap it offers a gem speedup and shows a
 * countdown. ChangeTime spends time that passed elsewhere on as many spawns as it covers.
 */
using System.Text;
using UnityEngine;

public class FlowerBuilding : MonoBehaviour {

	public ButtonHandler speedupButton;
	public string insectPrefabName;
	public Transform bugPoint;
	[HideInInspector]
	public int bugCount = 0;
	[HideInInspector]
	public double lastTime = 0;
	[HideInInspector]
	public double bugTime = 1000;
	public MapController.ObjectTypes insectType;
	public GameObject flowerProgress;
	public GameObject mapObject;
	public tk2dTextMesh bugTimer;
	public tk2dTextMesh gemLabel;

	public NetButton netButton;

	void Awake () {
		// Replaces the 1000 default with the configured build time, before a load spends the time
		// away (ChangeTime) ahead of Start.
		bugTime = ObjectValues.Instance ().GetBuildTime (insectType);
	}

	// Use this for initialization
	void Start () {
		speedupButton.buttonClickEvent += SpeedupButton;
	}

	private void SpeedupButton(object sender, System.EventArgs e){
		int gemCost = ObjectValues.Instance ().GetDiamondSpeedUpCost ((float)bugTime - ((float)(Time.time - lastTime)));
		if (LevelUpSystem.Instance ().ShowDiamondsBox (gemCost)) {
			SpawnBug (true);
		}
	}

	/// <summary>
	/// Spawns only below the cap. The prefab is loaded from Resources, parented under MapSprite,
	/// scaled by zoom over map scale, placed at bugPoint with z -0.03 and registered with the net
	/// button. resetTime restarts the interval; reaching the cap hides the progress display.
	/// </summary>
	public void SpawnBug(bool resetTime){
		if (bugCount < GlobalConstants.maxBugs) {
			float scale = MapController.Instance().scaleValue;	
			GameObject insectPrefab = (GameObject)GameObject.Instantiate (Resources.Load ("Animal/" + insectPrefabName));
			insectPrefab.transform.parent = mapObject.transform.FindChild("MapSprite").transform;
			insectPrefab.transform.localScale = insectPrefab.transform.localScale / scale * MapController.GetScaleZoomRaw();
			insectPrefab.transform.localPosition = new Vector3(bugPoint.localPosition.x,bugPoint.localPosition.y,-0.03f);
			if(insectPrefab.GetComponent<InsectFly>() != null){
				insectPrefab.GetComponent<InsectFly>().initalPosition = bugPoint;
			}
			netButton.insects.Add (insectPrefab.GetComponent<tk2dSprite> ());
			if (resetTime) {
				lastTime = Time.time;
			}

			bugCount++;
			if (bugCount >= GlobalConstants.maxBugs) {
				flowerProgress.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Spends the given seconds one interval at a time: with bugTime 100, 40 elapsed and 150 given,
	/// one spawn uses 60, and the 90 left count toward the next bug. At most maxBugs passes run.
	/// </summary>
	public void ChangeTime(double secondDifference){
		double secondDif = secondDifference;
		for(int i = 0; i < GlobalConstants.maxBugs;i++){
			if(Time.time - lastTime + secondDif >= bugTime){
				secondDif -= bugTime - (Time.time - lastTime);
				SpawnBug(true);
			}else{
				if(secondDif > 0){
					lastTime -= secondDif;
					secondDif = 0;
					break;
				}
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (bugCount < GlobalConstants.maxBugs) {
			if (Time.time - lastTime > bugTime) {
				SpawnBug (true);
			} else {
				// The rounded seconds left set both the gem cost and the countdown text.
				float timeLeft = Mathf.Round ((float)bugTime - ((float)(Time.time - lastTime)));
				int gemCost = ObjectValues.Instance().GetDiamondSpeedUpCost(timeLeft);
				gemLabel.text = gemCost.ToString();
				StringBuilder resourceLabel = new StringBuilder ("New Bug In ");
				resourceLabel.Append (TimeCalculator.GetDayHourSecTime (timeLeft));
				bugTimer.text = resourceLabel.ToString ();
			}
		}
	}
}
