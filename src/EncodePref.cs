using System;
using System.Text;

/// <summary>
/// Encodes PlayerPrefs keys and values so they are not stored as plain text; Decode reads back what Encode wrote.
/// </summary>
public static class EncodePref {
	public static string Encode(string s) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
	}
	public static string Decode(string s) {
		return Encoding.UTF8.GetString(Convert.FromBase64String(s));
	}
}
