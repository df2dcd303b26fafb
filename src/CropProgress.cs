/*
 * Shows the time left, the progress and the speed-up cost for the crop under the current grid
 * position. OnEnable finds the crop through a soil tile named after the rounded grid coordinates.
 * Update redraws the panel every frame and hides it once the crop finishes. The speed-up button
 * spends diamonds to finish the crop at once.
 */
using UnityEngine;

public class CropProgress : MonoBehaviour 
{
    public ButtonHandler speedupButton;

    public tk2dTextMesh speedupLabel;

    public tk2dTextMesh timeLeftLabel;

    public tk2dUIProgressBar progressBar;

    int diamondSpeedupCost;

    Crop cropComponent;

    MapController mapController;
	// Use this for initialization
	void Start () 
    {
        speedupButton.buttonClickEvent += SpeedupButton;
	}

    void SpeedupButton(object sender, System.EventArgs e)
    {
        // If ShowDiamondsBox returns false, the crop keeps growing and the analytics location
        // records which crop type asked for gems.
        if (cropComponent.isFinished == false)
        {
            if (LevelUpSystem.Instance().ShowDiamondsBox(diamondSpeedupCost))
            {
                cropComponent.Finish();
            }
            else
            {
                AnalayticManager.lastTransactionLocationGems = cropComponent.originalType.ToString() + "CropSpeedup";
            }
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        // With no crop found on enable the panel has nothing to show, so it hides.
        if (cropComponent == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // For example, maxTime 60 and timePassed 15 give 45 seconds left and a progress of 0.25.
        float remainingTime = Mathf.Round((float)cropComponent.timer.maxTime - (float)cropComponent.timer.timePassed);

        timeLeftLabel.text = TimeCalculator.GetDayHourSecTime(remainingTime);
        
        float progress = (float)cropComponent.timer.timePassed / (float)cropComponent.timer.maxTime;

        progressBar.Value = progress;

        // The cost is recomputed every frame, so a click charges the amount from the latest frame.
        diamondSpeedupCost = ObjectValues.Instance().GetDiamondSpeedUpCost(remainingTime); 

        speedupLabel.text = diamondSpeedupCost.ToString();

        if (cropComponent.isFinished == true)
        {
            gameObject.SetActive(false);
        }
	}

    void OnEnable()
    {
        mapController = MapController.Instance();
        // isInGrid is called before roundedX and roundedY are read to build the soil object's
        // name, for example "Soil4_7".
        mapController.isInGrid();
        GameObject soilTile = GameObject.Find("Soil" + mapController.roundedX.ToString() + "_" + mapController.roundedY.ToString());
        GameObject cropTile = soilTile != null ? soilTile.transform.FindChild("SoilBuilding").gameObject : null;
        
        
        // Displays some details if not found

         if (soilTile == null && cropTile == null)
         {
            Debug.Log("Not Found CropTime: " + mapController.mapOffset);
        }

        cropComponent = cropTile != null ? cropTile.GetComponent<Crop>() : null;

    }
}
