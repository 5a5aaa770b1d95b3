/*
 * Keeps game-wide progress in static state: a list of car upgrade records with a selected index,
 * and per-level star and played counts loaded from PlayerPrefs. init fills both once, and
 * currentCar calls it on first use, so car lookups work without explicit setup. A purchase checks
 * one of the current car's four upgrade counts against max_tier, prices the next tier as a base
 * cost times the car's priceMultiplier, and deducts it from ScoreHandler.totalCash. Level
 * unlocking compares the cached star total with fixed per-level thresholds.
 */
using UnityEngine;
using System.Collections.Generic;


public class UpgradeManager : MonoBehaviour
{
	
	/// <summary>
	/// Length of starList and levelsPlayedList, and the bound of every per-level loop.
	/// </summary>
	public const int max_levels = 6;
	/// <summary>
	/// Highest purchasable tier; an upgrade count of this value or more counts as maxed.
	/// </summary>
	public const int max_tier = 9;
	public const int max_cars = 2;

    public static bool bought_one_thing = false;
    public static bool bought_everything = false;

    public static List<CarUpgrade> carList = new List<CarUpgrade>();
    public static int currentCarID = 0;
    /// <summary>
    /// Set before registration runs, so a second init call does nothing and the PlayerPrefs values
    /// are not appended twice.
    /// </summary>
    private static bool initialised = false;
	
	
	public static List<int> starList = new List<int>();
	
	public static List<int> levelsPlayedList = new List<int>();
		
	
	public static CarUpgrade currentCar
	{
		get{
			if(!initialised){
				init ();	
			}
			// Indexes the list directly, so currentCarID must be a valid index into carList.
			return carList[currentCarID];
		}
	}
	
	public static void init(){
		if(!initialised){
			initialised = true;
	        registerCars();
			registerStars();
	}
	}

    #region cars

    private static void registerCars()
    {
		new CarUpgrade(0, "car 1", 0, 1.0f);
        new CarUpgrade(0, "car 2", 1, 1.2f);

	}

    public static void registerCar(CarUpgrade inCar)
    {
        carList.Add(inCar);
    }

    public static int highestUnlockedCarID
    {
        get
        {
            int result = 0;

            // Walks the list in order and keeps the ID of the last unlocked car, not the largest
            // ID; with no unlocked cars the result is 0.
            foreach (CarUpgrade c in carList)
            {
                if (c != null)
                {
                    if (c.unlocked)
                    {
                        result = c.ID;
                    }
                }
            }
            return result;
        }
    }

    public static bool isCarUnlocked(int inID)
    {
        return carList[inID].unlocked;
    }

    public static void unlockCar(int inID)
    {
        carList[inID].unlocked = true;
    }

    #endregion

	/// <summary>
	/// Type codes are 0 speed, 1 torque, 2 suspension and 3 tilt; any other value does nothing.
	/// </summary>
	public static void buyNextUpgrade(int inType, bool force = false){
		if(inType == 0){
			buyNextSpeed(force);
		}
		
		if(inType == 1){
			buyNextTorque(force);
		}

		if(inType == 2){
			buyNextSuspension(force);
		}
		
		if(inType == 3){
			buyNextTilt(force);
		}
	}
	
	public static void buyNextSpeed(bool force = false){
		if(!isSpeedMaxed){
			if(isNextSpeedAffordable || force){
				// The next tier is the current count plus one, so a count of 2 pays for tier 3.
				// With force set, the count still rises but no cash is taken.
				if(!force) ScoreHandler.totalCash -= upgradeCostForCar(currentCar, currentCar.speedUps+1);
				currentCar.speedUps++;
			}
		}
	}

	public static void buyNextTorque(bool force = false){
		if(!isTorqueMaxed){
			if(isNextTorqueAffordable || force){
				if(!force) ScoreHandler.totalCash -= upgradeCostForCar(currentCar, currentCar.torqueUps+1);
				currentCar.torqueUps++;
			}
		}
	}
	
	public static void buyNextSuspension(bool force = false){
		if(!isSuspensionMaxed){
			if(isNextSuspensionAffordable || force){
				if(!force) ScoreHandler.totalCash -= upgradeCostForCar(currentCar, currentCar.suspensionUps+1);
				currentCar.suspensionUps++;
			}
		}
	}
	
