using UnityEngine;
using System.Collections;
/// <summary>
/// Shared board routines for the level logics: waiting for balls to settle, removing balls, fading
/// them in and toggling preload physics.
/// </summary>
[System.Serializable]
public class LogicCommon : MonoBehaviour
{
    
    /// <summary>
    /// After three seconds, if preloading is still on, this removes every ball that has not
    /// anchored.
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
    /// Yields one frame at a time until every non-ghost ball is anchored. It never finishes if one
    /// of them never anchors.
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
    
    public virtual int PruneHeight(float limit)
    {
        int count = 0;
        // Kill runs inside the loop, so the loop walks a copy of the array instead of the array it
        // changes. The same applies to the next two prune methods.
        object temp5 = BallManager.instance.balls.Clone();
        Ball ball;
        System.Collections.IEnumerator iterator;
        for (iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(temp5); iterator.MoveNext(); )
        {
            ball = (Ball)(object)Boo.Lang.Runtime.RuntimeServices.Coerce(iterator.Current, typeof(Ball));
            // A limit of 4 kills every non-ghost ball whose centre is below y = 4. It returns how
            // many balls were killed.
            if ((ball.transform.position.y < limit) && !ball.ghost)
            {
                ball.Kill();
                UnityScript.Lang.UnityRuntimeServices.Update(iterator, ball);
                ++count;
            }
        }
        return count;
    }
    
    public virtual int PruneRight(float limit)
    {
        int count = 0;
        object temp6 = BallManager.instance.balls.Clone();
        Ball ball;
        System.Collections.IEnumerator iterator;
        for (iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(temp6); iterator.MoveNext(); )
        {
            ball = (Ball)(object)Boo.Lang.Runtime.RuntimeServices.Coerce(iterator.Current, typeof(Ball));
            if ((ball.transform.position.x > limit) && !ball.ghost)
            {
                ball.Kill();
                UnityScript.Lang.UnityRuntimeServices.Update(iterator, ball);
                ++count;
            }
        }
        return count;
    }
    
    public virtual int PruneUnattached()
    {
        int count = 0;
        object temp7 = BallManager.instance.balls.Clone();
        Ball ball;
        System.Collections.IEnumerator iterator;
        for (iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(temp7); iterator.MoveNext(); )
        {
            ball = (Ball)(object)Boo.Lang.Runtime.RuntimeServices.Coerce(iterator.Current, typeof(Ball));
            if (!ball.anchored && !ball.ghost)
            {
                ball.Kill();
                UnityScript.Lang.UnityRuntimeServices.Update(iterator, ball);
                ++count;
            }
        }
        return count;
    }
    
    /// <summary>
    /// The fade spreads outward through stuck neighbours in waves. Wave n starts after n × 0.11 ×
    /// 0.3 s, so wave 2 starts after about 0.066 s.
    /// </summary>
    public virtual void FadeInBalls()
    {
        if (GameLevel.instance.inEditorPreview)
        {
            return;
        }
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        // The first wave is made of the balls in ballsWorld.
        System.Collections.ArrayList list2 = (System.Collections.ArrayList)(object)Boo.Lang.Runtime.RuntimeServices.Coerce(BallManager.instance.ballsWorld.Clone(), typeof(System.Collections.ArrayList));
        list.AddRange(list2);
        Ball[] array6 = BallManager.instance.balls;
        for (int i7 = 0; i7 < array6.Length; i7++)
        {
            Ball ball3 = array6[i7];
            ((Renderer)ball3.eyeManager.renderer).enabled = true;
            ((Component)ball3).gameObject.AddComponent(typeof(BallFade));
        }
        float delay = 0;
        while (list2.Count > 0)
        {
            object temp8 = list2.Clone();
            list2.Clear();
            System.Collections.IEnumerator iterator;
            for (iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(temp8); iterator.MoveNext(); )
            {
                Ball ball;
                ball = (Ball)(object)Boo.Lang.Runtime.RuntimeServices.Coerce(iterator.Current, typeof(Ball));
                BallFade ballFade = (BallFade)(object)((Component)ball).GetComponent(typeof(BallFade));
                UnityScript.Lang.UnityRuntimeServices.Update(iterator, ball);
                ballFade.initialDelay = delay * 0.3F;
                ballFade.speed = Random.Range(1.8F, 2.2F);
                ballFade.faderim = false;
                System.Collections.IEnumerator iterator2;
                for (iterator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(ball.stuckTo.Keys); iterator2.MoveNext(); )
                {
                    GameObject neighbor;
                    neighbor = (GameObject)(object)Boo.Lang.Runtime.RuntimeServices.Coerce(iterator2.Current, typeof(GameObject));
                    Ball ballN = (Ball)(object)neighbor.GetComponent(typeof(Ball));
                    UnityScript.Lang.UnityRuntimeServices.Update(iterator2, neighbor);
                    // The visited list stops a ball from being queued twice when it is reached
                    // from several neighbours. The seed balls are in this list from the start.
                    if (ballN && !list.Contains(ballN))
                    {
                        list2.Add(ballN);
                        list.Add(ballN);
                    }
                }
                UnityScript.Lang.UnityRuntimeServices.Update(iterator, ball);
            }
            delay += 0.11F;
        }
    }
    
    /// <summary>
    /// While preloading, balls have no gravity and a high solver iteration count so their joints
    /// settle firmly. They stay hidden unless this is an editor preview or debug mode.
    /// </summary>
    public virtual void PreloadOn(Ball ball)
    {
        ((Rigidbody)ball.rigidbody).solverIterationCount = 50;
        ((Rigidbody)ball.rigidbody).useGravity = false;
        if (!GameLevel.instance.inEditorPreview && !Global.instance.debug)
        {
            ((Renderer)ball.eyeManager.renderer).enabled = false;
            ((Renderer)ball.renderer).enabled = false;
        }
    }
    
    public virtual void PreloadOff(Ball ball)
    {
        ((Rigidbody)ball.rigidbody).solverIterationCount = 12;
        ((Rigidbody)ball.rigidbody).useGravity = true;
    }
    
    public virtual void Main()
    {
    }
}
