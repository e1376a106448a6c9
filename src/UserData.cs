/*
 * A serializable user record kept in PlayerPrefs. Setters for the id, name, group, OneSignal id
 * and first-use flag write the value and then call Save, and Load reads all of these back. Host,
 * location, ready state and host name are held only in memory.
 */
using UnityEngine;
using System;

[Serializable]
public class UserData
{
	public string userId;
	public string userName;
	public string userGroupId;
	public string userGroupName;
	public string oneSignalId;
	public bool host;
	public string location;
	public bool isReady;
	public string hostname;
	public bool firstUse = true;

	public void SetUserDataName(string name)
	{
		userName = name;
		Save();
	}

	public void SetUserGroup(string name, string id)
	{
		// Double quotes are stripped from group name, group id and user id here and again in Load.
		userGroupName = name.Replace("\"", string.Empty);
		userGroupId = id.Replace("\"", string.Empty);
		Save();
	}

	public void SetOneSignalId(string id)
	{
		oneSignalId = id;
		Save();
	}

	public void SetUserId(string id)
	{
		userId = id.Replace("\"", string.Empty);
		Save();
	}

	public void SetFirstUse(bool firstuse)
	{
		firstUse = firstuse;
		Save();
	}
	
	public void Save()
	{
		PlayerPrefs.SetString("UserId",userId);
		PlayerPrefs.SetString("Username",userName);
		PlayerPrefs.SetString("UserGroupName",userGroupName);
		PlayerPrefs.SetString("UserGroupId",userGroupId);
		PlayerPrefs.SetString("OneSignaleId",oneSignalId);
		// bool.ToString writes "True" or "False", and Load parses this back; before the first save
		// it falls back to "true".
		PlayerPrefs.SetString("FirstUse", firstUse.ToString());
	}

	public void Load()
	{
		userId = PlayerPrefs.GetString("UserId", string.Empty).Replace("\"", string.Empty);
		userName = PlayerPrefs.GetString("Username", string.Empty);
		userGroupName = PlayerPrefs.GetString("UserGroupName", string.Empty).Replace("\"", string.Empty);
		userGroupId = PlayerPrefs.GetString("UserGroupId", string.Empty).Replace("\"", string.Empty);
		oneSignalId = PlayerPrefs.GetString("OneSignaleId", string.Empty);
		firstUse = bool.Parse(PlayerPrefs.GetString("FirstUse", "true"));
	}

	public void SetHost(bool _host)
	{
		host = _host;

		// Also tags the OneSignal user as host or client; the host flag itself is not saved.
		if(host)
			OneSignal.SendTag("userType", "host");
		else
			OneSignal.SendTag("userType", "client");
	}

	public void SetLocation(string _location)
	{
		location = _location;
	}

	public void SetReady(bool ready)
	{
		isReady = ready;
	}

	public void SetHostname(string name){
		hostname = name;
	}
}
