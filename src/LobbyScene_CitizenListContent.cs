using UnityEngine;

// A reused cell of the citizen list's UIReuseGrid: one citizen's name, level, HP and RP.
public class LobbyScene_CitizenListContent : UIReuseScrollViewCell
{
	public class CitizenListItemCellData : IReuseCellData
	{
		public int Index { get; set; }
		public CharacterManager.CharacterOwn m_pCharacterOwn;
	}

	CitizenListItemCellData m_pCellData;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_pCellData = CellData as CitizenListItemCellData;
		CharacterManager.CharacterOwn own = m_pCellData.m_pCharacterOwn;

		transform.Find("Name").GetComponent<UILabel>().text = own.m_pData.m_strName;
		transform.Find("Level").GetComponent<UILabel>().text = "Lv." + CharacterManager.GetInst().GetCitizenLevelByExp(own.GetExp());
		transform.Find("Hp/Label").GetComponent<UILabel>().text = CharacterManager.GetInst().GetNowHp(own) + " / " + CharacterManager.GetInst().GetMaxHp(own);
		transform.Find("Rp/Label").GetComponent<UILabel>().text = CharacterManager.GetInst().GetNowRp(own) + " / " + CharacterManager.GetInst().GetMaxRp(own);
	}

	public CitizenListItemCellData GetCellData()
	{
		return m_pCellData;
	}

	public CharacterManager.CharacterOwn GetCharacterOwn()
	{
		return m_pCellData.m_pCharacterOwn;
	}
}
