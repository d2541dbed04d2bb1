/*
 * Defines five named display styles a score field can select.
 */
using UnityEngine;
[System.Serializable]
public enum ScoreDisplayFormat{
    /// <summary>
    /// Default is value zero, so unset fields hold it.
    /// </summary>
    Default,
    Commas,
    Money,
    Time,
    Percent,
}
