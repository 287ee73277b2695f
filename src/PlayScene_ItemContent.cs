using UnityEngine;

/// <summary>
/// Item or reward card. Awake caches the child widgets, so InitContent and InitReward must run
/// after Awake.
/// </summary>
public class PlayScene_ItemContent : MonoBehaviour
{
	public UIAtlas m_pInvenAtlas;
	public UIAtlas m_pItemAtlas;
	public UIAtlas m_pLobbyAtlas;

	// Menu Content
	private UISprite sp_BG;
	private UISprite sp_Icon;
	private UILabel lb_Count;
	private UILabel lb_Name;
	private UILabel lb_AblilityName;
	private UILabel lb_AblilityValue;
	GameObject newAlram;

	GameObject gold;
	GameObject goldIcon;

	void Awake()
	{
		// Menu Content
		this.sp_BG = this.transform.Find("ItemImg").GetComponent<UISprite>();
		this.sp_Icon = this.transform.Find("ItemImg/Img").GetComponent<UISprite>();
		this.lb_Count = this.transform.Find("Count").GetComponent<UILabel>();
		this.lb_Name = this.transform.Find("Name").GetComponent<UILabel>();
		this.lb_AblilityName = this.transform.Find("AbilityName1").GetComponent<UILabel>();
		this.lb_AblilityValue = this.transform.Find("AbilityValue1").GetComponent<UILabel>();
		this.newAlram = this.transform.Find("NewAlram").gameObject;
		this.gold = this.transform.Find("Gold").gameObject;
		this.goldIcon = this.transform.Find("Sprite").gameObject;
	}
	/// <summary>
	/// Fills the card from the item table. newAlram and the sell price are refreshed on every call.
	/// </summary>
	public void InitContent(int id, int count)
	{
		ItemManager.ItemData itemData = ItemManager.GetInst().GetItemData(id);	//ItemTable 에 이런 아이템 있는지 체크해서 가져옴

		newAlram.SetActive(ItemManager.GetInst().isNewCollectItem(id));

		// 아이콘, 이름 세팅
		PublicFunction.IconSetting(
			(int)RewardManager.Type.Item,	//아이템인가
			id,	//ItemTable ID 값이냐
			count,	//count	//어차피 1 개 데이터에 따라서 다름
			sp_BG,	//타입별로 배경
			sp_Icon,
			lb_Count, 
			m_pItemAtlas, 
			m_pInvenAtlas,
			m_pLobbyAtlas);

		// 강화 비얄용(2015-05-04)
		PublicFunction.IconSetting_Upgrade(id, this.gameObject);

		lb_Name.text = string.Format("[{0}]", PublicFunction.GetItemDesc((int)RewardManager.Type.Item,	//GetItemDesc 무슨타입 몇 갯수
			id, count));

		// These locals hide the fields cached in Awake. They look up the same children by name.
		UILabel lb_AblilityName = this.transform.Find("AbilityName1").GetComponent<UILabel>();
		UILabel lb_AblilityValue = this.transform.Find("AbilityValue1").GetComponent<UILabel>();
		ItemManager.GetInst().SetAbilityDesc(itemData.m_iId,	// 아이템의 아이디 값
											lb_AblilityName,	//1_여기에 
											lb_AblilityValue);	//2_여기에 

		// Price widgets are hidden first, so a reused card shows a price only when m_isSell is
		// set.
		goldIcon.gameObject.SetActive(false);
		this.gold.SetActive(false);
		// 골드
		if(itemData.m_isSell)	//Table에 있는 m_isSell
		{
			goldIcon.SetActive(true);
			this.gold.SetActive(true);
			// The sell price comes from the grade table, keyed by the item's type, grade and grade
			// level.
			this.transform.Find("Gold").GetComponent<UILabel>().text = ItemManager.GetInst().GetItemGrade(
				itemData.m_iType,	//아이템 타입 //GetItemGradeTB(aiBaseValue, iGrade, iGradeLevel)
				itemData.m_iGrade,
				itemData.m_iGradeLevel).m_iSellGold.ToString();	//판매가격 Table에서 해당 내용 찾아 오는 거임
		}
	}

	/// <summary>
	/// 보상쪽에 간략한 정보 셋팅 해줌. 상점이랑 구매 쪽도 써도 될듯.
	/// 2015-05-29
	/// </summary>
	public void InitReward(int type, long refid, int stRef)
	{
		// Rewards never show the new-item marker.
		this.newAlram.SetActive(false);

		// Passing a null item clears the upgrade display left by an earlier item.
		PublicFunction.IconSetting_Upgrade(null, this.gameObject);


		// Ability text is cleared first, because only type 7 fills it in again below.
		this.lb_AblilityName.text = string.Empty;
		this.lb_AblilityValue.text = string.Empty;
		PublicFunction.IconSetting(		//아이템의 실질적인 모든 것 세팅
			type, refid, stRef, this.sp_BG, this.sp_Icon, this.lb_Count, this.m_pItemAtlas, this.m_pInvenAtlas, this.m_pLobbyAtlas);	//사운드, 능력치 이외의 나머지 모든 것

		// 아이템인 경우만 능력치 보여줌
		if((int)RewardManager.Type.Item == type)
		{
			ItemManager.GetInst().SetAbilityDesc(refid, this.lb_AblilityName, this.lb_AblilityValue);	//능력치 수치 

			// 강화 비얄용(2015-05-04)
			PublicFunction.IconSetting_Upgrade(refid, this.gameObject);				//무슨 기능인지 Upgrade에 가 보면 앎 강화가 아님
		}

		this.lb_Name.text = string.Format("[{0}]", PublicFunction.GetItemDesc(type, refid, stRef));	//이름 표기

		// Rewards never show a sell price.
		this.goldIcon.SetActive(false);
		this.gold.SetActive(false);
	}
} // class PlayScene_ItemContent
