/*
 * Pool of GameObjects built by a caller-supplied factory. Idle objects sit inactive on
 * m_pObjStack, and handed-out objects are tracked in m_pObjList.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjPool
{
	private int m_iAllocateCount;

	public delegate GameObject Initializer();
	Initializer initializer;

	public Stack<GameObject> m_pObjStack;
	public List<GameObject> m_pObjList;

	public ObjPool() { }
	/// <summary>
	/// ac is both the initial batch size and the refill size. The parameterless constructor leaves
	/// both collections null, and Dispose returns early in that case.
	/// </summary>
	public ObjPool( int ac, Initializer fn )
	{
		m_iAllocateCount = ac;
		m_pObjStack = new Stack<GameObject>();
		m_pObjList = new List<GameObject>();

		initializer = fn;
	}

	public void Allocate()
	{
		for( int i = 0; i < m_iAllocateCount; ++i )
		{
			m_pObjStack.Push( initializer() );
		}
	}

	public GameObject PopObject()
	{
		// An empty stack triggers a refill of ac objects. With ac of zero nothing is added, and
		// Pop throws InvalidOperationException.
		if( m_pObjStack.Count <= 0 )
			Allocate();

		GameObject go = m_pObjStack.Pop();
		m_pObjList.Add( go );

		go.gameObject.SetActive( true );

		return go;
	}

	public void PushObject( GameObject obj )
	{
		obj.gameObject.SetActive( false );
		m_pObjList.Remove( obj );
		m_pObjStack.Push( obj );
	}

	public void AllPushObject()
	{
		for( int i = 0; i < m_pObjList.Count; ++i )
		{
			m_pObjList[i].SetActive( false );
			m_pObjStack.Push( m_pObjList[i] );
		}

		m_pObjList.Clear();
	}

	public void Dispose()
	{
		if( (null == m_pObjStack) || (null == m_pObjList) )
			return;

		// Live objects are moved to the stack first, so one loop destroys every object the pool
		// created.
		m_pObjList.ForEach( obj =>
			{
				m_pObjStack.Push( obj );
			} );

		while( 0 < m_pObjStack.Count )
		{
			GameObject obj = m_pObjStack.Pop();
			Object.Destroy( obj );
		}

		m_pObjList.Clear();
		m_pObjStack.Clear();
	}
}
