/*
 * Fills a panel with one row per required item, for three cases: a room floor's unlock conditions,
 * a crafting recipe's inputs, and a collection event's needed items. Each Open method shows the
 * panel, sets the description text and destroys the grid's old rows. It then adds a
 * go_ItemConditionThemaContent child for each entry and initialises it with the entry's two values
 * and the map list from PublicFunction.FindAppearMap. Last, it sizes the background to the row
 * count and repositions the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyScene_ItemExplainPanel : MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	private GameObject go_ItemConditionThemaContent;
	[SerializeField]
	private GameObject go_LabelContent;
	[SerializeField]
	private UIGrid gr_Item;
	[SerializeField]
	private UILabel lb_Desc;
	[SerializeField]
	private UISprite sp_BG;
	#endregion

	#region Public Function
	public void Show()
	{
		gameObject.SetActive(true);
	}
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	public void OpenRoomItemExplain(RoomManager.RoomFloorData _RoomFloorData)
	{
		Show();
		lb_Desc.text = LanguageManager.GetInst().GetText("UNLOCK_ROOM_ITEM_EXPLAIN");
		// Reads the child count once and then always destroys child 0. DestroyImmediate removes it
		// at once, so each pass reaches the next child, and every old row is gone after childCount
		// passes.
		for(int i=gr_Item.transform.childCount,j=0; j < i; j++)
		{
			Transform temp = gr_Item.transform.GetChild(0);
			DestroyImmediate(temp.gameObject);
		}
		// Counts only rows actually added, because conditions of other types are skipped and must
		// not add height.
		int iCount=0;
		for(int i=0; i < _RoomFloorData.m_aUnlockConditionId.Length; i++)
		{
			RoomManager.FloorUnlockCondition UnlockCondition = RoomManager.GetInst().GetFloorUnlockCondition(_RoomFloorData.m_aUnlockConditionId[i]);
			// Only conditions whose m_iType is 2 get a row; every other type is ignored.
			if(UnlockCondition.m_iType == 2)
			{
				GameObject new_Object = NGUITools.AddChild(gr_Item.gameObject,go_ItemConditionThemaContent);
				LobbyScene_UnlockFloorItemContent UnlockFloorItemContent = new_Object.GetComponent<LobbyScene_UnlockFloorItemContent>();

				List<int> li_FindMap = PublicFunction.FindAppearMap(UnlockCondition.m_iRefId);
				UnlockFloorItemContent.Init(UnlockCondition.m_iRefId,UnlockCondition.m_iRef,li_FindMap);
				iCount++;
			}
		}
		
		// The background grows by 200 per row on top of a base of 250, so two type-2 conditions
		// give 650.
		sp_BG.height = 250 + 200 * iCount;
		
		// Reposition lays the new children out in the grid once all of them are added.
		gr_Item.Reposition();
	}
	public void OpenCreftItemExplain(ItemManager.ItemRecipeData _itemRecipeData)
	{
		Show();
		lb_Desc.text = LanguageManager.GetInst().GetText("CREFT_ITEM_EXPLAIN");

		// Same clearing as for rooms; without it, rows from an earlier opening would stay under
		// the new ones.
		for(int i=gr_Item.transform.childCount,j=0; j < i; j++)
		{
			Transform temp = gr_Item.transform.GetChild(0);
			DestroyImmediate(temp.gameObject);
		}
		// m_aNeedItems is two-dimensional: row i holds the id in column 0, passed to FindAppearMap
		// and Init, and a second value in column 1, passed as Init's second argument.
		for(int i=0; i < _itemRecipeData.m_aNeedItems.GetLength(0); i++)
		{
			GameObject new_Object = NGUITools.AddChild(gr_Item.gameObject,go_ItemConditionThemaContent);
			LobbyScene_UnlockFloorItemContent UnlockFloorItemContent = new_Object.GetComponent<LobbyScene_UnlockFloorItemContent>();

			List<int> li_FindMap = PublicFunction.FindAppearMap(_itemRecipeData.m_aNeedItems[i,0]);
			UnlockFloorItemContent.Init(_itemRecipeData.m_aNeedItems[i,0],_itemRecipeData.m_aNeedItems[i,1],li_FindMap);
		}
		
		// Every recipe row gets a panel row, so the height uses the row count directly: three
		// needed items give 850.
		sp_BG.height = 250 + 200 * _itemRecipeData.m_aNeedItems.GetLength(0);

		gr_Item.Reposition();
	}

	public void OpenCollectionEventExplain(CollectionEventManager.EventItem _data)
	{
		Show();
		lb_Desc.text = LanguageManager.GetInst ().GetText ("COLLECTION_EVENT_ITEM_EXPLAIN");
		
		for(int i=gr_Item.transform.childCount,j=0; j < i; j++)
		{
			Transform temp = gr_Item.transform.GetChild(0);
			DestroyImmediate(temp.gameObject);
		}

		// No filtering here, so the number of rows equals li_NeedItem.Count, and each row takes
		// that entry's id and count.
		for(int i=0; i < _data.li_NeedItem.Count; i++)
		{
			GameObject new_Object = NGUITools.AddChild(gr_Item.gameObject,go_ItemConditionThemaContent);
			LobbyScene_UnlockFloorItemContent UnlockFloorItemContent = new_Object.GetComponent<LobbyScene_UnlockFloorItemContent>();
			List<int> li_FindMap = PublicFunction.FindAppearMap(_data.li_NeedItem[i].id);
			UnlockFloorItemContent.Init(_data.li_NeedItem[i].id,_data.li_NeedItem[i].count,li_FindMap);
		}
		
		sp_BG.height = 250 + 200 * _data.li_NeedItem.Count;
		gr_Item.Reposition();
	}
	#endregion
}
