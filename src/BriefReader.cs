using UnityEngine;

public class BriefReader : MonoBehaviour {

	public static BriefReader self;
	
	public string titleString = "example title";
	public string contentString = "example content";
	
	[HideInInspector]
	string titleWorking = "";
	[HideInInspector]
	string contentWorking = "";
	
	int titleCount;
	int contentCount;
	int frameCount;

	public MooSubText titleFont;
	
	public MooSubText contentFont;

	public static void reset()
	{
		self.frameCount = 0;
		self.contentCount = 0;
		self.titleCount = 0;
	}
	
	/// <summary>
	/// The level argument is not used, so every level shows the fallback text.
	/// </summary>
	public static void setValuesForLevel(int level)
	{
		reset();


		{
			self.titleString = "Error locating mission details";
			self.contentString = "You're on your own!";
		}
		
	}

	/// <summary>
	/// Reveals one more character of the title and of the content every second fixed step.
	/// </summary>
	void FixedUpdate()
	{
		

		// Turns itself off until a brief has been shown.
		if(!Moo_Brief.shownOneBrief)
		{
			gameObject.SetActive(false);
			return;
		}
		
		if(frameCount%2 == 0)
		{
			if(titleCount < titleString.Length)
			{
				titleCount ++;
				titleWorking = "";
				
				for(int i = 0; i < titleCount; i++)
				{
					titleWorking += titleString[i];
				}
				
				titleFont.text = titleWorking;
			}
				
			if(contentCount < contentString.Length)
			{
				contentCount ++;
				
				
				
				contentWorking = "";
				
				for(int i = 0; i < contentCount; i++)
				{
					contentWorking += contentString[i];
				}
				
				
				
				// The partial text is wrapped again on every step, so line breaks move as words
				// complete.
				FormatString(contentWorking, contentFont, null);
				
				// The typewriter sound plays only while content characters are still being added.
				SoundHandler.playClip(SoundHandler.self.clip_typewriter,true,1);
			}
			
			if(ignoreEscapeCount>-1)
			{
				ignoreEscapeCount --;
			}
		}
		
		
		frameCount ++;
	}
	
	private int ignoreEscapeCount = -1;

	void Awake()
	{
		self = this;
	}
	
	void Start()
	{
		self = this;
	}
	
	
	void Update()
	{
		Persistent.checkEscapeKeyForExitScreen();
	}
	
	/// <summary>
	/// Wraps words once the rendered width goes past 35 world units. Spaces only; a single word
	/// longer than that still overflows.
	/// </summary>
	void FormatString(string text, MooSubText block, MooSubText block2)
	{
        string[] words = text.Split(new char[] { ' ' });
		
        string outString = "";
		
        float boxWidth = 35;
        int newLineWords = 0;

        for (int i = 0; i < words.Length; i++)
        {
            //Trim the word -- we don't want any spaces at the beginning or end
            string wordAdd = words[i].Trim();

            //if we are at the beginning, don't add a space -- otherwise add one
            if (i == 0)
            {
                // The first word is not trimmed here.
                outString = words[0];
                block.text = outString;
            }
            if (i > 0)
            {
                outString = outString + " " + wordAdd;
				
				
                block.text = outString;
            }


            if (block.renderer.bounds.size.x > boxWidth)
            {
                //If the word addition causes us to exceed the width of our box, we need to 
                //go back to the point just before that word started to draw, and then go to a new line
                outString = outString.Substring(0, outString.Length - wordAdd.Length);
				
				
                //Add a newline command, and THEN add our next word
                outString = outString + "\n" + wordAdd;
				
				newLineWords++;
				
                block.text = outString;
            }
        }
		
        if (block2 != null)
        {
            block2.text = block.text;
        }
		
	}

}
