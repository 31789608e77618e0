/*
 * Sets the object's scale from level data written as "x|y|z". Null or empty data leaves the scale
 * at (1,1,1), and a part that fails to parse becomes 0.
 */
using UnityEngine;

public class GroundLevelObject : MonoBehaviour, ISerializableLevelObject
{
	public string GetData()
	{
		return "";
	}
	public void SetData(string data)
	{
		Vector3 scale = Vector3.one;
		if (!string.IsNullOrEmpty(data))
		{
			string[] splitData = data.Split('|');
			float.TryParse(splitData[0], out scale.x);
			float.TryParse(splitData[1], out scale.y);
			float.TryParse(splitData[2], out scale.z);
		}
		transform.localScale = scale;
	}
}
