/*
 * Runs an endless survival level. Damage drains in every frame, more slowly as it builds up, while
 * matches and cluster drops heal it. Punish keeps currentDamage between 0 and maxDamage and passes
 * each change on to the punisher objects. A spawn timer releases a wave of balls from below every
 * spawnTimerInterval seconds, and each wave is one ball larger than the last, up to
 * spawnTimerMaxBalls. Large clears shrink the next wave.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LogicSurvival : LogicCommon {
    float spawnTimer;
    int spawnTimerSeconds;
    int spawnTimerBalls;
    public int spawnTimerMinBalls;
    public int spawnTimerMaxBalls;
    public float spawnTimerInterval;
    public int ballReductionThreshold;
    public float damagePerSecondHigh;
    public float damagePerSecondLow;
    public float healPerBall;
    public float maxDamage;
    float currentDamage;

    public float pruneHeight;

    public LogicSurvival() {
        spawnTimer=-1;
        spawnTimerSeconds=0;
        spawnTimerBalls=0;
        spawnTimerMinBalls=0;
        spawnTimerMaxBalls=8;
        spawnTimerInterval=6.0f;
        ballReductionThreshold=6;
        damagePerSecondHigh=0.1f;
        damagePerSecondLow=0.01f;
        healPerBall=0.5f;
        maxDamage=9.5f;

        currentDamage=0;

        pruneHeight=4;
    }

    public void Start() {
        SpawnTimerStart();
        // This is set after the timer starts, so the first wave uses spawnTimerMinBalls. With the
        // default of 0, that wave creates no balls and the count then rises to 1.
        spawnTimerBalls=spawnTimerMinBalls;
    }
    public void Update() {
        // The drain rate falls linearly from damagePerSecondHigh at zero damage to
        // damagePerSecondLow at maxDamage. At 4.75 of 9.5 it is 0.055 per second, multiplied by
        // the frame time.
        float damagePerSecond=Mathf.Lerp(damagePerSecondHigh,damagePerSecondLow,currentDamage/maxDamage)* Time.deltaTime;
        Punish(damagePerSecond);
        if(!(spawnTimer<0)) {
            spawnTimer+=Time.deltaTime;
            if(spawnTimer>spawnTimerInterval) SpawnTimerTrigger();
        }
        // After StopTimers, spawnTimer is -1, which gives 7 with the default interval. So the
        // countdown shows only while a wave is at most 3 whole seconds away.
        int timerTick=(int)(spawnTimerInterval-spawnTimer);
        if(timerTick<=3) foreach(GameObject display in GameLevel.instance.displays) display.SendMessage("TimerDisplay",timerTick,SendMessageOptions.DontRequireReceiver);

        if(GameLevel.instance.trackPlayTime>=600.0f) EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(52));
        if(GameLevel.instance.trackPlayTime>=1200.0f) EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(53));
    }

    public void Punish(float amount) {
        // The clamp keeps currentDamage between 0 and maxDamage and passes on only the part
        // actually applied. At 9.4, a request of 0.5 becomes 0.1, and at 2, a heal of -4 becomes
        // -2.
        amount=Mathf.Clamp(amount,currentDamage*-1,maxDamage-currentDamage);
        currentDamage+=amount;
        foreach(GameObject punisher in GameLevel.instance.punishers) punisher.SendMessage("PunishMove",amount);
    }
    public void SpawnTimerStart() {
        spawnTimer=0;
        spawnTimerSeconds=(int)spawnTimerInterval;
    }
    public void SpawnTimerTrigger() {
        int randomColor=Random.Range(0,6);
        BallManager.instance.ZombieColor(randomColor);
        Ball ball=null;
        for(int b=0; b<spawnTimerBalls; b++) {
            // Integer division spreads the wave evenly over x from -6 to 6 at y=-3. With 3 balls,
            // the x positions are -3, 0 and 3.
            Vector3 position=new Vector3(((b+1)*12/(spawnTimerBalls+1))-6,(-1)*3,0);
            Vector3 offset=Random.insideUnitSphere*0.2f;
            offset.z=0;
            position+=offset;

            ball=BallManager.instance.CreateBall(-1,-1,position,Quaternion.identity,-1);
            ball.transform.Rotate(new Vector3(0,0,Random.Range(0,360)));

            Vector3 force=new Vector3();
            force.y=1;
            force.x=Random.Range(-1*0.3f,0.3f);
            force.Normalize();
            ball.rigidbody.AddForce(force*1000,ForceMode.Force);
        }
        // Each wave makes the next one a ball larger, kept within the min and max counts.
        spawnTimerBalls=Mathf.Clamp(spawnTimerBalls+1,spawnTimerMinBalls,spawnTimerMaxBalls);
        SpawnTimerStart();
    }
    public void StopTimers() {
        spawnTimer=-1;
    }

    public void ScoreEvent(ScoreTrack @event) {
        // Healing grows with the number of balls cleared raised to the power 1.5, and with the
        // combo. 4 balls at combo 0 give -0.5*8*1 = -4.
        if(@event.type=="Match" || @event.type=="Cluster Drop")
            Punish((healPerBall*-1)*Mathf.Pow(@event.lastData,1.5f)*(1+@event.combo));

        if(@event.type=="Match" || @event.type=="Cluster Drop") {
            // A clear of at least ballReductionThreshold balls also makes the next wave one ball
            // smaller and announces this on the displays.
            if(@event.lastData>=ballReductionThreshold) {
                spawnTimerBalls=Mathf.Clamp(spawnTimerBalls-1,spawnTimerMinBalls,spawnTimerMaxBalls);
    
                foreach(GameObject display in GameLevel.instance.displays) display.SendMessage("MessageDisplay",@event.lastData+"x "+@event.type+"! Next wave reduced!",SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public IEnumerator SpawnBalls() {
        //level design
        BallManager.instance.preloading=true;

        Ball ball=null;
        for(int x=0; x<6; x++) {
            for(int y=0; y<10; y++) {
                //level design
                Vector3 position=new Vector3(x,y,0);
                position*=2;
                // Cells map to (2x-5, 2y-15), a 6 by 10 block spanning x from -5 to 5 and y from
                // -15 to 3. Every ball is made sticky and pushed upward.
                position-=new Vector3(5,15,0);
                Vector3 offset=Random.insideUnitSphere*0.2f;
                offset.z=0;
                position+=offset;

                ball=BallManager.instance.CreateBall(-1,-1,position,Quaternion.identity,-1);
                ball.GetComponent<Sticky>().ballStick=true;
                ball.transform.Rotate(new Vector3(0,0,Random.Range(0,360)));

                Vector3 force=new Vector3();
                force.y=1;
                force.x=Random.Range(-1*0.3f,0.3f);
                force.Normalize();
                ball.rigidbody.AddForce(force*1000,ForceMode.Force);

                PreloadOn(ball);
            }
        }

        yield return StartCoroutine("WaitAnchored");
        foreach(Ball thatball in BallManager.instance.balls) PreloadOff(thatball);
        yield return new WaitForSeconds(0.5f);

        PruneHeight(pruneHeight);
        BallManager.instance.UpdateBalls();
        PruneUnattached();
        yield return new WaitForSeconds(0.5f);

        FadeInBalls();

        yield return new WaitForSeconds(1);

        BallManager.instance.preloading=false;
    }
}
