using UnityEngine;

public class CurrencyUpdater : MonoBehaviour {

    public bool isGem;
    public tk2dTextMesh currencyText;
   
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () { 

        // Rewritten every frame, so the text follows the amounts without any change event.
        if (isGem)
        {
            currencyText.text = LevelUpSystem.Instance().diamondsAmount.ToString();
        }
        else
        {
            currencyText.text = LevelUpSystem.Instance().coinsAmount.ToString();
        }
	}
}
