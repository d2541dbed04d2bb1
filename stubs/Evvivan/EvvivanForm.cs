// Stand-in for the portal SDK's form: fields and files posted to an action of the portal server,
// which here is the in-process EvvivanServer. Submit starts at once and can be yielded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class EvvivanForm {
	public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
	public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	public WWW www;

	public void AddField(string fieldName, string value) { fields[fieldName] = value ?? string.Empty; }
	public void AddField(string fieldName, int value) { fields[fieldName] = value.ToString(CultureInfo.InvariantCulture); }
	public void AddField(string fieldName, float value) { fields[fieldName] = value.ToString(CultureInfo.InvariantCulture); }

	public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) {
		files[fieldName] = contents;
	}

	/// <summary>Posts the form for the signed-in player; the reply is in www at once.</summary>
	public WWW Submit(string action) {
		string player = Evvivan.instance ? Evvivan.instance.profile.hash : "guest";
		if (EvvivanServer.unreachable) www = new WWW("evvivan://" + action, null, "Could not reach the portal");
		else www = new WWW("evvivan://" + action, Encoding.UTF8.GetBytes(EvvivanServer.Handle(action, player, fields, files)), null);
		return www;
	}

	public string GetData() {
		return www == null ? string.Empty : www.text;
	}

	public string[] GetLines() {
		return GetData().Replace("\r", string.Empty).Split('\n');
	}

	/// <summary>True when the request went through and the server did not answer -1.</summary>
	public bool OK() {
		return www != null && www.error == null && GetLines()[0] != "-1";
	}
}
