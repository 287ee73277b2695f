/*
 * Fills one collection-book cell for an item, a named citizen or a monster, chosen by the type
 * code passed to Init. Init stores the reference id, resets the frame, hides all three child
 * groups and calls one setter. That setter shows its group and reads the id from the matching
 * manager. Each setter then picks a collected view with real art and details, or a locked view
 * with a placeholder icon and the shared Lock overlay. Init must run before any setter, because
 * the setters rely on the cached child groups and id.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ChemiJson;

public class LobbyScene_CollectionContent : MonoBehaviour
{

	//-----------------------------------------------
	// Layout
	//-----------------------------------------------
	private int m_iRefId;

	/// <summary>
	/// Child groups found by name under this cell in Init; after Init with type 1, 2 or 3 exactly
	/// one of them is active.
	/// </summary>
	private GameObject m_pItemSet;
	private GameObject m_pNamedCitizenSet;
	private GameObject m_pMonsterSet;

	/// <summary>
	/// Inspector-assigned atlases: locked views draw placeholders from the lobby atlas, and
	/// unlocked views switch to the atlas that holds the real art.
	/// </summary>
	public UIAtlas m_pLobbyAtlas;
	public UIAtlas m_pCharacterThumbnailAtlas;
	public UIAtlas m_pInvenAtlas;
	public UIAtlas m_pItemAtlas;
	public UIAtlas m_pMonsterThumbnilaAtlas;

	//-----------------------------------------------
	// Function & System
	//-----------------------------------------------
	public void Init(int type, int id)
	{
		// Type 1 is an item, 2 a named citizen and 3 a monster; any other value leaves all three
		// groups hidden and the Lock overlay untouched. The frame is reset to the plain small box
		// first because the citizen and monster setters only overwrite it for higher rarity, so a
		// cell set up again keeps no earlier rare frame.
		m_iRefId = id;

		this.gameObject.GetComponent<UISprite>().spriteName = "lobby_content_box_small";
		m_pItemSet = this.transform.Find("Item").gameObject;
		m_pNamedCitizenSet = this.transform.Find("NamedCitizen").gameObject;
		m_pMonsterSet = this.transform.Find("Monster").gameObject;

		// Hiding all three before choosing keeps a cell that is set up again from showing two
		// groups at once.
		m_pItemSet.SetActive(false);
		m_pNamedCitizenSet.SetActive(false);
		m_pMonsterSet.SetActive(false);

		if(type == 1)
			ItemSet();
		else if(type == 2)
			NamedCitizenSet();
		else if(type == 3)
			MonsterSet();
	}

	private void ItemSet()
	{
		// The cell frame and icon backing come from the item grade in both the collected and
		// locked views.
		m_pItemSet.SetActive(true);

		ItemManager.ItemData _pData = ItemManager.GetInst().GetItemData(m_iRefId);

		// The Pillage marker starts hidden and is shown below only for a collected item whose
		// m_isPillage is false.
		m_pItemSet.transform.Find("Pillage").gameObject.SetActive(false);

		UISprite _SpBack = this.gameObject.GetComponent<UISprite>();
		_SpBack.spriteName = PublicFunction.GetGradeBG_Big(_pData.m_iGrade);

		UISprite _SpItemBack = m_pItemSet.transform.Find("ImgBack").GetComponent<UISprite>();
		_SpItemBack.spriteName = PublicFunction.GetGradeBG(_pData.m_iGrade);

		if(_pData.m_isCollect)
		{
			if(!_pData.m_isPillage)
				m_pItemSet.transform.Find("Pillage").gameObject.SetActive(true);

			UILabel _LbName = m_pItemSet.transform.Find("Name").GetComponent<UILabel>();
			_LbName.gameObject.SetActive(true);
			// The description is wrapped in brackets, e.g. "[Name]"; it is fetched with the Item
			// reward type, the item id and 0.
			_LbName.text = "[" + PublicFunction.GetItemDesc((int)RewardManager.Type.Item, _pData.m_iId, 0) + "]";

			UILabel _LbAbilityName1 = m_pItemSet.transform.Find("AbilityName1").GetComponent<UILabel>();
			UILabel _LbAbilityValue1 = m_pItemSet.transform.Find("AbilityValue1").GetComponent<UILabel>();
			_LbAbilityName1.gameObject.SetActive(true);
			_LbAbilityValue1.gameObject.SetActive(true);
			// ItemManager fills the text of these two labels from the item id.
			ItemManager.GetInst().SetAbilityDesc(_pData.m_iId, _LbAbilityName1, _LbAbilityValue1);

			this.transform.Find("Lock").gameObject.SetActive(false);

			UISprite _SpItemImgBack = m_pItemSet.transform.Find("ImgBack/Img").GetComponent<UISprite>();

			// Materials use the item atlas with "item_" plus the resource name, e.g. resource name
			// abc gives item_abc; every other part type takes its icon name from
			// PublicFunction.GetIconName in the inventory atlas.
			if(_pData.m_iType == (int)ItemManager.ePartType.eMaterial)
			{
				_SpItemImgBack.atlas = m_pItemAtlas;
				_SpItemImgBack.spriteName = "item_" + _pData.m_strResName;
			}
			else
			{
				_SpItemImgBack.atlas = m_pInvenAtlas;
				_SpItemImgBack.spriteName = PublicFunction.GetIconName((int)RewardManager.Type.Item, _pData.m_iId);
			}
		}
		else
		{
			// The name and ability labels are hidden here and shown again in the collected branch.
			m_pItemSet.transform.Find("Name").gameObject.SetActive(false);
			m_pItemSet.transform.Find("AbilityName1").gameObject.SetActive(false);
			m_pItemSet.transform.Find("AbilityValue1").gameObject.SetActive(false);
			// In the locked view the Lock overlay covers the whole cell and the icon switches to
			// the lobby atlas for a part-type placeholder.
			this.transform.Find("Lock").gameObject.SetActive(true);
			m_pItemSet.transform.Find("ImgBack").Find("Img").GetComponent<UISprite>().atlas = m_pLobbyAtlas;

			// Only the material, suit, mask and bot types have a placeholder; any other type keeps
			// the sprite name the Img already had, now looked up in the lobby atlas.
			if(_pData.m_iType == (int)ItemManager.ePartType.eMaterial)
				m_pItemSet.transform.Find("ImgBack").Find("Img").GetComponent<UISprite>().spriteName = "lobby_collection_material";
			else if(_pData.m_iType == (int)ItemManager.ePartType.eSuit)
				m_pItemSet.transform.Find("ImgBack").Find("Img").GetComponent<UISprite>().spriteName = "lobby_collection_clothing";
			else if(_pData.m_iType == (int)ItemManager.ePartType.eMask)
				m_pItemSet.transform.Find("ImgBack").Find("Img").GetComponent<UISprite>().spriteName = "lobby_collection_mask";
			else if(_pData.m_iType == (int)ItemManager.ePartType.eBot)
				m_pItemSet.transform.Find("ImgBack").Find("Img").GetComponent<UISprite>().spriteName = "lobby_collection_bot";
		}
		// Runs after either branch, so the icon is resized to the native size of whichever sprite
		// was just set.
		m_pItemSet.transform.Find("ImgBack").Find("Img").GetComponent<UISprite>().MakePixelPerfect();
	}

	private void NamedCitizenSet()
	{
		m_pNamedCitizenSet.SetActive(true);

		// The profile frame defaults to the common box. Only rarity 2 or 3 replaces both it and
		// the cell frame with the _rare or _uniq variants; other values keep the plain sprites.
		CharacterManager.CitizenNamedData _pData = CharacterManager.GetInst().GetCitizenNamedData(m_iRefId);

		m_pNamedCitizenSet.transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox";

		if(_pData.m_iRareType == 2)
		{
			this.gameObject.GetComponent<UISprite>().spriteName = "lobby_content_box_small_rare";
			m_pNamedCitizenSet.transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_rare";
		}
		else if(_pData.m_iRareType == 3)
		{
			this.gameObject.GetComponent<UISprite>().spriteName = "lobby_content_box_small_uniq";
			m_pNamedCitizenSet.transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_uniq";
		}

		// In the collected view the portrait is built from stacked Body, Face, Hair, Suit and Mask
		// sprites under CitizenImg, each named from the citizen's data.
		if(_pData.m_isCollect)
		{
			this.transform.Find("Lock").gameObject.SetActive(false);

			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Hair").gameObject.SetActive(true);
			// Hair is switched back to the character thumbnail atlas because the locked view
			// borrows it for the lobby placeholder.
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Hair").GetComponent<UISprite>().atlas = m_pCharacterThumbnailAtlas;

			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Body").gameObject.SetActive(true);
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Suit").gameObject.SetActive(true);
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Mask").gameObject.SetActive(true);
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Face").gameObject.SetActive(true);

			// The face sprite is "thumbnail_" plus the face's resource name plus "_happy".
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Face").GetComponent<UISprite>().spriteName = "thumbnail_" + CharacterManager.GetInst().GetFaceData(_pData.m_iFaceId).m_strCitizenResName + "_happy";

			string strSex = string.Empty;

			// Sex type 2 adds the _w suffix, which is used only for suit sprites that are not
			// shared between sexes.
			if(_pData.m_iSexType == 2)
				strSex = "_w";

			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Body").GetComponent<UISprite>().spriteName = PublicFunction.GetCharacterSkinName(_pData.m_iSkinColorId, _pData.m_iSexType, 2);

			// Hair, suit and mask are hidden first and shown again only when the citizen has that
			// part; an id of 0 means none.
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Hair").gameObject.SetActive(false);
			if(_pData.m_iHairId != 0)
			{
				m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Hair").gameObject.SetActive(true);
				m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Hair").GetComponent<UISprite>().spriteName = "thumbnail_hair_" + CharacterManager.GetInst().GetHairData(_pData.m_iHairId).m_strCitizenResName;
			}

			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Suit").gameObject.SetActive(false);
			// The suit is drawn only if the referenced item really is a suit. For example, sex
			// type 2 with a non-shared suit of resource name abc gives thumbnail_abc_w, and a
			// shared suit gives thumbnail_abc.
			if(_pData.m_iSuitItemId != 0 && ItemManager.GetInst().GetItemData(_pData.m_iSuitItemId).m_iType == (int)ItemManager.ePartType.eSuit)
			{
				m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Suit").gameObject.SetActive(true);

				if(!ItemManager.GetInst().GetSuitItemDataByItemId(_pData.m_iSuitItemId).m_isSexSharing)
					m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Suit").GetComponent<UISprite>().spriteName = "thumbnail_" + ItemManager.GetInst().GetItemData(_pData.m_iSuitItemId).m_strResName + strSex;
				else
					m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Suit").GetComponent<UISprite>().spriteName = "thumbnail_" + ItemManager.GetInst().GetItemData(_pData.m_iSuitItemId).m_strResName;
			}

			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Mask").gameObject.SetActive(false);
			// The mask gets the same type check and uses the thumbnail_mask_ prefix.
			if(_pData.m_iMaskItemId != 0 && ItemManager.GetInst().GetItemData(_pData.m_iMaskItemId).m_iType == (int)ItemManager.ePartType.eMask)
			{
				m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Mask").gameObject.SetActive(true);
				m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Mask").GetComponent<UISprite>().spriteName = "thumbnail_mask_" + ItemManager.GetInst().GetItemData(_pData.m_iMaskItemId).m_strResName;
			}

			m_pNamedCitizenSet.transform.Find("Name").gameObject.SetActive(true);
			// The name label shows the localized NAME text, a colon and the citizen's name; the
			// job text key is JOB_ plus the job id.
			m_pNamedCitizenSet.transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NAME") + " : " + _pData.m_strName;

			m_pNamedCitizenSet.transform.Find("Job").gameObject.SetActive(true);
			m_pNamedCitizenSet.transform.Find("Job").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("JOB") + " : " + LanguageManager.GetInst().GetText("JOB_" + _pData.m_iJobId);

			m_pNamedCitizenSet.transform.Find("AbilityGrid").gameObject.SetActive(true);
			// Each slider is the stat divided by its maximum, which is parsed from the global
			// constant string. For example, Con 30 with ABILITY_CON_MAX of 60 gives 0.5.
			// float.Parse throws if the constant is not a number.
			m_pNamedCitizenSet.transform.Find("AbilityGrid").Find("Con").Find("Slider").GetComponent<UISlider>().value = (((float)(_pData.m_iCon)) / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_CON_MAX")));
			m_pNamedCitizenSet.transform.Find("AbilityGrid").Find("Dex").Find("Slider").GetComponent<UISlider>().value = (((float)(_pData.m_iDex)) / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_DEX_MAX")));
			m_pNamedCitizenSet.transform.Find("AbilityGrid").Find("Str").Find("Slider").GetComponent<UISlider>().value = (((float)(_pData.m_iStr)) / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_STR_MAX")));
			m_pNamedCitizenSet.transform.Find("AbilityGrid").Find("Luck").Find("Slider").GetComponent<UISlider>().value = (((float)(_pData.m_iLuck)) / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_LUCK_MAX")));

			// The labels show the raw stat over the constant text, e.g. 30/60.
			m_pNamedCitizenSet.transform.Find("AbilityGrid").Find("Con").Find("Label").GetComponent<UILabel>().text = _pData.m_iCon + "/" + GlobalManager.GetInst().GetConstValue("ABILITY_CON_MAX");
			m_pNamedCitizenSet.transform.Find("AbilityGrid").Find("Dex").Find("Label").GetComponent<UILabel>().text = _pData.m_iDex + "/" + GlobalManager.GetInst().GetConstValue("ABILITY_DEX_MAX");
			m_pNamedCitizenSet.transform.Find("AbilityGrid").Find("Str").Find("Label").GetComponent<UILabel>().text = _pData.m_iStr + "/" + GlobalManager.GetInst().GetConstValue("ABILITY_STR_MAX");
			m_pNamedCitizenSet.transform.Find("AbilityGrid").Find("Luck").Find("Label").GetComponent<UILabel>().text = _pData.m_iLuck + "/" + GlobalManager.GetInst().GetConstValue("ABILITY_LUCK_MAX");
		}
		else
		{
			// In the locked view only the Hair layer stays visible, reused to show the citizen
			// placeholder from the lobby atlas; the other layers, the name, the job and the
			// ability grid are hidden.
			this.transform.Find("Lock").gameObject.SetActive(true);

			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Hair").gameObject.SetActive(true);
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Hair").GetComponent<UISprite>().atlas = m_pLobbyAtlas;
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Hair").GetComponent<UISprite>().spriteName = "lobby_collection_citizen";

			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Body").gameObject.SetActive(false);
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Suit").gameObject.SetActive(false);
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Mask").gameObject.SetActive(false);
			m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Face").gameObject.SetActive(false);

			m_pNamedCitizenSet.transform.Find("Name").gameObject.SetActive(false);
			m_pNamedCitizenSet.transform.Find("Job").gameObject.SetActive(false);
			m_pNamedCitizenSet.transform.Find("AbilityGrid").gameObject.SetActive(false);
		}

		// Resizes the layers to their sprites after both branches; Face is not included.
		m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Hair").GetComponent<UISprite>().MakePixelPerfect();
		m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Body").GetComponent<UISprite>().MakePixelPerfect();
		m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Suit").GetComponent<UISprite>().MakePixelPerfect();
		m_pNamedCitizenSet.transform.Find("CitizenImg").Find("Mask").GetComponent<UISprite>().MakePixelPerfect();
	}

	private void MonsterSet()
	{
		m_pMonsterSet.SetActive(true);

		MonsterManager.MonsterData _pData = MonsterManager.GetInst().GetMonsterData(m_iRefId);
		// The frame defaults to the common profile box; the monster grade is compared with
		// ItemManager's rare and unique grade values to pick the matching frames.
		m_pMonsterSet.transform.Find("MonsterImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox";

		if(_pData.m_iGrade == (int)ItemManager.eGradeType.eRare)
		{
			this.gameObject.GetComponent<UISprite>().spriteName = "lobby_content_box_small_rare";
			m_pMonsterSet.transform.Find("MonsterImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_rare";
		}
		else if(_pData.m_iGrade == (int)ItemManager.eGradeType.eUnique)
		{
			this.gameObject.GetComponent<UISprite>().spriteName = "lobby_content_box_small_uniq";
			m_pMonsterSet.transform.Find("MonsterImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_uniq";
		}

		// A killed monster shows its localized name, keyed MONSTER_ plus the id, and its
		// thumbnail_monster_ sprite from the monster thumbnail atlas; other monsters show the
		// lobby placeholder under the Lock overlay.
		if(_pData.m_isKill)
		{
			m_pMonsterSet.transform.Find("Name").gameObject.SetActive(true);
			m_pMonsterSet.transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MONSTER_" + _pData.m_iId);

			m_pMonsterSet.transform.Find("MonsterImg").Find("Img").GetComponent<UISprite>().atlas = m_pMonsterThumbnilaAtlas;
			m_pMonsterSet.transform.Find("MonsterImg").Find("Img").GetComponent<UISprite>().spriteName = "thumbnail_monster_" + MonsterManager.GetInst().GetMonsterData(m_iRefId).m_strThumbnailName;
			this.transform.Find("Lock").gameObject.SetActive(false);
		}
		else
		{
			m_pMonsterSet.transform.Find("Name").gameObject.SetActive(false);
			m_pMonsterSet.transform.Find("MonsterImg").Find("Img").GetComponent<UISprite>().atlas = m_pLobbyAtlas;
			m_pMonsterSet.transform.Find("MonsterImg").Find("Img").GetComponent<UISprite>().spriteName = "lobby_collection_monster";
			this.transform.Find("Lock").gameObject.SetActive(true);
		}
	}
}
