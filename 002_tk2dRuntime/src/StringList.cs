/*
 * Loads a CSV text asset from Resources and keeps the first column of each row as a list of
 * strings indexed by row number.
 */
using UnityEngine;
using System.Collections;

public class StringList
{
	private string[] m_Data;

	private StringList()
	{ }

	public StringList(string FileName)
	{
		TextAsset asset = (TextAsset)Resources.Load(FileName);
				
		System.Collections.ArrayList CsvData = CSVReader.CsvToArrayList(asset.text);
		m_Data = new string[CsvData.Count];
		for(int idx=0; idx<CsvData.Count; ++idx)
		{
			System.Collections.ArrayList row = (System.Collections.ArrayList)CsvData[idx];
			// Columns after the first are dropped.
			m_Data[idx] = (string)row[0];
		}		
	}

	public string GetData(int No)
	{
		if(m_Data == null)
			return null;
		// An index past the end returns null instead of throwing.
		if(m_Data.Length <= No)
			return null;
		return m_Data[No];
	}
	
	
	public int ListLength
	{
		get
		{
			if(m_Data == null)
				return 0;
			return m_Data.Length;
		}
	}
}
