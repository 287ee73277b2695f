/*
 * Parses server reward arrays into m_lParseRewardDataList and applies some reward types right
 * away: PrepareBuff goes to BuffManager, Item to InventoryManager, and Character builds a
 * character that is put in the player's waiting list. Item rewards and named character rewards are
 * also queued in list_Get. NewCollectionAdd later marks their named data and items as collected,
 * then empties the queue. Other types are only recorded in the parsed list.
 */
using System.Collections.Generic;
using UnityEngine;
using ChemiJson;

public class RewardManager
{
	/// <summary>
	/// Values match the numeric "type" field, which is cast directly; an unlisted number still
	/// casts and is ignored by ParseReward.
	/// </summary>
	public enum Type
	{
		Gold = 1, //골드 @수치(!Number)
		Ruby = 2, //루비
		PrepareBuff = 3, //5종 아이템 @2종 중 택 1 (!ResourceId)@(!Number)
		Package = 4, //$1종 중 택 $1(Gacha)$갯수
		Gacha = 5, //$1종 선물 장인뽑기 $1(Gacha)$갯수
		Character = 6, //장인@id
		Item = 7,//$ItemId$갯수
		MutationGacha = 8,
		CitizenGacha = 9,
		NamedCitizenGacha = 10,
		Entity = 11,
		Fuel = 12,
		NamedCitizen = 13
	}

	public class PvPRankRewardData
	{
		public int m_iRank;
		public int[,] m_aRewards;
	}

	public class DailyRewardData
	{
		public int m_iDay;
		public Type m_eType;
		public int m_iRefId;
		public int m_iRef;
	}
	
	private static RewardManager m_pInst;

	public class RewardData
	{
		public Type m_eType;
		public long m_iRefId;
		public string m_strRef;
		public int m_iShowNameID;
	}

	public class Package
	{
		public int m_iId;
		public string m_strShowName;
	}

	public class Gacha
	{
		public int m_iId;
		public string m_strShowName;
	}

	public List<RewardData> m_lParseRewardDataList;
	public List<DailyRewardData> m_lDailyRewardDataList;
	public Dictionary<int, List<RewardData>> m_dPackageRewardDataList;
	public List<Gacha> m_lGachaDataList;
	public List<PvPRankRewardData> m_lPvPRankRewardDataList;
	public int rewardPackageId;
	
	public RewardManager()
	{
		m_lParseRewardDataList = new List<RewardData>();
		m_lDailyRewardDataList = new List<DailyRewardData>();
		m_dPackageRewardDataList = new Dictionary<int, List<RewardData>>();
		m_lGachaDataList = new List<Gacha>();
		m_lPvPRankRewardDataList = new List<PvPRankRewardData>();
	}

