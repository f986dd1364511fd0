/*
 * One game table: rows keyed by their GUID, kept in the order they were added. A row whose GUID
 * is already held is skipped, so the rows loaded first (the localisation pass) stay.
 */
using System;
using System.Collections.Generic;

public class T_GameDB<T>
{
	Dictionary<int, T> m_Data = new Dictionary<int, T>();
	List<T> m_Order = new List<T>();
	int m_OrderIndex = 0;

	public void AddData(T Data)
	{
		int GUID = (Data as BaseDBF).GUID;
		if (m_Data.ContainsKey(GUID))
		{
			return;
		}
		m_Data.Add(GUID, Data);
		m_Order.Add(Data);
	}

	public void AddDataFromList(List<T> DataList)
	{
		foreach (T Data in DataList)
		{
			AddData(Data);
		}
	}

	public T GetData(int GUID)
	{
		T Data;
		m_Data.TryGetValue(GUID, out Data);
		return Data;
	}

	public int GetDataSize()
	{
		return m_Order.Count;
	}

	public void Clear()
	{
		m_Data.Clear();
		m_Order.Clear();
		m_OrderIndex = 0;
	}

	public void ResetByOrder()
	{
		m_OrderIndex = 0;
	}

	/// <summary>
	/// Hands out the rows in the order they were added, then default (null) once all are out.
	/// </summary>
	public T GetDataByOrder()
	{
		if (m_OrderIndex >= m_Order.Count)
		{
			return default(T);
		}
		return m_Order[m_OrderIndex++];
	}

	public override string ToString()
	{
		return "T_GameDB<" + typeof(T).FullName + ">";
	}
}
