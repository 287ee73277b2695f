using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ChemiJson;

public class InventoryManager
{
		public List<InventoryData> m_lInventoryDataList;

		//보유 아이템.
		public List<ItemManager.Item> m_lItemInventory;

		//분해된 아이템.  (분해 결과창에서 3D 보여주기 위해 임시로 보유해놓음)
		public List<ItemManager.Item> m_lDecomposeItemList;

		//현재 인벤토리 레벨 (서버와 동일)
		public int m_iNowInventoryLevel;

		//장비강화를 하면 증가된 아이템을 파싱할건데 아이템id는? 등급강화와 레벨강화가 다름...
		public long m_iLastUpgradedItemId;

		private static InventoryManager m_pInst = null;

		public InventoryManager()
		{
				m_lInventoryDataList = new List<InventoryData>();
				m_lItemInventory = new List<ItemManager.Item>();
				m_lDecomposeItemList = new List<ItemManager.Item>();
		}

		/// <summary>
		/// Lazily created singleton; after Destroy the next call builds a new, empty instance.
		/// </summary>
		public static InventoryManager GetInst()
		{
				if (m_pInst == null)
				{
						m_pInst = new InventoryManager();
				}
				return m_pInst;
		}

		public void Destroy()
		{
				m_pInst = null;
		}

		public InventoryData GetInventoryData(int level)
		{
				for (int i = 0; i < m_lInventoryDataList.Count; i++)
				{
						if (m_lInventoryDataList[i].m_iLevel == level)
						{
								return m_lInventoryDataList[i];
						}
				}

				// Returns null when no entry has this level.
				return null;
		}

		// 그리드 최대 레벨정보 
		public int GetMaxLevel()
		{
				// Assumes the list is sorted by level with the highest last; an empty list throws
				// ArgumentOutOfRangeException.
				return m_lInventoryDataList[m_lInventoryDataList.Count - 1].m_iLevel;
		}


		//인벤토리에 인벤토리 데이터에 없는 아이템이 들어있을수있으니 주의!
		//아이템 id로 찾는 함수임! 해당 아이템의 srl값이 아님!!!
		public int GetItemHaveCount(int iId)
		{
				int iCount = 0;
				for (int i = 0; i < m_lItemInventory.Count; i++)
				{
						//전체 아이템중, 판별할 item의 table id 값이 같다면 인벤토리에 몇개 있는지 검증한다.
						if (m_lItemInventory[i].tableData.m_iId == iId)
						{
								//srl값으로 차감하는게 아니라 실제 아이템의 id값을 넣어줘야 한다.
								iCount += m_lItemInventory[i].m_iCount;
						}
				}

				return iCount;
		}

		// 상자에 들어있는아이템 개수 (옷, 마스크, 봇)
		public int GetNowItemCount()
		{
				int iCount = 0;
				for (int i = 0; i < m_lItemInventory.Count; i++)
				{
						if (false == m_lItemInventory[i].tableData.m_isInven)
						{
								continue;
						}

						iCount += m_lItemInventory[i].m_iCount;
				}

				return iCount;
		}

		// 이 아이템 들어오면 증가...
		public void AddItems(long srl, int count = 1)
		{
				PublicFunction.AddItem(m_lItemInventory, srl, count);

				//로비가 활성화된 상태에 도달하면, 비활성화 된 층을 활성화 시킨다. (첫 획득시)
				if (null != GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>())
				{
						GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().FloorUnlockStateCheck();
				}
		}

		// 이 아이템 감소
		public void MinusItem(long srl, int count)
		{
				PublicFunction.RemoveItem(m_lItemInventory, srl, count);
		}

		// 분해할때는 따로 모아두고 있음.	
		public void AddDecomposeItem(long srl, int count)
		{
				PublicFunction.AddItem(m_lDecomposeItemList, srl, count);
		}

		public void MinusDecomposeItem(long srl, int count)
		{
				PublicFunction.RemoveItem(m_lDecomposeItemList, srl, count);
		}

		//srl 값으로 아이템 체크
		public ItemManager.Item GetItem(long srl)
		{
				foreach (ItemManager.Item item in m_lItemInventory)
				{
						if (item.m_iSrl == srl)
						{
								return item;
						}
				}
				return null;
		}

