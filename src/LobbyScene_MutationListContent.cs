using System.Collections.Generic;
using UnityEngine;

// A reused cell of a mutant list's UIReuseGrid: a waiting mutant (taken into the chosen cure slot or banished), or one in the cure room (cured, hurried or turned citizen).
public class LobbyScene_MutationListContent : UIReuseScrollViewCell
{
	public class MutationListItemCellData : IReuseCellData
	{
		public int Index { get; set; }
		public CharacterManager.CharacterOwn m_pCharacterOwn;
	}

	MutationListItemCellData m_pCellData;

	// A cell per mutant in a list's grid; the cell prefab carries this script.
	public static void SetGrid(UIReuseGrid grid, IEnumerable<CharacterManager.CharacterOwn> mutants)
	{
		grid.m_ScrollViewCellItem.GetComponent<LobbyScene_MutationListContent>();
		grid.DataList.Clear();
		foreach (CharacterManager.CharacterOwn mutant in mutants)
		{
			MutationListItemCellData data = new MutationListItemCellData();
			data.m_pCharacterOwn = mutant;
			grid.AddItem(data, false);
		}
		grid.UpdateAllCellData();
	}

	public override void UpdateData(IReuseCellData CellData)
	{
		m_pCellData = CellData as MutationListItemCellData;
		CharacterManager.CharacterOwn own = m_pCellData.m_pCharacterOwn;

		transform.Find("Name").GetComponent<UILabel>().text = own.m_pData.m_strName;
		transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = PublicFunction.GetCharacterSkinName(own.m_pData.m_iSkinColorId, own.m_pData.m_iSexType, own.m_pData.m_iGrade);
		transform.Find("Pollution").GetComponent<UILabel>().text = own.m_iCureCount + " / " + own.m_pData.m_iStartPollutionLevel;

		// In the cure room a mutant is turned citizen once cured through, cured when its time is up, else hurried.
		bool isInRoom = RoomManager.GetInst().GetIsCharacterFloorData(own.m_iId) != null;
		bool isComplete = isInRoom && CharacterManager.GetInst().GetIsCureComplete(own);
		bool isCure = isInRoom && !isComplete && CharacterManager.GetInst().GetIsCure(own);
		transform.Find("ChangeBtn").gameObject.SetActive(isComplete);
		transform.Find("CureBtn").gameObject.SetActive(isCure);
		transform.Find("AccelBtn").gameObject.SetActive(isInRoom && !isComplete && !isCure);
		transform.Find("KickBtn").gameObject.SetActive(!isInRoom);
	}

	public MutationListItemCellData GetCellData()
	{
		return m_pCellData;
	}

	LobbyScene_Controller SelectThis()
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		lobby.m_pSelectCharacter = m_pCellData.m_pCharacterOwn;
		return lobby;
	}

	// A waiting mutant goes into the cure slot the list was opened for.
	public void OnClick()
	{
		if (RoomManager.GetInst().GetIsCharacterFloorData(m_pCellData.m_pCharacterOwn.m_iId) == null)
		{
			SelectThis().m_pLobbyWebRequest.RoomSlotEntry(false);
		}
	}

	public void CureBtn()
	{
		SelectThis().m_pLobbyWebRequest.CureMutation(false, false);
	}

	public void AccelBtn()
	{
		SelectThis().m_pLobbyWebRequest.CureMutation(true, false);
	}

	public void ChangeBtn()
	{
		SelectThis().m_pLobbyWebRequest.ChangeMutation(false);
	}

	public void KickBtn()
	{
		SelectThis().m_pFeedBackPanel.OpenListKickPanel(m_pCellData.m_pCharacterOwn, UI_BanishOkCancel.State.WaitCitizenKick);
	}
}
