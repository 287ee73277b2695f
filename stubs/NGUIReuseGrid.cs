// Stands in for the NGUI ReuseGrid add-on: a list that shows one cell, cloned from a cell prefab, per data item.
using System.Collections.Generic;
using UnityEngine;

public interface IReuseCellData
{
	int Index { get; set; }
}

public abstract class UIReuseScrollViewCell : MonoBehaviour
{
	public virtual int Index { get; set; }

	public abstract void UpdateData(IReuseCellData CellData);
}

public class UIReuseGrid : UIWidgetContainer
{
	public GameObject m_ScrollViewCellItem;

	private List<IReuseCellData> m_lDataList = new List<IReuseCellData>();

	public List<IReuseCellData> DataList
	{
		get { return m_lDataList; }
	}

	public IReuseCellData GetCellData(int index)
	{
		return index >= 0 && index < m_lDataList.Count ? m_lDataList[index] : null;
	}

	public void AddItem(IReuseCellData ListData, bool Update)
	{
		ListData.Index = m_lDataList.Count;
		m_lDataList.Add(ListData);
		if (Update)
			UpdateAllCellData();
	}

	// The items after the removed one move up one index.
	public void RemoveItem(IReuseCellData ListData, bool Update)
	{
		m_lDataList.Remove(ListData);
		for (int i = 0; i < m_lDataList.Count; i++)
			m_lDataList[i].Index = i;
		if (Update)
			UpdateAllCellData();
	}

	// One active child cell per data item, in order, each given its item and stacked downward.
	// The cell prefab is an asset, not a cell: one left among the children is taken out of the grid.
	public void UpdateAllCellData()
	{
		if (m_ScrollViewCellItem.transform.parent == transform)
			m_ScrollViewCellItem.transform.SetParent(null);
		while (transform.childCount < m_lDataList.Count)
			NGUITools.AddChild(gameObject, m_ScrollViewCellItem);
		while (transform.childCount > m_lDataList.Count)
			DestroyImmediate(transform.GetChild(transform.childCount - 1).gameObject);
		List<Transform> cells = new List<Transform>();
		for (int i = 0; i < m_lDataList.Count; i++)
		{
			Transform t = transform.GetChild(i);
			t.gameObject.SetActive(true);
			foreach (UIReuseScrollViewCell cell in t.GetComponentsInChildren<UIReuseScrollViewCell>(true))
			{
				if (cell.transform == t)
				{
					cell.Index = i;
					cell.UpdateData(m_lDataList[i]);
				}
			}
			cells.Add(t);
		}
		NGUIMath.StackDown(cells, Vector2.zero);
	}
}
