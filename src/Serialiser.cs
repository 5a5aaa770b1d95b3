/*
 * Stores int, float and string arrays in PlayerPrefs with one key per element, named prefix plus
 * array name plus index, e.g. beta_01_intsOne3. The serialise methods write each element and save;
 * the load methods scan indices up to max and rebuild an array up to the highest key found.
 * UnitTest writes and reads back one array of each type and logs the results.
 */
using UnityEngine;

public class Serialiser : MonoBehaviour 
{
    public static string prefix = "beta_01_";

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    /// <summary>
    /// Reports through LogError, so these messages show as errors in the Unity console.
    /// </summary>
    private static void warn(string inString)
    {
        Debug.LogError("Serialiser - " + inString);
    }

    /// <summary>
    /// Leaves the written keys in PlayerPrefs, and its check compares lengths only, so longer data
    /// stored earlier under the same names makes it report a failure.
    /// </summary>
    public static void UnitTest()
    {
        // arrange
        string outText = string.Empty;

        serialiseIntArray("intsOne", new int[] {0,1,2,3,4,5,6,7,8,9,4,4,4,7,4} );
        int[] intsOne = Serialiser.loadIntArray("intsOne", 255, -1);
        outText = "Length: " + intsOne.Length + ":: ";
        for (int x = 0; x < intsOne.Length; x++)
        {
            outText += "| " + intsOne[x] + " |";
        }
        Debug.Log("ints: " + outText);

        serialiseFloatArray("floatsOne", new float[] { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0,4,4,7,4 });
        float[] floatsOne = Serialiser.loadFloatArray("floatsOne", 255, -1);
        outText = "Length: " + floatsOne.Length + ":: ";
        for (int x = 0; x < floatsOne.Length; x++)
        {
            outText += "| " + floatsOne[x] + " |";
        }
        Debug.Log("floats: " + outText);

        serialiseStringArray("stringsOne", new string[] { "nine","eight","seven","six", "five", "four", "three", "two", "one", "zero","four","four","seven","four" });
        string[] stringsOne = Serialiser.loadStringArray("stringsOne", 255, "empty");
        outText = "Length: " + stringsOne.Length + ":: ";
        for (int x = 0; x < stringsOne.Length; x++)
        {
            outText += "| " + stringsOne[x] + " |";
        }
        Debug.Log("strings: " + outText);

        // assert
        if (intsOne.Length == 15 && floatsOne.Length == 14 && stringsOne.Length == 14)
        {
            Debug.Log("Unit test probably passed");
        }
        else
        {
            Debug.Log("Unit test probably failed");
        }

       

    }
    
    
    /// <summary>
    /// Scans indices 0 to max-1; the result length is the highest stored index plus one, or 0 when
    /// no key exists. Gaps below that index stay 0, because defaultValue is only passed to GetInt
    /// for keys that exist.
    /// </summary>
    public static int[] loadIntArray(string inName, int max = 255, int defaultValue = -1)
    {
        int[] tmpArray = new int[max];
        int tmpArrayLength = -1;
        for (int i = 0; i < max; i ++)
        {
            string keyName = prefix + inName + i.ToString();
            if (PlayerPrefs.HasKey(keyName) == true)
            {
                tmpArrayLength = i;
                tmpArray[i] = PlayerPrefs.GetInt(keyName, defaultValue);
            }
        }

        // Example: keys at indices 0, 1 and 4 give tmpArrayLength 4 and a five-element array whose
        // entries 2 and 3 are 0.
        int[] outArray = new int[tmpArrayLength + 1];
        for (int i = 0; i < tmpArrayLength + 1; i ++)
        {
            outArray[i] = tmpArray[i];
        }
        
        tmpArray = null;
        return outArray;
    }



    /// <summary>
    /// Same scan as loadIntArray; gaps below the highest stored index stay 0.
    /// </summary>
    public static float[] loadFloatArray(string inName, int max = 255, float defaultValue = -1)
    {
        float[] tmpArray = new float[max];
        int tmpArrayLength = -1;
        for (int i = 0; i < max; i++)
        {
            string keyName = prefix + inName + i.ToString();
            if (PlayerPrefs.HasKey(keyName) == true)
            {
                tmpArrayLength = i;
                tmpArray[i] = PlayerPrefs.GetFloat(keyName, defaultValue);
            }
        }

        float[] outArray = new float[tmpArrayLength + 1];
        for (int i = 0; i < tmpArrayLength + 1; i++)
        {
            outArray[i] = tmpArray[i];

        }
        tmpArray = null;
        return outArray;
    }

  

    /// <summary>
    /// Same scan as loadIntArray; gaps stay null rather than defaultValue.
    /// </summary>
    public static string[] loadStringArray(string inName, int max = 255, string defaultValue = "empty")
    {
        string[] tmpArray = new string[max];
        int tmpArrayLength = -1;
        for (int i = 0; i < max; i++)
        {
            string keyName = prefix + inName + i.ToString();
            if (PlayerPrefs.HasKey(keyName) == true)
            {
                tmpArrayLength = i;
                tmpArray[i] = PlayerPrefs.GetString(keyName, defaultValue);
            }
        }

        string[] outArray = new string[tmpArrayLength + 1];
        for (int i = 0; i < tmpArrayLength + 1; i++)
        {
            outArray[i] = tmpArray[i];
        }

        tmpArray = null;
        return outArray;
    }


    
    /// <summary>
    /// Writes one key per element without removing keys past the new length, so storing 3 elements
    /// over an earlier 5 loads back as 5.
    /// </summary>
    public static void serialiseIntArray(string inName, int[] inInts)
    {
        if (inInts != null)
        {
            for (int i = 0; i < inInts.Length; i++)
            {
                string keyName = prefix + inName + i.ToString();
                PlayerPrefs.SetInt(keyName, inInts[i]);
            }
        }
        else
        {
            Serialiser.warn("Attempt to serialise null int array");
        }


        // Save runs even when the array is null and nothing was written.
        PlayerPrefs.Save();
    }
    
    public static void serialiseFloatArray(string inName, float[] inFloats)
    {
        if (inFloats != null)
        {
            for (int i = 0; i < inFloats.Length; i++)
            {
                string keyName = prefix + inName + i.ToString();
                PlayerPrefs.SetFloat(keyName, inFloats[i]);
            }
        }
        else
        {
            Serialiser.warn("Attempt to serialise null float array");
        }

        PlayerPrefs.Save();
    }
    

    public static void serialiseStringArray(string inName, string[] inStrings)
    {
        if (inStrings != null)
        {
            for (int i = 0; i < inStrings.Length; i++)
            {
                string keyName = prefix + inName + i.ToString();
                PlayerPrefs.SetString(keyName, inStrings[i]);
            }
        }
        else
        {
            Serialiser.warn("Attempt to serialise null string array");
        }

        PlayerPrefs.Save();
    }
}
