/*
 * Holds integer factors keyed by surface ID plus a session time, with JSON load and save through
 * Unity's JsonUtility.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GrushSessionData
{
	public Dictionary<string, int> grushfactor = new Dictionary<string, int>();
	public long timeOfSession;

	public void Load(string savedData)
	{
		JsonUtility.FromJsonOverwrite(savedData, this);
	}

	public static GrushSessionData CreateFromJSON(string jsonString)
	{
		return JsonUtility.FromJson<GrushSessionData>(jsonString);
	}

	public string SaveToString()
	{
		return JsonUtility.ToJson(this);
	}

	/// <summary>
	/// Inserts or overwrites, so a repeated surface ID keeps only the latest factor.
	/// </summary>
	public void AddGrushFactor(string surfaceID, int factor)
	{
		if (grushfactor.ContainsKey(surfaceID))
			grushfactor[surfaceID] = factor;
		else
			grushfactor.Add(surfaceID, factor);
	}

	/// <summary>
	/// Copies surface1's factor onto surface2 when surface1 exists, otherwise surface2's onto
	/// surface1; if neither key exists nothing changes.
	/// </summary>
	public void EqualizePair(string surface1, string surface2)
	{
		if (grushfactor.ContainsKey(surface1))
		{
			AddGrushFactor(surface2, grushfactor[surface1]);
		}
		else if(grushfactor.ContainsKey(surface2))
		{
			AddGrushFactor(surface1, grushfactor[surface2]);
		}
	}
}
