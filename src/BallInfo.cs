/*
 * Serializable ball settings: integer colour and prefab fields default to 0, scale to 1.
 */
using UnityEngine;
[System.Serializable]
public class BallInfo
{
    public int color;
    
    public int prefab;
    
    public float scale;
    
    public BallInfo()
    {
        this.color = 0;
        this.prefab = 0;
        this.scale = 1.0F;
    }
    
    public virtual void Main()
    {
    }
}
