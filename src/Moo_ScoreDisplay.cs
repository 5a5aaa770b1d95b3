/*
 * On-screen list of SCORE_LENGTH cash notices, kept in parallel static lists with one entry per
 * slot. addItem shifts each slot down by one and writes the new notice into the last slot at full
 * scale with the current time. Update copies scale and text to the MooSubText objects. Once a slot
 * is more than two seconds old, Update widens it and squashes it vertically until it is hidden.
 * Pressing M adds a test item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Moo_ScoreDisplay:MonoBehaviour {
	
	public const int SCORE_LENGTH = 4;
	/// <summary>
	/// addItem reads self.mooList, so an instance must have run findSelf first.
	/// </summary>
	public static Moo_ScoreDisplay self=null;

	void findSelf() {
		if(self==null) {
			
			self = this;
		}
	}
	
	public MooSubText[] mooList;
	private static List<float> scaleListX = new List<float>();
	private static List<float> scaleListY = new List<float>();
	private static List<String> textList = new List<string>();
	private static List<float> timeList = new List<float>();
	private static List<float> startScaleX = new List<float>();
	private static List<float> startScaleY = new List<float>();
	
	
	
	void Start () {
		findSelf();
		for(int i=0;i<SCORE_LENGTH;i++) {
			scaleListX.Add(1);
			scaleListY.Add(1);
			textList.Add ("empty");
			timeList.Add(0);
			startScaleX.Add(mooList[i].transform.localScale.x);
			startScaleY.Add(mooList[i].transform.localScale.y);
		}
	}
	
	void Update () {
		findSelf();
		for(int i=0;i<SCORE_LENGTH;i++) {
			
			mooList[i].transform.localScale = new Vector3(startScaleX[i]*scaleListX[i],startScaleY[i]*scaleListY[i],1);
			if(mooList[i].text != textList[i])
				mooList[i].text = textList[i];
			if(Math.Abs(Time.time-timeList[i])>2) {
				if(scaleListX[i]<1.1) {
					scaleListX[i] *= 1.1f;		
				}
				// Height falls by ten percent a frame; from 1 it drops below 0.01 after 44 frames,
				// and is then zeroed and the object hidden.
				if(scaleListY[i]>0.01f) {
					scaleListY[i] *= 0.9f;	
				}
				else {
					scaleListY[i] = 0;
					mooList[i].gameObject.SetActive(false);
				}
			}
		}



		if(Input.GetKeyDown("m")) {
			addItem(20,"foo "+UnityEngine.Random.value);
		}


	}
	
	public static void addItem(int inVal,string inDescription) {

		// The oldest notice in slot 0 is overwritten.
		for(int i=0;i<SCORE_LENGTH-1;i++) {
			scaleListX[i] = scaleListX[i+1];
			scaleListY[i] = scaleListY[i+1];
			textList[i] = textList[i+1];
			timeList[i] = timeList[i+1];
			self.mooList[i].gameObject.SetActive(true);
			
		}
		
		
		scaleListX[SCORE_LENGTH-1] = 1;
		scaleListY[SCORE_LENGTH-1] = 1;
		// For example, addItem(20, "x") shows "$20 x" with the amount wrapped by TT.blue.
		textList[SCORE_LENGTH-1] = "$"+TT.blue(inVal.ToString())+" "+inDescription;
		timeList[SCORE_LENGTH-1] = Time.time;
		self.mooList[SCORE_LENGTH-1].gameObject.SetActive(true);
	}
	
}
