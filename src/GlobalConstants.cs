/*
 * Holds game-wide tuning values and lookup methods keyed by object type or by building name
 * string. Name lookups use exact, case-sensitive matches and fall back to size 0 or the Netural
 * type for unknown names. Type lookups fall back to scale 1 or tab 0. IsDecoration, CanOpenMenu
 * and tab 3 of GetTabIndex cover the same nine decoration types, so adding a decoration means
 * updating each of them.
 */
using UnityEngine;

public class GlobalConstants 
{
	/// <summary>
	/// These are static fields, not const, so they can be reassigned at runtime; the const values
	/// further down are fixed at compile time.
	/// </summary>
	public static int maxLevel = 50;
	public static int achivementMaxLevel = 3;
	
	/// <summary>
	/// Price step for extra build-queue slots. AddQueueButton charges (slots bought + 1) times
	/// this, giving 4, 8, 12 gems.
	/// </summary>
	public static int queueSlotLevelMultiplier = 4;
	public static int maxMissions = 4;
	/// <summary>
	/// Seconds a job stays in its waiting state. JobScrollUI compares it with the Time.time elapsed
	/// since the job's lastTime.
	/// </summary>
	public static double jobWaitTime = 900;
	public static float xpBoost = 2f;
	public static int amountBoost = 1;
	public static int orderAlertLevel = 4;
	public static int gemCostSlot = 50;
	public static int removeGemCost = 5;
	public static float planeTime = 15f;
	public static int buildButtonLevel = 2;
	public static int animalRiggedLevel = 1;
	public static int animalRiggedEatingTime = 3;
	public static int animalRiggedBrushTime = 10;
	public static int animalSpeedupRemoveLevel = 2;
	public static int animalSpecialItemChance = 25;
	public static int bugCapacityIncrease = 10;
	public static int maxBugs = 2;
	public static int butterflyDustChance = 10;
	public static int spiderWebChance = 10;
	public static int greenShellChance = 10;
	public static int ladybugSpotsChance = 10;
	public static double waitTime = 14400;
	public static float sweepDistance = 150f;
	public static int maxItemsPerGo = 3;
	public static Vector2 coinRandomMinMax = new Vector2(10,50);
	public static Vector2 gemRandomMinMax = new Vector2(1,2);
	public static int charactersAmount = 15;
	public static int maxWalletAmount = 20;
	public static int coinAmountForRating = 10000;
	public static int secondsPerPurchase = 60;
	public static int timeBetweenPurchases = 60;
	public static int buyInShopProbability = 0;
	
	public const float chanceCropBelowLevel4 = 100.5f;
	public const float chanceCropBelowLevel6 = 100.5f;
	public const float chanceCropHigherThanLevel6 = 100.2f;
	public const float chanceTreeBelowLevel4 = 100.5f;
	public const float chanceTreeBelowLevel6 = 100.5f;
	public const float chanceTreeHigherThanLevel6 = 100.2f;
	
	public const float loadingTime = 4f;
	
