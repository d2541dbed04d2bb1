/*
 * Builds a level from the current editor level's text, with one ball per line and tab-separated
 * fields. It then turns preload off, prunes and fades in on a fixed schedule.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

[System.Serializable]
public class LogicWebLoader : LogicCommon {
    public IEnumerator SpawnBalls() {
        BallManager.instance.preloading=true;

        string[] levelBalls=Globals.game.currentEditorLevel.data.Split(new char[]{"\n"[0]});
        Ball ball=null;
        foreach(string levelBall in levelBalls) {
            if(levelBall!=string.Empty) {
                string[] ballParams=levelBall.Split(new char[]{"\t"[0]});
                // Fields 1 and 2 are the two integer arguments, 5 and 6 are the x and y position,
                // 7 to 10 are the quaternion's x, y, z and w, and 11 is the last float argument.
                // Field 0 is not read. Invariant parsing makes the decimal point independent of
                // the system locale. A line with fewer than 12 fields, or a value that fails to
                // parse, throws and ends the coroutine with preloading still set.
                ball=BallManager.instance.CreateBall(int.Parse(ballParams[1],NumberFormatInfo.InvariantInfo),int.Parse(ballParams[2],NumberFormatInfo.InvariantInfo),new Vector3(float.Parse(ballParams[5],NumberFormatInfo.InvariantInfo),float.Parse(ballParams[6],NumberFormatInfo.InvariantInfo),0),new Quaternion(float.Parse(ballParams[7],NumberFormatInfo.InvariantInfo),float.Parse(ballParams[8],NumberFormatInfo.InvariantInfo),float.Parse(ballParams[9],NumberFormatInfo.InvariantInfo),float.Parse(ballParams[10],NumberFormatInfo.InvariantInfo)),float.Parse(ballParams[11],NumberFormatInfo.InvariantInfo));
                Vector3 force=new Vector3(float.Parse(ballParams[3],NumberFormatInfo.InvariantInfo),float.Parse(ballParams[4],NumberFormatInfo.InvariantInfo),0);
                ball.rigidbody.AddForce(force*1000);
                if(ball.GetComponent<Sticky>().color!=8) ball.GetComponent<Sticky>().ballStick=true;
                PreloadOn(ball);
            }
        }

        yield return new WaitForSeconds(2);

        foreach(Ball thatball in BallManager.instance.balls) PreloadOff(thatball);

        yield return new WaitForSeconds(0.5f);

        PruneUnattached();
        yield return new WaitForSeconds(0.5f);

        FadeInBalls();

        yield return new WaitForSeconds(1);

        BallManager.instance.preloading=false;
    }
}
