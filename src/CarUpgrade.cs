/*
 * Holds one car's unlock flag and four upgrade counts, kept in PlayerPrefs under keys built from
 * the car's ID. The constructor registers the car with UpgradeManager, sets its fields, then loads
 * stored values; car 0 is always unlocked and saved. Each property setter writes all five values
 * back at once.
 */
using UnityEngine;
 
public class CarUpgrade : MonoBehaviour {
	public string name = "oh noez! mai cheesewingz!";
	public int ID;
	
	private bool _unlocked;
	private int _speedUps;
	private int _torqueUps;
	private int _suspensionUps;
	private int _tiltUps;
	
	public int cost;
	public float priceMultiplier;
	
	/// <summary>
	/// Fields must be set before loadSettings because every key includes ID; loading first would
	/// read the keys of the default ID 0.
	/// </summary>
	public CarUpgrade(int inID, string inName, int inCost, float inPriceMultiplier)
    {
        UpgradeManager.registerCar(this);
        ID = inID;
        name = inName;
        cost = inCost;
        priceMultiplier = inPriceMultiplier;

        loadSettings();

        if (inID == 0)
        {
            _unlocked = true;
            saveSettings();
        }
	}
    
    //load will load from PlayerPrefs.
    public void loadSettings() 
	{
        // Keys look like car_speedUps_3 for ID 3, and a missing key reads as 0, so a car never
        // saved starts locked with no upgrades.
        _unlocked = PlayerPrefs.GetInt("car_unlocked_" + ID.ToString(), 0) > 0;
        _speedUps = PlayerPrefs.GetInt("car_speedUps_" + ID.ToString(), 0);
        _torqueUps = PlayerPrefs.GetInt("car_torqueUps_" + ID.ToString(), 0);
        _suspensionUps = PlayerPrefs.GetInt("car_suspensionUps_" + ID.ToString(), 0);
        _tiltUps = PlayerPrefs.GetInt("car_tiltUps_" + ID.ToString(), 0);
	}

    public void saveSettings() 
	{
        PlayerPrefs.SetInt("car_unlocked_" + ID.ToString(), _unlocked ? 1 : 0);
        PlayerPrefs.SetInt("car_speedUps_" + ID.ToString(), _speedUps);
        PlayerPrefs.SetInt("car_torqueUps_" + ID.ToString(), _torqueUps);
        PlayerPrefs.SetInt("car_suspensionUps_" + ID.ToString(), _suspensionUps);
        PlayerPrefs.SetInt("car_tiltUps_" + ID.ToString(), _tiltUps);
	}
    
    public bool unlocked 
	{
		get { return _unlocked; }
		set { _unlocked = true; saveSettings(); }
	}
	
    public int speedUps 
	{
		get { return _speedUps; }
		set { _speedUps = value; saveSettings(); }
	}
	
    public int torqueUps 
	{
		get { return _torqueUps; }
		set { _torqueUps = value; saveSettings(); }
	}
	
    public int suspensionUps 
	{
		get { return _suspensionUps; }
		set { _suspensionUps = value; saveSettings(); }
	}
	
    public int tiltUps 
	{
		get { return _tiltUps; }
		set { _tiltUps = value; saveSettings(); }
	}
    
    #region overrides
    
    /// <summary>
    /// Produces text such as Car: 3__________a,b,c,d: 1 0 2 0 uTrue, reading the values through the
    /// properties.
    /// </summary>
    public override string ToString()
    {
        return "Car: " + ID.ToString() + "__________" 
			+ string.Format("a,b,c,d: " + speedUps + " " + torqueUps + " " + suspensionUps + " " + tiltUps)
			+ string.Format("u" + unlocked);
    }
    
    #endregion
    
}
