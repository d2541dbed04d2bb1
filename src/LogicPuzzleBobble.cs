/*
 * Runs a board with a repeating punish timer and a generated starting board. Start arms the timer.
 * Update adds elapsed time, broadcasts the seconds remaining to every display and, once the
 * interval passes, sends PunishMove with punishTimerDamage to every punisher and restarts.
 * SpawnBalls fills a jittered 6 by 10 grid of upward-pushed balls, waits for them to anchor,
 * prunes low or unattached ones, fades the rest in and switches BallManager from the board scale
 * range to the fire range.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class LogicPuzzleBobble : LogicCommon
{
    /// <summary>
    /// Seconds elapsed in the current interval; reset to 0 on each trigger.
    /// </summary>
    public float punishTimer;
    
    public float punishTimerInterval;
    
    /// <summary>
    /// Amount passed to every punisher on each trigger.
    /// </summary>
    public float punishTimerDamage;
    
    int punishTimerSeconds;
    
    bool punishTimerActive;
    
    /// <summary>
    /// The board scale range is handed to BallManager while the grid is created; the fire range
    /// replaces it when SpawnBalls finishes.
    /// </summary>
    public float scaleMinBoard;
    
    public float scaleMaxBoard;
    
    public float scaleMinFire;
    
    public float scaleMaxFire;
    
    /// <summary>
    /// Non-ghost balls with y below this value are killed once the board has settled.
    /// </summary>
    public float pruneHeight;
    
    public LogicPuzzleBobble()
    {
        this.punishTimer = 0;
        this.punishTimerInterval = 60;
        this.punishTimerDamage = 5;
        this.punishTimerActive = false;
        this.scaleMinBoard = 1.0F;
        this.scaleMaxBoard = 1.0F;
        this.scaleMinFire = 1.0F;
        this.scaleMaxFire = 1.0F;
        this.pruneHeight = 4.0F;
    }
    
    /// <summary>
    /// Unity calls this once before the first Update; it starts a fresh interval from 0.
    /// </summary>
    public virtual void Start()
    {
        this.punishTimerActive = false;
        this.PunishTimerStart();
    }
    
    public virtual void Update()
    {
        if (this.punishTimerActive)
        {
            this.punishTimer += Time.deltaTime;
            // The comparison is strictly greater: with a 60-second interval, the trigger fires on
            // the first frame past 60 seconds, and the restart drops any overshoot.
            if (this.punishTimer > this.punishTimerInterval)
            {
                this.PunishTimerTrigger();
            }
        }
        // Remaining seconds as a float, for example 60 − 12.5 = 47.5; after StopTimers the value
        // stays frozen but is still broadcast, and displays without a TimerDisplay method are
        // ignored.
        float remain = this.punishTimerInterval - this.punishTimer;
        if ((remain != this.punishTimerSeconds))
        {
            foreach (GameObject display in GameLevel.instance.displays)
            {
                display.SendMessage("TimerDisplay", remain, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    
    public virtual void Punish(float amount)
    {
        foreach (GameObject punisher in GameLevel.instance.punishers)
        {
            // SendMessage without options requires a receiver, so Unity logs an error for any
            // punisher lacking PunishMove.
            punisher.SendMessage("PunishMove", amount);
        }
    }
    
    public virtual void PunishTimerStart()
    {
        this.punishTimerActive = true;
        this.punishTimer = 0;
        // Whole-second copy of the interval; for example, 60.7 becomes 60.
        this.punishTimerSeconds = (int)this.punishTimerInterval;
    }
    
    public virtual void PunishTimerTrigger()
    {
        this.Punish(this.punishTimerDamage);
        this.PunishTimerStart();
    }
    
    /// <summary>
    /// Freezes the timer without resetting it; PunishTimerStart later restarts it from 0.
    /// </summary>
    public virtual void StopTimers()
    {
        this.punishTimerActive = false;
    }
    
    public virtual IEnumerator SpawnBalls()
    {
        BallManager.instance.preloading = true;
        BallManager.instance.scaleMin = this.scaleMinBoard;
        BallManager.instance.scaleMax = this.scaleMaxBoard;
        Ball ball = null;
        // Creates 6 × 10 = 60 balls. Cells are 2 units apart and shifted by (−5, −15), so x runs
        // from −5 to 5 and y from −15 to 3; cell (2, 3) lands at (−1, −9) before jitter.
        for (int x = 0; x < 6; ++x)
        {
            for (int y = 0; y < 10; ++y)
            {
                Vector3 position = new Vector3(x, y, 0);
                position *= 2;
                position -= new Vector3(5, 15, 0);
                // Adds jitter of at most 0.2 units in the plane; z is zeroed so every ball stays
                // at z 0.
                Vector3 offset = Random.insideUnitSphere * 0.2F;
                offset.z = 0;
                position += offset;
                ball = BallManager.instance.CreateBall(-1, -1, position, Quaternion.identity, -1);
                if (ball.GetComponent<Sticky>().color != 8)
                ball.GetComponent<Sticky>().ballStick = true;
                // The integer overload of Random.Range gives whole degrees from 0 to 359.
                ball.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
                Vector3 direction = new Vector3();
                direction.y = 1;
                // The push points upward, tilted at most about 17 degrees either side (atan 0.3),
                // and is normalised; Acceleration mode ignores mass.
                direction.x = Random.Range(0.3F * -1, 0.3F);
                direction.Normalize();
                ball.rigidbody.AddForce(direction * 1000, ForceMode.Acceleration);
                this.PreloadOn(ball);
            }
        }
        // Waits until every non-ghost ball is anchored, so the rest of the sequence runs only once
        // all of them anchor.
        yield return this.StartCoroutine("WaitAnchored");
        Ball[] balls = BallManager.instance.balls;
        for (int i = 0; i < balls.Length; ++i)
        {
            this.PreloadOff(balls[i]);
        }
        yield return new WaitForSeconds(0.5F);
        // Height pruning runs after half a second of normal gravity, so it sees settled positions.
        this.PruneHeight(this.pruneHeight);
        BallManager.instance.UpdateBalls();
        this.PruneUnattached();
        yield return new WaitForSeconds(0.5F);
        this.FadeInBalls();
        yield return new WaitForSeconds(1);
        // Only balls created after this point see the fire scale range.
        BallManager.instance.scaleMin = this.scaleMinFire;
        BallManager.instance.scaleMax = this.scaleMaxFire;
        BallManager.instance.preloading = false;
    }
    
    public override void Main()
    {
    }
}