	/// <summary>
	/// Returns a per-type icon scale: animal houses share 0.247, flowers 0.75 and fruit trees 0.42.
	/// Unlisted types fall to the default of 1, including DogHouse, PotionShop, BugBuilding, the
	/// fences and walls, Bench and Haybail.
	/// </summary>
	public static float GetBuildingIconScale(MapController.ObjectTypes buildingType)
	{
		switch (buildingType)
		{
			case MapController.ObjectTypes.FeedBuilding:
			{
				return 0.34f;
			}
			case MapController.ObjectTypes.BakeryShop:
			{
				return 0.3f;
			}
			case MapController.ObjectTypes.CowHouse:
			case MapController.ObjectTypes.ChickenHouse:
			case MapController.ObjectTypes.PigHouse:
			{
				return 0.247f;
			}
			case MapController.ObjectTypes.SugarBuilding:
			{
				return 0.3f;
			}
			case MapController.ObjectTypes.Flower:
			case MapController.ObjectTypes.Flower2:
			case MapController.ObjectTypes.Flower3:
			case MapController.ObjectTypes.Flower4:
			case MapController.ObjectTypes.Flower5:
			{
				return 0.75f;
			}
			case MapController.ObjectTypes.CafeBuilding:
			{
				return 0.43f;
			}
			case MapController.ObjectTypes.CandyHut:
			{
				return 0.26f;
			}
			case MapController.ObjectTypes.BeeHive:
			{
				return 0.488f;
			}
			case MapController.ObjectTypes.CheeseryBuilding:
			{
				return 0.266f;
			}
			case MapController.ObjectTypes.Restraunt:
			{
				return 0.24f;
			}
			case MapController.ObjectTypes.Soil:
			{
				return 0.68f;
			}
			case MapController.ObjectTypes.BananaTree:
			case MapController.ObjectTypes.AppleTree:
			case MapController.ObjectTypes.BerryBush:
			{
				return 0.42f;
			}
			case MapController.ObjectTypes.Lamppost:
			{
				return 0.54f;
			}
			// Barn, Silo and JobsBoard have scales here even though GetTypeFromName never returns
			// those types.
			case MapController.ObjectTypes.Barn:
			{
				return 0.45f;
			}
			case MapController.ObjectTypes.Silo:
			{
				return 0.45f;
			}
			case MapController.ObjectTypes.JobsBoard:
			{
				return 0.45f;
			}
			case MapController.ObjectTypes.DyeBuilding:
			{
				return 0.33f;
			}
			case MapController.ObjectTypes.Statue:		
			{
				return 0.45f;
			}
			case MapController.ObjectTypes.Fountain:		
			{
				return 0.6f;
			}
			default:
			{
				return 1;
			}
		}
	}
	
