/*
 * Runs a timed-punishment level and lays out its opening field of balls. Every punishTimerInterval
 * seconds it sends punishTimerDamage to every punisher object. Update advances the timer and
 * reports the time left to the displays. PunishTimerTrigger punishes and restarts the timer, and
 * StopTimers freezes it. SpawnBalls is a coroutine that runs its steps in order: create and push
 * the balls, wait for them to anchor, turn preload off, prune, then fade in.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LogicSideways:LogicCommon {
    public float punishTimer;
    public float punishTimerInterval;
    public float punishTimerDamage;
    int punishTimerSeconds;
    bool punishTimerActive;

    public float pruneRight;
    public float pruneHeight;

    public LogicSideways() {
        punishTimer=0;
        punishTimerInterval=60;
        punishTimerDamage=5;
        punishTimerActive=false;
        pruneRight=4.0f;
        pruneHeight=4.0f;
    }

    public void Start() {
        punishTimerActive=false;
        PunishTimerStart();
    }
    public void Update() {
        if(punishTimerActive) {
            punishTimer+=Time.deltaTime;
            if(punishTimer>punishTimerInterval) PunishTimerTrigger();
        }
        // Seconds left as a float: 45 seconds into a 60-second interval this is 15. It is sent
        // whenever it differs from punishTimerSeconds, which changes only on restart.
        float timerTick=punishTimerInterval-punishTimer;
        if(!(timerTick==punishTimerSeconds)) {
            foreach(GameObject display in GameLevel.instance.displays) display.SendMessage("TimerDisplay",timerTick,SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Punish(float amount) {
        // The amount goes to every punisher without clamping. SendMessage with no options expects
        // each punisher to have a PunishMove receiver.
        foreach(GameObject punisher in GameLevel.instance.punishers) punisher.SendMessage("PunishMove",amount);
    }
    public void PunishTimerStart() {
        punishTimerActive=true;
        punishTimer=0;
        punishTimerSeconds=(int)punishTimerInterval;
    }
    public void PunishTimerTrigger() {
        Punish(punishTimerDamage);
        PunishTimerStart();
    }
    public void StopTimers() {
        punishTimerActive=false;
    }

    public IEnumerator SpawnBalls() {
        //level design
        BallManager.instance.preloading=true;

        Ball ball=null;
        for(int x=0; x<7; x++) {
            for(int y=0; y<3; y++) {
                //level design
                Vector3 position=new Vector3(x,y,0);
                // Grid cell (x,y) maps to (2x-5, 2y), so columns span -5 to 7 and rows 0 to 4.
                // Each position is then jittered by up to 0.2 in x and y.
                position*=2;
                position-=new Vector3(5,0,0);
                Vector3 offset=Random.insideUnitSphere*0.2f;
                offset.z=0;
                position+=offset;

                ball=BallManager.instance.CreateBall(-1,-1,position,Quaternion.identity,-1);
                // Balls whose Sticky color is 8 stay non-sticky, and every other ball is made
                // sticky.
                if(ball.GetComponent<Sticky>().color!=8) ball.GetComponent<Sticky>().ballStick=true;
                ball.transform.Rotate(new Vector3(0,0,Random.Range(0,360)));

                Vector3 force=new Vector3();
                force.y=Random.Range(-1*0.3f,0.3f);
                force.x=-1;
                force.Normalize();
                ball.rigidbody.AddForce(force*1000,ForceMode.Acceleration);

                PreloadOn(ball);
            }
        }

        StartCoroutine("ClearFailsafe");

        yield return StartCoroutine("WaitAnchored");
        foreach(Ball thatball in BallManager.instance.balls) PreloadOff(thatball);
        yield return new WaitForSeconds(0.5f);

        PruneRight(pruneRight);
        PruneHeight(pruneHeight);
        BallManager.instance.UpdateBalls();
        PruneUnattached();
        yield return new WaitForSeconds(0.5f);

        FadeInBalls();

        yield return new WaitForSeconds(1);

        BallManager.instance.preloading=false;
    }
}
