/*
 * Spawns a row of thirteen sticky balls with gravity off and pushes them left until every
 * non-ghost ball is anchored. It then turns on gravity and rendering and raises the solver
 * iteration count.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TestStrength:MonoBehaviour {
    public IEnumerator SpawnBalls() {
        yield return null;

        BallManager.instance.preloading=true;

        Ball ball=null;
        for(int x=0; x<13; x++) {
            //level design
            Vector3 position=new Vector3(x,0,0);
            position*=1.02f;
            // Subtracting a negative y lifts the row to y=5, and x runs from -6.5 to 5.74 in steps
            // of 1.02.
            position-=new Vector3(6.5f,-5,0);

            ball=BallManager.instance.CreateBall(-1,-1,position,Quaternion.identity,-1);
            ball.rigidbody.AddForce(new Vector3(-100,0,0),ForceMode.Acceleration);
            ball.GetComponent<Sticky>().ballStick=true;

            ball.rigidbody.useGravity=false;
        }

        bool allAnchored=false;
        while(!allAnchored) {
            allAnchored=true;
            // Ghost balls are ignored. The loop waits one frame after each check until none of the
            // other balls is unanchored.
            foreach(Ball thatBall in BallManager.instance.balls) if(!thatBall.ghost && !thatBall.anchored) allAnchored=false;

            if(!allAnchored) yield return null;
        }

        Debug.Log("we're all anchored!");
        foreach(Ball thisBall in BallManager.instance.balls) {
            thisBall.rigidbody.solverIterationCount=12;
            thisBall.renderer.enabled=true;
            thisBall.rigidbody.useGravity=true;
        }

        yield return new WaitForSeconds(2);

        BallManager.instance.preloading=false;
    }
}
