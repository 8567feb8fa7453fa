/*
 * Keeps one lazily created catalogue of achievements, filled by streaming the Text/Strings
 * resource through SmallXmlParser with itself as the content handler. Each Achievement start
 * element creates an entry keyed by its first attribute, and later Name and Description text fills
 * the most recent entry. UnlockAchievement keeps UnlockedCount in step and spawns a banner.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Xml;
using System.IO;

public class AchievementManager : Mono.Xml.SmallXmlParser.IContentHandler
{
	private static AchievementManager instance;
	private Dictionary<int, Achievement> Achievements = new Dictionary<int, Achievement>();
	private AchievementManager() { Load(); }
	private Achievement current;
	
	void Mono.Xml.SmallXmlParser.IContentHandler.OnStartParsing(SmallXmlParser parser)
	{
		
	}
	
	void Mono.Xml.SmallXmlParser.IContentHandler.OnEndParsing(SmallXmlParser parser)
	{
		
	}
	
	void Mono.Xml.SmallXmlParser.IContentHandler.OnStartElement(string name, SmallXmlParser.IAttrList attrs)
	{
		if(name == "Achievement" &&
			!attrs.IsEmpty)
		{
			// The first attribute is parsed as the id, and a repeated id makes Dictionary.Add
			// throw.
			current = new Achievement(int.Parse(attrs.GetValue(0)));
			Achievements.Add(current.Id, current);
			
			if(!current.IsLocked)
			{
				UnlockedCount++;
			}
		}
	}
	
	void Mono.Xml.SmallXmlParser.IContentHandler.OnEndElement(string name)
	{
		
	}
	
	void Mono.Xml.SmallXmlParser.IContentHandler.OnProcessingInstruction(string name, string text)
	{
		
	}
	
	void Mono.Xml.SmallXmlParser.IContentHandler.OnChars(string name, string text)
	{
		// Text goes to whichever achievement was started last, so Name and Description must follow
		// their Achievement element.
		if(name == "Name")
		{
			current.Name = text;
		}
		else if (name == "Description")
		{
			current.Description = text;
		}
	}
	
	void Mono.Xml.SmallXmlParser.IContentHandler.OnIgnorableWhitespace(string text)
	{
		
	}
	
	public int Count 
	{
		get { return Achievements.Count; }
	}
	
	public int UnlockedCount
	{
		get; private set;
	}
	
	public static AchievementManager Instance
	{
		get 
		{ 
			if(instance == null)
			{
				instance = new AchievementManager();
			}
			return instance; 
		}
	}

	public void Load()
	{
		// Parses only while the catalogue is empty, so a second call leaves the entries and counts
		// untouched.
		if(Count <= 0)
		{
			UnlockedCount = 0;
			TextAsset file = Resources.Load(@"Text/Strings") as TextAsset;
			SmallXmlParser parser = new SmallXmlParser();
			StringReader sr = new StringReader(file.text);
			parser.Parse(sr, this);
		}
	}
	
	public Achievement GetAchievement(int id)
	{
		Achievement achievement;
		// An unknown id leaves achievement null, and null is returned.
		Achievements.TryGetValue(id, out achievement);
		return achievement;
	}
	
	public void UnlockAchievement(int id)
	{
		if(Achievements.ContainsKey(id) &&
			Achievements[id].IsLocked)
		{
			Achievements[id].Unlock();
			UnlockedCount++;
			
			GameObject achievementController = new GameObject("Achievement Banner");
			AchievementBanner achievementBanner = achievementController.AddComponent<AchievementBanner>();
			achievementBanner.ShowAchievement(Achievements[id]);
		}
	}
}
