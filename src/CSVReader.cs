using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a CSV file into rows; each row is a string[] of its fields. A missing file gives no rows.
/// </summary>
public class CSVReader
{
	private readonly ArrayList rows = new ArrayList();

	public void Load(string path, string encodingName)
	{
		rows.Clear();
		if (!File.Exists(path))
		{
			Debug.LogWarning("CSVReader: no file " + path);
			return;
		}
		foreach (string line in File.ReadAllLines(path, Encoding.GetEncoding(encodingName)))
		{
			if (line.Length > 0)
			{
				rows.Add(line.Split(','));
			}
		}
	}

	public ArrayList getCSVData()
	{
		return rows;
	}
}
