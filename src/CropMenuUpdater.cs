/*
 * Fills each label with the stored amount of the crop type at the same index, and refreshes on
 * every enable. cropLabelTypes must be at least as long as cropLabels.
 */
using UnityEngine;

public class CropMenuUpdater : MonoBehaviour 
{

    public MapController.ObjectTypes[] cropLabelTypes;
    public tk2dTextMesh[] cropLabels;
	
    void OnEnable()
    {
        UpdateCrops();

    }

	public void UpdateCrops()
    {
        for (int x = 0; x < cropLabels.Length; x++)
        {
            cropLabels[x].text = ObjectAmounts.Instance().GetObject(cropLabelTypes[x]).ToString();
        }
    }
	// Update is called once per frame
	void Update () 
    {
	    
	}
}