	/// <summary>
	/// Returns a size value for a building name, checked in order with exact string equality:
	/// "SmallRock" gives 3 and "Soil" gives 1. Some names have a size but no type in
	/// GetTypeFromName: JobBuilding, SiloBuilding, BarnBuilding, ShopBuilding, and the tree and
	/// rock names. For those, GetTypeFromName returns Netural.
	/// </summary>
	public static int GetBuildingSize(string buildingNameNew)
	{
		if(buildingNameNew == "Soil")
		{
			return 1;	
		}
			
		if(buildingNameNew == "BakeryBuilding")
		{
			return 4;	
		}
		
		if(buildingNameNew == "CowBuilding")
		{
			return 3;	
		}
		
		if(buildingNameNew == "FeedingBuilding")
		{
			return 4;	
		}
		
		if(buildingNameNew == "DogBuilding")
		{
			return 4;	
		}
		
		if(buildingNameNew == "ChickenBuilding")
		{
			return 3;	
		}
		
		if(buildingNameNew == "FlowerButterfly")
		{
			return 1;	
		}
		
		if(buildingNameNew == "FlowerBee")
		{
			return 1;	
		}
		
		if(buildingNameNew == "FlowerCricket")
		{
			return 1;	
		}
		
		if(buildingNameNew == "FlowerLadyBug")
		{
			return 1;	
		}
		
		if(buildingNameNew == "FlowerSpider")
		{
			return 1;	
		}
		
		if(buildingNameNew == "CafeBuilding")
		{
			return 4;	
		}
		
		if(buildingNameNew == "PigBuilding")
		{
			return 3;	
		}
		
		if(buildingNameNew == "CheeseryBuilding")
		{
			return 4;	
		}
		
		if(buildingNameNew == "BeehiveBuilding")
		{
			return 3;	
		}
		
		if(buildingNameNew == "RestrauntBuilding")
		{
			return 4;	
		}
		
		if(buildingNameNew == "PotionBuilding")
		{
			return 4;	
		}
		
		if(buildingNameNew == "CandyHutBuilding")
		{
			return 3;	
		}
		
		if(buildingNameNew == "SugarBuilding")
		{
			return 4;	
		}
		
		if(buildingNameNew == "DyeBuilding")
		{
			return 4;	
		}
		
		if(buildingNameNew == "BugBuilding")
		{
			return 2;	
		}
		
		if(buildingNameNew == "JobBuilding")
		{
			return 3;	
		}
		
		if(buildingNameNew == "SiloBuilding")
		{
			return 3;	
		}
		
		if(buildingNameNew == "BarnBuilding")
		{
			return 3;	
		}
		
		if(buildingNameNew == "ShopBuilding")
		{
			return 2;	
		}
		
		if(buildingNameNew == "WoodFence")
		{
			return 1;	
		}
		
		if(buildingNameNew == "HedgeFence")
		{
			return 1;	
		}
		
		if(buildingNameNew == "BrickWall")
		{
			return 1;	
		}
		
		if(buildingNameNew == "GoldWall")
		{
			return 1;	
		}
		
		if(buildingNameNew == "Bench")
		{
			return 1;	
		}
		
		if(buildingNameNew == "Lamppost")
		{
			return 1;	
		}
		
		if(buildingNameNew == "Haybail")
		{
			return 1;	
		}
		
		if(buildingNameNew == "Fountain")
		{
			return 2;	
		}
		
		if(buildingNameNew == "Statue")
		{
			return 1;	
		}
		
		if(buildingNameNew == "BananaTree")
		{
			return 1;	
		}

		if(buildingNameNew == "AppleTree")
		{
			return 1;	
		}
		
		if(buildingNameNew == "BerryBushTree")
		{
			return 1;	
		}
		
		if(buildingNameNew == "SmallTree")
		{
			return 2;	
		}
		if(buildingNameNew == "BigTree")
		{
			return 3;	
		}
		if(buildingNameNew == "SmallRock")
		{
			return 3;	
		}
		if(buildingNameNew == "BigRock")
		{
			return 3;	
		}
		
		// Reached only when no name matched, including a name differing only in letter case. The
		// log names the string, and the caller receives 0 rather than an error.
		Debug.Log("Building Not Found: " + buildingNameNew);
		return 0;
	}
	
