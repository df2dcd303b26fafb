/*
 * Shows either the barn's produce or the silo's crops against its limit as "current / limit",
 * rebuilt every frame. isBarn picks which building is read, so only that one needs assigning.
 */
using UnityEngine;
using System.Text;

public class ShopBuildingLimitsUI : MonoBehaviour 
{
	public BarnBuilding barnBuilding;
	public SiloBuilding siloBuilding;
	public bool isBarn;
	public tk2dTextMesh limitsText;

	void Start () {

	}
	
	// Update is called once per frame
	void Update () 
	{

		if(isBarn)
		{
			StringBuilder sBuilder = new StringBuilder(barnBuilding.totalProduce.ToString());
			sBuilder.Append(" / ");
			sBuilder.Append(barnBuilding.totalLimit.ToString());
			limitsText.text =  sBuilder.ToString();


		}
		else
		{
			StringBuilder sBuilder = new StringBuilder(siloBuilding.totalCrops.ToString());
			sBuilder.Append(" / ");
			sBuilder.Append(siloBuilding.totalLimit.ToString());
			limitsText.text =  sBuilder.ToString();
		}


	}
}
