/*
 * Builds a board from a tab-separated text asset, one ball per non-empty line, then runs a timed
 * settle sequence. Balls spawn in the preload state and stay there for two seconds before
 * returning to normal physics. Any balls not anchored are then killed, the rest fade in, and one
 * second later BallManager leaves preloading.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class LogicLevelLoader : LogicCommon
{
    public TextAsset levelFile;
    
    public LogicLevelLoader()
    {
    }
    
    public virtual IEnumerator SpawnBalls()
    {
        BallManager.instance.hingeGravity = true;
        BallManager.instance.preloading = true;
        // Splitting only on newline leaves empty strings for blank lines and the final newline,
        // which the check below skips.
        string[] lines = this.levelFile.text.Split(new char[] {'\n'});
        Ball ball = null;
        for (int i = 0; i < lines.Length; ++i)
        {
            if (lines[i] != string.Empty)
            {
                // Fields 1 and 2 are integers passed first to CreateBall, 3–4 are a force, 5–6
                // give x and y with z fixed at 0, and 7–10 are a quaternion in x, y, z, w order.
                // Field 11 is both CreateBall's last argument and the mass; field 0 is not read.
                // Invariant culture means decimals must use a dot, such as 1.5.
                string[] fields = lines[i].Split(new char[] {'\t'});
                ball = BallManager.instance.CreateBall(int.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat), int.Parse(fields[2], System.Globalization.CultureInfo.InvariantCulture.NumberFormat), new Vector3(float.Parse(fields[5], System.Globalization.CultureInfo.InvariantCulture.NumberFormat), float.Parse(fields[6], System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 0), new Quaternion(float.Parse(fields[7], System.Globalization.CultureInfo.InvariantCulture.NumberFormat), float.Parse(fields[8], System.Globalization.CultureInfo.InvariantCulture.NumberFormat), float.Parse(fields[9], System.Globalization.CultureInfo.InvariantCulture.NumberFormat), float.Parse(fields[10], System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), float.Parse(fields[11], System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                ball.rigidbody.mass = float.Parse(fields[11], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                Vector3 force = new Vector3(float.Parse(fields[3], System.Globalization.CultureInfo.InvariantCulture.NumberFormat), float.Parse(fields[4], System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 0);
                // The stored force is scaled by 1000, so fields of 0.2 and -0.1 push with (200,
                // -100, 0); Force mode means heavier balls accelerate less.
                ball.rigidbody.AddForce(force * 1000, ForceMode.Force);
                if (ball.sticky.color != 8)
                ball.GetComponent<Sticky>().ballStick = true;
                this.PreloadOn(ball);
            }
        }
        // Uses a fixed two-second settle time instead of waiting for every ball to anchor.
        yield return new WaitForSeconds(2);
        Ball[] balls = BallManager.instance.balls;
        for (int j = 0; j < balls.Length; ++j)
        {
            this.PreloadOff(balls[j]);
        }
        yield return new WaitForSeconds(0.5F);
        // Unanchored balls are killed after half a second of normal physics, before the survivors
        // fade in.
        this.PruneUnattached();
        yield return new WaitForSeconds(0.5F);
        this.FadeInBalls();
        yield return new WaitForSeconds(1);
        // About four seconds pass from the start of the sequence until preloading is cleared.
        BallManager.instance.preloading = false;
    }
    
    public override void Main()
    {
    }
}
