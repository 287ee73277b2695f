/*
 * Caches Unity assets by category so that each key goes through Resources.Load once and is then
 * served from a dictionary until ClearResourcesMap empties it. Some getters prefix the key
 * ("Bot_", "Monster_", "ItemBoxObj_", "BuffBoxObj_"), and the prefix is part of both the cache key
 * and the asset path. Item, buff and ad boxes share one dictionary and one folder. Resources.Load
 * returns null for a missing asset, and that null is cached as well, so a later call for the same
 * key does not load again until the maps are cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesManager
{
	private Dictionary<string, Object> m_dMonstersMap;
	private Dictionary<string, Object> m_dBoxsMap;
	private Dictionary<string, Object> m_dMapPieceMap;
	private Dictionary<string, Object> m_dEtcsMap;
	private Dictionary<string, Object> m_dMapMap;
	private Dictionary<string, Object> m_dCharactersMap;
	private Dictionary<string, Object> m_dBotsMap;
	private Dictionary<string, Object> m_dEffectMap;
	private Dictionary<string, Object> m_dUIMap;
	private Dictionary<string, Object> m_dShelterRoomMap;

	private static ResourcesManager m_pInst;

	public ResourcesManager()
	{
		m_dMonstersMap = new Dictionary<string, Object>();
		m_dBoxsMap = new Dictionary<string, Object>();
		m_dMapPieceMap = new Dictionary<string, Object>();
		m_dEtcsMap = new Dictionary<string, Object>();
		m_dMapMap = new Dictionary<string, Object>();
		m_dCharactersMap = new Dictionary<string, Object>();
		m_dBotsMap = new Dictionary<string, Object>();
		m_dEffectMap = new Dictionary<string, Object>();
		m_dUIMap = new Dictionary<string, Object>();
		m_dShelterRoomMap = new Dictionary<string, Object>();
	}
	
	public static ResourcesManager GetInst()
	{
		if(m_pInst == null)
			m_pInst = new ResourcesManager();

		return m_pInst;
	}
	
	public void Destroy()
	{
		m_pInst = null;
	}

	/// <summary>
	/// Only drops the dictionary references; it does not unload the assets themselves.
	/// </summary>
	public void ClearResourcesMap()
	{
		m_dMonstersMap.Clear();
		m_dBoxsMap.Clear();
		m_dEtcsMap.Clear();
		m_dMapPieceMap.Clear();
		m_dCharactersMap.Clear();
		m_dBotsMap.Clear();
		m_dEffectMap.Clear();
		m_dMapMap.Clear();
		m_dUIMap.Clear();
		m_dShelterRoomMap.Clear();
	}

	/// <summary>
	/// Returns the live dictionary, so any change a caller makes alters the cache.
	/// </summary>
	public Dictionary<string, Object> GetMonsterMap()
	{
		return m_dMonstersMap;
	}
	
	public Dictionary<string, Object> GetMapMap()
	{
		return m_dMapMap;
	}
	
	public Dictionary<string, Object> GetMapPieceMap()
	{
		return m_dMapPieceMap;
	}
	
	public Dictionary<string, Object> GetBoxMap()
	{
		return m_dBoxsMap;
	}
	
	public Dictionary<string, Object> GetCharacterMap()
	{
		return m_dCharactersMap;
	}
	
	public Dictionary<string, Object> GetShelterRoomMap()
	{
		return m_dShelterRoomMap;
	}
	
	public Object GetShelterRoomResources(string key)
	{
		if(!m_dShelterRoomMap.ContainsKey(key))
			m_dShelterRoomMap.Add(key, Resources.Load("ShelterRoom/" + key));
		
		return m_dShelterRoomMap[key];
	}

	public Object GetBotResources(string key)
	{
		// The prefix goes into both the cache key and the path: key "A" loads "Bot/Bot_A" under
		// the cache key "Bot_A".
		string strTemp = "Bot_" + key;
		if(!m_dBotsMap.ContainsKey(strTemp))
			m_dBotsMap.Add(strTemp, Resources.Load("Bot/" + strTemp));
		
		return m_dBotsMap[strTemp];
	}
	
	public Object GetMapResources(string key)
	{
		if(!m_dMapMap.ContainsKey(key))
			m_dMapMap.Add(key, Resources.Load("Map/" + key));
		
		return m_dMapMap[key];
	}
	
	public Object GetMonsterResources(string key)
	{
		string strKey = "Monster_" + key;
		if(!m_dMonstersMap.ContainsKey(strKey))
			m_dMonstersMap.Add(strKey, Resources.Load("Monster/" + strKey));

		return m_dMonstersMap[strKey];
	}

	public Object GetCharacterResources(string key)
	{
		if(!m_dCharactersMap.ContainsKey(key))
			m_dCharactersMap.Add(key, Resources.Load("Obj/Character/" + key));

		return m_dCharactersMap[key];
	}

	public Object GetItemBoxResources(string key)
	{
		string strKey = "ItemBoxObj_" + key;
		if(!m_dBoxsMap.ContainsKey(strKey))
			m_dBoxsMap.Add(strKey, Resources.Load("Obj/Box/" + strKey));
		
		return m_dBoxsMap[strKey];
	}
	
	public Object GetBuffBoxResources(string key)
	{
		string strKey = "BuffBoxObj_" + key;
		if(!m_dBoxsMap.ContainsKey(strKey))
			m_dBoxsMap.Add(strKey, Resources.Load("Obj/Box/" + strKey));
		
		return m_dBoxsMap[strKey];
	}
	/// <summary>
	/// Uses the key unprefixed in the shared box dictionary, so GetAdBoxResources("ItemBoxObj_3")
	/// returns the same entry as GetItemBoxResources("3"); the result is typed as object, not as a
	/// Unity Object.
	/// </summary>
	public object GetAdBoxResources(string key)
	{
		if(!m_dBoxsMap.ContainsKey(key))
			m_dBoxsMap.Add(key, Resources.Load("Obj/Box/" + key));

		return m_dBoxsMap[key];
	}
	
	/// <summary>
	/// The cache key holds thema, so a piece with the same key in a second theme is that theme's
	/// asset.
	/// </summary>
	public Object GetMapPieceResources(string thema, string key)
	{
		// Key "p" in theme "t" loads "MapPiece/t/p".
		string strKey = thema + "/" + key;
		if(!m_dMapPieceMap.ContainsKey(strKey))
			m_dMapPieceMap.Add(strKey, Resources.Load("MapPiece/" + strKey));
		
		return m_dMapPieceMap[strKey];
	}

	public Object GetEtcResources(string key)
	{
		if(!m_dEtcsMap.ContainsKey(key))
			m_dEtcsMap.Add(key, Resources.Load("Obj/Etc/" + key));
		
		return m_dEtcsMap[key];
	}

	public Object GetEffectResources(string key)
	{
		if(!m_dEffectMap.ContainsKey(key))
			m_dEffectMap.Add(key, Resources.Load("Effect/" + key));

		return m_dEffectMap[key];
	}

	public Object GetUIResources(string key)
	{
		if(!m_dUIMap.ContainsKey(key))
			m_dUIMap.Add(key, Resources.Load("UI/" + key));

		return m_dUIMap[key];
	}
}
