/*
 * Fills one explore-info row: the message goes into the label on this object, and the child
 * "Sprite" is hidden for Normal rows or given an atlas, sprite name and scale for the other types.
 * For Item rows, the item's data from ItemManager picks the atlas and sprite-name prefix.
 */
using System;
using ChemiJson;
using UnityEngine;

public class PlayScene_ExploreInfoContent : MonoBehaviour
{
	public enum Type
	{
		Normal = 0,
		Gold,
		Ruby,
		Item
	}

	[HideInInspector] public Type m_eType;
	[HideInInspector] public string m_strMessage;
	[HideInInspector] public int m_iItemId;

	public UIAtlas m_pInvenAtlas;
	public UIAtlas m_pLobbyAtlas;
	public UIAtlas m_pThumbnailAtlas;

	/// <summary>
	/// The fields are stored before any display work. The id is read only for Item rows, so other
	/// types may leave it at 0.
	/// </summary>
	public void Init(string str, Type type, int id = 0)
	{
		m_strMessage = str;
		m_eType = type;
		m_iItemId = id;

		transform.GetComponent<UILabel>().text = str;

		// Normal hides the icon. Every other type shows it before the atlas is chosen.
		if(Type.Normal == type)
		{
			transform.Find("Sprite").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("Sprite").gameObject.SetActive(true);
				
			// 골드
			if(Type.Gold == type)
			{
				transform.Find("Sprite").GetComponent<UISprite>().atlas = m_pLobbyAtlas;
				transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_gold";
				transform.Find("Sprite").transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			// 루비
			else if(Type.Ruby == type)
			{
				transform.Find("Sprite").GetComponent<UISprite>().atlas = m_pLobbyAtlas;
				transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_ruby";
				transform.Find("Sprite").transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			// 장비
			else if(Type.Item == type)
			{
				ItemManager.ItemData itemData = ItemManager.GetInst().GetItemData(id);
				// Types 1 and 5 both end on the thumbnail atlas with an "item_" prefix. Any type
				// outside 1 to 5 gets the inventory atlas but keeps the sprite name it had before.
				if(1 == itemData.m_iType)
				{
					transform.Find("Sprite").GetComponent<UISprite>().atlas = m_pThumbnailAtlas;
					transform.Find("Sprite").GetComponent<UISprite>().spriteName = "item_" + itemData.m_strResName;
				}
				else
				{
					transform.Find("Sprite").GetComponent<UISprite>().atlas = m_pInvenAtlas;
					
					// 무기와 방어구는 inven_weapon/armor 
					if(2 == itemData.m_iType)
					{
						transform.Find("Sprite").GetComponent<UISprite>().spriteName = "inven_" + itemData.m_strResName;
					}
					// 가면
					else if(3 == itemData.m_iType)
					{
						transform.Find("Sprite").GetComponent<UISprite>().spriteName = "inven_mask_" + itemData.m_strResName;
					}
					// 펫
					else if(4 == itemData.m_iType)
					{
						transform.Find("Sprite").GetComponent<UISprite>().spriteName = "inven_pet_" + itemData.m_strResName;
					}
					// 코스튬
					else if(5 == itemData.m_iType)
					{
						transform.Find("Sprite").GetComponent<UISprite>().atlas = m_pThumbnailAtlas;
						transform.Find("Sprite").GetComponent<UISprite>().spriteName = "item_" + itemData.m_strResName;	//2015-04-09 빌드시(모바일 유니티 기준) 무기, 방어구, 마스크, 펫이 iten_ 아틀라스로 잡혔는데 코스튬은 item_ 아틀라스로 잡혀서 이렇게 코드 짬
					}
				}

				// Item icons are drawn at 1.3 scale. Gold and Ruby reset to 1, so a scale set by
				// an earlier call does not carry over.
				transform.Find("Sprite").transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
			}
		}
	}
}
