using UnityEngine;
using ChemiJson;

// The OK/Cancel popup: a message, a State that says what the OK button does and the data that action needs.
public class UI_OkCancel : MonoBehaviour
{
	public enum State
	{
		Customize_AD,
		Customize_Cube,
		DecomposeItem,
		DesireClear,
		EquipItem,
		GoMarket,
		GoogleMapping,
		InventoryUp,
		LevelUpClose,
		MappingLogin,
		RareFuel,
		RareSell,
		RecipeGoInven,
		RpCureInfo,
		WorkShopGoInven,
	}

	public State m_eState;
	public bool m_isTop;
	public JsonObjectCollection m_pDatas;

	public void OpenPanel(string typeText, State state, bool isTop, JsonObjectCollection iDatas)
	{
		m_eState = state;
		m_isTop = isTop;
		m_pDatas = iDatas;
		gameObject.SetActive(true);
		transform.Find("Label").GetComponent<UILabel>().text = typeText;
	}

	public void ClosePanel()
	{
		gameObject.SetActive(false);
	}
}