		public void ParseSellsItem(Dictionary<string, object> request)
		{
				List<object> lItemsList = (List<object>)request["items"];

				//팔았으니까 차감해줌.
				for (int i = 0; i < lItemsList.Count; i++)
				{
						List<object> lAmountPair = (List<object>)lItemsList[i];
						// Each entry in items is a [srl, count] pair; the direct casts need the
						// values boxed as long and int, or they throw InvalidCastException.
						long iSrlForSell = (long)lAmountPair[0]; //srl
						int iCountForSell = (int)lAmountPair[1]; //count
						// The item data is fetched before MinusItem so the type is still known for
						// the sell missions after the item leaves the inventory.
						ItemManager.ItemData itemData = ItemManager.GetInst().GetItemData(iSrlForSell);

						MinusItem(iSrlForSell, iCountForSell);

						//Mission Data 
						MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellItem, 0, iCountForSell, 0);

						//Mission Data
						if (itemData.m_iType == (int)ItemManager.ePartType.eMaterial)
						{//material
								MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellMaterial, 0, iCountForSell, 0);
						}
						else if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
						{//clothes
								MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellCloth, 0, iCountForSell, 0);
						}
						else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
						{//mask
								MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellMask, 0, iCountForSell, 0);
						}
						else if (itemData.m_iType == (int)ItemManager.ePartType.eBot)
						{//bot
								MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellBot, 0, iCountForSell, 0);
						}
				}
		}

		// 레벨 강화
		public void ParseLevelUpItem(ChemiJson.JsonObjectCollection data, Dictionary<string, object> request)
		{
				// 캐릭터 레벨업 /////////////////////////////////////////
				if (true == request.ContainsKey("characterSrl"))
				{
						CharacterManager.CharacterOwn worker = null;

						ChemiJson.JsonObjectCollection characterLevelUpInfo = (ChemiJson.JsonObjectCollection)data["updateCharacter"];
						//업데이트 된 일꾼 정보가 들어있다면.
						if (null != characterLevelUpInfo)
						{
								for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; i++)
								{
										// characterSrl is parsed from the request on every pass of
										// the loop and compared against m_iId.
										if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
										{
												worker = PlayerManager.GetInst().m_lCharacterList[i];
												worker.m_iRp = int.Parse((characterLevelUpInfo["rp"].GetValue()).ToString());
												break;
										}
								}
						}

						// 강화석으로 대체한 아이템 srl 
						long vid = long.Parse((data["changeUpgradeItemId"]).ToString());
						//바꾼 아이템이 있다면
						if (0 != vid)
						{
								CharacterManager.GetInst().EquipItem(worker, vid, false);
						}
				}
				else
				{
						long vid = long.Parse((data["changeUpgradeItemId"]).ToString());
						long getItemId = long.Parse(request["upgradeItem"].ToString());
						//바꾼 아이템이 있다면
						if (0 != vid)
						{
								// The id to show differs by outcome: a replaced item gives its new
								// srl, otherwise the requested upgradeItem keeps showing.
								m_iLastUpgradedItemId = vid;
								AddItems(vid, 1);
						}
						else
						{//강화에 실패했더라도 이아이템을 입는다면 나타내줌
								m_iLastUpgradedItemId = getItemId;
						}
				}
		}

		// 그레이드 강화  // 여기서 캐릭터 강화를 같이 파싱해버림 ㅜㅜ
		public void ParseGradeUpItem(ChemiJson.JsonObjectCollection data, Dictionary<string, object> request)
		{
				// Grade-up reuses the level-up parsing, so the replaced item and
				// m_iLastUpgradedItemId are updated before the success flag is read.
				ParseLevelUpItem(data, request);

				// 성공여부
				if (int.Parse((data["upgradeSuccess"]).ToString()) == 1)
				{
						//로비에서는 Controller가 살아있죠.. 작업실이 살아있는경우는 로비밖에없음이건...
						if (null != GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>())
						{
								GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().SetGradeUpSuccessResult(true);
						}
				}
				else
				{
						//로비에서는 Controller가 살아있죠.. 작업실이 살아있는경우는 로비밖에없음이건...
						if (null != GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>())
						{
								GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().SetGradeUpSuccessResult(false);
						}
				}
		}

		public void ParseFuelItems(Dictionary<string, object> request)
		{
				// Fuel replies use the same [srl, count] pairs as selling and only remove items,
				// with no mission progress.
				List<object> lRequestItemsList = (List<object>)request["items"];
				for (int i = 0; i < lRequestItemsList.Count; i++)
				{
						List<object> lItemPairList = (List<object>)lRequestItemsList[i];
						long srl = (long)lItemPairList[0];
						int count = (int)lItemPairList[1];
						MinusItem(srl, count);
				}
		}

		public void ParseDecomposeItem(ChemiJson.JsonObjectCollection data, Dictionary<string, object> request)
		{
				//분해된 아이템 바꿔줌
				//새로 받은 건 새롭게 보유해줌. 

				//서버로부터 받아왔어요
				m_lDecomposeItemList.Clear(); //먼저 미리 비우고... 새로받은 아이템 목록만 가지고있게 한다.

				//Mission Data
				MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.DecomItem, 0, 1, 0);

				//Mission Data
				ItemManager.ItemData itemData = ItemManager.GetInst().GetItemData(long.Parse(request["id"].ToString()));
				// Type 1 (material) has no dismantle mission here, unlike selling.
				if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
				{//clothes
						MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.DecomCloth, 0, 1, 0);
				}
				else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
				{//mask
						MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.DecomMask, 0, 1, 0);
				}
				else if (itemData.m_iType == (int)ItemManager.ePartType.eBot)
				{//bot
						MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.DecomBot, 0, 1, 0);
				}

				MinusItem(long.Parse(request["id"].ToString()), 1);
				//jsonArray 리스트 형태로 아이템 처리
				ChemiJson.JsonArrayCollection getItemJsonData = (ChemiJson.JsonArrayCollection)data["pickItemIds"];
				for (int i = 0; i < getItemJsonData.Count; ++i)
				{
						//서버의 아이템 처리
						long vid = long.Parse((getItemJsonData[i]).ToString());

						//게임에 인벤토리과 분해용 아이템 리스트에 모두 각각 아이템을 하나씩 넣어줌... 기왕 서버에서 받은 값 바로 처리해버림
						AddItems(vid, 1);
						AddDecomposeItem(vid, 1);
				}
		}
		public void ParseProductItem(ChemiJson.JsonObjectCollection data, Dictionary<string, object> request)
		{
				// characterSrl 
				ChemiJson.JsonObjectCollection productInfo = (ChemiJson.JsonObjectCollection)data["character"];

				for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; i++)
				{
						if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
						{
								PlayerManager.GetInst().m_lCharacterList[i].m_isSlotStart = false;
								PlayerManager.GetInst().m_lCharacterList[i].m_iSlotStartTime = int.Parse((productInfo["shelterRoomTaskStartTs"].GetValue()).ToString());
								PlayerManager.GetInst().m_lCharacterList[i].m_iProductItemRecipeId = 0;
								break;
						}
				}

				//얻은 아이템 
				ItemManager.ItemRecipeData itemRecipeData = ItemManager.GetInst().GetItemRecipeData(int.Parse(request["itemRecipeId"].ToString()));
				ItemManager.ItemData itemData = ItemManager.GetInst().GetItemData(itemRecipeData.m_iProductItemId);
				// The recipe's product id is passed to AddItems, which otherwise takes a srl.
				AddItems(itemData.m_iId, 1);

				//Mission Data 
				MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.MakeItem, 0, 1, 0);
				if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
				{//clothes
						MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.MakeCloth, 0, 1, 0);
				}
				else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
				{//mask
						MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.MakeMask, 0, 1, 0);
				}
				else if (itemData.m_iType == (int)ItemManager.ePartType.eBot)
				{//bot
						MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.MakeBot, 0, 1, 0);
				}
		}

		public class InventoryData
		{
				public int m_iLevel;
				public int m_iCount;
				public int m_iUpgrade;
		}
}
