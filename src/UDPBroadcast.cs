/*
 * When Broadcast is set, sends text messages as ASCII over UDP to the configured IP and port,
 * including a COLORS message with the palette's current colors every frame. Other components reach
 * it through its Singleton Instance and call Send.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using System.Net.Sockets;
using System.Text;
using Sirenix.OdinInspector;

[RequireComponent(typeof(PaletteBehaviour))]
public class UDPBroadcast : Singleton<UDPBroadcast> {

	public bool Broadcast;
	[ShowIf("Broadcast", true)]
	public string IP;
	[ShowIf("Broadcast", true)]
	public int Port;

	UdpClient m_conn;
	PaletteBehaviour m_palette;

	private Vector4 lastBG;
	private Vector4 lastPlayer;

	/// <summary>
	/// The client is created only here. If Broadcast is turned on later, Send still does nothing
	/// because m_conn stays null.
	/// </summary>
	void Start() {
		if(Broadcast) {
			m_conn = new UdpClient(IP, Port);	
		}
	}

	void Awake() {
		m_palette = GetComponent<PaletteBehaviour>();
	}

	void OnDestroy() {
		m_conn?.Close();
	}

	void LateUpdate() {
		if(Broadcast) {
			var sceneColor = m_palette.basePalette.currentBackgroundColor;
			var color = m_palette.basePalette.playersMixed;
			// Format: COLORS;r,g,b;x,y,z with the mixed player color first and background second,
			// decimal points whatever the system's culture.
			Send("COLORS;" + FormattableString.Invariant($"{color.r},{color.g},{color.b}") + ";" + FormattableString.Invariant($"{sceneColor.x},{sceneColor.y},{sceneColor.z}"));
		}
	}

	/// <summary>
	/// Characters outside ASCII become '?' in the bytes sent.
	/// </summary>
	public void Send(string data) {
		if(Broadcast) {
			var msg = Encoding.ASCII.GetBytes(data);
			m_conn?.Send(msg, msg.Length);
		}
	}
}