	/// <summary>
	/// Maps a building name to its object type, starting from Netural, which stays the result for
	/// any unmatched name. Flower names do not follow the numbering: FlowerBee is Flower,
	/// FlowerButterfly is Flower2, FlowerCricket is Flower3, FlowerLadyBug is Flower4 and
	/// FlowerSpider is Flower5. The name BerryBushTree maps to the type BerryBush.
	/// </summary>
	public static MapController.ObjectTypes GetTypeFromName(string buildingNameNew)
	{
		MapController.ObjectTypes type = MapController.ObjectTypes.Netural;
				
		if(buildingNameNew == "Soil")
		{
			type = MapController.ObjectTypes.Soil;	
		}else		
		if(buildingNameNew == "BakeryBuilding")
		{
			type = MapController.ObjectTypes.BakeryShop;	
		}else		
		if(buildingNameNew == "CowBuilding")
		{
			type = MapController.ObjectTypes.CowHouse;	
		}else		
		if(buildingNameNew == "FeedingBuilding")
		{
			type = MapController.ObjectTypes.FeedBuilding;	
		}else		
		if(buildingNameNew == "DogBuilding")
		{
			type = MapController.ObjectTypes.DogHouse;	
		}else		
		if(buildingNameNew == "ChickenBuilding")
		{
			type = MapController.ObjectTypes.ChickenHouse;	
		}else		
		if(buildingNameNew == "FlowerButterfly")
		{
			type = MapController.ObjectTypes.Flower2;	
		}else		
		if(buildingNameNew == "FlowerBee")
		{
			type = MapController.ObjectTypes.Flower;	
		}else		
		if(buildingNameNew == "FlowerCricket")
		{
			type = MapController.ObjectTypes.Flower3;	
		}else		
		if(buildingNameNew == "FlowerLadyBug")
		{
			type = MapController.ObjectTypes.Flower4;	
		}else		
		if(buildingNameNew == "FlowerSpider")
		{
			type = MapController.ObjectTypes.Flower5;	
		}else		
		if(buildingNameNew == "CafeBuilding")
		{
			type = MapController.ObjectTypes.CafeBuilding;	
		}else		
		if(buildingNameNew == "PigBuilding")
		{
			type = MapController.ObjectTypes.PigHouse;	
		}else		
		if(buildingNameNew == "CheeseryBuilding")
		{
			type = MapController.ObjectTypes.CheeseryBuilding;	
		}else		
		if(buildingNameNew == "BeehiveBuilding")
		{	
			type = MapController.ObjectTypes.BeeHive;
		}else
		if(buildingNameNew == "RestrauntBuilding")
		{
			type = MapController.ObjectTypes.Restraunt;	
		}else		
		if(buildingNameNew == "PotionBuilding")
		{
			type = MapController.ObjectTypes.PotionShop;	
		}else		
		if(buildingNameNew == "CandyHutBuilding")
		{
			type = MapController.ObjectTypes.CandyHut;	
		}else		
		if(buildingNameNew == "SugarBuilding")
		{
			type = MapController.ObjectTypes.SugarBuilding;	
		}else		
		if(buildingNameNew == "DyeBuilding")
		{
			type = MapController.ObjectTypes.DyeBuilding;	
		}else		
		if(buildingNameNew == "BugBuilding")
		{
			type = MapController.ObjectTypes.BugBuilding;	
		}else		
		if(buildingNameNew == "WoodFence")
		{
			type = MapController.ObjectTypes.WoodFence;	
		}else		
		if(buildingNameNew == "HedgeFence")
		{
			type = MapController.ObjectTypes.HedgeFence;	
		}else		
		if(buildingNameNew == "BrickWall")
		{
			type = MapController.ObjectTypes.BrickWall;	
		}else		
		if(buildingNameNew == "GoldWall")
		{
			type = MapController.ObjectTypes.GoldWall;	
		}else		
		if(buildingNameNew == "Bench")
		{
			type = MapController.ObjectTypes.Bench;	
		}else		
		if(buildingNameNew == "Lamppost")
		{
			type = MapController.ObjectTypes.Lamppost;	
		}else		
		if(buildingNameNew == "Haybail")
		{
			type = MapController.ObjectTypes.Haybail;	
		}else		
		if(buildingNameNew == "Fountain")
		{
			type = MapController.ObjectTypes.Fountain;	
		}else		
		if(buildingNameNew == "Statue")
		{
			type = MapController.ObjectTypes.Statue;	
		}else		
		if(buildingNameNew == "BananaTree")
		{
			type = MapController.ObjectTypes.BananaTree;	
		}else		
		if(buildingNameNew == "AppleTree")
		{
			type = MapController.ObjectTypes.AppleTree;	
		}else		
		if(buildingNameNew == "BerryBushTree")
		{
			type = MapController.ObjectTypes.BerryBush;	
		}
		
		return type;
	}
	