	public static RewardManager GetInst()
	{
		if(m_pInst == null)
			m_pInst = new RewardManager();

		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	/// <summary>
	/// Returns the first entry whose m_iRank is at least rank, so it expects the list in ascending
	/// rank order: with entries 1, 3 and 10, rank 5 gets the entry for 10 and rank 11 gets null.
	/// </summary>
	public PvPRankRewardData GetPvPRewardData(int rank)
	{
		for(int i = 0; i < m_lPvPRankRewardDataList.Count; ++i)
		{
			if(m_lPvPRankRewardDataList[i].m_iRank >= rank)
				return m_lPvPRankRewardDataList[i];
		}

		return null;
	}

	public Gacha GetGachaData(int id)
	{
		for(int i = 0; i < m_lGachaDataList.Count; ++i)
		{
			if(m_lGachaDataList[i].m_iId == id)
				return m_lGachaDataList[i];
		}

		return null;
	}

	public List<RewardData> GetRewardPackgeComponent(long id)
	{
		// The id is reduced through PublicFunction.GetItemId before lookup; null when no package
		// has that id.
		int _id = PublicFunction.GetItemId(id);
		if(m_dPackageRewardDataList.ContainsKey(_id))
			return m_dPackageRewardDataList[_id];

		return null;
	}
	
	public void ParseRewardData(JsonArrayCollection rewards)
	{
		// Cleared first, so the list holds only the latest array.
		m_lParseRewardDataList.Clear();
		
		for (int i = 0; i < rewards.Count; i++)
		{
			JsonObjectCollection rewardData = (JsonObjectCollection)rewards[i];
			Type type = (Type)int.Parse(rewardData["type"].GetValue().ToString());
			long refId =  long.Parse(rewardData["refId"].GetValue().ToString());

			string reference;
			// A Character "ref" is an object, kept as its JSON text for ParseCharacterReward to
			// parse again; other types keep the value's string.
			if(type == Type.Character)
			{
				JsonObjectCollection refData = (JsonObjectCollection)rewardData["ref"];
				reference = refData.ToString();
			}
			else
			{
				reference = rewardData["ref"].GetValue().ToString();
			}

			// Applied before it is recorded, so an exception here leaves the list holding only the
			// earlier entries.
			ParseReward(type, refId, reference);
			
			RewardData newData = new RewardData();
			newData.m_eType = type;
			newData.m_iRefId = refId;
			newData.m_strRef = reference;
			
			m_lParseRewardDataList.Add(newData);
		}
	}
	
	/// <summary>
	/// Only PrepareBuff, Character and Item do work; for PrepareBuff and Item, Ref must parse as an
	/// int or FormatException is thrown, and PrepareBuff casts RefId to int. NamedCitizen has no
	/// case and does nothing.
	/// </summary>
	void ParseReward(Type Type, long  RefId, string Ref)
	{
		switch(Type)
		{
		case Type.Gold:
			break;
		case Type.Ruby:
			break;
		case Type.PrepareBuff:
			ParsePrepareBuffReward((int)RefId ,int.Parse(Ref));
			break;
		case Type.Package:
			break;
		case Type.Gacha:
			break;
		case Type.Character:
			ParseCharacterReward(Ref);
			break;
		case Type.Item:
			ParseItemReward(RefId,int.Parse(Ref));
			break;
		case Type.MutationGacha:
			break;
		case Type.CitizenGacha:
			break;
		case Type.NamedCitizenGacha:
			break;
		case Type.Entity:
			break;
		case Type.Fuel:
			break;
		}
	}

	/// <summary>
	/// Adds to the current amount through PlayerManager's getter and setter.
	/// </summary>
	void ParseGoldReward(int gold)
	{
		int _gold = PlayerManager.GetInst().GetGold() + gold;
		PlayerManager.GetInst().SetGold(_gold);
	}

	void ParseRubyReward(int ruby)
	{
		int _ruby = PlayerManager.GetInst().GetRuby() + ruby;
		PlayerManager.GetInst().SetRuby(_ruby);
	}
	
	void ParsePrepareBuffReward(int id, int count)
	{
		BuffManager.GetInst().AddPrepareBuff(id, count);
	}

	void ParsePackageReward(int id, int count)
	{
	}

	void ParseGachaReward(int id, int count)
	{
	}

	void ParseCharacterReward(string data)
	{
		//새로 만든 캐릭터로공유합니다.
		JsonTextParser pTextParser = new JsonTextParser(); 
		JsonObjectCollection pChatData = (JsonObjectCollection)pTextParser.Parse(data);
		
		CharacterManager.CharacterOwn pCharacter = CharacterManager.GetInst().CreateCharacterOwn(pChatData);
		
		//이 캐릭을 팝업창에서 ok를 누르면 Items로 옮긴다..
		PlayerManager.GetInst().m_lWaitCharacterList.Add(pCharacter);
		// Only named characters (m_iNamedId not 0) are queued for collection marking.
		if(pCharacter.m_iNamedId != 0)
			list_Get.Add(new GetItemData{m_eType = Type.Character, m_iRefId = pCharacter.m_iNamedId});
	}

	void ParseItemReward( long id, int count)
	{
		InventoryManager.GetInst().AddItems(id, count);

		// Every item reward is queued, repeats included; marking it collected twice has no further
		// effect.
		list_Get.Add(new GetItemData{m_eType = Type.Item, m_iRefId = id});
	}

	/// <summary>
	/// A character entry marks its named data collected and checks its mask, suit and bot items; an
	/// item entry checks just that item.
	/// </summary>
	public void NewCollectionAdd()
	{
		for(int i = 0; i < list_Get.Count; ++i)
		{
			if( list_Get[i].m_eType == Type.Character)
			{
				CharacterManager.GetInst().GetCitizenNamedData((int)list_Get[i].m_iRefId).m_isCollect = true;
				CharacterManager.CitizenNamedData pNamedData = CharacterManager.GetInst().GetCitizenNamedData((int)list_Get[i].m_iRefId);

				CheckCharacterItem(pNamedData.m_iMaskItemId);
				CheckCharacterItem(pNamedData.m_iSuitItemId);
				CheckCharacterItem(pNamedData.m_iBotItemId);
			}
			else if( list_Get[i].m_eType == Type.Item)
			{
				CheckCharacterItem(list_Get[i].m_iRefId);
			}
		}

		list_Get.Clear();
	}

	public void CheckCharacterItem(long _id)
	{
		// Id 0 stands for no item and is skipped, so named data without a mask, suit or bot item
		// is handled.
		if(_id != 0 && ItemManager.GetInst().GetItemData(_id).m_isCollect == false)
			ItemManager.GetInst().GetItemData(_id).m_isCollect = true;
	}

	/// <summary>
	/// Filled by ParseCharacterReward and ParseItemReward, emptied by NewCollectionAdd.
	/// </summary>
	public List<GetItemData> list_Get = new List<GetItemData>();
	public class GetItemData
	{
		public Type m_eType;
		public long m_iRefId;
	}
}
