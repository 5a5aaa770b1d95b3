/*
 * Shows either total cash or total stars as text and briefly pops the scale whenever that value
 * changes. FixedUpdate detects the change and sets a target scale, and Update eases it back each
 * frame.
 */
using UnityEngine;

public class GUIScoreUpdate : MonoBehaviour
{
	public MooSubText mytext;
    public bool starCounter = false;
	/// <summary>
	/// Starting at -1, the first FixedUpdate sees any non-negative value as a rise and pops to 1.5
	/// times the start scale.
	/// </summary>
	private int lastValue = -1;
	private float startScale = 1;
	private float currentScale = 1;
	
	void Start ()
	{
		startScale = transform.localScale.x;
		currentScale = startScale;
	}
	
	void FixedUpdate ()
	{        
        int currentValue = !starCounter ? ScoreHandler.totalCash : UpgradeManager.totalStars;
        if (currentValue != lastValue)
        {
            mytext.text = TT.price(currentValue);
			if (currentValue < lastValue)
			{
				currentScale = startScale * 0.5f;
			}
			if (currentValue > lastValue)
			{
				currentScale = startScale * 1.5f;
			}
        }

        lastValue = currentValue;
	}
	
	void Update()
	{
		// Closes a tenth of the gap each frame: from 1.5 with a start scale of 1, it goes to 1.45,
		// then 1.405.
		currentScale = currentScale + ((startScale - currentScale)/10);
		if (!Mathf.Approximately(transform.localScale.x, currentScale))
		{
			transform.localScale = new Vector3(currentScale, currentScale, currentScale);
		}
	}
}
