/*
 * Finishes a building under construction early when its speedup button is clicked and
 * LevelUpSystem's diamond box, shown with the construction's current diamondCost, returns true.
 */
using UnityEngine;
using System;

public class BuildConstructionSpeedup : MonoBehaviour
{
    public ButtonHandler constructSpeedup;

    void Start()
    {
        constructSpeedup.buttonClickEvent += SpeedupButton;
    }
	
	void SpeedupButton(object sender, EventArgs e)
    {
		if( TileMenus.Instance().isInMenu == false  && MoveController.isBuildMenuOpen == false)
		{
			BuildingConstruction buildingConstruction = constructSpeedup.transform.parent.GetComponent<BuildingConstruction>();

			bool buildSpeedup = LevelUpSystem.Instance().ShowDiamondsBox(buildingConstruction.diamondCost);
			
			if(buildSpeedup == true)
			{
				// Marked as loaded before finishing; FinishConstruction passes this flag on to
				// PlaceBuilding.
				buildingConstruction.wasLoadedFromFile = true;
				buildingConstruction.FinishConstruction();
			}
		}
    }
}