	/// <summary>
	/// Groups types into tab indexes: 0 for production buildings and Soil, 1 for animal houses and
	/// BeeHive, 2 for fruit trees, 3 for decorations and 4 for flowers. Any other type, such as
	/// DogHouse or BugBuilding, is logged and placed in tab 0 instead of failing.
	/// </summary>
	public static int GetTabIndex(MapController.ObjectTypes buildType)
	{
		switch (buildType) {
            case MapController.ObjectTypes.CowHouse:
            case MapController.ObjectTypes.ChickenHouse:
            case MapController.ObjectTypes.PigHouse:
            case MapController.ObjectTypes.BeeHive:
                {
                    return 1;
                }
            case MapController.ObjectTypes.DyeBuilding:
            case MapController.ObjectTypes.FeedBuilding:
            case MapController.ObjectTypes.BakeryShop:
            case MapController.ObjectTypes.Soil:
            case MapController.ObjectTypes.SugarBuilding:
            case MapController.ObjectTypes.CafeBuilding:
            case MapController.ObjectTypes.CandyHut:
            case MapController.ObjectTypes.CheeseryBuilding:
            case MapController.ObjectTypes.Restraunt:
            case MapController.ObjectTypes.PotionShop:
                {
                    return 0;
                }
            case MapController.ObjectTypes.WoodFence:
            case MapController.ObjectTypes.HedgeFence:
            case MapController.ObjectTypes.BrickWall:
            case MapController.ObjectTypes.GoldWall:
            case MapController.ObjectTypes.Bench:
            case MapController.ObjectTypes.Lamppost:
            case MapController.ObjectTypes.Haybail:
            case MapController.ObjectTypes.Fountain:
            case MapController.ObjectTypes.Statue:
                {
                    return 3;
                }
            case MapController.ObjectTypes.BananaTree:
            case MapController.ObjectTypes.AppleTree:
            case MapController.ObjectTypes.BerryBush:
                {
                    return 2;
                }
            case MapController.ObjectTypes.Flower3:
            case MapController.ObjectTypes.Flower4:
            case MapController.ObjectTypes.Flower5:
            case MapController.ObjectTypes.Flower:
            case MapController.ObjectTypes.Flower2:
                {
                    return 4;
                }
            default:
                {
                    Debug.Log("Can't Find Tab ID: " + buildType);
                    return 0;
                }
        }
	}
	
	/// <summary>
	/// True for exactly the nine fence, wall, bench, lamppost, haybail, fountain and statue types
	/// that GetTabIndex puts in tab 3.
	/// </summary>
	public static bool IsDecoration(MapController.ObjectTypes buildingType)
	{
		if(
		   buildingType == MapController.ObjectTypes.WoodFence
		|| buildingType == MapController.ObjectTypes.HedgeFence
		|| buildingType == MapController.ObjectTypes.BrickWall
		|| buildingType == MapController.ObjectTypes.GoldWall
		|| buildingType == MapController.ObjectTypes.Bench
		|| buildingType == MapController.ObjectTypes.Lamppost
		|| buildingType == MapController.ObjectTypes.Haybail
		|| buildingType == MapController.ObjectTypes.Fountain
		|| buildingType == MapController.ObjectTypes.Statue)
		   return true;
		
		return false;
	}
	
	/// <summary>
	/// Only Statue and Fountain give true; every other type, the other decorations included, gives
	/// false.
	/// </summary>
	public static bool IsGemCost(MapController.ObjectTypes objectType)
	{
		switch(objectType)
		{
			case MapController.ObjectTypes.Statue:
			case MapController.ObjectTypes.Fountain:
				return true;
			default:
				break;
		}
		
		return false;
	}
	
	// Cant Open Menu if is Decoration
	public static bool CanOpenMenu(MapController.ObjectTypes buildingType)
	{
		// A plain negation of IsDecoration, so editing that list also changes which types can open
		// a menu.
		if(IsDecoration(buildingType))
			return false;
		
		return true;
	}
	/// <summary>
	/// Returns false only for Soil and the four fence and wall types, and true for every other
	/// type, including the remaining decorations.
	/// </summary>
	public static bool ShouldCloseBuy(MapController.ObjectTypes buyBuildingTypeIn)
    {
        if (buyBuildingTypeIn == MapController.ObjectTypes.Soil
        || buyBuildingTypeIn == MapController.ObjectTypes.GoldWall
        || buyBuildingTypeIn == MapController.ObjectTypes.HedgeFence
        || buyBuildingTypeIn == MapController.ObjectTypes.BrickWall
        || buyBuildingTypeIn == MapController.ObjectTypes.WoodFence)
        {
            return false;
        }
        return true;
    }
}
