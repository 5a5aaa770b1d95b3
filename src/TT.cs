/*
 * String helpers for menu text: wrap text in rich-text color tags, group an integer's digits with
 * the current culture's currency group separator, and shorten large amounts to at most one decimal
 * digit plus a magnitude letter.
 */
using UnityEngine;
using System.Globalization;


public class TT : MonoBehaviour {

	public static string startTag = "<color=";
	public static string endStartTag = ">";
	public static string closeTag = "</color>";
	public static string blue(string inString )
	{
		return startTag + "#DFC960" + endStartTag +  inString + closeTag;
	}
	
	public static string grey(string inString)
	{
		return startTag + "#666666" + endStartTag + inString + closeTag;
	}
	
	public static string green(string inString)
	{
		return startTag + "#40EE40" + endStartTag + inString + closeTag;
	}
	
	public static string red(string inString)
	{
		return startTag + "#F83636" + endStartTag + inString + closeTag;
	}

	public static string price(int inVal)
	{
		
		string groupSeparator = NumberFormatInfo.CurrentInfo.CurrencyGroupSeparator;

		var temp = inVal.ToString();
		var convertedString = string.Empty;

		// Walks the digits from the right and adds a separator after every third digit unless it
		// is the leftmost; with ',' 1234567 becomes 1,234,567.
		for (int i = temp.Length - 1; i >= 0; i--)
		{
		    convertedString = temp[i] + convertedString;
		    if ((temp.Length - i) % 3 == 0) 
		    {
				if(i > 0)
		      		convertedString = groupSeparator + convertedString;
		    }

		}
		return convertedString;
		
	}
	
	public static string formatLargeCurrency(int inVal)
	{
		string startString = TT.price(inVal);
		string groupSeparator = NumberFormatInfo.CurrentInfo.CurrencyGroupSeparator;
		string decimalSeparator = NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator;
		
		// The number of groups picks the suffix, and the first digit of the second group becomes
		// one decimal, so 1,234,567 gives 1.2m and 1,050 gives 1k (with ',' grouping and '.'
		// decimals).
		string[] split = startString.Split(groupSeparator[0]);
		if(split.Length > 1)
		{
			string outString = split[0];
			if(split[1][0].ToString() != "0")
				outString += decimalSeparator + split[1][0];
				
			string suffix = "bazillions";
			
			switch(split.Length)
			{
			case 2: suffix = "k"; break;	
			case 3: suffix = "m"; break;	
			case 4: suffix = "b"; break;	
			case 5: suffix = "t"; break;
			case 6: suffix = "q"; break;
			}
			
			
			outString += suffix;
			
			return outString;
		}
		
		
		
		return startString;
	}
	

	public static void testNumberFormat()
	{
	}

}
