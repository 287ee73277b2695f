using UnityEngine;

// A reused cell of a mutant list's UIReuseGrid (the waiting mutants, the cure room's mutants).
public class LobbyScene_MutationListContent : UIReuseScrollViewCell
{
	public class MutationListItemCellData : IReuseCellData
	{
		public int Index { get; set; }
		public CharacterManager.CharacterOwn m_pCharacterOwn;
	}

	MutationListItemCellData m_pCellData;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_pCellData = CellData as MutationListItemCellData;
		transform.Find("Name").GetComponent<UILabel>().text = m_pCellData.m_pCharacterOwn.m_pData.m_strName;
	}

	public MutationListItemCellData GetCellData()
	{
		return m_pCellData;
	}
}
