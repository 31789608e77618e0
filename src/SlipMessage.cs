using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SLIP framing: END and ESC bytes inside the payload are escaped as two-byte sequences, and END
/// closes the frame. For example, payload 0xC0 becomes DB DC, then C0.
/// </summary>
class SlipMessage
{
	enum Markers : byte
	{
		END = 0xC0,
		ESC = 0xDB,
		ESC_END = 0xDC,
		ESC_ESC = 0xDD
	}

	List<byte> m_buffer = new List<byte>();

	/// <summary>
	/// Each call appends the escaped form of one byte; call Finish only once per message.
	/// </summary>
	public void Add(byte byt)
	{
		switch (byt)
		{
			case (byte)Markers.END:
				m_buffer.Add((byte)Markers.ESC);
				m_buffer.Add((byte)Markers.ESC_END);
				break;
			case (byte)Markers.ESC:
				m_buffer.Add((byte)Markers.ESC);
				m_buffer.Add((byte)Markers.ESC_ESC);
				break;
			default:
				m_buffer.Add(byt);
				break;
		}
	}

	/// <summary>
	/// Finishes the message.
	/// </summary>
	/// <returns>An encoded array of bytes to write to the serial port</returns>
	public byte[] Finish()
	{
		m_buffer.Add((byte)Markers.END);
		return m_buffer.ToArray();
	}
}
