using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Helper class that makes it possible to read sequential fields from a byte array.
/// </summary>

public class ByteReader
{
	byte[] mBuffer;
	int mOffset = 0;

	/// <summary>
	/// Helper function that decodes count bytes of the buffer from start as UTF-8 text.
	/// </summary>

	static string ReadLine (byte[] buffer, int start, int count)
	{
		return Encoding.UTF8.GetString(buffer, start, count);
	}

	/// <summary>
	/// Assign a new byte array to read from.
	/// </summary>

	public ByteReader (byte[] bytes) { mBuffer = bytes; }

	/// <summary>
	/// Try to load the specified file and assign it as a text asset.
	/// </summary>

	public ByteReader (TextAsset asset) { mBuffer = asset.bytes; }

	/// <summary>
	/// Whether the buffer has more readable data.
	/// </summary>

	public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

	/// <summary>
	/// Read a single line from the buffer.
	/// </summary>

	public string ReadLine ()
	{
		int max = mBuffer.Length;

		// Skip empty characters
		while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;

		int end = mOffset;

		if (end < max)
		{
			for (; end < max; ++end)
			{
				int ch = mBuffer[end];
				if (ch == '\n' || ch == '\r') break;
			}

			string line = ReadLine(mBuffer, mOffset, end - mOffset);
			mOffset = end + 1;
			return line;
		}

		mOffset = max;
		return null;
	}

	/// <summary>
	/// Read a Dictionary from the buffer.
	/// </summary>

	public Dictionary<string, string> ReadDictionary ()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		char[] separator = new char[] { '=' };
		
		while (canRead)
		{
			string line = ReadLine();
			if (line == null) break;

			// Comments are prefixed with //
			if (line.StartsWith("//")) continue;

			string[] split = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);
			if (split.Length == 2)
			{
				string key = split[0].Trim();
				string val = split[1].Trim().Replace("\\n", "\n");
                dict[key] = val;
			}
		}
		return dict;
	}
}
