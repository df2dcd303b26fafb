/*
 * Grows one planted crop through numbered sprite stages and marks its map cell complete when its
 * timer runs out. OnLoad prepares the timer, the first sprite and a collect notification. Update
 * then ticks the timer while the crop is planted and unfinished, advances the stage sprite, and
 * calls Finish at the end. ChangeTime applies a jump in elapsed time. Sprite names are the crop
 * name, lowercased with spaces removed, followed by a stage number.
 */
using UnityEngine;
using System.Text;

public class Crop : MonoBehaviour
{

    public Timer timer;
	
    public tk2dSprite tileSprite;

    public int tileOffset;

    public bool hasBeenPlanted = false;

    public string cropName;

    public int animationLevels;

    public double cropDuration;

    public bool isFinished;

    public MapController.ObjectTypes originalType;

    //Serialized

    public int currentAnimationLevel;

    // Use this for initialization
    void Start()
    {
       
    }

    /// <summary>
    /// Scans every Crop in the scene and returns true at the first one whose originalType matches.
    /// A scene with no crops returns false.
    /// </summary>
    public static bool CheckIfCropsPlanted(MapController.ObjectTypes objectToCheck)
    {
        Crop[] crops = FindObjectsOfType<Crop>();

        #region Check if no crops are plated of that type
        // Check if no crops are plated of that type
        if (crops.Length > 0)
        {
            for (int x = 0; x < crops.Length; x++)
            {
                if (crops[x].originalType == objectToCheck)
                {
                    return true;
                }
            }
        }
        #endregion
        return false;
    }


    public void OnLoad()
    {
        MapController mapController = MapController.Instance();

        timer.maxTime = cropDuration;
        
        currentAnimationLevel = 0;

        // For example, cropName "Red Beans" at stage 0 gives "redbeans0".
        string spriteName = cropName.ToLower() + currentAnimationLevel.ToString();

        spriteName = spriteName.Replace(" ", string.Empty);

        tileSprite.GetComponent<tk2dSprite>().SetSprite(spriteName);

        // tileOffset must already hold this crop's cell, because that cell's current type is
        // recorded as originalType.
        originalType = mapController.mapGrid[tileOffset];
        // The notification is added only for a crop that is still growing; isFinished is cleared
        // in both cases.
        if(isFinished != true)
        {
            NotificationManager.Instance().AddNotification(NotificationManager.TimeNotificationTypes.CropCollect, cropDuration, cropName,string.Empty);
        }
        isFinished = false;

    }

    public void Finish()
    {
        MapController mapController = MapController.Instance();
        isFinished = true;
        // The tile is recomputed from the world position scaled by scaleValue, not taken from the
        // stored tileOffset.
        tileOffset = mapController.GetWorldToTileOffset(transform.position * mapController.scaleValue);
        mapController.SetMapCell(tileOffset, MapController.ObjectTypes.CropComplete);
        //Sprite Changes with the tile
        StringBuilder spriteName = new StringBuilder(cropName.ToLower());
        spriteName = spriteName.Replace(" ", string.Empty);
        // The final sprite uses animationLevels as its number, for example "redbeans3" for a
        // three-stage crop.
        spriteName.Append(animationLevels.ToString());

        tileSprite.GetComponent<tk2dSprite>().SetSprite(spriteName.ToString());

        // Clearing hasBeenPlanted stops Update from ticking this crop.
        hasBeenPlanted = false;
    }

    public void ChangeTime(double secondDifference)
    {
        if (isFinished == false)
        {
            double tempDiff = secondDifference;

            // A jump that reaches maxTime finishes the crop at once. A smaller positive jump moves
            // timer.lastTime earlier by that amount and redraws the current stage sprite. Zero or
            // negative jumps change nothing.
            if (timer.timePassed + tempDiff >= timer.maxTime)
            {
                Finish();
            }
            else
            {
                if (tempDiff > 0)
                {
                    StringBuilder spriteName = new StringBuilder(cropName.ToLower());

                    // Make sure there is no spaces for the pea in "Peas"
                    spriteName = spriteName.Replace(" ", string.Empty);

                    spriteName.Append(currentAnimationLevel.ToString());

                    tileSprite.GetComponent<tk2dSprite>().SetSprite(spriteName.ToString());

                    timer.lastTime -= tempDiff;
                    tempDiff = 0;
                }
            }
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        if (hasBeenPlanted == true && isFinished == false)
        {
            timer.Update();

            #region Crop Finished
            // If Finished then ends the crop
            if (timer.isFinished == true)
            {
                Finish();

                // After Finish, the stage counter returns to 0 for the next planting.
                currentAnimationLevel = 0;

            }
                #endregion
            else
            {
                // If the duration of the crop catches the animation time
                if (timer.GetTimePassed() > cropDuration / animationLevels * (currentAnimationLevel + 1) && currentAnimationLevel <= animationLevels)
                {
                    // Stage n+1 begins once the time passed exceeds cropDuration / animationLevels
                    // × (n+1). With 60 seconds and 3 stages, stage 1 starts after 20 seconds and
                    // stage 2 after 40. At most one stage advances per frame.
                    currentAnimationLevel++;

                    StringBuilder spriteName = new StringBuilder(cropName.ToLower());

					spriteName = spriteName.Replace(" ", string.Empty);

                    spriteName.Append(currentAnimationLevel.ToString());

                    tileSprite.GetComponent<tk2dSprite>().SetSprite(spriteName.ToString());

                }

            }
        }
    }
}
