/*
 * Scores gameplay events for the current level and game. ScoreEvent keeps one ScoreTrack per event
 * type, works out a base score and popup scale by type, adds a combo bonus when the same type
 * repeats within half a second, and shows a text popup. It then adds to the level and total
 * scores, records the biggest drop and match in notes, and forwards the track to GameLevel.
 * PopCluster scores a match only the first time a given cluster list is seen.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class GlobalScore : MonoBehaviour {
	public Hashtable events = new Hashtable();
	public Hashtable notes = new Hashtable();
	
	public int scoreTotal = 0;
	public int scoreLevel = 0;
	
	/// <summary>
	/// Holds every cluster list already passed to PopCluster; nothing in this class clears it.
	/// </summary>
	public ArrayList clustersTemp = new ArrayList();
	
	public void NewGame() {
		scoreTotal = 0;	
	}
	
	/// <summary>
	/// Fresh tracks and notes make combos and biggest values restart each level; scoreTotal is left
	/// for NewGame.
	/// </summary>
	public void NewLevel() {
		events = new Hashtable();
		notes = new Hashtable();
		scoreLevel = 0;
	}
	
	public void ScoreEvent(String type, int data, int colorIndex, Vector3 point){
		ScoreTrack trackingEvent = (ScoreTrack)events[type];
		
		if( trackingEvent == null){
			events[type] = trackingEvent = new ScoreTrack();
			trackingEvent.type = type;
		}
		
		int score = 0;
		float scale = 1;
		string prefix = null;
		string text = type;
		bool show = true;
		
		switch(type){
			case "Cluster Drop":
				// A single dropped ball returns before the track's count or lastTime change, so it
				// scores nothing.
				if( data == 1)
					return;
				prefix = "Drop ";
				// Dropping 4 gives 5000 * 4^1.75 ≈ 5000 * 11.31 = 56568, with scale 0.6.
				score = (int)(5000 * Mathf.Pow(data, 1.75F));
				scale = 0.4F + 0.05F * data;
				text = string.Format("Dropped {0}!", data);
				
				if( notes["Biggest Drop"] == null || Convert.ToInt32(notes["Biggest Drop"]) < data)
					notes["Biggest Drop"] = data;
				
				if( data > 8) {
					// The first big drop or match in a level asks for a screenshot; the flag then
					// stays false on that GameLevel.
					Globals.webTalk.RecordEvent(1, "drop", "dropped "+data+" as a cluster!", string.Empty+data, GameLevel.instance.doScreenshot);
					GameLevel.instance.doScreenshot = false;
				}
				
				if( data >= 6)
					EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(57));	// Drop 6 balls
				if( data >= 15)
					EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(58));	// Drop 15 balls
				
				break;
			case "Ball Popped":
				prefix = "Pop ";
				score = 5000;
				scale = 0.5F;
				text = "Popped!";
				break;
			case "Match":
				prefix = "Match ";
				// Matching 3 gives 2000 * 3^1.5 ≈ 10392; it is still scored, but matches of 3 or
				// fewer show no popup.
				score = (int)(2000 * Mathf.Pow(data, 1.5F));
				scale = 0.4F + 0.05F * data;
				text = string.Format("Matched {0}!", data);
				
				if( notes["Biggest Match"] == null || Convert.ToInt32(notes["Biggest Match"]) < data)
					notes["Biggest Match"] = data;
				
				if( data <= 3)
					show = false;
				
				if( data > 8) {
					Globals.webTalk.RecordEvent(1, "match", "matched "+data+" at once!", string.Empty+data, GameLevel.instance.doScreenshot);
					GameLevel.instance.doScreenshot = false;
				}
				
				if( data >= 5)
					EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(50));	// Match 5 balls
				if( data >= 15)
					EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(51));	// Match 15 balls
				break;
			
			case "Color Cleared":
				prefix = "Clear ";
				score = 10000 * data;
				scale = 0.7F;
				text = string.Format("Color Cleared!");
				break;
		}
		
		trackingEvent.count++;
		
		// colorIndex -1 means white text; any other value indexes colorsText.
		Color color = colorIndex == -1 ? Color.white : Globals.game.colorsText[colorIndex];
		
		// Keeps popup scale between 0.4 and 1.5; a drop of 25 would otherwise give 1.65.
		scale = Mathf.Clamp(scale, 0.4F, 1.5F);
		
		// A repeat within 0.5 s raises combo: the second quick event gets combo 1, a 2000 bonus
		// and "Combo x2"; the third gets combo 2, 2000 * 2^1.5 ≈ 5656 and "Combo x3".
		if(Time.time - trackingEvent.lastTime < 0.5F) {
			trackingEvent.combo++;
			
			score += (int)(2000 * Mathf.Pow(trackingEvent.combo, 1.5F));
			text = text + string.Format(" Combo x{0}", trackingEvent.combo + 1);
			
			if( type == "Ball Popped" && trackingEvent.combo >= 5)
				EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(59));	// 5 Pop combo
		} else {
			trackingEvent.combo = 0;
		}
		
		if( show)
			TextPop(text, score, point, scale, color);		

		// Stored after the comparison, so each gap is measured from the previous event of this
		// type.
		trackingEvent.lastTime = Time.time;
		
		scoreLevel += score;
		scoreTotal += score;

		trackingEvent.score += score;
		trackingEvent.lastScore = score;
		trackingEvent.lastData = data;
		
		// Send messages
		GameLevel.instance.SendMessage("ScoreEvent", trackingEvent, SendMessageOptions.DontRequireReceiver);
	}
	
	public void TextPop(string text, int score, Vector3 point, float scale, Color color){
		if( score != 0){
			// Adds the score on a new line with group separators, so 56568 shows as 56,568.
			text = text + string.Format("\n{0:#,0}", score);
		}
			
		// Clamps the popup to x 0.2–0.8 and y 0.02–0.7 of the viewport while keeping its depth, so
		// popups near screen edges stay in view.
		Vector3 p = Camera.main.WorldToViewportPoint(point);
		p.x = Mathf.Clamp(p.x, 0.2F, 0.8F);
		p.y = Mathf.Clamp(p.y, 0.02F, 0.7F);
		Vector3 pos = Camera.main.ViewportToWorldPoint(p);
		
		TextPop pop = (TextPop)Instantiate(Globals.game.prefabTextPop, pos, Quaternion.identity);
		pop.textMesh.text = text;
		pop.textMesh.transform.localScale = Vector3.one * scale;
		pop.textMesh.renderer.material.color = color;
	}
	
	public void PopCluster(ArrayList cluster, int color, Vector3 point){
		// ArrayList.Contains compares these lists by reference, so passing the same list again
		// adds no score and plays no sound, though it is appended again.
		if( !clustersTemp.Contains(cluster)) {
			ScoreEvent("Match", cluster.Count, color, point);
			Globals.sound.MatchCluster(point);
		}
		
		clustersTemp.Add(cluster);
	}
}
