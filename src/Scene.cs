/*
 * Declares the shared enumerations: build targets, record scopes and record types, scene
 * identifiers, login screen states and play modes.
 */
using System;
#pragma warning disable 108, 114
[System.Serializable]
public enum EnumBuildTarget : int
{
	Evvivan,
	Shockwave
}

[System.Serializable]
public enum EnumRecordScope : int
{
	Level,
	Game,
	Global
}

[System.Serializable]
public enum EnumRecordType : int
{
	Int,
	Float,
	Time,
	Distance
}

/// <summary>
/// Values are cast to int and passed to Application.LoadLevel, as SceneTitle does with Loading, so
/// their order must match the scene build order.
/// </summary>
[System.Serializable]
public enum Levels : int
{
	Blank,
	Logos,
	Loading,
	Title,
	Credits,
	HighScores,
	PlayLevel,
	CampaignWin,
	EditControl,
	Editor,
	EditorPreview,
	Survival,
	UserLevels,
	UserLevelPlay
}

[System.Serializable]
public enum LoginStates : int
{
	Loading,
	Login,
	NewAccount,
	RecoverPassword,
	NagGuest
}

[System.Serializable]
public enum Modes : int
{
	Campaign,
	Survival,
	UserLevelPlay
}
