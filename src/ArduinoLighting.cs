/*
 * Drives an external serial LED controller from the game by sending it SLIP-framed messages built
 * with SlipMessage. Each LateUpdate it sends the active palette's background colour, but only when
 * that colour differs from lastColor, and each audio beat it sends a one-byte 'M' command. The
 * port comes from PortName or from a registry search of enumerated devices, and the component
 * disables itself when none is found. OnEnable subscribes to beats and opens the port; OnDisable
 * closes it and unsubscribes.
 */
using System;
using System.IO.Ports;
using System.Linq;
using Microsoft.Win32;
using UnityEngine;
using Sirenix.OdinInspector;

[RequireComponent(typeof(PaletteBehaviour))]
public class ArduinoLighting : MonoBehaviour
{
	/// <summary>
	/// When true, Open replaces PortName with the registry search result, and the inspector hides
	/// PortName.
	/// </summary>
	public bool AutoDetect = false;

	[HideIf("AutoDetect", true)]
	public string PortName;

	/// <summary>
	/// Stays null until the first successful Open; every sender checks it and IsOpen before
	/// writing.
	/// </summary>
	SerialPort m_port;

	PaletteBehaviour m_paletteBehaviour;

	/// <summary>
	/// Holds the colour sent last, so WriteColor resends only on change.
	/// </summary>
	private Vector4 lastColor;

	#region Unity Events

	private void OnEnable()
	{
		// Added before Open, whose disabling with no port removes it again.
		AudioManager.OnBeat.AddListener(AudioManager_OnBeat);
		Open();
		m_paletteBehaviour = GetComponent<PaletteBehaviour>();
	}

	private void OnDisable()
	{
		Close();
		AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);
	}

	private void LateUpdate()
	{
		if (m_port == null || !m_port.IsOpen)
			return;

		// ReadExisting drains whatever the device sent without waiting; the data is only logged.
		var str = m_port.ReadExisting();
		if (!string.IsNullOrEmpty(str))
		{
			Debug.LogFormat("ArduinoLighting: got: {0}", str);
		}

		// The accessibility override palette, when set, takes precedence over the base palette.
		var color = (m_paletteBehaviour.A11yOverridePalette ?? m_paletteBehaviour.basePalette).currentBackgroundColor;

		WriteColor(color);
	}

	#endregion

	/// <summary>
	/// Walks three levels under the device enumeration key: buses, then device keys whose names
	/// contain both "VID" and "PID", then their instances. It returns the first instance whose
	/// FriendlyName contains the searched text and whose Device Parameters PortName is currently
	/// present. For example, PortName "COM3" with GetPortNames returning {"COM1","COM3"} yields
	/// "COM3". It returns null when nothing matches.
	/// </summary>
	string AutoDetectPort()
	{
		Debug.Log("ArduinoLighting: Autodtecting Ports...");
		var ports = SerialPort.GetPortNames();

		using var key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum");

		foreach (var devKeyName in key.GetSubKeyNames())
		{
			using var lvl2 = key.OpenSubKey(devKeyName);
			foreach (var subDevKeyName in lvl2.GetSubKeyNames())
			{
				if (subDevKeyName.Contains("VID") && subDevKeyName.Contains("PID"))
				{
					using var deviceKey = lvl2.OpenSubKey(subDevKeyName);
					foreach (var deviceKeyName in deviceKey.GetSubKeyNames())
					{
						using var portKey = deviceKey.OpenSubKey(deviceKeyName);
						if (portKey.GetValue("FriendlyName") is string name
							&& name.Contains("Arduino"))
						{
							using var pkey = portKey.OpenSubKey("Device Parameters");
							if (pkey != null)
							{
								if (pkey.GetValue("PortName") is string str
									&& ports.Contains(str))
								{
									return str;
								}
							}
						}
					}
				}
			}
		}

		return null;
	}

	[Button]
	void Open()
	{
		if (AutoDetect)
		{
			PortName = AutoDetectPort();
		}

		if (string.IsNullOrEmpty(PortName))
		{
			Debug.Log("ArduinoLighting: No Port Found");
			enabled = false;
			return;
		}

		Debug.LogFormat("ArduinoLighting: Opening Port {0}", PortName);
		// Closes any earlier port, so pressing the Open button again does not leave two handles
		// open.
		Close();
		m_port = new SerialPort(PortName, 115200);
		m_port.Open();
		// A colour no palette gives, so the current one is sent to the freshly opened port.
		lastColor = new Vector4(-1, -1, -1, -1);
	}

	/// <summary>
	/// The timeline info is ignored; every beat triggers one randomize command.
	/// </summary>
	void AudioManager_OnBeat(AudioManager.TimelineInfo timelineInfo)
	{
		RandomizeLEDs();
	}

	[Button]
	void Close()
	{
		if (m_port != null
			&& m_port.IsOpen)
		{
			m_port.Close();
		}
	}

	[Button]
	void RandomizeLEDs()
	{
		if (m_port == null
			|| !m_port.IsOpen)
			return;

		SlipMessage sm = new SlipMessage();
		// After Finish, the message is the two bytes 'M' then END.
		sm.Add((byte)'M');

		var msg = sm.Finish();
		m_port.Write(msg, 0, msg.Length);
	}

	[Button]
	void WriteColor(Vector4 color)
	{
		if (m_port == null
			|| !m_port.IsOpen)
			return;

		// Comparing against lastColor keeps unchanged frames off the wire.
		if (color != lastColor)
		{
			SlipMessage sm = new SlipMessage();
			sm.Add((byte)'B');
			// Channels are expected in 0..1, and the cast truncates: 0.5 * 255 = 127.5 becomes
			// 127. Alpha is not sent. A channel byte equal to END or ESC is escaped into two
			// bytes, so a frame is 5 to 8 bytes long.
			sm.Add((byte)(color.x * 255));
			sm.Add((byte)(color.y * 255));
			sm.Add((byte)(color.z * 255));

			var msg = sm.Finish();
			m_port.Write(msg, 0, msg.Length);

			// Wraps the log text in a rich-text colour tag built from the same three bytes, so the
			// console shows the sent colour.
			Debug.LogFormat("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>",
				(byte)(color.x * 255),
				(byte)(color.y * 255),
				(byte)(color.z * 255),
				"ArduinoLighting: sending █████████");

			lastColor = color;
		}
	}

	[Button]
	void RandomColor()
	{
		// Random hue, saturation 0.7–0.9 and value 0.5–0.7; the Color converts implicitly to
		// Vector4.
		WriteColor(UnityEngine.Random.ColorHSV(0f, 1f, 0.7f, 0.9f, 0.5f, 0.7f));
	}
}
