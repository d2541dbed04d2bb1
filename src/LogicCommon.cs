/*
 * Shared ball-handling steps for level logic that builds a board of balls. Subclasses put each
 * ball into a preload state with PreloadOn and let physics settle. They then restore it with
 * PreloadOff, remove balls by position or by lack of anchoring with the prune methods, and reveal
 * the rest with FadeInBalls. The prune methods and WaitAnchored leave ghost balls out.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class LogicCommon : MonoBehaviour
{
    
    /// <summary>
    /// Three seconds after starting, if BallManager still reports preloading, every non-ghost ball
    /// that is not anchored is killed.
    /// </summary>
    public virtual IEnumerator ClearFailsafe()
    {
        yield return new WaitForSeconds(3);
        if (BallManager.instance.preloading)
        {
            this.PruneUnattached();
        }
    }
    
    /// <summary>
    /// Polls once per frame until every non-ghost ball is anchored, with no time limit; with no
    /// balls, or all already anchored, it finishes without yielding.
    /// </summary>
    public virtual IEnumerator WaitAnchored()
    {
        bool allAnchored = false;
        while (!allAnchored)
        {
            allAnchored = true;
            Ball[] balls = BallManager.instance.balls;
            for (int i = 0; i < balls.Length; i++)
            {
                if (!balls[i].ghost && !balls[i].anchored)
                {
                    allAnchored = false;
                }
            }
            if (!allAnchored)
            {
                yield return null;
            }
        }
    }
    
    /// <summary>
    /// Kills non-ghost balls whose world y is strictly below limit and returns how many; a ball
    /// exactly at limit stays.
    /// </summary>
    public virtual int PruneHeight(float limit)
    {
        int count = 0;
        // Loops over a shallow copy of the array so the iteration is not disturbed if the
        // manager's array changes while balls are killed.
        foreach (Ball ball in (Ball[])BallManager.instance.balls.Clone())
        {
            if ((ball.transform.position.y < limit) && !ball.ghost)
            {
                ball.Kill();
                ++count;
            }
        }
        return count;
    }
    
    /// <summary>
    /// Works like PruneHeight but on x: non-ghost balls strictly to the right of limit are killed
    /// and counted.
    /// </summary>
    public virtual int PruneRight(float limit)
    {
        int count = 0;
        foreach (Ball ball in (Ball[])BallManager.instance.balls.Clone())
        {
            if ((ball.transform.position.x > limit) && !ball.ghost)
            {
                ball.Kill();
                ++count;
            }
        }
        return count;
    }
    
    /// <summary>
    /// Kills every non-ghost ball that is not anchored and returns the count.
    /// </summary>
    public virtual int PruneUnattached()
    {
        int count = 0;
        foreach (Ball ball in (Ball[])BallManager.instance.balls.Clone())
        {
            if (!ball.anchored && !ball.ghost)
            {
                ball.Kill();
                ++count;
            }
        }
        return count;
    }
    
    /// <summary>
    /// Reveals balls in waves spreading out from BallManager.ballsWorld. That list is the first
    /// wave, and each later wave holds the not-yet-visited neighbours found in the previous wave's
    /// stuckTo. Every ball gets a BallFade, but this method sets delay and speed only on balls
    /// reached this way.
    /// </summary>
    public virtual void FadeInBalls()
    {
        if (GameLevel.instance.inEditorPreview)
        {
            return;
        }
        ArrayList visited = new ArrayList();
        ArrayList wave = (ArrayList)BallManager.instance.ballsWorld.Clone();
        visited.AddRange(wave);
        foreach (Ball ball in BallManager.instance.balls)
        {
            ball.eyeManager.renderer.enabled = true;
            ball.gameObject.AddComponent(typeof(BallFade));
        }
        float delay = 0;
        while (wave.Count > 0)
        {
            ArrayList current = (ArrayList)wave.Clone();
            wave.Clear();
            foreach (Ball ball in current)
            {
                BallFade ballFade = (BallFade)ball.GetComponent(typeof(BallFade));
                // Delay grows by 0.11 per wave and is scaled by 0.3, giving initial delays of 0,
                // 0.033, 0.066 and so on.
                ballFade.initialDelay = delay * 0.3F;
                // Speeds vary between 1.8 and 2.2, so balls within one wave do not fade in
                // lockstep.
                ballFade.speed = Random.Range(1.8F, 2.2F);
                ballFade.faderim = false;
                foreach (GameObject neighbor in ball.stuckTo.Keys)
                {
                    // The stuckTo keys are GameObjects; ones without a Ball component fail the
                    // test below and are skipped.
                    Ball ballN = (Ball)neighbor.GetComponent(typeof(Ball));
                    // The visited list stops a ball from being queued twice when it is reached
                    // from several neighbours. The seed balls are in this list from the start.
                    if (ballN && !visited.Contains(ballN))
                    {
                        wave.Add(ballN);
                        visited.Add(ballN);
                    }
                }
            }
            delay += 0.11F;
        }
    }
    
    public virtual void PreloadOn(Ball ball)
    {
        // The preload state uses more solver iterations and no gravity while the board settles;
        // renderers are hidden except in editor preview or debug mode, and FadeInBalls turns the
        // eye renderer back on.
        ball.rigidbody.solverIterationCount = 50;
        ball.rigidbody.useGravity = false;
        if (!GameLevel.instance.inEditorPreview && !Global.instance.debug)
        {
            ball.eyeManager.renderer.enabled = false;
            ball.renderer.enabled = false;
        }
    }
    
    public virtual void PreloadOff(Ball ball)
    {
        // Sets fixed values, 12 iterations and gravity on, rather than restoring whatever the
        // rigidbody had before PreloadOn.
        ball.rigidbody.solverIterationCount = 12;
        ball.rigidbody.useGravity = true;
    }
    
    public virtual void Main()
    {
    }
}