	public static void buyNextTilt(bool force = false){
		if(!isTiltMaxed){
			if(isNextTiltAffordable || force){
				if(!force) ScoreHandler.totalCash -= upgradeCostForCar(currentCar, currentCar.tiltUps+1);
				currentCar.tiltUps++;
			}
		}
	}
	
	
	
	public static bool isUpgradeAffordable(int inType){
		if(inType == 0) return isNextSpeedAffordable;
		if(inType == 1) return isNextTorqueAffordable;
		if(inType == 2) return isNextSuspensionAffordable;
		if(inType == 3) return isNextTiltAffordable;
		
		return false;
	}
	
	
	/// <summary>
	/// Cost of the next tier against the cash on hand; a maxed upgrade is never affordable.
	/// </summary>
	public static bool isNextSpeedAffordable{
		get{
			if(!isSpeedMaxed)
			return upgradeCostForCar(currentCar, currentCar.speedUps+1) <= ScoreHandler.totalCash;
			return false;
		}
	}
	
	public static bool isNextTorqueAffordable{
		get{
			if(!isTorqueMaxed)
			return upgradeCostForCar(currentCar, currentCar.torqueUps+1) <= ScoreHandler.totalCash;
			return false;
		}
	}
	
	public static bool isNextSuspensionAffordable{
		get{
			if(!isSuspensionMaxed)
			return upgradeCostForCar(currentCar, currentCar.suspensionUps+1) <= ScoreHandler.totalCash;
			return false;
		}
	}
	
	public static bool isNextTiltAffordable{
		get{
			if(!isTiltMaxed)
			return upgradeCostForCar(currentCar, currentCar.tiltUps+1) <= ScoreHandler.totalCash;
			return false;
		}
	}
	
	//MAXED
	
	public static bool isUpgradeMaxed(int inType){
		if(inType == 0) return isSpeedMaxed;
		if(inType == 1) return isTorqueMaxed;
		if(inType == 2) return isSuspensionMaxed;
		if(inType == 3) return isTiltMaxed;

		return false;
	}
	
	/// <summary>
	/// max_tier is the last tier; bought counts run from 0 to max_tier.
	/// </summary>
	public static bool isSpeedMaxed{
		get{ return currentCar.speedUps >= max_tier; }
		
	}
	public static bool isTorqueMaxed{
		get{ return currentCar.torqueUps >= max_tier; }
		
	}
	public static bool isSuspensionMaxed{
		get{ return currentCar.suspensionUps >= max_tier; }
		
	}
	public static bool isTiltMaxed{
		get{ return currentCar.tiltUps >= max_tier; }
		
	}
	
	// Current Upgrade id
	
	public static int currentUpgradeID(int inType){
		if(inType == 0) return currentSpeedID;
		if(inType == 1) return currentTorqueID;
		if(inType == 2) return currentSuspensionID;
		if(inType == 3) return currentTiltID;
		
		return 0;
	}
	
	public static int currentSpeedID{
		// The bought count doubles as the current tier, from 0 up to max_tier.
		get{ return currentCar.speedUps;}
		

		
	}
	public static int currentTorqueID{
		get{ return currentCar.torqueUps;}
		
	}
	public static int currentSuspensionID{
		get{ return currentCar.suspensionUps;}
		
	}
	public static int currentTiltID{
		get{ return currentCar.tiltUps;}
		
	}
	
	//Cost

	
	public static int upgradeCostForID(int carId, int inTier){
		// Makes sure carList is filled before it is indexed by carId.
		init();
		return upgradeCostForCar(carList[carId], inTier);
	}

	//returns car-specific + tier-relationship-specific ammount
	public static int upgradeCostForCar(CarUpgrade inCar, int inTier){
		// The float product is floored. Tier 5 with a priceMultiplier of 1.2 gives 1500 * 1.2 =
		// 1800.
		return Mathf.FloorToInt(baseCostForUpgrade(inTier) * inCar.priceMultiplier);
	}
	
	// returns tier-relationship-specific ammount
	public static int baseCostForUpgrade(int inTier){
		// Tier 0 and any tier outside 1 to 9 cost nothing.
		switch(inTier){
		case 0:
			return 0;
			
		case 1:
			return 50;
		
		case 2:
			return 100;
		
		case 3:
			return 200;					
		
		case 4:
			return 500;	
		case 5:
			return 1500;	
		case 6:
			return 2000;	
		
		
		case 7:
			return 5000;	
		case 8:
			return 10000;	
		case 9:
			return 20000;	
			
		default:
			return 0;
		}
		
		
	}
	
