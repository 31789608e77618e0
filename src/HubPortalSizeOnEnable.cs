/*
 * Broadcasts its Big flag to static OnChange subscribers whenever it is enabled. Level data stores
 * the flag as "true" or "false", and any other text loads as false.
 */
using UnityEngine;

public class HubPortalSizeOnEnable : MonoBehaviour, ISerializableLevelObject
{
	public delegate void HubPortalSize(bool big);
	public static event HubPortalSize OnChange;
	public bool Big;

	private void OnEnable()
	{
		OnChange?.Invoke(Big);
	}
	public void SetData(string data)
	{
		Big = data == "true";
	}
	public string GetData()
	{
		return Big == false ? "false" : "true";
	}
}
