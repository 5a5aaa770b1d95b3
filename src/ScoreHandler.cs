/*
 * Tracks cash earned overall and in the current level as static totals, with the overall total
 * stored in PlayerPrefs under totalCash. addScore and addSpecialScore add to both totals only
 * while LevelManager.playing is true or force is set, and show a floating blip at the source
 * object.
 */
using UnityEngine;

public class ScoreHandler : MonoBehaviour
{
    private static int _totalCash = 0;
    private static int _levelCash = 0;

    public static int totalCash
    {
        get
        {
            return _totalCash;
        }
        set
        {
            // Assigning through this property saves at once; addScore changes the field directly,
            // so its gains reach PlayerPrefs only on a later save.
            _totalCash = value;
            SaveScore();
        }
    }
    
    public static int levelCash
    {
        get
        {
            return _levelCash;
        }
    }

    public static void LoadScore()
    {
        _totalCash = PlayerPrefs.GetInt("totalCash", 0);
    }

    public static void SaveScore()
    {
        PlayerPrefs.SetInt("totalCash", _totalCash);
        PlayerPrefs.Save();
    }

    public static void ResetLevel()
    {
        _levelCash = 0;
    }

    public static void addSpecialScore(GameObject sourceObject, int inVal, string inDescription, bool force = false)
    {
        if (LevelManager.playing || force)
        {
            addScore(sourceObject, inVal, inDescription, force);
            Moo_ScoreDisplay.addItem(inVal, inDescription);
        }
    }
    
    public static void addScore(GameObject sourceObject, int inVal, string inDescription, bool force = false)
    {

        // add playing check for some things which are accidentally added at the start of the level
        if (LevelManager.playing || force)
        {
            
            if (sourceObject != null)
            {
                // The blip text is the value with a plus sign, e.g. +50 for an inVal of 50.
                GameObject go = PoolManager.make("blip_source");
                go.transform.position = sourceObject.transform.position;
                go.GetComponent<Blip>().doBlip("+" + inVal.ToString());


            }

            if (force)
            {
                Debug.Log("Force added score " + inVal + " : " + inDescription);
            }

            _totalCash += inVal;
            _levelCash += inVal;

        }
    }
}