	// Stars
	
		
    public static void registerStars()
    {
        for (int i = 0; i < max_levels; i++)
        {
            // A level with no saved key starts with 0 plays and 0 stars.
            int levelsPlayed = PlayerPrefs.GetInt("levelsPlayed_" + i, 0);
            levelsPlayedList.Add(levelsPlayed);

            int starsForLevel = PlayerPrefs.GetInt("starsForlevel_" + i, 0);
            starList.Add(starsForLevel);
        }
		// Marks the star total for recalculation from the freshly loaded list.
		starCacheDirty = true;
    }

    public static void saveStars()
    {
        // Expects both lists to hold max_levels entries, as registerStars leaves them.
        for (int i = 0; i < max_levels; i++)
        {
            PlayerPrefs.SetInt("levelsPlayed_" + i, levelsPlayedList[i]);
            PlayerPrefs.SetInt("starsForlevel_" + i, starList[i]);
        }
		starCacheDirty = true;
    }
	
	
	public static void addStarForLevel(int starNumber)
	{
		// Keeps only the best result: a lower star count than the stored one is ignored.
		if(starNumber > starList[LevelManager.currentLevelID])
		{
			starList[LevelManager.currentLevelID] = starNumber;
		}
		starCacheDirty = true;
	}
	
	public static int starsForParticularLevel(int inId){
		return starList[inId];
	}
	
	public static int starsForLevel
	{
		get{ 
			int i = LevelManager.currentLevelID;
			// An out-of-range current level falls back to level 0 instead of throwing.
			if( i < 0 || i >= max_levels)
				i = 0;
			return starsForParticularLevel(i);
		}
			
	}
	
	
	private static int starCache;
	private static bool starCacheDirty = true;
	public static int totalStars
	{
		get{ 
			
			// The sum over all levels is rebuilt only after a method that changes stars has set
			// the dirty flag; later reads return the stored sum.
			if(starCacheDirty){
				int result = 0;
				for(int i = 0; i < max_levels; i++)
				{
					result += starList[i];
				}
				starCacheDirty = false;
				starCache = result;
				return result;
				
			} else {
				
				return starCache;
				
			}
			
		}
		
	}
	
	// Unlocking Levels
	
	public static bool isLevelUnlocked(int inLevel){
		// Level 0 needs 0 stars, so it is always unlocked.
		return totalStars >= starsToUnlockLevel(inLevel);
	}
	
	public static bool getLevelPlayed(int inLevel){
		return levelsPlayedList[inLevel] > 0;
	}
	
	public static void setLevelPlayed(int inLevel){
		levelsPlayedList[inLevel] = 1;
	}
	
	public static int starsToUnlockLevel(int inLevel){
		// Thresholds rise with level: 4 stars in total unlock levels 0 to 3.
		switch(inLevel){			
				case 1:
					return 1;
				case 2:
					return 2;
				case 3:
					return 4;
				case 4:
					return 8;
				case 5:
					return 12;
				default:
					return 0;
		}

	}
	
	public static int numAvailableLevels{
		get{
			int result = 0;
			for(int i=0; i <max_levels; i++)
			{
				if(isLevelUnlocked(i)){
					result++;
				}
			}
			return result;
		}
	}
	
	
	public static int numAvailableUnplayedLevels{
		get{
			int result = 0;
			for(int i=0; i <max_levels; i++)
			{
				if(isLevelUnlocked(i) && !getLevelPlayed(i)){
					result++;
				}
			}
			return result;
		}
	}
	
	/// <summary>
	/// Returns the last unlocked index in the loop; with 5 stars in total, levels 0 to 3 qualify
	/// and the result is 3.
	/// </summary>
	public static int highestUnlockedLevel{
		get
		{
			int result = 0;
			for(int i=0; i < max_levels; i++)
			{
				if(isLevelUnlocked(i))
				{
					result = i;
				}
			}
			return result;
		}
	}
	
	
	public static void debug(){
		// Logs the current car's ToString text, which triggers init if it has not yet run.
		Debug.Log("CCTS " + currentCar.ToString());
		
	}

}
