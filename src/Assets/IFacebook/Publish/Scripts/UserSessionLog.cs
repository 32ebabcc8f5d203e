using System;
using System.IO;
using System.Text;
using UnityEngine;

// The session upgrade tool's log: lines kept in order and written out on demand.
public class UserSessionLog
{
	private StringBuilder m_log = new StringBuilder();

	public void Append(string line)
	{
		m_log.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append(" ").Append(line).Append(Environment.NewLine);
		Debug.Log(line);
	}

	public void writeFile(string path)
	{
		string directory = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
			Directory.CreateDirectory(directory);
		File.WriteAllText(path, m_log.ToString());
	}
}
